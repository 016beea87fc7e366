// Stand-in for the GameSpy Peer SDK's native library, i.e. the SWIG intermediary class that
// Peer.cs, PEERCallbacks.cs, qr2_buffer_s, qr2_keybuffer_s and _SBServer call. It is managed code:
// a PEER object is a LobbyConnection to the lobby server of stubs/GameSpy/LobbyServer, and the entry
// points the game reaches do their work there. Calls never block (the game asks for no blocking
// call); their callbacks run during peerThink. The other entry points throw NotSupportedException.
// Native pointers are handles into a table of managed objects.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

public class PeerPINVOKE
{
    public delegate void PeerDisconnectedCallback(IntPtr peer, string reason, IntPtr param);
    public delegate void PeerRoomMessageCallback(IntPtr peer, RoomType roomType, string nick, string message, MessageType messageType, IntPtr param);
    public delegate void PeerRoomUTMCallback(IntPtr peer, RoomType roomType, string nick, string command, string parameters, PEERBool authenticated, IntPtr param);
    public delegate void PeerRoomNameChangeCallback(IntPtr peer, RoomType roomType, IntPtr param);
    public delegate void PeerRoomModeChangedCallback(IntPtr peer, RoomType roomType, IntPtr mode, IntPtr param);
    public delegate void PeerPlayerMessageCallback(IntPtr peer, string nick, string message, MessageType messageType, IntPtr param);
    public delegate void PeerPlayerUTMCallback(IntPtr peer, string nick, string command, string parameters, PEERBool authenticated, IntPtr param);
    public delegate void PeerReadyChangedCallback(IntPtr peer, string nick, PEERBool ready, IntPtr param);
    public delegate void PeerGameStartedCallback(IntPtr peer, IntPtr server, string message, IntPtr param);
    public delegate void PeerPlayerJoinedCallback(IntPtr peer, RoomType roomType, string nick, IntPtr param);
    public delegate void PeerPlayerLeftCallback(IntPtr peer, RoomType roomType, string nick, string reason, IntPtr param);
    public delegate void PeerKickedCallback(IntPtr peer, RoomType roomType, string nick, string reason, IntPtr param);
    public delegate void PeerNewPlayerListCallback(IntPtr peer, RoomType roomType, IntPtr param);
    public delegate void PeerPlayerChangedNickCallback(IntPtr peer, RoomType roomType, string oldNick, string newNick, IntPtr param);
    public delegate void PeerPlayerInfoCallback(IntPtr peer, RoomType roomType, string nick, uint IP, int profileID, IntPtr param);
    public delegate void PeerPlayerFlagsChangedCallback(IntPtr peer, RoomType roomType, string nick, int oldFlags, int newFlags, IntPtr param);
    public delegate void PeerPingCallback(IntPtr peer, string nick, int ping, IntPtr param);
    public delegate void PeerCrossPingCallback(IntPtr peer, string nick1, string nick2, int crossPing, IntPtr param);
    public delegate void PeerGlobalKeyChangedCallback(IntPtr peer, string nick, string key, string value, IntPtr param);
    public delegate void PeerRoomKeyChangedCallback(IntPtr peer, RoomType roomType, string nick, string key, string value, IntPtr param);
    public delegate void PeerQRServerKeyCallback(IntPtr peer, int key, IntPtr buffer, IntPtr param);
    public delegate void PeerQRPlayerKeyCallback(IntPtr peer, int key, int index, IntPtr buffer, IntPtr param);
    public delegate void PeerQRTeamKeyCallback(IntPtr peer, int key, int index, IntPtr buffer, IntPtr param);
    public delegate void PeerQRKeyListCallback(IntPtr peer, qr2_key_type type, IntPtr keyBuffer, IntPtr param);
    public delegate int PeerQRCountCallback(IntPtr peer, qr2_key_type type, IntPtr param);
    public delegate void PeerQRAddErrorCallback(IntPtr peer, qr2_error_t error, string errorString, IntPtr param);
    public delegate void PeerQRNatNegotiateCallback(IntPtr peer, int cookie, IntPtr param);
    public delegate void PeerQRPublicAddressCallback(IntPtr peer, uint ip, ushort port, IntPtr param);
    public delegate void PeerConnectCallback(IntPtr peer, PEERBool success, int failureReason, IntPtr param);
    public delegate void PeerNickErrorCallback(IntPtr peer, int type, string nick, int numSuggestedNicks, IntPtr suggestedNicks, IntPtr param);
    public delegate void PeerChangeNickCallback(IntPtr peer, PEERBool success, string oldNick, string newNick, IntPtr param);
    public delegate void PeerAuthenticateCDKeyCallback(IntPtr peer, int result, string message, IntPtr param);
    public delegate void PeerJoinRoomCallback(IntPtr peer, PEERBool success, PEERJoinResult result, RoomType roomType, IntPtr param);
    public delegate void PeerListGroupRoomsCallback(IntPtr peer, PEERBool success, int groupID, IntPtr server, string name, int numWaiting, int maxWaiting, int numGames, int numPlaying, IntPtr param);
    public delegate void PeerListingGamesCallback(IntPtr peer, PEERBool success, string name, IntPtr server, PEERBool staging, int msg, int progress, IntPtr param);
    public delegate void PeerEnumPlayersCallback(IntPtr peer, PEERBool success, RoomType roomType, int index, string nick, int flags, IntPtr param);
    public delegate void PeerGetPlayerInfoCallback(IntPtr peer, PEERBool success, string nick, uint IP, int profileID, IntPtr param);
    public delegate void PeerGetGlobalKeysCallback(IntPtr peer, PEERBool success, string nick, int num, IntPtr keys, IntPtr values, IntPtr param);
    public delegate void PeerGetRoomKeysCallback(IntPtr peer, PEERBool success, RoomType roomType, string nick, int num, IntPtr keys, IntPtr values, IntPtr param);
    public delegate void PeerAutoMatchStatusCallback(IntPtr peer, PEERAutoMatchStatus status, IntPtr param);
    public delegate int PeerAutoMatchRateCallback(IntPtr peer, IntPtr match, IntPtr param);
    public delegate void NegotiateProgressFunc(NegotiateState state, IntPtr userdata);
    public delegate void NegotiateCompletedFunc(NegotiateResult result, int gamesocket, IntPtr remoteaddr, IntPtr userdata);

    /// <summary>
    /// No native call runs here, so no exception is ever left pending.
    /// </summary>
    public class SWIGPendingException
    {
        public static bool Pending { get { return false; } }

        /// <summary>
        /// Retrieve always gives null here, while a SWIG-generated wrapper returns any exception
        /// stored by a failed native call and clears it.
        /// </summary>
        public static Exception Retrieve() { return null; }
    }

    /// <summary>
    /// The callbacks stay referenced by the objects that store them, so the delegate itself is
    /// handed on.
    /// </summary>
    public static T GetProtectedThunk<T>(T callback) { return callback; }

    #region Handles
    static readonly ConcurrentDictionary<IntPtr, object> objects = new ConcurrentDictionary<IntPtr, object>();
    static long lastHandle;

    internal static IntPtr Alloc(object o)
    {
        IntPtr handle = new IntPtr(Interlocked.Increment(ref lastHandle));
        objects[handle] = o;
        return handle;
    }

    internal static T Get<T>(HandleRef handle) where T : class
    {
        object o;
        objects.TryGetValue(handle.Handle, out o);
        return (T)o;
    }

    internal static void Free(IntPtr handle)
    {
        object o;
        objects.TryRemove(handle, out o);
    }

    static LobbyConnection Peer(HandleRef peer) { return Get<LobbyConnection>(peer); }

    static LobbyGame Server(HandleRef server) { return Get<LobbyGame>(server); }

    static Exception Unsupported([CallerMemberName] string name = null)
    {
        return new NotSupportedException("PeerPINVOKE." + name + " is not provided by the GameSpy stand-in (stubs/GameSpy).");
    }
    #endregion

    #region qr2 buffers and server-browser entries
    public static int qr2_keybuffer_add(HandleRef keybuffer, int keyid) { Get<List<int>>(keybuffer).Add(keyid); return 1; }
    public static int qr2_buffer_add(HandleRef outbuf, string value) { Get<StringBuilder>(outbuf).Append(value); return 1; }
    public static int qr2_buffer_add_int(HandleRef outbuf, int value) { throw Unsupported(); }
    public static IntPtr new_qr2_buffer_s() { throw Unsupported(); }
    public static void delete_qr2_buffer_s(HandleRef jarg1) { throw Unsupported(); }
    public static string qr2_buffer_s_buffer_get(HandleRef jarg1) { throw Unsupported(); }
    public static void qr2_buffer_s_buffer_set(HandleRef jarg1, string jarg2) { throw Unsupported(); }
    public static int qr2_buffer_s_len_get(HandleRef jarg1) { throw Unsupported(); }
    public static void qr2_buffer_s_len_set(HandleRef jarg1, int jarg2) { throw Unsupported(); }
    public static IntPtr new_qr2_keybuffer_s() { throw Unsupported(); }
    public static void delete_qr2_keybuffer_s(HandleRef jarg1) { throw Unsupported(); }
    public static IntPtr qr2_keybuffer_s_keys_get(HandleRef jarg1) { throw Unsupported(); }
    public static void qr2_keybuffer_s_keys_set(HandleRef jarg1, HandleRef jarg2) { throw Unsupported(); }
    public static int qr2_keybuffer_s_numkeys_get(HandleRef jarg1) { throw Unsupported(); }
    public static void qr2_keybuffer_s_numkeys_set(HandleRef jarg1, int jarg2) { throw Unsupported(); }
    public static uint _SBServer_updatetime_get(HandleRef server) { return Server(server).UpdateTime; }
    public static string SBServerGetPublicAddress(HandleRef server) { return Server(server).Address; }
    public static string SBServerGetPrivateAddress(HandleRef server) { throw Unsupported(); }
    public static ushort SBServerGetPublicQueryPort(HandleRef server) { throw Unsupported(); }
    public static int SBServerHasPrivateAddress(HandleRef server) { throw Unsupported(); }
    public static int SBServerDirectConnect(HandleRef server) { throw Unsupported(); }
    public static int SBServerHasBasicKeys(HandleRef server) { throw Unsupported(); }
    public static string SBServerGetStringValueA(HandleRef server, string keyname, string def) { return Server(server).Value(keyname, def); }

    public static int SBServerGetIntValueA(HandleRef server, string key, int idefault)
    {
        int value;
        // Only a value that parses completely as an int is used. For example, "12abc" gives
        // idefault here, whereas the SDK reads the value with atoi and would return 12.
        return int.TryParse(Server(server).Value(key, null), out value) ? value : idefault;
    }

    public static double SBServerGetFloatValueA(HandleRef server, string key, double fdefault) { throw Unsupported(); }
    public static int SBServerGetBoolValueA(HandleRef server, string key, int bdefault) { throw Unsupported(); }
    #endregion

    #region Peer
    public static void GSIStartAvailableCheck(string gamename) { throw Unsupported(); }
    public static int GSIAvailableCheckThink() { throw Unsupported(); }

    public static IntPtr peerInitialize(HandleRef callbacks)
    {
        // The SDK copies the callbacks struct, so later changes to it do not reach this peer.
        var connection = new LobbyConnection(new Dictionary<string, object>(Get<Dictionary<string, object>>(callbacks)));
        return connection.Self = Alloc(connection);
    }

    public static void peerConnectA(HandleRef peer, string nick, int profileID, PeerNickErrorCallback nickErrorCallback, PeerConnectCallback connectCallback, HandleRef param, int blocking) { Peer(peer).Connect(nick, nickErrorCallback, connectCallback, param.Handle); }
    public static void peerConnectLoginA(HandleRef peer, int namespaceID, string email, string profilenick, string uniquenick, string password, PeerNickErrorCallback nickErrorCallback, PeerConnectCallback connectCallback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerConnectPreAuthA(HandleRef peer, string authtoken, string partnerchallenge, PeerNickErrorCallback nickErrorCallback, PeerConnectCallback connectCallback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerRetryWithNickA(HandleRef peer, string nick) { Peer(peer).Send("LOGIN", nick); }
    public static void peerRegisterUniqueNickA(HandleRef peer, int namespaceID, string uniquenick, string cdkey) { throw Unsupported(); }
    public static int peerIsConnected(HandleRef peer) { return Peer(peer).Connected ? 1 : 0; }
    public static int peerSetTitleA(HandleRef peer, string title, string qrSecretKey, string sbName, string sbSecretKey, int sbGameVersion, int sbMaxUpdates, int natNegotiate, int[] pingRooms, int[] crossPingRooms) { throw Unsupported(); }
    public static IntPtr peerGetTitleA(HandleRef peer) { throw Unsupported(); }
    public static void peerClearTitle(HandleRef peer) { throw Unsupported(); }
    public static void peerStayInRoom(HandleRef peer, int roomType) { throw Unsupported(); }
    public static void peerDisconnect(HandleRef peer) { Peer(peer).Disconnect(); }
    public static void peerShutdown(HandleRef peer) { throw Unsupported(); }
    public static void peerThink(HandleRef peer) { Peer(peer).Think(); }
    public static IntPtr peerGetChat(HandleRef peer) { throw Unsupported(); }
    public static uint peerGetPublicIP(HandleRef peer) { throw Unsupported(); }
    public static uint peerGetPrivateIP(HandleRef peer) { throw Unsupported(); }
    public static int peerGetUserID(HandleRef peer) { throw Unsupported(); }
    public static int peerGetProfileID(HandleRef peer) { throw Unsupported(); }
    public static IntPtr peerGetNickA(HandleRef peer) { throw Unsupported(); }
    public static void peerFixNickA(out string newNick, string oldNick) { throw Unsupported(); }
    public static IntPtr peerTranslateNickA(string nick, string extension) { throw Unsupported(); }
    public static void peerChangeNickA(HandleRef peer, string newNickname, PeerChangeNickCallback callback, HandleRef param, int blocking) { Peer(peer).ChangeNick(newNickname, callback, param.Handle); }
    public static void peerSetQuietMode(HandleRef peer, int quiet) { throw Unsupported(); }
    public static void peerSetAwayModeA(HandleRef peer, string reason) { throw Unsupported(); }
    public static void peerParseQueryA(HandleRef peer, string query, int len, HandleRef sender) { throw Unsupported(); }
    public static void peerAuthenticateCDKeyA(HandleRef peer, string cdkey, PeerAuthenticateCDKeyCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerSendNatNegotiateCookie(HandleRef peer, uint ip, ushort port, int cookie) { throw Unsupported(); }
    public static void peerSendMessageToServer(HandleRef peer, uint ip, ushort port, string data, int len) { throw Unsupported(); }
    public static void peerAlwaysGetPlayerInfo(HandleRef peer, int always) { throw Unsupported(); }
    public static void peerJoinTitleRoomA(HandleRef peer, HandleRef password, PeerJoinRoomCallback callback, HandleRef param, int blocking) { Peer(peer).Join(RoomType.TitleRoom, LobbyConnection.TitleRoomId, callback, param.Handle); }
    public static void peerJoinGroupRoom(HandleRef peer, int groupID, PeerJoinRoomCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    public static int peerGetGroupID(HandleRef peer) { throw Unsupported(); }
    public static void peerSetGroupID(HandleRef peer, int groupID) { throw Unsupported(); }
    /// <summary>
    /// The password argument is ignored, so a password-protected staging room is joined without a
    /// password check, unlike the SDK, which sends the password when joining the channel.
    /// </summary>
    public static void peerJoinStagingRoomA(HandleRef peer, HandleRef server, string password, PeerJoinRoomCallback callback, HandleRef param, int blocking) { Peer(peer).Join(RoomType.StagingRoom, Server(server).Id, callback, param.Handle); }
    public static void peerJoinStagingRoomByChannelA(HandleRef peer, string channel, HandleRef password, PeerJoinRoomCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    /// <summary>
    /// The password argument is ignored, so the created staging room has no password, unlike the
    /// SDK, which sets it on the room.
    /// </summary>
    public static void peerCreateStagingRoomA(HandleRef peer, string name, int maxPlayers, string password, PeerJoinRoomCallback callback, HandleRef param, int blocking) { Peer(peer).CreateStagingRoom(name, maxPlayers, callback, param.Handle); }
    public static void peerCreateStagingRoomWithSocketA(HandleRef peer, string name, int maxPlayers, HandleRef password, HandleRef socket, ushort port, PeerJoinRoomCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    /// <summary>
    /// The reason argument is dropped, whereas the SDK passes it on as the part message other
    /// players see.
    /// </summary>
    public static void peerLeaveRoomA(HandleRef peer, int roomType, string reason) { Peer(peer).Leave((RoomType)roomType); }
    public static void peerListGroupRoomsA(HandleRef peer, string fields, PeerListGroupRoomsCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    /// <summary>
    /// The fields and filter arguments are ignored, so every listed game is reported. The SDK uses
    /// filter as a server-browser query to narrow the list.
    /// </summary>
    public static void peerStartListingGamesA(HandleRef peer, byte[] fields, int numFields, string filter, PeerListingGamesCallback callback, HandleRef param) { Peer(peer).StartListingGames(callback, param.Handle); }
    public static void peerStopListingGames(HandleRef peer) { throw Unsupported(); }
    public static void peerUpdateGame(HandleRef peer, HandleRef server, int fullUpdate) { throw Unsupported(); }
    public static void peerUpdateGameByMaster(HandleRef peer, HandleRef server, int fullUpdate) { throw Unsupported(); }
    public static void peerUpdateGamePing(HandleRef peer, HandleRef server) { throw Unsupported(); }
    /// <summary>
    /// The messageType argument is ignored, so action and notice messages go out as plain room
    /// messages, unlike the SDK, which sends each type differently.
    /// </summary>
    public static void peerMessageRoomA(HandleRef peer, int roomType, string message, int messageType) { Peer(peer).MessageRoom((RoomType)roomType, message); }
    public static void peerUTMRoomA(HandleRef peer, int roomType, string command, string parameters, int authenticate) { throw Unsupported(); }
    public static void peerSetPasswordA(HandleRef peer, int roomType, HandleRef password) { throw Unsupported(); }
    public static void peerSetRoomNameA(HandleRef peer, int roomType, string name) { throw Unsupported(); }
    public static IntPtr peerGetRoomNameA(HandleRef peer, int roomType) { throw Unsupported(); }
    public static IntPtr peerGetRoomChannelA(HandleRef peer, int roomType) { throw Unsupported(); }
    public static int peerInRoom(HandleRef peer, int roomType) { return Peer(peer).InRoom((RoomType)roomType) ? 1 : 0; }
    public static void peerSetTitleRoomChannelA(HandleRef peer, string channel) { throw Unsupported(); }
    public static IntPtr peerGetHostServer(HandleRef peer) { throw Unsupported(); }
    public static void peerSetStagingRoomMaxPlayers(HandleRef peer, int maxPlayers) { throw Unsupported(); }
    public static void peerEnumPlayers(HandleRef peer, int roomType, PeerEnumPlayersCallback callback, HandleRef param) { Peer(peer).EnumPlayers((RoomType)roomType, callback, param.Handle); }
    public static void peerMessagePlayerA(HandleRef peer, string nick, string message, int messageType) { throw Unsupported(); }
    public static void peerUTMPlayerA(HandleRef peer, string nick, string command, string parameters, int authenticate) { throw Unsupported(); }
    public static void peerKickPlayerA(HandleRef peer, int roomType, string nick, string reason) { throw Unsupported(); }
    public static int peerGetPlayerPingA(HandleRef peer, string nick, HandleRef ping) { throw Unsupported(); }
    public static int peerGetPlayersCrossPingA(HandleRef peer, string nick1, string nick2, HandleRef crossPing) { throw Unsupported(); }
    public static int peerPingPlayerA(HandleRef peer, string nick) { throw Unsupported(); }
    public static int peerGetPlayerInfoNoWaitA(HandleRef peer, string nick, HandleRef IP, HandleRef profileID) { throw Unsupported(); }
    public static void peerGetPlayerInfoA(HandleRef peer, string nick, PeerGetPlayerInfoCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    public static int peerIsPlayerHostA(HandleRef peer, string nick, int roomType) { throw Unsupported(); }
    public static int peerGetPlayerFlagsA(HandleRef peer, string nick, int roomType, HandleRef flags) { throw Unsupported(); }
    public static void peerSetReady(HandleRef peer, int ready) { Peer(peer).Send("READY", ready.ToString()); }
    public static int peerGetReadyA(HandleRef peer, string nick, out int ready) { return Peer(peer).GetReady(nick, out ready) ? 1 : 0; }
    public static int peerAreAllReady(HandleRef peer) { return Peer(peer).AllReady ? 1 : 0; }
    public static void peerStartGameA(HandleRef peer, string message, int reportingOptions) { Peer(peer).StartGame(message, reportingOptions); }
    public static int peerStartReporting(HandleRef peer) { throw Unsupported(); }
    public static int peerStartReportingWithSocket(HandleRef peer, HandleRef socket, ushort port) { throw Unsupported(); }
    public static void peerStartPlaying(HandleRef peer) { throw Unsupported(); }
    public static int peerIsPlaying(HandleRef peer) { throw Unsupported(); }
    public static void peerStopGame(HandleRef peer) { throw Unsupported(); }
    public static void peerStateChanged(HandleRef peer) { Peer(peer).Report(); }
    public static void peerSetGlobalKeysA(HandleRef peer, int num, HandleRef keys, HandleRef values) { throw Unsupported(); }
    public static void peerGetPlayerGlobalKeysA(HandleRef peer, string nick, int num, HandleRef keys, PeerGetGlobalKeysCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerGetRoomGlobalKeysA(HandleRef peer, int roomType, int num, HandleRef keys, PeerGetGlobalKeysCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerSetRoomKeysA(HandleRef peer, int roomType, string nick, int num, HandleRef keys, HandleRef values) { throw Unsupported(); }
    public static void peerGetRoomKeysA(HandleRef peer, int roomType, string nick, int num, HandleRef keys, PeerGetRoomKeysCallback callback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerSetGlobalWatchKeysA(HandleRef peer, int roomType, int num, HandleRef keys, int addKeys) { throw Unsupported(); }
    public static IntPtr peerGetGlobalWatchKeyA(HandleRef peer, string nick, string key) { throw Unsupported(); }
    public static void peerSetRoomWatchKeysA(HandleRef peer, int roomType, int num, HandleRef keys, int addKeys) { throw Unsupported(); }
    public static IntPtr peerGetRoomWatchKeyA(HandleRef peer, int roomType, string nick, string key) { throw Unsupported(); }
    public static void peerStartAutoMatchA(HandleRef peer, int maxPlayers, string filter, PeerAutoMatchStatusCallback statusCallback, PeerAutoMatchRateCallback rateCallback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerStartAutoMatchWithSocketA(HandleRef peer, int maxPlayers, string filter, HandleRef socket, ushort port, PeerAutoMatchStatusCallback statusCallback, PeerAutoMatchRateCallback rateCallback, HandleRef param, int blocking) { throw Unsupported(); }
    public static void peerStopAutoMatch(HandleRef peer) { throw Unsupported(); }
    public static int peerIsAutoMatching(HandleRef peer) { throw Unsupported(); }
    public static int peerGetAutoMatchStatus(HandleRef peer) { throw Unsupported(); }
    public static int NNBeginNegotiationWithSocket(int gamesocket, int cookie, int clientindex, NegotiateProgressFunc progresscallback, NegotiateCompletedFunc completedcallback, HandleRef userdata) { throw Unsupported(); }
    public static void NNThink() { throw Unsupported(); }
    public static void NNProcessData(byte[] data, int len, HandleRef fromaddr) { throw Unsupported(); }
    public static void NNFreeNegotiateList() { throw Unsupported(); }
    public static int ptTrackUsageA(int userID, int productID, string versionUniqueID, int distributionID, int blocking) { throw Unsupported(); }
    #endregion

    #region PEERCallbacks struct (a table of callbacks by field name)
    public static IntPtr new_PEERCallbacks() { return Alloc(new Dictionary<string, object>()); }
    public static void delete_PEERCallbacks(HandleRef callbacks) { Free(callbacks.Handle); }
    static void Set(HandleRef callbacks, string field, object value) { Get<Dictionary<string, object>>(callbacks)[field] = value; }

    static IntPtr Get(HandleRef callbacks, string field)
    {
        object value;
        Get<Dictionary<string, object>>(callbacks).TryGetValue(field, out value);
        return value is Delegate ? Marshal.GetFunctionPointerForDelegate((Delegate)value) : IntPtr.Zero;
    }

    public static void PEERCallbacks_param_set(HandleRef callbacks, HandleRef value) { Set(callbacks, "param", value.Handle); }

    public static IntPtr PEERCallbacks_param_get(HandleRef callbacks)
    {
        object value;
        return Get<Dictionary<string, object>>(callbacks).TryGetValue("param", out value) ? (IntPtr)value : IntPtr.Zero;
    }

    public static void PEERCallbacks_disconnected_set(HandleRef callbacks, PeerDisconnectedCallback value) { Set(callbacks, "disconnected", value); }
    public static IntPtr PEERCallbacks_disconnected_get(HandleRef callbacks) { return Get(callbacks, "disconnected"); }
    public static void PEERCallbacks_roomMessage_set(HandleRef callbacks, PeerRoomMessageCallback value) { Set(callbacks, "roomMessage", value); }
    public static IntPtr PEERCallbacks_roomMessage_get(HandleRef callbacks) { return Get(callbacks, "roomMessage"); }
    public static void PEERCallbacks_roomUTM_set(HandleRef callbacks, PeerRoomUTMCallback value) { Set(callbacks, "roomUTM", value); }
    public static IntPtr PEERCallbacks_roomUTM_get(HandleRef callbacks) { return Get(callbacks, "roomUTM"); }
    public static void PEERCallbacks_roomNameChanged_set(HandleRef callbacks, PeerRoomNameChangeCallback value) { Set(callbacks, "roomNameChanged", value); }
    public static IntPtr PEERCallbacks_roomNameChanged_get(HandleRef callbacks) { return Get(callbacks, "roomNameChanged"); }
    public static void PEERCallbacks_roomModeChanged_set(HandleRef callbacks, PeerRoomModeChangedCallback value) { Set(callbacks, "roomModeChanged", value); }
    public static IntPtr PEERCallbacks_roomModeChanged_get(HandleRef callbacks) { return Get(callbacks, "roomModeChanged"); }
    public static void PEERCallbacks_playerMessage_set(HandleRef callbacks, PeerPlayerMessageCallback value) { Set(callbacks, "playerMessage", value); }
    public static IntPtr PEERCallbacks_playerMessage_get(HandleRef callbacks) { return Get(callbacks, "playerMessage"); }
    public static void PEERCallbacks_playerUTM_set(HandleRef callbacks, PeerPlayerUTMCallback value) { Set(callbacks, "playerUTM", value); }
    public static IntPtr PEERCallbacks_playerUTM_get(HandleRef callbacks) { return Get(callbacks, "playerUTM"); }
    public static void PEERCallbacks_readyChanged_set(HandleRef callbacks, PeerReadyChangedCallback value) { Set(callbacks, "readyChanged", value); }
    public static IntPtr PEERCallbacks_readyChanged_get(HandleRef callbacks) { return Get(callbacks, "readyChanged"); }
    public static void PEERCallbacks_gameStarted_set(HandleRef callbacks, PeerGameStartedCallback value) { Set(callbacks, "gameStarted", value); }
    public static IntPtr PEERCallbacks_gameStarted_get(HandleRef callbacks) { return Get(callbacks, "gameStarted"); }
    public static void PEERCallbacks_playerJoined_set(HandleRef callbacks, PeerPlayerJoinedCallback value) { Set(callbacks, "playerJoined", value); }
    public static IntPtr PEERCallbacks_playerJoined_get(HandleRef callbacks) { return Get(callbacks, "playerJoined"); }
    public static void PEERCallbacks_playerLeft_set(HandleRef callbacks, PeerPlayerLeftCallback value) { Set(callbacks, "playerLeft", value); }
    public static IntPtr PEERCallbacks_playerLeft_get(HandleRef callbacks) { return Get(callbacks, "playerLeft"); }
    public static void PEERCallbacks_kicked_set(HandleRef callbacks, PeerKickedCallback value) { Set(callbacks, "kicked", value); }
    public static IntPtr PEERCallbacks_kicked_get(HandleRef callbacks) { return Get(callbacks, "kicked"); }
    public static void PEERCallbacks_newPlayerList_set(HandleRef callbacks, PeerNewPlayerListCallback value) { Set(callbacks, "newPlayerList", value); }
    public static IntPtr PEERCallbacks_newPlayerList_get(HandleRef callbacks) { return Get(callbacks, "newPlayerList"); }
    public static void PEERCallbacks_playerChangedNick_set(HandleRef callbacks, PeerPlayerChangedNickCallback value) { Set(callbacks, "playerChangedNick", value); }
    public static IntPtr PEERCallbacks_playerChangedNick_get(HandleRef callbacks) { return Get(callbacks, "playerChangedNick"); }
    public static void PEERCallbacks_playerInfo_set(HandleRef callbacks, PeerPlayerInfoCallback value) { Set(callbacks, "playerInfo", value); }
    public static IntPtr PEERCallbacks_playerInfo_get(HandleRef callbacks) { return Get(callbacks, "playerInfo"); }
    public static void PEERCallbacks_playerFlagsChanged_set(HandleRef callbacks, PeerPlayerFlagsChangedCallback value) { Set(callbacks, "playerFlagsChanged", value); }
    public static IntPtr PEERCallbacks_playerFlagsChanged_get(HandleRef callbacks) { return Get(callbacks, "playerFlagsChanged"); }
    public static void PEERCallbacks_ping_set(HandleRef callbacks, PeerPingCallback value) { Set(callbacks, "ping", value); }
    public static IntPtr PEERCallbacks_ping_get(HandleRef callbacks) { return Get(callbacks, "ping"); }
    public static void PEERCallbacks_crossPing_set(HandleRef callbacks, PeerCrossPingCallback value) { Set(callbacks, "crossPing", value); }
    public static IntPtr PEERCallbacks_crossPing_get(HandleRef callbacks) { return Get(callbacks, "crossPing"); }
    public static void PEERCallbacks_globalKeyChanged_set(HandleRef callbacks, PeerGlobalKeyChangedCallback value) { Set(callbacks, "globalKeyChanged", value); }
    public static IntPtr PEERCallbacks_globalKeyChanged_get(HandleRef callbacks) { return Get(callbacks, "globalKeyChanged"); }
    public static void PEERCallbacks_roomKeyChanged_set(HandleRef callbacks, PeerRoomKeyChangedCallback value) { Set(callbacks, "roomKeyChanged", value); }
    public static IntPtr PEERCallbacks_roomKeyChanged_get(HandleRef callbacks) { return Get(callbacks, "roomKeyChanged"); }
    public static void PEERCallbacks_qrServerKey_set(HandleRef callbacks, PeerQRServerKeyCallback value) { Set(callbacks, "qrServerKey", value); }
    public static IntPtr PEERCallbacks_qrServerKey_get(HandleRef callbacks) { return Get(callbacks, "qrServerKey"); }
    public static void PEERCallbacks_qrPlayerKey_set(HandleRef callbacks, PeerQRPlayerKeyCallback value) { Set(callbacks, "qrPlayerKey", value); }
    public static IntPtr PEERCallbacks_qrPlayerKey_get(HandleRef callbacks) { return Get(callbacks, "qrPlayerKey"); }
    public static void PEERCallbacks_qrTeamKey_set(HandleRef callbacks, PeerQRTeamKeyCallback value) { Set(callbacks, "qrTeamKey", value); }
    public static IntPtr PEERCallbacks_qrTeamKey_get(HandleRef callbacks) { return Get(callbacks, "qrTeamKey"); }
    public static void PEERCallbacks_qrKeyList_set(HandleRef callbacks, PeerQRKeyListCallback value) { Set(callbacks, "qrKeyList", value); }
    public static IntPtr PEERCallbacks_qrKeyList_get(HandleRef callbacks) { return Get(callbacks, "qrKeyList"); }
    public static void PEERCallbacks_qrCount_set(HandleRef callbacks, PeerQRCountCallback value) { Set(callbacks, "qrCount", value); }
    public static IntPtr PEERCallbacks_qrCount_get(HandleRef callbacks) { return Get(callbacks, "qrCount"); }
    public static void PEERCallbacks_qrAddError_set(HandleRef callbacks, PeerQRAddErrorCallback value) { Set(callbacks, "qrAddError", value); }
    public static IntPtr PEERCallbacks_qrAddError_get(HandleRef callbacks) { return Get(callbacks, "qrAddError"); }
    public static void PEERCallbacks_qrNatNegotiateCallback_set(HandleRef callbacks, PeerQRNatNegotiateCallback value) { Set(callbacks, "qrNatNegotiateCallback", value); }
    public static IntPtr PEERCallbacks_qrNatNegotiateCallback_get(HandleRef callbacks) { return Get(callbacks, "qrNatNegotiateCallback"); }
    public static void PEERCallbacks_qrPublicAddressCallback_set(HandleRef callbacks, PeerQRPublicAddressCallback value) { Set(callbacks, "qrPublicAddressCallback", value); }
    public static IntPtr PEERCallbacks_qrPublicAddressCallback_get(HandleRef callbacks) { return Get(callbacks, "qrPublicAddressCallback"); }
    #endregion

    #region Constants (the SDK's values)
    public static int PEER_ADD_get() { return 0; }
    public static int PEER_UPDATE_get() { return 1; }
    public static int PEER_REMOVE_get() { return 2; }
    public static int PEER_CLEAR_get() { return 3; }
    public static int PEER_COMPLETE_get() { return 4; }
    public static int PEER_NICK_OK_get() { return 0; }
    public static int PEER_IN_USE_get() { return 1; }
    public static int PEER_INVALID_get() { return 2; }
    public static int PEER_UNIQUENICK_EXPIRED_get() { return 3; }
    public static int PEER_NO_UNIQUENICK_get() { return 4; }
    public static int PEER_INVALID_UNIQUENICK_get() { return 5; }
    public static int PEER_NICK_TOO_LONG_get() { return 6; }
    public static int PEER_DISCONNECTED_get() { return 0; }
    public static int PEER_NICK_ERROR_get() { return 1; }
    public static int PEER_LOGIN_FAILED_get() { return 2; }
    public static int PEER_PASSWORD_LEN_get() { return 24; }
    public static int PEER_FLAG_STAGING_get() { return 0x01; }
    public static int PEER_FLAG_READY_get() { return 0x02; }
    public static int PEER_FLAG_PLAYING_get() { return 0x04; }
    public static int PEER_FLAG_AWAY_get() { return 0x08; }
    public static int PEER_FLAG_HOST_get() { return 0x10; }
    public static int PEER_FLAG_OP_get() { return 0x20; }
    public static int PEER_FLAG_VOICE_get() { return 0x40; }
    public static int PEER_KEEP_REPORTING_get() { return 0; }
    public static int PEER_STOP_REPORTING_get() { return 1; }
    public static int PEER_REPORT_INFO_get() { return 2; }
    public static int PEER_REPORT_PLAYERS_get() { return 4; }
    #endregion
}
