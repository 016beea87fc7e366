/// <summary>
/// Holds an opaque native pointer in a HandleRef that names this object as its wrapper, keeping it
/// reachable during interop calls; getCPtr maps a null wrapper to a zero-pointer handle.
/// </summary>
public class SWIGTYPE_p_CHATBool {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  internal SWIGTYPE_p_CHATBool(System.IntPtr cPtr, bool futureUse) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_CHATBool() {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
  }

  internal static System.Runtime.InteropServices.HandleRef getCPtr(SWIGTYPE_p_CHATBool obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }
}
