/*
 * Keeps a native pointer in a HandleRef for native calls, and getCPtr turns a null wrapper into a
 * handle holding IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_PEERBool
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_PEERBool(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_PEERBool()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_PEERBool obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
