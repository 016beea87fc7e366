/*
 * Holds a native pointer in a HandleRef so it can be passed opaquely between native calls.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_sockaddr {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_sockaddr(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_sockaddr() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// Null input gives a zero handle rather than throwing.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_sockaddr obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
