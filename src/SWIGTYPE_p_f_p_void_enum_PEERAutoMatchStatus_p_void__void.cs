/*
 * Wraps an opaque native pointer in a HandleRef so managed code can hand it back to native calls
 * unread.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_PEERAutoMatchStatus_p_void__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_enum_PEERAutoMatchStatus_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_enum_PEERAutoMatchStatus_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// A null wrapper yields a zero pointer, so native code receives null.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_PEERAutoMatchStatus_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
