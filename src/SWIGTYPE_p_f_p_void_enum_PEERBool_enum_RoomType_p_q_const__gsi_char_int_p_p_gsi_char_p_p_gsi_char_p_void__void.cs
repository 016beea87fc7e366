/*
 * Carries one native pointer as a HandleRef for passing back to native code. Instances made with
 * the protected constructor hold a zero pointer, as getCPtr returns for null.
 */
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_p_void_enum_PEERBool_enum_RoomType_p_q_const__gsi_char_int_p_p_gsi_char_p_p_gsi_char_p_void__void {
  private HandleRef swigCPtr;

  /// <summary>
  /// The second argument is unused. Pairing the pointer with this object keeps the wrapper alive
  /// through a native call that takes the handle.
  /// </summary>
  internal SWIGTYPE_p_f_p_void_enum_PEERBool_enum_RoomType_p_q_const__gsi_char_int_p_p_gsi_char_p_p_gsi_char_p_void__void(System.IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_enum_PEERBool_enum_RoomType_p_q_const__gsi_char_int_p_p_gsi_char_p_p_gsi_char_p_void__void() {
    swigCPtr = new HandleRef(null, System.IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_PEERBool_enum_RoomType_p_q_const__gsi_char_int_p_p_gsi_char_p_p_gsi_char_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }
}
