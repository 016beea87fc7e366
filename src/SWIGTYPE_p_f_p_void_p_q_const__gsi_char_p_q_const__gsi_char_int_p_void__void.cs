/*
 * Wraps one native pointer for managed code; getCPtr gives it back, or a zero pointer when the
 * wrapper is null.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_int_p_void__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_int_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_int_p_void__void() {
    // A derived instance built here starts with a zero pointer and no owning object.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_int_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
