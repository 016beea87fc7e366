/*
 * Holds a native pointer in a HandleRef for passing back to native code, and nothing more.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_gsi_u8 {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_gsi_u8(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_gsi_u8() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// A null wrapper is turned into a zero pointer for native calls.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_gsi_u8 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
