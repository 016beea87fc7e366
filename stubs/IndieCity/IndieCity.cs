// Compile-only skeleton of the IndieCity COM types (replaced by the stand-in).
using System;

namespace ICECoreLib
{
    public struct ServiceId { public uint Data1; public ushort Data2; public ushort Data3; public byte[] Data4; }
    public enum GameService { GameService_IndieCityLeaderboardsAndAchievements }
    public enum LicenseState { LS_NOLICENSE, LS_LICENSED }
    public enum GameSessionEvent { GameSessionEvent_Changed }
    public enum GameSessionChangeEvent { GameSessionChangeEvent_Started, GameSessionChangeEvent_Ended }
    public enum GameSessionReasonCode { GSR_UserRequest, GSR_NoConnection, GSR_TimeOut, GSR_BadCredentials, GSR_Unknown }
    public interface IEventHandler { void HandleEvent(uint eventId, uint eventType, Array args); }
    public class User { public string Name { get { return null; } } }
    public class UserStore { public User GetUserFromId(int id) { return null; } }
    public class CoGameSession
    {
        public uint RegisterEventHandler(uint a, uint b, IEventHandler handler) { return 0; }
        public void UnregisterEventHandler(uint cookie) { }
        public bool IsSessionStarted() { return false; }
        public void EndSession() { }
        public void RequestStartSession() { }
        public void UpdateSession() { }
        public int UserId { get { return 0; } }
    }
    public class CoAccessControl
    {
        public void Initialise(CoGameSession session) { }
        public LicenseState LicenseState { get { return LicenseState.LS_NOLICENSE; } }
    }
}

namespace ICEBridgeLib
{
    using ICECoreLib;
    public class CoBridge2
    {
        public void Initialise(string gameId) { }
        public void SetServiceCredentials(GameService service, ServiceId id, string secret) { }
        public CoGameSession CreateDefaultGameSession() { return null; }
        public UserStore UserStore { get { return null; } }
    }
}

namespace ICELandaLib
{
    using ICECoreLib;
    public enum LeaderboardPopulationState { LPS_PENDING, LPS_POPULATED }
    public class CoAchievement { public long AchievementId { get { return 0; } } }
    public class CoAchievementGroup
    {
        public uint AchievementCount { get { return 0; } }
        public CoAchievement GetAchievementFromId(long id) { return null; }
        public CoAchievement GetAchievementFromIndex(uint index) { return null; }
        public void RefreshAchievementValues() { }
    }
    public interface IAchievementEventHandler
    {
        void OnAchievementGroupInitialised(CoAchievementGroup group, bool success);
        void OnAchievementUnlocked(int UserId, CoAchievement achievement);
        void OnAchievementUpdated(long AchievementId, uint TrueValue, uint AwardCount);
        void OnAllAchievementsUpdated();
        void OnUserAchievementsFetched(int UserId, Array args);
    }
    public interface IAchievementService
    {
        uint RegisterAchievementEventHandler(IAchievementEventHandler handler);
        void UnregisterAchievementEventHandler(uint cookie);
    }
    public class CoAchievementManager : IAchievementService
    {
        public void SetGameSession(CoGameSession session) { }
        public void InitialiseAchievements(object o) { }
        public CoAchievementGroup AchievementGroup { get { return null; } }
        public void UnlockAchievement(long id) { }
        public void GetUserAchievementList(int userId) { }
        public uint RegisterAchievementEventHandler(IAchievementEventHandler handler) { return 0; }
        public void UnregisterAchievementEventHandler(uint cookie) { }
    }
    public class CoLeaderboardPage
    {
        public LeaderboardPopulationState PopulationState { get { return LeaderboardPopulationState.LPS_PENDING; } }
        public void RequestFirst() { }
        public void RequestLast() { }
        public void RequestPrev() { }
        public void RequestNext() { }
    }
    public class CoLeaderboard
    {
        public void PostScore(long score) { }
        public CoLeaderboardPage GetGlobalPage(uint size) { return null; }
    }
    public class CoLeaderboardManager
    {
        public void SetGameSession(CoGameSession session) { }
        public void InitialiseLeaderboards(object o) { }
        public CoLeaderboard GetLeaderboardFromId(int id) { return null; }
    }
}
