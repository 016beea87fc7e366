/*
 * Wraps a native pointer in a HandleRef tied to this object; managed code can only hold it and
 * pass it back to native calls.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_p_q_const__gsi_char_int_p_void__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_p_q_const__gsi_char_int_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_p_q_const__gsi_char_int_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// A null argument maps to a zero pointer, so a missing wrapper reaches native code as null.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_p_q_const__gsi_char_int_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
