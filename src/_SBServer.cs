using System;
using System.Runtime.InteropServices;

/// <summary>
/// Proxy for a native server-browser entry (struct _SBServer). The wrapper never owns the entry:
/// the server list keeps it, so the same handle comes back for every event about one server.
/// </summary>
public class _SBServer {
  private HandleRef swigCPtr;

  internal _SBServer(IntPtr cPtr, bool cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(_SBServer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// When the entry was last updated (a millisecond tick).
  /// </summary>
  public uint updatetime {
    get {
      return PeerPINVOKE._SBServer_updatetime_get(swigCPtr);
    }
  }
}
