/*
 * Wraps raw native pointers as opaque typed handles: each class keeps an IntPtr in a HandleRef
 * tied to its wrapper, and the static getCPtr turns a wrapper back into a HandleRef for native
 * calls.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_void {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_void(IntPtr cPtr, bool futureUse) {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_void() {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_void obj) {
        // A null wrapper maps to a zero pointer with no owning object, so callers can pass null
        // through as a null native pointer.
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}

public class SWIGTYPE_p_unsigned_int {
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_unsigned_int(IntPtr cPtr, bool futureUse) {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_unsigned_int() {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_unsigned_int obj) {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
