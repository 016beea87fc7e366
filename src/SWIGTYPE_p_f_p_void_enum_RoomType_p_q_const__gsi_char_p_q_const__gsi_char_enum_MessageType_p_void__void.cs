/*
 * Holds a native pointer in a HandleRef so it can be handed to native calls, and getCPtr returns a
 * zero handle with no wrapper when given null.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void(IntPtr cPtr, bool futureUse)
    {
        // Passing this as the HandleRef wrapper keeps the object from being collected until a
        // platform invoke call using the handle returns.
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
