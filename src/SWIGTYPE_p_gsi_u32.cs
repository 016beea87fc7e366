/*
 * Wraps an opaque native pointer in a HandleRef; getCPtr turns null into a zero handle and
 * otherwise returns the stored one.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_gsi_u32 {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_gsi_u32(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_gsi_u32() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_gsi_u32 obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
