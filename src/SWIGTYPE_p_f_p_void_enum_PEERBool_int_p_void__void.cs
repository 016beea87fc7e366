/*
 * Wraps a native pointer in a HandleRef so it can be passed on as an opaque value; the protected
 * constructor holds a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_void__void(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_void__void obj)
    {
        // A null wrapper yields a zero pointer, so callers can pass null through.
        if (obj != null) return obj.swigCPtr;
        return new HandleRef(null, IntPtr.Zero);
    }
}
