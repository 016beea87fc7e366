using Microsoft.Xna.Framework;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.Achievements
{
    /// <summary>
    /// Keeps the achievements of the current save slot as a bitmask in FCOptions.Achievements, one
    /// bit per Achievement value, and announces each new unlock.
    /// </summary>
    static class AchievementManager
    {
        /// <summary>
        /// The values run 0, 1, 2... in this order: they are the bit numbers in the saved mask and
        /// the indices of the icon arrays.
        /// </summary>
        public enum Achievement
        {
            PartyAnimal,
            Socialite,
            Teamwork,
            Millionaire,
            DividedAttention,
            Crusader,
            Composer,
            Handicap,
            IronMan,
            FragileAgile,
            ToughNutToCrack,
            SpeedDemon,
            SuperEgo,
            Snowflake,
            Indefatigable,
            MindControl,
            ComebackKing,
            BringOnTheNoise,
            Loner,
            SelfControl
        }

        static readonly string[] names = new string[]
        {
            "party animal", "socialite", "teamwork", "millionaire", "divided attention", "crusader",
            "composer", "handicap", "iron man", "fragile agile", "tough nut to crack", "speed demon",
            "super ego", "snowflake", "indefatigable", "mind control", "comeback king",
            "bring on the noise", "loner", "self control"
        };

        static readonly string[] descriptions = new string[]
        {
            "Host an online game.",
            "Join an online game someone else hosts.",
            "Start a team play game.",
            "Overtake more than a million boids in all.",
            "Send a chat message during an online game.",
            "Win an online team play game.",
            "Win an offline game against seven customized adversaries.",
            "Win without spending all your ego points.",
            "Win with a bare ship when nine ego points are allowed.",
            "Win with full agility and no resistance or speed.",
            "Win with full resistance and no agility or speed.",
            "Win with full speed and no agility or resistance.",
            "Win with full agility, resistance and speed.",
            "Win a team play game with an insignia nobody else has.",
            "Win without losing a single boid.",
            "Win without taking a single grey boid.",
            "Win after falling from over ten boids to ten or fewer.",
            "Set a music volume above zero in the options.",
            "Have one boid or fewer for the first two minutes of a game.",
            "Hold every boid but one for a whole minute."
        };

        /// <summary>
        /// Sets the achievement's bit and saves the options; a new unlock is shown by the game's
        /// AchievementGetDisplayComponent. Nothing happens when the bit already has that state,
        /// so callers may call this every frame.
        /// </summary>
        public static void SetUnlocked(Achievement achievement, bool unlocked, Game game)
        {
            if (IsUnlocked(achievement) == unlocked)
            {
                return;
            }
            uint bit = 1u << (int)achievement;
            FCOptions.Achievements = unlocked ? FCOptions.Achievements | bit : FCOptions.Achievements & ~bit;
            if (unlocked)
            {
                foreach (GameComponent component in game.Components)
                {
                    if (component is AchievementGetDisplayComponent)
                    {
                        (component as AchievementGetDisplayComponent).Get(achievement, GetName(achievement), GetDesc(achievement));
                    }
                }
            }
        }

        public static bool IsUnlocked(Achievement achievement)
        {
            return (FCOptions.Achievements & (1u << (int)achievement)) != 0;
        }

        public static string GetName(Achievement achievement)
        {
            return names[(int)achievement];
        }

        public static string GetDesc(Achievement achievement)
        {
            return descriptions[(int)achievement];
        }
    }
}
