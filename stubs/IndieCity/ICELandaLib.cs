// Stand-in for IndieCity's ICELandaLib, a Windows COM library of a store's achievement and
// leaderboard service: only the types and members IndieCityComponent uses, doing nothing. COM
// activation by class id does not exist on Linux, so the game never gets an instance.
using System;
using ICECoreLib;

namespace ICELandaLib
{
    /// <summary>
    /// Every member returns a fixed value or does nothing. Ids, counts and cookies are 0, and
    /// achievement lookups give null. The group, leaderboard and page getters build a new empty
    /// object on each call, and a page's PopulationState always stays LPS_PENDING.
    /// </summary>
    public enum LeaderboardPopulationState { LPS_PENDING, LPS_POPULATED }

    public interface IAchievementEventHandler
    {
        void OnAchievementGroupInitialised(CoAchievementGroup pGroup, bool modificationsDetected);
        void OnAchievementUnlocked(int UserId, CoAchievement pAchievement);
        void OnAchievementUpdated(long AchievementId, uint TrueValue, uint AwardCount);
        void OnAllAchievementsUpdated();
        void OnUserAchievementsFetched(int UserId, Array args);
    }

    public interface IAchievementService
    {
        uint RegisterAchievementEventHandler(IAchievementEventHandler handler);
        void UnregisterAchievementEventHandler(uint cookie);
    }

    public class CoAchievement
    {
        public long AchievementId { get { return 0; } }
    }

    public class CoAchievementGroup
    {
        public uint AchievementCount { get { return 0; } }
        public CoAchievement GetAchievementFromId(long achievementId) { return null; }
        public CoAchievement GetAchievementFromIndex(uint index) { return null; }
        public void RefreshAchievementValues() { }
    }

    public class CoAchievementManager : IAchievementService
    {
        public CoAchievementGroup AchievementGroup { get { return new CoAchievementGroup(); } }
        public void SetGameSession(CoGameSession session) { }
        public void InitialiseAchievements(object options) { }
        public void UnlockAchievement(long achievementId) { }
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
        public CoLeaderboardPage GetGlobalPage(uint pageSize) { return new CoLeaderboardPage(); }
    }

    public class CoLeaderboardManager
    {
        public void SetGameSession(CoGameSession session) { }
        public void InitialiseLeaderboards(object options) { }
        public CoLeaderboard GetLeaderboardFromId(int leaderboardId) { return new CoLeaderboard(); }
    }
}
