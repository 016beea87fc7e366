/*
 * Wraps a native callbacks struct reached through a handle and exposes its callback fields as
 * managed properties, plus one untyped param field. Setters pass the delegate through
 * PeerPINVOKE.GetProtectedThunk and store the result in the struct. Getters read the stored
 * pointer and turn it into a delegate of the property's type with
 * Marshal.GetDelegateForFunctionPointer. The public constructor allocates the struct and owns it,
 * while the internal one can wrap a pointer owned elsewhere. Dispose deletes an owned struct at
 * most once and zeroes the handle, and the finalizer routes to the same Dispose.
 */
using System;
using System.Runtime.InteropServices;

public class PEERCallbacks : IDisposable {
  /// <summary>
  /// A HandleRef rather than a bare IntPtr keeps this wrapper alive for the length of each native
  /// call that receives it, so the finalizer cannot free the struct mid-call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper must free the native struct; Dispose clears it before deleting,
  /// so the delete happens at most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Pass cMemoryOwn false for a struct owned elsewhere: Dispose then drops the handle without
  /// deleting the struct.
  /// </summary>
  internal PEERCallbacks(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets native calls take this wrapper as an argument; null maps to a zero pointer instead of
  /// throwing.
  /// </summary>
  internal static HandleRef getCPtr(PEERCallbacks obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization; it frees an
  /// owned struct that was never disposed.
  /// </summary>
  ~PEERCallbacks() {
    Dispose();
  }

  /// <summary>
  /// Virtual, so a subclass that overrides it must still reach this body or an owned struct is
  /// never deleted.
  /// </summary>
  public virtual void Dispose() {
    // Locking on the instance makes concurrent Dispose calls take turns, so only one of them
    // passes the non-zero check.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          PeerPINVOKE.delete_PEERCallbacks(swigCPtr);
        }
        // The handle is zeroed whether or not the memory was owned; properties used afterwards
        // pass a zero pointer to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Called on every path, including when the handle is already zero.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Every callback property follows this shape: the setter hands GetProtectedThunk's result, not
  /// the delegate itself, to the native field.
  /// </summary>
  public PeerPINVOKE.PeerDisconnectedCallback disconnected {
    set {
      PeerPINVOKE.PEERCallbacks_disconnected_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_disconnected_get(swigCPtr);
      // GetDelegateForFunctionPointer throws ArgumentNullException on a zero pointer, so reading a
      // callback field that holds null throws; in this class only param maps zero to null.
      PeerPINVOKE.PeerDisconnectedCallback ret = (PeerPINVOKE.PeerDisconnectedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerDisconnectedCallback));
      return ret;
    } 
  }

  /// <summary>
  /// Writing replaces only the room-message field of the shared struct; the other callbacks keep
  /// their values.
  /// </summary>
  public PeerPINVOKE.PeerRoomMessageCallback roomMessage {
    set {
      PeerPINVOKE.PEERCallbacks_roomMessage_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_roomMessage_get(swigCPtr);
      PeerPINVOKE.PeerRoomMessageCallback ret = (PeerPINVOKE.PeerRoomMessageCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerRoomMessageCallback));
      return ret;
    } 
  }

  /// <summary>
  /// Setters and getters call through swigCPtr, so they are meaningful only before Dispose zeroes
  /// it.
  /// </summary>
  public PeerPINVOKE.PeerRoomUTMCallback roomUTM {
    set {
      PeerPINVOKE.PEERCallbacks_roomUTM_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_roomUTM_get(swigCPtr);
      // The cast is needed because GetDelegateForFunctionPointer returns the base Delegate type;
      // the typeof argument and the cast must name the same type or the cast throws.
      PeerPINVOKE.PeerRoomUTMCallback ret = (PeerPINVOKE.PeerRoomUTMCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerRoomUTMCallback));
      return ret;
    } 
  }

  /// <summary>
  /// Nothing is cached in managed fields: each read goes back to the native struct, so it reflects
  /// the latest write from either side.
  /// </summary>
  public PeerPINVOKE.PeerRoomNameChangeCallback roomNameChanged {
    set {
      PeerPINVOKE.PEERCallbacks_roomNameChanged_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_roomNameChanged_get(swigCPtr);
      PeerPINVOKE.PeerRoomNameChangeCallback ret = (PeerPINVOKE.PeerRoomNameChangeCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerRoomNameChangeCallback));
      return ret;
    } 
  }

  /// <summary>
  /// Set and get are not mirror images: the setter wraps the delegate through the thunk helper,
  /// while the getter reads the raw pointer as stored.
  /// </summary>
  public PeerPINVOKE.PeerRoomModeChangedCallback roomModeChanged {
    set {
      PeerPINVOKE.PEERCallbacks_roomModeChanged_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_roomModeChanged_get(swigCPtr);
      PeerPINVOKE.PeerRoomModeChangedCallback ret = (PeerPINVOKE.PeerRoomModeChangedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerRoomModeChangedCallback));
      return ret;
    } 
  }

  /// <summary>
  /// The delegate types come from PeerPINVOKE; changing one there changes both the type this setter
  /// accepts and the type the getter casts to.
  /// </summary>
  public PeerPINVOKE.PeerPlayerMessageCallback playerMessage {
    set {
      PeerPINVOKE.PEERCallbacks_playerMessage_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_playerMessage_get(swigCPtr);
      PeerPINVOKE.PeerPlayerMessageCallback ret = (PeerPINVOKE.PeerPlayerMessageCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPlayerMessageCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerPlayerUTMCallback playerUTM {
    set {
      PeerPINVOKE.PEERCallbacks_playerUTM_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_playerUTM_get(swigCPtr);
      PeerPINVOKE.PeerPlayerUTMCallback ret = (PeerPINVOKE.PeerPlayerUTMCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPlayerUTMCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerReadyChangedCallback readyChanged {
    set {
      PeerPINVOKE.PEERCallbacks_readyChanged_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_readyChanged_get(swigCPtr);
      PeerPINVOKE.PeerReadyChangedCallback ret = (PeerPINVOKE.PeerReadyChangedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerReadyChangedCallback));
      return ret;
    } 
  }

  /// <summary>
  /// No property takes the lock that Dispose uses, so only Dispose is serialized between threads.
  /// </summary>
  public PeerPINVOKE.PeerGameStartedCallback gameStarted {
    set {
      PeerPINVOKE.PEERCallbacks_gameStarted_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_gameStarted_get(swigCPtr);
      PeerPINVOKE.PeerGameStartedCallback ret = (PeerPINVOKE.PeerGameStartedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerGameStartedCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerPlayerJoinedCallback playerJoined {
    set {
      PeerPINVOKE.PEERCallbacks_playerJoined_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_playerJoined_get(swigCPtr);
      PeerPINVOKE.PeerPlayerJoinedCallback ret = (PeerPINVOKE.PeerPlayerJoinedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPlayerJoinedCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerPlayerLeftCallback playerLeft {
    set {
      PeerPINVOKE.PEERCallbacks_playerLeft_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_playerLeft_get(swigCPtr);
      PeerPINVOKE.PeerPlayerLeftCallback ret = (PeerPINVOKE.PeerPlayerLeftCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPlayerLeftCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerKickedCallback kicked {
    set {
      PeerPINVOKE.PEERCallbacks_kicked_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_kicked_get(swigCPtr);
      PeerPINVOKE.PeerKickedCallback ret = (PeerPINVOKE.PeerKickedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerKickedCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerNewPlayerListCallback newPlayerList {
    set {
      PeerPINVOKE.PEERCallbacks_newPlayerList_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_newPlayerList_get(swigCPtr);
      PeerPINVOKE.PeerNewPlayerListCallback ret = (PeerPINVOKE.PeerNewPlayerListCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerNewPlayerListCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerPlayerChangedNickCallback playerChangedNick {
    set {
      PeerPINVOKE.PEERCallbacks_playerChangedNick_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_playerChangedNick_get(swigCPtr);
      PeerPINVOKE.PeerPlayerChangedNickCallback ret = (PeerPINVOKE.PeerPlayerChangedNickCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPlayerChangedNickCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerPlayerInfoCallback playerInfo {
    set {
      PeerPINVOKE.PEERCallbacks_playerInfo_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_playerInfo_get(swigCPtr);
      PeerPINVOKE.PeerPlayerInfoCallback ret = (PeerPINVOKE.PeerPlayerInfoCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPlayerInfoCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerPlayerFlagsChangedCallback playerFlagsChanged {
    set {
      PeerPINVOKE.PEERCallbacks_playerFlagsChanged_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_playerFlagsChanged_get(swigCPtr);
      PeerPINVOKE.PeerPlayerFlagsChangedCallback ret = (PeerPINVOKE.PeerPlayerFlagsChangedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPlayerFlagsChangedCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerPingCallback ping {
    set {
      PeerPINVOKE.PEERCallbacks_ping_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_ping_get(swigCPtr);
      PeerPINVOKE.PeerPingCallback ret = (PeerPINVOKE.PeerPingCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerPingCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerCrossPingCallback crossPing {
    set {
      PeerPINVOKE.PEERCallbacks_crossPing_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_crossPing_get(swigCPtr);
      PeerPINVOKE.PeerCrossPingCallback ret = (PeerPINVOKE.PeerCrossPingCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerCrossPingCallback));
      return ret;
    } 
  }

  /// <summary>
  /// globalKeyChanged and roomKeyChanged have different delegate types, so a handler of one type
  /// cannot be assigned to the other without converting it, even if the signatures match.
  /// </summary>
  public PeerPINVOKE.PeerGlobalKeyChangedCallback globalKeyChanged {
    set {
      PeerPINVOKE.PEERCallbacks_globalKeyChanged_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_globalKeyChanged_get(swigCPtr);
      PeerPINVOKE.PeerGlobalKeyChangedCallback ret = (PeerPINVOKE.PeerGlobalKeyChangedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerGlobalKeyChangedCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerRoomKeyChangedCallback roomKeyChanged {
    set {
      PeerPINVOKE.PEERCallbacks_roomKeyChanged_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_roomKeyChanged_get(swigCPtr);
      PeerPINVOKE.PeerRoomKeyChangedCallback ret = (PeerPINVOKE.PeerRoomKeyChangedCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerRoomKeyChangedCallback));
      return ret;
    } 
  }

  /// <summary>
  /// The qr-prefixed properties from here through qrPublicAddressCallback each map to the native
  /// field of the same name, read and written by the matching _get and _set functions.
  /// </summary>
  public PeerPINVOKE.PeerQRServerKeyCallback qrServerKey {
    set {
      PeerPINVOKE.PEERCallbacks_qrServerKey_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrServerKey_get(swigCPtr);
      PeerPINVOKE.PeerQRServerKeyCallback ret = (PeerPINVOKE.PeerQRServerKeyCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRServerKeyCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerQRPlayerKeyCallback qrPlayerKey {
    set {
      PeerPINVOKE.PEERCallbacks_qrPlayerKey_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrPlayerKey_get(swigCPtr);
      PeerPINVOKE.PeerQRPlayerKeyCallback ret = (PeerPINVOKE.PeerQRPlayerKeyCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRPlayerKeyCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerQRTeamKeyCallback qrTeamKey {
    set {
      PeerPINVOKE.PEERCallbacks_qrTeamKey_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrTeamKey_get(swigCPtr);
      PeerPINVOKE.PeerQRTeamKeyCallback ret = (PeerPINVOKE.PeerQRTeamKeyCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRTeamKeyCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerQRKeyListCallback qrKeyList {
    set {
      PeerPINVOKE.PEERCallbacks_qrKeyList_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrKeyList_get(swigCPtr);
      PeerPINVOKE.PeerQRKeyListCallback ret = (PeerPINVOKE.PeerQRKeyListCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRKeyListCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerQRCountCallback qrCount {
    set {
      PeerPINVOKE.PEERCallbacks_qrCount_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrCount_get(swigCPtr);
      PeerPINVOKE.PeerQRCountCallback ret = (PeerPINVOKE.PeerQRCountCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRCountCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerQRAddErrorCallback qrAddError {
    set {
      PeerPINVOKE.PEERCallbacks_qrAddError_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrAddError_get(swigCPtr);
      PeerPINVOKE.PeerQRAddErrorCallback ret = (PeerPINVOKE.PeerQRAddErrorCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRAddErrorCallback));
      return ret;
    } 
  }

  /// <summary>
  /// This name keeps the Callback suffix, as do its native accessor names; a rename here must leave
  /// the PeerPINVOKE calls unchanged.
  /// </summary>
  public PeerPINVOKE.PeerQRNatNegotiateCallback qrNatNegotiateCallback {
    set {
      PeerPINVOKE.PEERCallbacks_qrNatNegotiateCallback_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrNatNegotiateCallback_get(swigCPtr);
      PeerPINVOKE.PeerQRNatNegotiateCallback ret = (PeerPINVOKE.PeerQRNatNegotiateCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRNatNegotiateCallback));
      return ret;
    } 
  }

  public PeerPINVOKE.PeerQRPublicAddressCallback qrPublicAddressCallback {
    set {
      PeerPINVOKE.PEERCallbacks_qrPublicAddressCallback_set(swigCPtr, PeerPINVOKE.GetProtectedThunk(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_qrPublicAddressCallback_get(swigCPtr);
      PeerPINVOKE.PeerQRPublicAddressCallback ret = (PeerPINVOKE.PeerQRPublicAddressCallback)Marshal.GetDelegateForFunctionPointer(cPtr, typeof(PeerPINVOKE.PeerQRPublicAddressCallback));
      return ret;
    } 
  }

  /// <summary>
  /// param holds a raw native pointer, not a delegate: a zero pointer reads back as null, and a
  /// non-zero one is wrapped in a new SWIGTYPE_p_void on each read, so two reads give different
  /// wrapper objects for the same pointer.
  /// </summary>
  public SWIGTYPE_p_void param {
    set {
      PeerPINVOKE.PEERCallbacks_param_set(swigCPtr, SWIGTYPE_p_void.getCPtr(value));
    } 
    get {
      IntPtr cPtr = PeerPINVOKE.PEERCallbacks_param_get(swigCPtr);
      SWIGTYPE_p_void ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_void(cPtr, false);
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a fresh native struct and takes ownership with true, so this object's Dispose or
  /// finalizer deletes it; the fields start with whatever new_PEERCallbacks leaves in them.
  /// </summary>
  public PEERCallbacks() : this(PeerPINVOKE.new_PEERCallbacks(), true) {
  }

}
