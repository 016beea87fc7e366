/// <summary>
/// Keeps a native pointer typed on the managed side. The stored HandleRef names this object as its
/// wrapper, so the garbage collector cannot reclaim the wrapper while a platform invoke call that
/// uses the handle is still running.
/// </summary>
public class SWIGTYPE_p_f_p_void_int_int_p_struct_qr2_buffer_s_p_void__void {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_int_int_p_struct_qr2_buffer_s_p_void__void(System.IntPtr cPtr, bool futureUse) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_int_int_p_struct_qr2_buffer_s_p_void__void() {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_f_p_void_int_int_p_struct_qr2_buffer_s_p_void__void obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }
}
