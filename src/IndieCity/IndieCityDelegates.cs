/*
 * Declares the callback signatures for leaderboard page loads, notifications and session ends.
 */
namespace IndieCity
{
    public delegate void ICCLeaderboardPageLoadDelegate(bool success);
    public delegate void ICCNotificationDelegate();
    public delegate void ICCSessionEndDelegate(IndieCityComponent.SessionEndReason reason);
}
