/*
 * Wraps an opaque native pointer in a HandleRef; getCPtr maps null to a zero handle and otherwise
 * returns the stored one.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_SBBool {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_SBBool(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_SBBool() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_SBBool obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
