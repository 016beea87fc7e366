// Stand-in for IndieCity's ICECoreLib, a Windows COM library of a store's sign-in and licence
// service: only the types and members IndieCityComponent uses, doing nothing. COM activation by
// class id does not exist on Linux, so the game never gets an instance of these classes. The
// licence check always answers that there is no licence.
using System;

namespace ICECoreLib
{
    public struct ServiceId
    {
        public uint Data1;
        public ushort Data2;
        public ushort Data3;
        public byte[] Data4;
    }

    public enum GameService { GameService_IndieCityLeaderboardsAndAchievements }

    public enum GameSessionEvent { GameSessionEvent_Changed }

    public enum GameSessionChangeEvent { GameSessionChangeEvent_Started, GameSessionChangeEvent_Ended }

    public enum GameSessionReasonCode { GSR_Unknown, GSR_UserRequest, GSR_NoConnection, GSR_TimeOut, GSR_BadCredentials }

    public enum LicenseState { LS_NOLICENSE }

    public interface IEventHandler
    {
        void HandleEvent(uint eventId, uint eventType, Array args);
    }

    public class CoGameSession
    {
        public int UserId { get { return 0; } }
        public uint RegisterEventHandler(uint eventId, uint eventType, IEventHandler handler) { return 0; }
        public void UnregisterEventHandler(uint cookie) { }
        public bool IsSessionStarted() { return false; }
        public void RequestStartSession() { }
        public void UpdateSession() { }
        public void EndSession() { }
    }

    public class CoUser
    {
        public string Name { get { return ""; } }
    }

    public class CoUserStore
    {
        public CoUser GetUserFromId(int userId) { return new CoUser(); }
    }

    public class CoAccessControl
    {
        public void Initialise(CoGameSession session) { }
        public LicenseState LicenseState { get { return LicenseState.LS_NOLICENSE; } }
    }
}
