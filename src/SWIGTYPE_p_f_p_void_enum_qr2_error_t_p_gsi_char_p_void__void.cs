/*
 * Holds a native pointer in a HandleRef tied to this object for use in native calls; the
 * parameterless protected constructor leaves it as a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_qr2_error_t_p_gsi_char_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_enum_qr2_error_t_p_gsi_char_p_void__void(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_enum_qr2_error_t_p_gsi_char_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_qr2_error_t_p_gsi_char_p_void__void obj)
    {
        // For a null wrapper, a zero-pointer HandleRef is returned.
        if (obj != null) return obj.swigCPtr;
        return new HandleRef(null, IntPtr.Zero);
    }
}
