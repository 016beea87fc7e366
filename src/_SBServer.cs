using System;
using System.Runtime.InteropServices;

public class _SBServer
{
    private HandleRef swigCPtr;

    internal _SBServer(IntPtr cPtr, bool cMemoryOwn)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(_SBServer obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    public uint updatetime { get; set; }
}
