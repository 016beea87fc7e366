/*
 * Carries an unmanaged pointer as an opaque object: the internal constructor stores it and getCPtr
 * returns it to code making native calls.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_struct_qr2_keybuffer_s_p_void__void {
	private HandleRef swigCPtr;

	internal SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_struct_qr2_keybuffer_s_p_void__void(IntPtr cPtr, bool futureUse) {
		swigCPtr = new HandleRef(this, cPtr);
	}

	protected SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_struct_qr2_keybuffer_s_p_void__void() {
		// Subclasses built this way hold a zero pointer with no owner.
		swigCPtr = new HandleRef(null, IntPtr.Zero);
	}

	internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_struct_qr2_keybuffer_s_p_void__void obj) {
		return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
	}
}
