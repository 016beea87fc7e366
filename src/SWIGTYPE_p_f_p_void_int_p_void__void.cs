/*
 * Holds a native pointer in a HandleRef for native calls; the protected constructor and getCPtr on
 * null both yield IntPtr.Zero with no wrapper.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_int_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_int_p_void__void(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_int_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_int_p_void__void obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
