/*
 * Keeps one native pointer as an opaque handle that managed code can hand back to native calls
 * without ever reading what it points to.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_HashTable {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_HashTable(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_HashTable() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_HashTable obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
