/*
 * Keeps a native pointer in a HandleRef for passing to native calls, with getCPtr as its only
 * reader.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_void__int {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_void__int(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Subclasses get a wrapper holding a zero pointer and no owner.
  /// </summary>
  protected SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_void__int() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_qr2_key_type_p_void__int obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
