/*
 * Wraps a raw unmanaged pointer in an opaque object, and getCPtr hands it back as a HandleRef for
 * native calls.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_void__void {
	private HandleRef swigCPtr;

	internal SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_void__void(IntPtr cPtr, bool futureUse) {
		swigCPtr = new HandleRef(this, cPtr);
	}

	protected SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_void__void() {
		swigCPtr = new HandleRef(null, IntPtr.Zero);
	}

	internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_void__void obj) {
		// A null wrapper yields a zero pointer rather than throwing.
		return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
	}
}
