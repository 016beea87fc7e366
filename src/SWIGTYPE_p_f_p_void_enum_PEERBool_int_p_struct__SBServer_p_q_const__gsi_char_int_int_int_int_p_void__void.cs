/// <summary>
/// Carries a raw native address between managed and native calls without ever reading it. getCPtr
/// is how callers get the handle back out. A real wrapper yields the HandleRef built in its
/// constructor. A null reference yields a fresh handle with no wrapper and a zero address, so
/// native code receives a null pointer instead of the call throwing on a null reference.
/// </summary>
public class SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_struct__SBServer_p_q_const__gsi_char_int_int_int_int_p_void__void {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  internal SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_struct__SBServer_p_q_const__gsi_char_int_int_int_int_p_void__void(System.IntPtr cPtr, bool futureUse) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_struct__SBServer_p_q_const__gsi_char_int_int_int_int_p_void__void() {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_PEERBool_int_p_struct__SBServer_p_q_const__gsi_char_int_int_int_int_p_void__void obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }
}
