/*
 * Wraps an unmanaged function pointer as an opaque handle. getCPtr returns an empty HandleRef for
 * a null wrapper and the stored handle otherwise, and the protected constructor also holds an
 * empty one.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_RoomType_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_enum_RoomType_p_void__void(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_enum_RoomType_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_RoomType_p_void__void obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
