/// <summary>
/// Exposes a native peer, chat-room, server-browsing, NAT-negotiation and usage-tracking library as
/// static C# methods, each a thin pass-through to the matching PeerPINVOKE entry point. On the way
/// in, wrapper objects become raw handles through their getCPtr, enum arguments become ints and
/// callback delegates go through PeerPINVOKE.GetProtectedThunk. On the way out, ints are cast to
/// enums, char pointers are copied into strings with Marshal.PtrToStringAnsi and pointers are
/// wrapped in objects. The class keeps no state of its own besides read-only constants. The shared
/// state is the handle returned by peerInitialize, which most other peer methods take as their
/// first argument.
/// </summary>
public class Peer {
  public static int qr2_keybuffer_add(qr2_keybuffer_s keybuffer, int keyid) {
    // The keybuffer wrapper is reduced to its raw pointer, so the native call sees the buffer
    // behind the wrapper; the int result is returned unchanged, with no meaning given to it here.
    int ret = PeerPINVOKE.qr2_keybuffer_add(qr2_keybuffer_s.getCPtr(keybuffer), keyid);
    return ret;
  }

  public static int qr2_buffer_add(qr2_buffer_s outbuf, string value) {
    // value crosses as a managed string marshalled by PeerPINVOKE; the wrapper itself checks
    // neither null nor empty before forwarding.
    int ret = PeerPINVOKE.qr2_buffer_add(qr2_buffer_s.getCPtr(outbuf), value);
    return ret;
  }

  public static int qr2_buffer_add_int(qr2_buffer_s outbuf, int value) {
    // Same buffer pattern as qr2_buffer_add but for an int, forwarded as a 32-bit value without
    // conversion.
    int ret = PeerPINVOKE.qr2_buffer_add_int(qr2_buffer_s.getCPtr(outbuf), value);
    return ret;
  }

  public static string SBServerGetPublicAddress(_SBServer server) {
    // The address already comes back from PeerPINVOKE as a managed string, unlike the peer getters
    // further down that copy a raw char pointer with Marshal.PtrToStringAnsi.
    string ret = PeerPINVOKE.SBServerGetPublicAddress(_SBServer.getCPtr(server));
    return ret;
  }

  public static string SBServerGetPrivateAddress(_SBServer server) {
    string ret = PeerPINVOKE.SBServerGetPrivateAddress(_SBServer.getCPtr(server));
    return ret;
  }

  public static ushort SBServerGetPublicQueryPort(_SBServer server) {
    // A ushort, so the value spans 0 to 65535; it is returned exactly as the native side reports
    // it, with no byte-order change here.
    ushort ret = PeerPINVOKE.SBServerGetPublicQueryPort(_SBServer.getCPtr(server));
    return ret;
  }

  public static int SBServerHasPrivateAddress(_SBServer server) {
    // The result stays an int rather than bool or PEERBool; the wrapper gives no meaning to its
    // values.
    int ret = PeerPINVOKE.SBServerHasPrivateAddress(_SBServer.getCPtr(server));
    return ret;
  }

  public static int SBServerDirectConnect(_SBServer server) {
    int ret = PeerPINVOKE.SBServerDirectConnect(_SBServer.getCPtr(server));
    return ret;
  }

  public static int SBServerHasBasicKeys(_SBServer server) {
    int ret = PeerPINVOKE.SBServerHasBasicKeys(_SBServer.getCPtr(server));
    return ret;
  }

  public static string SBServerGetStringValueA(_SBServer server, string keyname, string def) {
    // keyname and def travel together and the wrapper never substitutes def itself, so whether def
    // comes back is decided entirely by the native lookup.
    string ret = PeerPINVOKE.SBServerGetStringValueA(_SBServer.getCPtr(server), keyname, def);
    return ret;
  }

  public static int SBServerGetIntValueA(_SBServer server, string key, int idefault) {
    // Integer variant of the keyed lookup: key and idefault are forwarded unchanged and the int
    // result is returned as-is.
    int ret = PeerPINVOKE.SBServerGetIntValueA(_SBServer.getCPtr(server), key, idefault);
    return ret;
  }

  public static double SBServerGetFloatValueA(_SBServer server, string key, double fdefault) {
    double ret = PeerPINVOKE.SBServerGetFloatValueA(_SBServer.getCPtr(server), key, fdefault);
    return ret;
  }

  public static int SBServerGetBoolValueA(_SBServer server, string key, int bdefault) {
    // The boolean lookup uses ints for both bdefault and the result rather than PEERBool, so
    // whatever int the caller gives as default is passed through untouched.
    int ret = PeerPINVOKE.SBServerGetBoolValueA(_SBServer.getCPtr(server), key, bdefault);
    return ret;
  }

  public static void GSIStartAvailableCheck(string gamename) {
    // Returns nothing; the only outcome visible through this class is what GSIAvailableCheckThink
    // reports afterwards.
    PeerPINVOKE.GSIStartAvailableCheck(gamename);
  }

  public static GSIACResult GSIAvailableCheckThink() {
    // The native int is cast straight to GSIACResult; C# enum casts never validate, so a value
    // with no named member still arrives as a bare number.
    GSIACResult ret = (GSIACResult)PeerPINVOKE.GSIAvailableCheckThink();
    return ret;
  }

  public static SWIGTYPE_p_void peerInitialize(PEERCallbacks callbacks) {
    System.IntPtr cPtr = PeerPINVOKE.peerInitialize(PEERCallbacks.getCPtr(callbacks));
    // A zero pointer from the native side becomes null, so callers test the result before handing
    // it to any method taking a peer handle; the wrapper is built with false as its second
    // argument, unlike peerGetChat, which passes true.
    SWIGTYPE_p_void ret = (cPtr == System.IntPtr.Zero) ? null : new SWIGTYPE_p_void(cPtr, false);
    return ret;
  }

  public static void peerConnectA(SWIGTYPE_p_void peer, string nick, int profileID, PeerPINVOKE.PeerNickErrorCallback nickErrorCallback, PeerPINVOKE.PeerConnectCallback connectCallback, SWIGTYPE_p_void param, PEERBool blocking) {
    // Both delegates are routed through PeerPINVOKE.GetProtectedThunk before crossing, param is
    // forwarded as an opaque pointer, and blocking is cast from PEERBool to int; nothing is
    // returned, so the outcome is not visible from this call itself.
    PeerPINVOKE.peerConnectA(SWIGTYPE_p_void.getCPtr(peer), nick, profileID, PeerPINVOKE.GetProtectedThunk(nickErrorCallback), PeerPINVOKE.GetProtectedThunk(connectCallback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerConnectLoginA(SWIGTYPE_p_void peer, int namespaceID, string email, string profilenick, string uniquenick, string password, PeerPINVOKE.PeerNickErrorCallback nickErrorCallback, PeerPINVOKE.PeerConnectCallback connectCallback, SWIGTYPE_p_void param, PEERBool blocking) {
    // Login variant of peerConnectA: same callback, param and blocking handling, with the
    // credentials forwarded as plain managed strings for PeerPINVOKE to marshal.
    PeerPINVOKE.peerConnectLoginA(SWIGTYPE_p_void.getCPtr(peer), namespaceID, email, profilenick, uniquenick, password, PeerPINVOKE.GetProtectedThunk(nickErrorCallback), PeerPINVOKE.GetProtectedThunk(connectCallback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerConnectPreAuthA(SWIGTYPE_p_void peer, string authtoken, string partnerchallenge, PeerPINVOKE.PeerNickErrorCallback nickErrorCallback, PeerPINVOKE.PeerConnectCallback connectCallback, SWIGTYPE_p_void param, PEERBool blocking) {
    // Pre-authenticated variant: authtoken and partnerchallenge replace the nick and credential
    // arguments, and callback handling matches peerConnectA.
    PeerPINVOKE.peerConnectPreAuthA(SWIGTYPE_p_void.getCPtr(peer), authtoken, partnerchallenge, PeerPINVOKE.GetProtectedThunk(nickErrorCallback), PeerPINVOKE.GetProtectedThunk(connectCallback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerRetryWithNickA(SWIGTYPE_p_void peer, string nick) {
    // Takes only the handle and the new nick, with no callback or blocking flag of its own.
    PeerPINVOKE.peerRetryWithNickA(SWIGTYPE_p_void.getCPtr(peer), nick);
  }

  public static void peerRegisterUniqueNickA(SWIGTYPE_p_void peer, int namespaceID, string uniquenick, string cdkey) {
    PeerPINVOKE.peerRegisterUniqueNickA(SWIGTYPE_p_void.getCPtr(peer), namespaceID, uniquenick, cdkey);
  }

  public static PEERBool peerIsConnected(SWIGTYPE_p_void peer) {
    // PEERBool results in this class are casts of native ints, so values outside PEERBool's named
    // members pass through unchanged.
    PEERBool ret = (PEERBool)PeerPINVOKE.peerIsConnected(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static PEERBool peerSetTitleA(SWIGTYPE_p_void peer, string title, string qrSecretKey, string sbName, string sbSecretKey, int sbGameVersion, int sbMaxUpdates, PEERBool natNegotiate, int[] pingRooms, int[] crossPingRooms) {
    // Both int arrays are forwarded as managed arrays with no length argument beside them, so how
    // their end is found is left to PeerPINVOKE and the native code; natNegotiate is cast to int
    // like every PEERBool argument here.
    PEERBool ret = (PEERBool)PeerPINVOKE.peerSetTitleA(SWIGTYPE_p_void.getCPtr(peer), title, qrSecretKey, sbName, sbSecretKey, sbGameVersion, sbMaxUpdates, (int)natNegotiate, pingRooms, crossPingRooms);
    return ret;
  }

  public static string peerGetTitleA(SWIGTYPE_p_void peer) {
    // Marshal.PtrToStringAnsi copies the native text up to its terminating zero into a new managed
    // string and yields null when the pointer is zero, so the result needs a null check.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PeerPINVOKE.peerGetTitleA(SWIGTYPE_p_void.getCPtr(peer)));
    return ret;
  }

  public static void peerClearTitle(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerClearTitle(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static void peerStayInRoom(SWIGTYPE_p_void peer, RoomType roomType) {
    PeerPINVOKE.peerStayInRoom(SWIGTYPE_p_void.getCPtr(peer), (int)roomType);
  }

  public static void peerDisconnect(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerDisconnect(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static void peerShutdown(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerShutdown(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static void peerThink(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerThink(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static SWIGTYPE_p_CHAT peerGetChat(SWIGTYPE_p_void peer) {
    // No zero check here, unlike peerInitialize and peerGetHostServer: whatever pointer comes back
    // is wrapped, and the wrapper is built with true as its second argument.
    SWIGTYPE_p_CHAT ret = new SWIGTYPE_p_CHAT(PeerPINVOKE.peerGetChat(SWIGTYPE_p_void.getCPtr(peer)), true);
    return ret;
  }

  public static uint peerGetPublicIP(SWIGTYPE_p_void peer) {
    // The address is a raw 32-bit unsigned value; the wrapper applies no byte-order conversion or
    // formatting.
    uint ret = PeerPINVOKE.peerGetPublicIP(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static uint peerGetPrivateIP(SWIGTYPE_p_void peer) {
    // Same raw 32-bit handling as peerGetPublicIP, for the private address.
    uint ret = PeerPINVOKE.peerGetPrivateIP(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static int peerGetUserID(SWIGTYPE_p_void peer) {
    int ret = PeerPINVOKE.peerGetUserID(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static int peerGetProfileID(SWIGTYPE_p_void peer) {
    int ret = PeerPINVOKE.peerGetProfileID(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static string peerGetNickA(SWIGTYPE_p_void peer) {
    // Same copy as peerGetTitleA: the nick is copied at call time, so later native changes are not
    // reflected in the returned string, and a zero pointer gives null.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PeerPINVOKE.peerGetNickA(SWIGTYPE_p_void.getCPtr(peer)));
    return ret;
  }

  public static void peerFixNickA(out string newNick, string oldNick) {
    // Needs no peer handle; newNick is assigned through the out parameter of the PeerPINVOKE call
    // and nothing else is returned.
    PeerPINVOKE.peerFixNickA(out newNick, oldNick);
  }

  public static string peerTranslateNickA(string nick, string extension) {
    // Also handle-free; the returned pointer is copied with Marshal.PtrToStringAnsi, so a zero
    // pointer comes back as null.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PeerPINVOKE.peerTranslateNickA(nick, extension));
    return ret;
  }

  public static void peerChangeNickA(SWIGTYPE_p_void peer, string newNickname, PeerPINVOKE.PeerChangeNickCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    // Same callback pattern as peerConnectA: the delegate goes through GetProtectedThunk, param
    // stays an opaque pointer and blocking becomes an int.
    PeerPINVOKE.peerChangeNickA(SWIGTYPE_p_void.getCPtr(peer), newNickname, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerSetQuietMode(SWIGTYPE_p_void peer, PEERBool quiet) {
    PeerPINVOKE.peerSetQuietMode(SWIGTYPE_p_void.getCPtr(peer), (int)quiet);
  }

  public static void peerSetAwayModeA(SWIGTYPE_p_void peer, string reason) {
    PeerPINVOKE.peerSetAwayModeA(SWIGTYPE_p_void.getCPtr(peer), reason);
  }

  public static void peerParseQueryA(SWIGTYPE_p_void peer, string query, int len, SWIGTYPE_p_sockaddr sender) {
    // query and len are forwarded separately and the wrapper does not compare len with
    // query.Length, so the caller keeps them consistent; sender is passed as a raw socket-address
    // pointer.
    PeerPINVOKE.peerParseQueryA(SWIGTYPE_p_void.getCPtr(peer), query, len, SWIGTYPE_p_sockaddr.getCPtr(sender));
  }

  public static void peerAuthenticateCDKeyA(SWIGTYPE_p_void peer, string cdkey, PeerPINVOKE.PeerAuthenticateCDKeyCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerAuthenticateCDKeyA(SWIGTYPE_p_void.getCPtr(peer), cdkey, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerSendNatNegotiateCookie(SWIGTYPE_p_void peer, uint ip, ushort port, int cookie) {
    // ip, port and cookie are forwarded unchanged; the wrapper applies no byte-order conversion to
    // ip or port.
    PeerPINVOKE.peerSendNatNegotiateCookie(SWIGTYPE_p_void.getCPtr(peer), ip, port, cookie);
  }

  public static void peerSendMessageToServer(SWIGTYPE_p_void peer, uint ip, ushort port, string data, int len) {
    // As in peerParseQueryA, the payload string and its len travel as separate arguments with no
    // check between them here.
    PeerPINVOKE.peerSendMessageToServer(SWIGTYPE_p_void.getCPtr(peer), ip, port, data, len);
  }

  public static void peerAlwaysGetPlayerInfo(SWIGTYPE_p_void peer, PEERBool always) {
    PeerPINVOKE.peerAlwaysGetPlayerInfo(SWIGTYPE_p_void.getCPtr(peer), (int)always);
  }

  public static void peerJoinTitleRoomA(SWIGTYPE_p_void peer, SWIGTYPE_p_gsi_char password, PeerPINVOKE.PeerJoinRoomCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    // Unlike peerJoinStagingRoomA, password is a raw char-pointer wrapper rather than a managed
    // string, so the caller builds that wrapper itself.
    PeerPINVOKE.peerJoinTitleRoomA(SWIGTYPE_p_void.getCPtr(peer), SWIGTYPE_p_gsi_char.getCPtr(password), PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerJoinGroupRoom(SWIGTYPE_p_void peer, int groupID, PeerPINVOKE.PeerJoinRoomCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    // The group room is chosen by integer groupID; callback, param and blocking are handled as in
    // the other join calls.
    PeerPINVOKE.peerJoinGroupRoom(SWIGTYPE_p_void.getCPtr(peer), groupID, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static int peerGetGroupID(SWIGTYPE_p_void peer) {
    int ret = PeerPINVOKE.peerGetGroupID(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static void peerSetGroupID(SWIGTYPE_p_void peer, int groupID) {
    PeerPINVOKE.peerSetGroupID(SWIGTYPE_p_void.getCPtr(peer), groupID);
  }

  public static void peerJoinStagingRoomA(SWIGTYPE_p_void peer, _SBServer server, string password, PeerPINVOKE.PeerJoinRoomCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    // The target server is passed by raw pointer through _SBServer.getCPtr, while password here is
    // a managed string.
    PeerPINVOKE.peerJoinStagingRoomA(SWIGTYPE_p_void.getCPtr(peer), _SBServer.getCPtr(server), password, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerJoinStagingRoomByChannelA(SWIGTYPE_p_void peer, string channel, SWIGTYPE_p_gsi_char password, PeerPINVOKE.PeerJoinRoomCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerJoinStagingRoomByChannelA(SWIGTYPE_p_void.getCPtr(peer), channel, SWIGTYPE_p_gsi_char.getCPtr(password), PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerCreateStagingRoomA(SWIGTYPE_p_void peer, string name, int maxPlayers, string password, PeerPINVOKE.PeerJoinRoomCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerCreateStagingRoomA(SWIGTYPE_p_void.getCPtr(peer), name, maxPlayers, password, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerCreateStagingRoomWithSocketA(SWIGTYPE_p_void peer, string name, int maxPlayers, SWIGTYPE_p_gsi_char password, SWIGTYPE_p_SOCKET socket, ushort port, PeerPINVOKE.PeerJoinRoomCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    // socket arrives as a raw SOCKET pointer wrapper and port as a ushort, both forwarded
    // unchanged.
    PeerPINVOKE.peerCreateStagingRoomWithSocketA(SWIGTYPE_p_void.getCPtr(peer), name, maxPlayers, SWIGTYPE_p_gsi_char.getCPtr(password), SWIGTYPE_p_SOCKET.getCPtr(socket), port, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
    // After the native call, PeerPINVOKE.SWIGPendingException is checked and, if it holds an
    // exception, the one Retrieve hands back is thrown here; this check appears only in the three
    // methods that take a SOCKET wrapper.
    if (PeerPINVOKE.SWIGPendingException.Pending) throw PeerPINVOKE.SWIGPendingException.Retrieve();
  }

  public static void peerLeaveRoomA(SWIGTYPE_p_void peer, RoomType roomType, string reason) {
    PeerPINVOKE.peerLeaveRoomA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, reason);
  }

  public static void peerListGroupRoomsA(SWIGTYPE_p_void peer, string fields, PeerPINVOKE.PeerListGroupRoomsCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerListGroupRoomsA(SWIGTYPE_p_void.getCPtr(peer), fields, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerStartListingGamesA(SWIGTYPE_p_void peer, byte[] fields, int numFields, string filter, PeerPINVOKE.PeerListingGamesCallback callback, SWIGTYPE_p_void param) {
    // numFields is forwarded beside the fields byte array without comparison to fields.Length;
    // there is no blocking flag, unlike most callback-taking methods here.
    PeerPINVOKE.peerStartListingGamesA(SWIGTYPE_p_void.getCPtr(peer), fields, numFields, filter, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param));
  }

  public static void peerStopListingGames(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerStopListingGames(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static void peerUpdateGame(SWIGTYPE_p_void peer, _SBServer server, PEERBool fullUpdate) {
    // fullUpdate is cast from PEERBool to int; the server is passed by raw pointer.
    PeerPINVOKE.peerUpdateGame(SWIGTYPE_p_void.getCPtr(peer), _SBServer.getCPtr(server), (int)fullUpdate);
  }

  public static void peerUpdateGameByMaster(SWIGTYPE_p_void peer, _SBServer server, PEERBool fullUpdate) {
    PeerPINVOKE.peerUpdateGameByMaster(SWIGTYPE_p_void.getCPtr(peer), _SBServer.getCPtr(server), (int)fullUpdate);
  }

  public static void peerUpdateGamePing(SWIGTYPE_p_void peer, _SBServer server) {
    // Takes no fullUpdate flag, only the handle and the server.
    PeerPINVOKE.peerUpdateGamePing(SWIGTYPE_p_void.getCPtr(peer), _SBServer.getCPtr(server));
  }

  public static void peerMessageRoomA(SWIGTYPE_p_void peer, RoomType roomType, string message, MessageType messageType) {
    // Both roomType and messageType are enums cast to int, so their numeric values must match what
    // the native side expects.
    PeerPINVOKE.peerMessageRoomA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, message, (int)messageType);
  }

  public static void peerUTMRoomA(SWIGTYPE_p_void peer, RoomType roomType, string command, string parameters, PEERBool authenticate) {
    // authenticate is cast to int like the other PEERBool flags; command and parameters stay
    // separate strings.
    PeerPINVOKE.peerUTMRoomA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, command, parameters, (int)authenticate);
  }

  public static void peerSetPasswordA(SWIGTYPE_p_void peer, RoomType roomType, SWIGTYPE_p_gsi_char password) {
    // password is a raw char-pointer wrapper here too, not a managed string.
    PeerPINVOKE.peerSetPasswordA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, SWIGTYPE_p_gsi_char.getCPtr(password));
  }

  public static void peerSetRoomNameA(SWIGTYPE_p_void peer, RoomType roomType, string name) {
    PeerPINVOKE.peerSetRoomNameA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, name);
  }

  public static string peerGetRoomNameA(SWIGTYPE_p_void peer, RoomType roomType) {
    // Copied with Marshal.PtrToStringAnsi, so a zero pointer gives null.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PeerPINVOKE.peerGetRoomNameA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType));
    return ret;
  }

  public static string peerGetRoomChannelA(SWIGTYPE_p_void peer, RoomType roomType) {
    // Same copy as peerGetRoomNameA: a zero pointer for the channel gives null.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PeerPINVOKE.peerGetRoomChannelA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType));
    return ret;
  }

  public static PEERBool peerInRoom(SWIGTYPE_p_void peer, RoomType roomType) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerInRoom(SWIGTYPE_p_void.getCPtr(peer), (int)roomType);
    return ret;
  }

  public static void peerSetTitleRoomChannelA(SWIGTYPE_p_void peer, string channel) {
    PeerPINVOKE.peerSetTitleRoomChannelA(SWIGTYPE_p_void.getCPtr(peer), channel);
  }

  public static _SBServer peerGetHostServer(SWIGTYPE_p_void peer) {
    System.IntPtr cPtr = PeerPINVOKE.peerGetHostServer(SWIGTYPE_p_void.getCPtr(peer));
    // A zero pointer yields null, so a missing host server shows up as null rather than an
    // exception; otherwise the wrapper is built with false as its second argument.
    _SBServer ret = (cPtr == System.IntPtr.Zero) ? null : new _SBServer(cPtr, false);
    return ret;
  }

  public static void peerSetStagingRoomMaxPlayers(SWIGTYPE_p_void peer, int maxPlayers) {
    PeerPINVOKE.peerSetStagingRoomMaxPlayers(SWIGTYPE_p_void.getCPtr(peer), maxPlayers);
  }

  public static void peerEnumPlayers(SWIGTYPE_p_void peer, RoomType roomType, PeerPINVOKE.PeerEnumPlayersCallback callback, SWIGTYPE_p_void param) {
    // No blocking flag: the callback goes through GetProtectedThunk and param stays opaque.
    PeerPINVOKE.peerEnumPlayers(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param));
  }

  public static void peerMessagePlayerA(SWIGTYPE_p_void peer, string nick, string message, MessageType messageType) {
    PeerPINVOKE.peerMessagePlayerA(SWIGTYPE_p_void.getCPtr(peer), nick, message, (int)messageType);
  }

  public static void peerUTMPlayerA(SWIGTYPE_p_void peer, string nick, string command, string parameters, PEERBool authenticate) {
    PeerPINVOKE.peerUTMPlayerA(SWIGTYPE_p_void.getCPtr(peer), nick, command, parameters, (int)authenticate);
  }

  public static void peerKickPlayerA(SWIGTYPE_p_void peer, RoomType roomType, string nick, string reason) {
    PeerPINVOKE.peerKickPlayerA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, nick, reason);
  }

  public static PEERBool peerGetPlayerPingA(SWIGTYPE_p_void peer, string nick, SWIGTYPE_p_int ping) {
    // ping is passed by its raw pointer rather than as a managed out value, so anything written
    // lands in the memory that wrapper refers to; the PEERBool return is the only direct result.
    PEERBool ret = (PEERBool)PeerPINVOKE.peerGetPlayerPingA(SWIGTYPE_p_void.getCPtr(peer), nick, SWIGTYPE_p_int.getCPtr(ping));
    return ret;
  }

  public static PEERBool peerGetPlayersCrossPingA(SWIGTYPE_p_void peer, string nick1, string nick2, SWIGTYPE_p_int crossPing) {
    // Same pointer pattern as peerGetPlayerPingA, with two nicks and the crossPing wrapper.
    PEERBool ret = (PEERBool)PeerPINVOKE.peerGetPlayersCrossPingA(SWIGTYPE_p_void.getCPtr(peer), nick1, nick2, SWIGTYPE_p_int.getCPtr(crossPing));
    return ret;
  }

  public static PEERBool peerPingPlayerA(SWIGTYPE_p_void peer, string nick) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerPingPlayerA(SWIGTYPE_p_void.getCPtr(peer), nick);
    return ret;
  }

  public static PEERBool peerGetPlayerInfoNoWaitA(SWIGTYPE_p_void peer, string nick, SWIGTYPE_p_unsigned_int IP, SWIGTYPE_p_int profileID) {
    // IP and profileID are raw pointer wrappers, handled like ping above.
    PEERBool ret = (PEERBool)PeerPINVOKE.peerGetPlayerInfoNoWaitA(SWIGTYPE_p_void.getCPtr(peer), nick, SWIGTYPE_p_unsigned_int.getCPtr(IP), SWIGTYPE_p_int.getCPtr(profileID));
    return ret;
  }

  public static void peerGetPlayerInfoA(SWIGTYPE_p_void peer, string nick, PeerPINVOKE.PeerGetPlayerInfoCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerGetPlayerInfoA(SWIGTYPE_p_void.getCPtr(peer), nick, PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static PEERBool peerIsPlayerHostA(SWIGTYPE_p_void peer, string nick, RoomType roomType) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerIsPlayerHostA(SWIGTYPE_p_void.getCPtr(peer), nick, (int)roomType);
    return ret;
  }

  public static PEERBool peerGetPlayerFlagsA(SWIGTYPE_p_void peer, string nick, RoomType roomType, SWIGTYPE_p_int flags) {
    // flags is a raw int-pointer wrapper, like ping above, not a managed out value.
    PEERBool ret = (PEERBool)PeerPINVOKE.peerGetPlayerFlagsA(SWIGTYPE_p_void.getCPtr(peer), nick, (int)roomType, SWIGTYPE_p_int.getCPtr(flags));
    return ret;
  }

  public static void peerSetReady(SWIGTYPE_p_void peer, PEERBool ready) {
    PeerPINVOKE.peerSetReady(SWIGTYPE_p_void.getCPtr(peer), (int)ready);
  }

  public static PEERBool peerGetReadyA(SWIGTYPE_p_void peer, string nick, out int ready) {
    // Unlike the ping and flags getters, ready is a managed out int assigned by the PeerPINVOKE
    // call.
    PEERBool ret = (PEERBool)PeerPINVOKE.peerGetReadyA(SWIGTYPE_p_void.getCPtr(peer), nick, out ready);
    return ret;
  }

  public static PEERBool peerAreAllReady(SWIGTYPE_p_void peer) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerAreAllReady(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static void peerStartGameA(SWIGTYPE_p_void peer, string message, int reportingOptions) {
    // reportingOptions is a plain int passed unchanged; the PEER_REPORT_* constants at the end of
    // the class have the same int type.
    PeerPINVOKE.peerStartGameA(SWIGTYPE_p_void.getCPtr(peer), message, reportingOptions);
  }

  public static PEERBool peerStartReporting(SWIGTYPE_p_void peer) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerStartReporting(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static PEERBool peerStartReportingWithSocket(SWIGTYPE_p_void peer, SWIGTYPE_p_SOCKET socket, ushort port) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerStartReportingWithSocket(SWIGTYPE_p_void.getCPtr(peer), SWIGTYPE_p_SOCKET.getCPtr(socket), port);
    // Because the throw comes before the return, ret is discarded whenever a pending exception is
    // found.
    if (PeerPINVOKE.SWIGPendingException.Pending) throw PeerPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static void peerStartPlaying(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerStartPlaying(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static PEERBool peerIsPlaying(SWIGTYPE_p_void peer) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerIsPlaying(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static void peerStopGame(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerStopGame(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static void peerStateChanged(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerStateChanged(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static void peerSetGlobalKeysA(SWIGTYPE_p_void peer, int num, SWIGTYPE_p_p_gsi_char keys, SWIGTYPE_p_p_gsi_char values) {
    // num is forwarded with keys and values as raw char-pointer arrays; the wrapper checks neither
    // against num.
    PeerPINVOKE.peerSetGlobalKeysA(SWIGTYPE_p_void.getCPtr(peer), num, SWIGTYPE_p_p_gsi_char.getCPtr(keys), SWIGTYPE_p_p_gsi_char.getCPtr(values));
  }

  public static void peerGetPlayerGlobalKeysA(SWIGTYPE_p_void peer, string nick, int num, SWIGTYPE_p_p_gsi_char keys, PeerPINVOKE.PeerGetGlobalKeysCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    // keys is a raw char-pointer array whose count is given by num; callback handling matches the
    // other blocking calls.
    PeerPINVOKE.peerGetPlayerGlobalKeysA(SWIGTYPE_p_void.getCPtr(peer), nick, num, SWIGTYPE_p_p_gsi_char.getCPtr(keys), PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerGetRoomGlobalKeysA(SWIGTYPE_p_void peer, RoomType roomType, int num, SWIGTYPE_p_p_gsi_char keys, PeerPINVOKE.PeerGetGlobalKeysCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerGetRoomGlobalKeysA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, num, SWIGTYPE_p_p_gsi_char.getCPtr(keys), PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerSetRoomKeysA(SWIGTYPE_p_void peer, RoomType roomType, string nick, int num, SWIGTYPE_p_p_gsi_char keys, SWIGTYPE_p_p_gsi_char values) {
    PeerPINVOKE.peerSetRoomKeysA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, nick, num, SWIGTYPE_p_p_gsi_char.getCPtr(keys), SWIGTYPE_p_p_gsi_char.getCPtr(values));
  }

  public static void peerGetRoomKeysA(SWIGTYPE_p_void peer, RoomType roomType, string nick, int num, SWIGTYPE_p_p_gsi_char keys, PeerPINVOKE.PeerGetRoomKeysCallback callback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerGetRoomKeysA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, nick, num, SWIGTYPE_p_p_gsi_char.getCPtr(keys), PeerPINVOKE.GetProtectedThunk(callback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerSetGlobalWatchKeysA(SWIGTYPE_p_void peer, RoomType roomType, int num, SWIGTYPE_p_p_gsi_char keys, PEERBool addKeys) {
    // addKeys is cast to int; keys and num are handled as in peerSetGlobalKeysA.
    PeerPINVOKE.peerSetGlobalWatchKeysA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, num, SWIGTYPE_p_p_gsi_char.getCPtr(keys), (int)addKeys);
  }

  public static string peerGetGlobalWatchKeyA(SWIGTYPE_p_void peer, string nick, string key) {
    // Copied with Marshal.PtrToStringAnsi, so a zero pointer gives null.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PeerPINVOKE.peerGetGlobalWatchKeyA(SWIGTYPE_p_void.getCPtr(peer), nick, key));
    return ret;
  }

  public static void peerSetRoomWatchKeysA(SWIGTYPE_p_void peer, RoomType roomType, int num, SWIGTYPE_p_p_gsi_char keys, PEERBool addKeys) {
    PeerPINVOKE.peerSetRoomWatchKeysA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, num, SWIGTYPE_p_p_gsi_char.getCPtr(keys), (int)addKeys);
  }

  public static string peerGetRoomWatchKeyA(SWIGTYPE_p_void peer, RoomType roomType, string nick, string key) {
    // Same copy as peerGetGlobalWatchKeyA, scoped by roomType, which is cast to int.
    string ret = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(PeerPINVOKE.peerGetRoomWatchKeyA(SWIGTYPE_p_void.getCPtr(peer), (int)roomType, nick, key));
    return ret;
  }

  public static void peerStartAutoMatchA(SWIGTYPE_p_void peer, int maxPlayers, string filter, PeerPINVOKE.PeerAutoMatchStatusCallback statusCallback, PeerPINVOKE.PeerAutoMatchRateCallback rateCallback, SWIGTYPE_p_void param, PEERBool blocking) {
    // Two delegates, statusCallback and rateCallback, each go through GetProtectedThunk separately
    // before crossing.
    PeerPINVOKE.peerStartAutoMatchA(SWIGTYPE_p_void.getCPtr(peer), maxPlayers, filter, PeerPINVOKE.GetProtectedThunk(statusCallback), PeerPINVOKE.GetProtectedThunk(rateCallback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
  }

  public static void peerStartAutoMatchWithSocketA(SWIGTYPE_p_void peer, int maxPlayers, string filter, SWIGTYPE_p_SOCKET socket, ushort port, PeerPINVOKE.PeerAutoMatchStatusCallback statusCallback, PeerPINVOKE.PeerAutoMatchRateCallback rateCallback, SWIGTYPE_p_void param, PEERBool blocking) {
    PeerPINVOKE.peerStartAutoMatchWithSocketA(SWIGTYPE_p_void.getCPtr(peer), maxPlayers, filter, SWIGTYPE_p_SOCKET.getCPtr(socket), port, PeerPINVOKE.GetProtectedThunk(statusCallback), PeerPINVOKE.GetProtectedThunk(rateCallback), SWIGTYPE_p_void.getCPtr(param), (int)blocking);
    // Same pending-exception check as peerCreateStagingRoomWithSocketA.
    if (PeerPINVOKE.SWIGPendingException.Pending) throw PeerPINVOKE.SWIGPendingException.Retrieve();
  }

  public static void peerStopAutoMatch(SWIGTYPE_p_void peer) {
    PeerPINVOKE.peerStopAutoMatch(SWIGTYPE_p_void.getCPtr(peer));
  }

  public static PEERBool peerIsAutoMatching(SWIGTYPE_p_void peer) {
    PEERBool ret = (PEERBool)PeerPINVOKE.peerIsAutoMatching(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static PEERAutoMatchStatus peerGetAutoMatchStatus(SWIGTYPE_p_void peer) {
    // Cast from the native int to PEERAutoMatchStatus without validation.
    PEERAutoMatchStatus ret = (PEERAutoMatchStatus)PeerPINVOKE.peerGetAutoMatchStatus(SWIGTYPE_p_void.getCPtr(peer));
    return ret;
  }

  public static NegotiateError NNBeginNegotiationWithSocket(int gamesocket, int cookie, int clientindex, PeerPINVOKE.NegotiateProgressFunc progresscallback, PeerPINVOKE.NegotiateCompletedFunc completedcallback, SWIGTYPE_p_void userdata) {
    // gamesocket is a plain int rather than a SOCKET wrapper, and the NegotiateError result is an
    // unvalidated cast of the native int.
    NegotiateError ret = (NegotiateError)PeerPINVOKE.NNBeginNegotiationWithSocket(gamesocket, cookie, clientindex, PeerPINVOKE.GetProtectedThunk(progresscallback), PeerPINVOKE.GetProtectedThunk(completedcallback), SWIGTYPE_p_void.getCPtr(userdata));
    return ret;
  }

  public static void NNThink() {
    PeerPINVOKE.NNThink();
  }

  public static void NNProcessData(byte[] data, int len, SWIGTYPE_p_sockaddr_in fromaddr) {
    // data and len travel separately without comparison to data.Length; fromaddr is a raw address
    // pointer.
    PeerPINVOKE.NNProcessData(data, len, SWIGTYPE_p_sockaddr_in.getCPtr(fromaddr));
  }

  public static void NNFreeNegotiateList() {
    PeerPINVOKE.NNFreeNegotiateList();
  }

  public static int ptTrackUsageA(int userID, int productID, string versionUniqueID, int distributionID, int blocking) {
    // blocking is a plain int here, not PEERBool, and the int result is returned unchanged.
    int ret = PeerPINVOKE.ptTrackUsageA(userID, productID, versionUniqueID, distributionID, blocking);
    return ret;
  }

  /// <summary>
  /// Each constant is read once from the native side through a getter while the class's static
  /// fields are initialized, in textual order, so the numbers are never written into managed code;
  /// an exception from any getter surfaces as a TypeInitializationException.
  /// </summary>
  public static readonly int PEER_ADD = PeerPINVOKE.PEER_ADD_get();
  public static readonly int PEER_UPDATE = PeerPINVOKE.PEER_UPDATE_get();
  public static readonly int PEER_REMOVE = PeerPINVOKE.PEER_REMOVE_get();
  public static readonly int PEER_CLEAR = PeerPINVOKE.PEER_CLEAR_get();
  public static readonly int PEER_COMPLETE = PeerPINVOKE.PEER_COMPLETE_get();
  public static readonly int PEER_NICK_OK = PeerPINVOKE.PEER_NICK_OK_get();
  public static readonly int PEER_IN_USE = PeerPINVOKE.PEER_IN_USE_get();
  public static readonly int PEER_INVALID = PeerPINVOKE.PEER_INVALID_get();
  public static readonly int PEER_UNIQUENICK_EXPIRED = PeerPINVOKE.PEER_UNIQUENICK_EXPIRED_get();
  public static readonly int PEER_NO_UNIQUENICK = PeerPINVOKE.PEER_NO_UNIQUENICK_get();
  public static readonly int PEER_INVALID_UNIQUENICK = PeerPINVOKE.PEER_INVALID_UNIQUENICK_get();
  public static readonly int PEER_NICK_TOO_LONG = PeerPINVOKE.PEER_NICK_TOO_LONG_get();
  public static readonly int PEER_DISCONNECTED = PeerPINVOKE.PEER_DISCONNECTED_get();
  public static readonly int PEER_NICK_ERROR = PeerPINVOKE.PEER_NICK_ERROR_get();
  public static readonly int PEER_LOGIN_FAILED = PeerPINVOKE.PEER_LOGIN_FAILED_get();
  public static readonly int PEER_PASSWORD_LEN = PeerPINVOKE.PEER_PASSWORD_LEN_get();
  public static readonly int PEER_FLAG_STAGING = PeerPINVOKE.PEER_FLAG_STAGING_get();
  public static readonly int PEER_FLAG_READY = PeerPINVOKE.PEER_FLAG_READY_get();
  public static readonly int PEER_FLAG_PLAYING = PeerPINVOKE.PEER_FLAG_PLAYING_get();
  public static readonly int PEER_FLAG_AWAY = PeerPINVOKE.PEER_FLAG_AWAY_get();
  public static readonly int PEER_FLAG_HOST = PeerPINVOKE.PEER_FLAG_HOST_get();
  public static readonly int PEER_FLAG_OP = PeerPINVOKE.PEER_FLAG_OP_get();
  public static readonly int PEER_FLAG_VOICE = PeerPINVOKE.PEER_FLAG_VOICE_get();
  public static readonly int PEER_KEEP_REPORTING = PeerPINVOKE.PEER_KEEP_REPORTING_get();
  public static readonly int PEER_STOP_REPORTING = PeerPINVOKE.PEER_STOP_REPORTING_get();
  public static readonly int PEER_REPORT_INFO = PeerPINVOKE.PEER_REPORT_INFO_get();
  public static readonly int PEER_REPORT_PLAYERS = PeerPINVOKE.PEER_REPORT_PLAYERS_get();
}
