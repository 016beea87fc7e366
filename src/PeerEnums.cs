/// <summary>
/// Mirrors native enumerations as C# enums. Each member's value is its zero-based position unless
/// it is set explicitly, so reordering members changes the values exchanged with native code.
/// </summary>
public enum GSIACResult
{
    GSIACWaiting,
    GSIACAvailable,
    GSIACUnavailable,
    GSIACTemporarilyUnavailable
}

public enum GSIDebugCategory
{
    GSIDebugCat_App,
    GSIDebugCat_GP,
    GSIDebugCat_Peer,
    GSIDebugCat_QR2,
    GSIDebugCat_SB,
    GSIDebugCat_Voice,
    GSIDebugCat_AD,
    GSIDebugCat_NatNeg,
    GSIDebugCat_HTTP,
    GSIDebugCat_CDKey,
    GSIDebugCat_Direct2Game,
    GSIDebugCat_Brigades,
    GSIDebugCat_AuthService,
    GSIDebugCat_Common,
    /// <summary>
    /// GSIDebugCat_Count is 14, the number of categories before it, and GSIDebugCat_All takes the
    /// same value, so the two compare equal.
    /// </summary>
    GSIDebugCat_Count,
    GSIDebugCat_All = GSIDebugCat_Count
}

public enum GSIDebugType
{
    GSIDebugType_Network,
    GSIDebugType_File,
    GSIDebugType_Memory,
    GSIDebugType_State,
    GSIDebugType_Misc,
    /// <summary>
    /// GSIDebugType_Count is 5, and GSIDebugType_All shares that value.
    /// </summary>
    GSIDebugType_Count,
    GSIDebugType_All = GSIDebugType_Count
}

public enum MessageType
{
    NormalMessage,
    ActionMessage,
    NoticeMessage
}

public enum NegotiateError
{
    ne_noerror,
    ne_allocerror,
    ne_socketerror,
    ne_dnserror
}

public enum NegotiateResult
{
    nr_success,
    nr_deadbeatpartner,
    nr_inittimeout,
    nr_pingtimeout,
    nr_unknownerror,
    nr_noresult
}

public enum NegotiateState
{
    ns_preinitsent,
    ns_preinitack,
    ns_initsent,
    ns_initack,
    ns_connectping,
    ns_finished,
    ns_canceled,
    ns_reportsent,
    ns_reportack
}

public enum PEERAutoMatchStatus
{
    PEERFailed,
    PEERSearching,
    PEERWaiting,
    PEERStaging,
    PEERReady,
    PEERComplete
}

public enum PEERBool
{
    PEERFalse,
    PEERTrue
}

public enum PEERJoinResult
{
    PEERJoinSuccess,
    PEERFullRoom,
    PEERInviteOnlyRoom,
    PEERBannedFromRoom,
    PEERBadPassword,
    PEERAlreadyInRoom,
    PEERNoTitleSet,
    PEERNoConnection,
    PEERAutoMatching,
    PEERJoinFailed
}

public enum RoomType
{
    TitleRoom,
    GroupRoom,
    StagingRoom,
    /// <summary>
    /// NumRooms is 3, the count of the room types above it.
    /// </summary>
    NumRooms
}

public enum qr2_error_t
{
    e_qrnoerror,
    e_qrwsockerror,
    e_qrbinderror,
    e_qrdnserror,
    e_qrconnerror,
    e_qrnochallengeerror,
    /// <summary>
    /// qr2_error_t_count is 6, the number of error codes before it.
    /// </summary>
    qr2_error_t_count
}

public enum qr2_key_type
{
    key_server,
    key_player,
    key_team,
    /// <summary>
    /// key_type_count is 3, the number of key types before it.
    /// </summary>
    key_type_count
}
