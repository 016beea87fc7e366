/*
 * Wraps a native pointer in a HandleRef, which keeps this wrapper alive during interop calls;
 * getCPtr gives a zero handle for a null wrapper.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_gsi_time
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_gsi_time(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_gsi_time()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_gsi_time obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
