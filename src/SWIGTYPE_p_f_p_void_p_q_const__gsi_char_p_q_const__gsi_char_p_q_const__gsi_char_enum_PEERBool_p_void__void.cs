/*
 * Hides an unmanaged pointer behind an object: the internal constructor takes the IntPtr, and
 * getCPtr gives it back as a HandleRef.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_enum_PEERBool_p_void__void {
	private HandleRef swigCPtr;

	internal SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_enum_PEERBool_p_void__void(IntPtr cPtr, bool futureUse) {
		swigCPtr = new HandleRef(this, cPtr);
	}

	protected SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_enum_PEERBool_p_void__void() {
		swigCPtr = new HandleRef(null, IntPtr.Zero);
	}

	internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_enum_PEERBool_p_void__void obj) {
		// Null input gives a zero HandleRef, which native code receives as a null pointer.
		return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
	}
}
