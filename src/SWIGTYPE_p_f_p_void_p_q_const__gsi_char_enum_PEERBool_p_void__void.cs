/*
 * Carries one native pointer as an opaque handle for passing between native calls.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_p_q_const__gsi_char_enum_PEERBool_p_void__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_p_q_const__gsi_char_enum_PEERBool_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_p_q_const__gsi_char_enum_PEERBool_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_p_q_const__gsi_char_enum_PEERBool_p_void__void obj) {
    // A null wrapper yields a zero pointer rather than a null dereference, so null can be passed
    // straight through.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
