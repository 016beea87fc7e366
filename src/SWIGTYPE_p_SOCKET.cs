/*
 * Wraps a native socket pointer in a HandleRef, which keeps the wrapper alive while the pointer is
 * in use.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_SOCKET
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_SOCKET(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_SOCKET()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_SOCKET obj)
    {
        // A null wrapper yields a zero-pointer handle instead of throwing.
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
