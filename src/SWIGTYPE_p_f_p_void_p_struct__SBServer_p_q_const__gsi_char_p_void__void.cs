/*
 * Stores a native pointer inside a HandleRef; getCPtr hands it back for native calls, mapping a
 * null wrapper to a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_p_struct__SBServer_p_q_const__gsi_char_p_void__void {
  private HandleRef swigCPtr;

  /// <summary>
  /// The pointer is stored as given; no check for zero is made.
  /// </summary>
  internal SWIGTYPE_p_f_p_void_p_struct__SBServer_p_q_const__gsi_char_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_p_struct__SBServer_p_q_const__gsi_char_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_p_struct__SBServer_p_q_const__gsi_char_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
