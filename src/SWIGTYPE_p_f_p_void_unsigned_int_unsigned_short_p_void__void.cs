/*
 * Carries a native pointer as a HandleRef tied to this object, for handing back to native code; it
 * has no other members.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_unsigned_int_unsigned_short_p_void__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_unsigned_int_unsigned_short_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_unsigned_int_unsigned_short_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// Returns the stored handle, or a zero pointer when the wrapper itself is null.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_unsigned_int_unsigned_short_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
