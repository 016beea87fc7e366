/*
 * Carries a native pointer as a HandleRef that only getCPtr exposes, to code in the same assembly.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void {
  private HandleRef swigCPtr;

  /// <summary>
  /// Using this as the wrapper keeps the object reachable during native calls that use the handle.
  /// </summary>
  internal SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
