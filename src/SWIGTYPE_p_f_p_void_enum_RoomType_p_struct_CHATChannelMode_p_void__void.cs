/*
 * Stores an unmanaged pointer that only getCPtr exposes, as a HandleRef for native calls.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_RoomType_p_struct_CHATChannelMode_p_void__void {
	private HandleRef swigCPtr;

	internal SWIGTYPE_p_f_p_void_enum_RoomType_p_struct_CHATChannelMode_p_void__void(IntPtr cPtr, bool futureUse) {
		// Naming this as the owner keeps the wrapper alive during native calls that use the
		// handle.
		swigCPtr = new HandleRef(this, cPtr);
	}

	protected SWIGTYPE_p_f_p_void_enum_RoomType_p_struct_CHATChannelMode_p_void__void() {
		swigCPtr = new HandleRef(null, IntPtr.Zero);
	}

	internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_RoomType_p_struct_CHATChannelMode_p_void__void obj) {
		return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
	}
}
