// Skeleton
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Achievements
{
    public static class AchievementManager
    {
        public enum Achievement
        {
            Teamwork, Loner, SelfControl, BringOnTheNoise, PartyAnimal, Socialite, Millionaire, DividedAttention,
            Crusader, Composer, Handicap, IronMan, FragileAgile, ToughNutToCrack, SpeedDemon, SuperEgo,
            Snowflake, Indefatigable, MindControl, ComebackKing
        }

        public static void SetUnlocked(Achievement achievement, bool unlocked, Game game) { }
        public static bool IsUnlocked(Achievement achievement) { return false; }
        public static string GetName(Achievement achievement) { return achievement.ToString(); }
        public static string GetDesc(Achievement achievement) { return ""; }
    }
}
