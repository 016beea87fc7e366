// Compile-only skeleton of the GameSpy Peer library's intermediary (replaced by the stand-in).
using System;
using System.Runtime.InteropServices;

public class PeerPINVOKE
{
  static Exception Missing() { return new NotSupportedException("GameSpy Peer stand-in: not written yet"); }
  public class SWIGPendingException
  {
    public static bool Pending { get { return false; } }
    public static Exception Retrieve() { return null; }
  }
  public static T GetProtectedThunk<T>(T d) { return d; }
  public static int qr2_keybuffer_add(HandleRef a0, int a1) { throw Missing(); }
  public static int qr2_buffer_add(HandleRef a0, string a1) { throw Missing(); }
  public static int qr2_buffer_add_int(HandleRef a0, int a1) { throw Missing(); }
  public static string SBServerGetPublicAddress(HandleRef a0) { throw Missing(); }
  public static string SBServerGetPrivateAddress(HandleRef a0) { throw Missing(); }
  public static ushort SBServerGetPublicQueryPort(HandleRef a0) { throw Missing(); }
  public static int SBServerHasPrivateAddress(HandleRef a0) { throw Missing(); }
  public static int SBServerDirectConnect(HandleRef a0) { throw Missing(); }
  public static int SBServerHasBasicKeys(HandleRef a0) { throw Missing(); }
  public static string SBServerGetStringValueA(HandleRef a0, string a1, string a2) { throw Missing(); }
  public static int SBServerGetIntValueA(HandleRef a0, string a1, int a2) { throw Missing(); }
  public static double SBServerGetFloatValueA(HandleRef a0, string a1, double a2) { throw Missing(); }
  public static int SBServerGetBoolValueA(HandleRef a0, string a1, int a2) { throw Missing(); }
  public static void GSIStartAvailableCheck(string a0) { throw Missing(); }
  public static int GSIAvailableCheckThink() { throw Missing(); }
  public static IntPtr peerInitialize(HandleRef a0) { throw Missing(); }
  public static void peerConnectA(HandleRef a0, string a1, int a2, PeerNickErrorCallback a3, PeerConnectCallback a4, HandleRef a5, int a6) { throw Missing(); }
  public static void peerConnectLoginA(HandleRef a0, int a1, string a2, string a3, string a4, string a5, PeerNickErrorCallback a6, PeerConnectCallback a7, HandleRef a8, int a9) { throw Missing(); }
  public static void peerConnectPreAuthA(HandleRef a0, string a1, string a2, PeerNickErrorCallback a3, PeerConnectCallback a4, HandleRef a5, int a6) { throw Missing(); }
  public static void peerRetryWithNickA(HandleRef a0, string a1) { throw Missing(); }
  public static void peerRegisterUniqueNickA(HandleRef a0, int a1, string a2, string a3) { throw Missing(); }
  public static int peerIsConnected(HandleRef a0) { throw Missing(); }
  public static int peerSetTitleA(HandleRef a0, string a1, string a2, string a3, string a4, int a5, int a6, int a7, int[] a8, int[] a9) { throw Missing(); }
  public static IntPtr peerGetTitleA(HandleRef a0) { throw Missing(); }
  public static void peerClearTitle(HandleRef a0) { throw Missing(); }
  public static void peerStayInRoom(HandleRef a0, int a1) { throw Missing(); }
  public static void peerDisconnect(HandleRef a0) { throw Missing(); }
  public static void peerShutdown(HandleRef a0) { throw Missing(); }
  public static void peerThink(HandleRef a0) { throw Missing(); }
  public static IntPtr peerGetChat(HandleRef a0) { throw Missing(); }
  public static uint peerGetPublicIP(HandleRef a0) { throw Missing(); }
  public static uint peerGetPrivateIP(HandleRef a0) { throw Missing(); }
  public static int peerGetUserID(HandleRef a0) { throw Missing(); }
  public static int peerGetProfileID(HandleRef a0) { throw Missing(); }
  public static IntPtr peerGetNickA(HandleRef a0) { throw Missing(); }
  public static void peerFixNickA(out string a0, string a1) { a0 = default; throw Missing(); }
  public static IntPtr peerTranslateNickA(string a0, string a1) { throw Missing(); }
  public static void peerChangeNickA(HandleRef a0, string a1, PeerChangeNickCallback a2, HandleRef a3, int a4) { throw Missing(); }
  public static void peerSetQuietMode(HandleRef a0, int a1) { throw Missing(); }
  public static void peerSetAwayModeA(HandleRef a0, string a1) { throw Missing(); }
  public static void peerParseQueryA(HandleRef a0, string a1, int a2, HandleRef a3) { throw Missing(); }
  public static void peerAuthenticateCDKeyA(HandleRef a0, string a1, PeerAuthenticateCDKeyCallback a2, HandleRef a3, int a4) { throw Missing(); }
  public static void peerSendNatNegotiateCookie(HandleRef a0, uint a1, ushort a2, int a3) { throw Missing(); }
  public static void peerSendMessageToServer(HandleRef a0, uint a1, ushort a2, string a3, int a4) { throw Missing(); }
  public static void peerAlwaysGetPlayerInfo(HandleRef a0, int a1) { throw Missing(); }
  public static void peerJoinTitleRoomA(HandleRef a0, HandleRef a1, PeerJoinRoomCallback a2, HandleRef a3, int a4) { throw Missing(); }
  public static void peerJoinGroupRoom(HandleRef a0, int a1, PeerJoinRoomCallback a2, HandleRef a3, int a4) { throw Missing(); }
  public static int peerGetGroupID(HandleRef a0) { throw Missing(); }
  public static void peerSetGroupID(HandleRef a0, int a1) { throw Missing(); }
  public static void peerJoinStagingRoomA(HandleRef a0, HandleRef a1, string a2, PeerJoinRoomCallback a3, HandleRef a4, int a5) { throw Missing(); }
  public static void peerJoinStagingRoomByChannelA(HandleRef a0, string a1, HandleRef a2, PeerJoinRoomCallback a3, HandleRef a4, int a5) { throw Missing(); }
  public static void peerCreateStagingRoomA(HandleRef a0, string a1, int a2, string a3, PeerJoinRoomCallback a4, HandleRef a5, int a6) { throw Missing(); }
  public static void peerCreateStagingRoomWithSocketA(HandleRef a0, string a1, int a2, HandleRef a3, HandleRef a4, ushort a5, PeerJoinRoomCallback a6, HandleRef a7, int a8) { throw Missing(); }
  public static void peerLeaveRoomA(HandleRef a0, int a1, string a2) { throw Missing(); }
  public static void peerListGroupRoomsA(HandleRef a0, string a1, PeerListGroupRoomsCallback a2, HandleRef a3, int a4) { throw Missing(); }
  public static void peerStartListingGamesA(HandleRef a0, byte[] a1, int a2, string a3, PeerListingGamesCallback a4, HandleRef a5) { throw Missing(); }
  public static void peerStopListingGames(HandleRef a0) { throw Missing(); }
  public static void peerUpdateGame(HandleRef a0, HandleRef a1, int a2) { throw Missing(); }
  public static void peerUpdateGameByMaster(HandleRef a0, HandleRef a1, int a2) { throw Missing(); }
  public static void peerUpdateGamePing(HandleRef a0, HandleRef a1) { throw Missing(); }
  public static void peerMessageRoomA(HandleRef a0, int a1, string a2, int a3) { throw Missing(); }
  public static void peerUTMRoomA(HandleRef a0, int a1, string a2, string a3, int a4) { throw Missing(); }
  public static void peerSetPasswordA(HandleRef a0, int a1, HandleRef a2) { throw Missing(); }
  public static void peerSetRoomNameA(HandleRef a0, int a1, string a2) { throw Missing(); }
  public static IntPtr peerGetRoomNameA(HandleRef a0, int a1) { throw Missing(); }
  public static IntPtr peerGetRoomChannelA(HandleRef a0, int a1) { throw Missing(); }
  public static int peerInRoom(HandleRef a0, int a1) { throw Missing(); }
  public static void peerSetTitleRoomChannelA(HandleRef a0, string a1) { throw Missing(); }
  public static IntPtr peerGetHostServer(HandleRef a0) { throw Missing(); }
  public static void peerSetStagingRoomMaxPlayers(HandleRef a0, int a1) { throw Missing(); }
  public static void peerEnumPlayers(HandleRef a0, int a1, PeerEnumPlayersCallback a2, HandleRef a3) { throw Missing(); }
  public static void peerMessagePlayerA(HandleRef a0, string a1, string a2, int a3) { throw Missing(); }
  public static void peerUTMPlayerA(HandleRef a0, string a1, string a2, string a3, int a4) { throw Missing(); }
  public static void peerKickPlayerA(HandleRef a0, int a1, string a2, string a3) { throw Missing(); }
  public static int peerGetPlayerPingA(HandleRef a0, string a1, HandleRef a2) { throw Missing(); }
  public static int peerGetPlayersCrossPingA(HandleRef a0, string a1, string a2, HandleRef a3) { throw Missing(); }
  public static int peerPingPlayerA(HandleRef a0, string a1) { throw Missing(); }
  public static int peerGetPlayerInfoNoWaitA(HandleRef a0, string a1, HandleRef a2, HandleRef a3) { throw Missing(); }
  public static void peerGetPlayerInfoA(HandleRef a0, string a1, PeerGetPlayerInfoCallback a2, HandleRef a3, int a4) { throw Missing(); }
  public static int peerIsPlayerHostA(HandleRef a0, string a1, int a2) { throw Missing(); }
  public static int peerGetPlayerFlagsA(HandleRef a0, string a1, int a2, HandleRef a3) { throw Missing(); }
  public static void peerSetReady(HandleRef a0, int a1) { throw Missing(); }
  public static int peerGetReadyA(HandleRef a0, string a1, out int a2) { a2 = default; throw Missing(); }
  public static int peerAreAllReady(HandleRef a0) { throw Missing(); }
  public static void peerStartGameA(HandleRef a0, string a1, int a2) { throw Missing(); }
  public static int peerStartReporting(HandleRef a0) { throw Missing(); }
  public static int peerStartReportingWithSocket(HandleRef a0, HandleRef a1, ushort a2) { throw Missing(); }
  public static void peerStartPlaying(HandleRef a0) { throw Missing(); }
  public static int peerIsPlaying(HandleRef a0) { throw Missing(); }
  public static void peerStopGame(HandleRef a0) { throw Missing(); }
  public static void peerStateChanged(HandleRef a0) { throw Missing(); }
  public static void peerSetGlobalKeysA(HandleRef a0, int a1, HandleRef a2, HandleRef a3) { throw Missing(); }
  public static void peerGetPlayerGlobalKeysA(HandleRef a0, string a1, int a2, HandleRef a3, PeerGetGlobalKeysCallback a4, HandleRef a5, int a6) { throw Missing(); }
  public static void peerGetRoomGlobalKeysA(HandleRef a0, int a1, int a2, HandleRef a3, PeerGetGlobalKeysCallback a4, HandleRef a5, int a6) { throw Missing(); }
  public static void peerSetRoomKeysA(HandleRef a0, int a1, string a2, int a3, HandleRef a4, HandleRef a5) { throw Missing(); }
  public static void peerGetRoomKeysA(HandleRef a0, int a1, string a2, int a3, HandleRef a4, PeerGetRoomKeysCallback a5, HandleRef a6, int a7) { throw Missing(); }
  public static void peerSetGlobalWatchKeysA(HandleRef a0, int a1, int a2, HandleRef a3, int a4) { throw Missing(); }
  public static IntPtr peerGetGlobalWatchKeyA(HandleRef a0, string a1, string a2) { throw Missing(); }
  public static void peerSetRoomWatchKeysA(HandleRef a0, int a1, int a2, HandleRef a3, int a4) { throw Missing(); }
  public static IntPtr peerGetRoomWatchKeyA(HandleRef a0, int a1, string a2, string a3) { throw Missing(); }
  public static void peerStartAutoMatchA(HandleRef a0, int a1, string a2, PeerAutoMatchStatusCallback a3, PeerAutoMatchRateCallback a4, HandleRef a5, int a6) { throw Missing(); }
  public static void peerStartAutoMatchWithSocketA(HandleRef a0, int a1, string a2, HandleRef a3, ushort a4, PeerAutoMatchStatusCallback a5, PeerAutoMatchRateCallback a6, HandleRef a7, int a8) { throw Missing(); }
  public static void peerStopAutoMatch(HandleRef a0) { throw Missing(); }
  public static int peerIsAutoMatching(HandleRef a0) { throw Missing(); }
  public static int peerGetAutoMatchStatus(HandleRef a0) { throw Missing(); }
  public static int NNBeginNegotiationWithSocket(int a0, int a1, int a2, NegotiateProgressFunc a3, NegotiateCompletedFunc a4, HandleRef a5) { throw Missing(); }
  public static void NNThink() { throw Missing(); }
  public static void NNProcessData(byte[] a0, int a1, HandleRef a2) { throw Missing(); }
  public static void NNFreeNegotiateList() { throw Missing(); }
  public static int ptTrackUsageA(int a0, int a1, string a2, int a3, int a4) { throw Missing(); }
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
  public static void PEERCallbacks_disconnected_set(HandleRef a0, PeerDisconnectedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_disconnected_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_roomMessage_set(HandleRef a0, PeerRoomMessageCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_roomMessage_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_roomUTM_set(HandleRef a0, PeerRoomUTMCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_roomUTM_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_roomNameChanged_set(HandleRef a0, PeerRoomNameChangeCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_roomNameChanged_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_roomModeChanged_set(HandleRef a0, PeerRoomModeChangedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_roomModeChanged_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_playerMessage_set(HandleRef a0, PeerPlayerMessageCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_playerMessage_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_playerUTM_set(HandleRef a0, PeerPlayerUTMCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_playerUTM_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_readyChanged_set(HandleRef a0, PeerReadyChangedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_readyChanged_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_gameStarted_set(HandleRef a0, PeerGameStartedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_gameStarted_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_playerJoined_set(HandleRef a0, PeerPlayerJoinedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_playerJoined_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_playerLeft_set(HandleRef a0, PeerPlayerLeftCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_playerLeft_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_kicked_set(HandleRef a0, PeerKickedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_kicked_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_newPlayerList_set(HandleRef a0, PeerNewPlayerListCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_newPlayerList_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_playerChangedNick_set(HandleRef a0, PeerPlayerChangedNickCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_playerChangedNick_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_playerInfo_set(HandleRef a0, PeerPlayerInfoCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_playerInfo_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_playerFlagsChanged_set(HandleRef a0, PeerPlayerFlagsChangedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_playerFlagsChanged_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_ping_set(HandleRef a0, PeerPingCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_ping_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_crossPing_set(HandleRef a0, PeerCrossPingCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_crossPing_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_globalKeyChanged_set(HandleRef a0, PeerGlobalKeyChangedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_globalKeyChanged_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_roomKeyChanged_set(HandleRef a0, PeerRoomKeyChangedCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_roomKeyChanged_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrServerKey_set(HandleRef a0, PeerQRServerKeyCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrServerKey_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrPlayerKey_set(HandleRef a0, PeerQRPlayerKeyCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrPlayerKey_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrTeamKey_set(HandleRef a0, PeerQRTeamKeyCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrTeamKey_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrKeyList_set(HandleRef a0, PeerQRKeyListCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrKeyList_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrCount_set(HandleRef a0, PeerQRCountCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrCount_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrAddError_set(HandleRef a0, PeerQRAddErrorCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrAddError_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrNatNegotiateCallback_set(HandleRef a0, PeerQRNatNegotiateCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrNatNegotiateCallback_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_qrPublicAddressCallback_set(HandleRef a0, PeerQRPublicAddressCallback a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_qrPublicAddressCallback_get(HandleRef a0) { throw Missing(); }
  public static void PEERCallbacks_param_set(HandleRef a0, HandleRef a1) { throw Missing(); }
  public static IntPtr PEERCallbacks_param_get(HandleRef a0) { throw Missing(); }
  public static IntPtr new_PEERCallbacks() { throw Missing(); }
  public static void delete_PEERCallbacks(HandleRef a0) { throw Missing(); }
  public static IntPtr new_qr2_buffer_s() { throw Missing(); }
  public static void delete_qr2_buffer_s(HandleRef a0) { throw Missing(); }
  public static IntPtr new_qr2_keybuffer_s() { throw Missing(); }
  public static void delete_qr2_keybuffer_s(HandleRef a0) { throw Missing(); }
  public static string qr2_buffer_s_buffer_get(HandleRef a0) { throw Missing(); }
  public static void qr2_buffer_s_buffer_set(HandleRef a0, string a1) { throw Missing(); }
  public static int qr2_buffer_s_len_get(HandleRef a0) { throw Missing(); }
  public static void qr2_buffer_s_len_set(HandleRef a0, int a1) { throw Missing(); }
  public static IntPtr qr2_keybuffer_s_keys_get(HandleRef a0) { throw Missing(); }
  public static void qr2_keybuffer_s_keys_set(HandleRef a0, HandleRef a1) { throw Missing(); }
  public static int qr2_keybuffer_s_numkeys_get(HandleRef a0) { throw Missing(); }
  public static void qr2_keybuffer_s_numkeys_set(HandleRef a0, int a1) { throw Missing(); }
  public static int PEER_ADD_get() { throw Missing(); }
  public static int PEER_UPDATE_get() { throw Missing(); }
  public static int PEER_REMOVE_get() { throw Missing(); }
  public static int PEER_CLEAR_get() { throw Missing(); }
  public static int PEER_COMPLETE_get() { throw Missing(); }
  public static int PEER_NICK_OK_get() { throw Missing(); }
  public static int PEER_IN_USE_get() { throw Missing(); }
  public static int PEER_INVALID_get() { throw Missing(); }
  public static int PEER_UNIQUENICK_EXPIRED_get() { throw Missing(); }
  public static int PEER_NO_UNIQUENICK_get() { throw Missing(); }
  public static int PEER_INVALID_UNIQUENICK_get() { throw Missing(); }
  public static int PEER_NICK_TOO_LONG_get() { throw Missing(); }
  public static int PEER_DISCONNECTED_get() { throw Missing(); }
  public static int PEER_NICK_ERROR_get() { throw Missing(); }
  public static int PEER_LOGIN_FAILED_get() { throw Missing(); }
  public static int PEER_PASSWORD_LEN_get() { throw Missing(); }
  public static int PEER_FLAG_STAGING_get() { throw Missing(); }
  public static int PEER_FLAG_READY_get() { throw Missing(); }
  public static int PEER_FLAG_PLAYING_get() { throw Missing(); }
  public static int PEER_FLAG_AWAY_get() { throw Missing(); }
  public static int PEER_FLAG_HOST_get() { throw Missing(); }
  public static int PEER_FLAG_OP_get() { throw Missing(); }
  public static int PEER_FLAG_VOICE_get() { throw Missing(); }
  public static int PEER_KEEP_REPORTING_get() { throw Missing(); }
  public static int PEER_STOP_REPORTING_get() { throw Missing(); }
  public static int PEER_REPORT_INFO_get() { throw Missing(); }
  public static int PEER_REPORT_PLAYERS_get() { throw Missing(); }
}
