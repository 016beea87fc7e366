/*
 * Holds an opaque native pointer in a HandleRef. getCPtr returns a zero handle for null and
 * otherwise the stored handle, which also keeps the wrapper reachable.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_NegotiateError {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_NegotiateError(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_NegotiateError() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_NegotiateError obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
