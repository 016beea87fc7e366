/*
 * Keeps a native pointer in a HandleRef so it can be passed to native calls, and getCPtr gives a
 * zero handle for a null wrapper.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_CHAT
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_CHAT(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_CHAT()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_CHAT obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}
