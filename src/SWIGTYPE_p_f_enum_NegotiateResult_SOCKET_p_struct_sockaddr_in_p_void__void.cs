/// <summary>
/// Wraps an opaque native pointer so interop code can pass it around under its own type. The
/// internal constructor pairs the pointer with this wrapper in a HandleRef and ignores its bool
/// argument. The protected constructor starts with a zero pointer, which getCPtr also returns for a
/// null wrapper.
/// </summary>
public class SWIGTYPE_p_f_enum_NegotiateResult_SOCKET_p_struct_sockaddr_in_p_void__void {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  internal SWIGTYPE_p_f_enum_NegotiateResult_SOCKET_p_struct_sockaddr_in_p_void__void(System.IntPtr cPtr, bool futureUse) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_enum_NegotiateResult_SOCKET_p_struct_sockaddr_in_p_void__void() {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_f_enum_NegotiateResult_SOCKET_p_struct_sockaddr_in_p_void__void obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }
}
