/*
 * Wraps a native sockaddr_in pointer in a HandleRef. getCPtr returns the stored handle, or a
 * zero-pointer handle when the wrapper is null.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_sockaddr_in
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_sockaddr_in(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// The protected constructor stores a zero pointer with no owner.
    /// </summary>
    protected SWIGTYPE_p_sockaddr_in()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_sockaddr_in obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
