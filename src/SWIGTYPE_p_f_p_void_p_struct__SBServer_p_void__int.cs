/*
 * Keeps a native pointer in a HandleRef for use in native calls; getCPtr returns the stored
 * handle, or one holding IntPtr.Zero when the wrapper is null.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_p_struct__SBServer_p_void__int
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_p_struct__SBServer_p_void__int(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_p_struct__SBServer_p_void__int()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_p_struct__SBServer_p_void__int obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
