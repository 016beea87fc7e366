/*
 * Opaque wrapper that only carries a native pointer; the internal constructor stores the given
 * IntPtr in a HandleRef tied to the wrapper, and the protected one stores a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_unsigned_int_int_p_void__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_unsigned_int_int_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_unsigned_int_int_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// Gives native calls the stored handle, or a zero pointer when the wrapper itself is null.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_unsigned_int_int_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
