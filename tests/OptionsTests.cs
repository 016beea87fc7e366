using System;
using System.IO;
using System.Reflection.Emit;
using Microsoft.Xna.Framework;
using NetworkStateManagement.Achievements;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// FCOptions is static and read once at start: each test points options.dat at a fresh folder
    /// and reruns its loading, as a restart of the game would. They open a game window, so they
    /// run one at a time with the other tests that do.
    /// </summary>
    [Collection("Game window")]
    public class OptionsTests
    {
        static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "influence-" + Guid.NewGuid().ToString("N")) + "/";
        }

        /// <summary>
        /// Runs FCOptions' static constructor again, which loads options.dat from the folder.
        /// (Reflection's Invoke skips a type initializer that has already run; a direct call
        /// doesn't.)
        /// </summary>
        static void Restart(string folder)
        {
            FCOptionsLocation.FILE_LOCATION = folder;
            DynamicMethod load = new DynamicMethod("Load", null, null, typeof(OptionsTests).Module, true);
            ILGenerator il = load.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(FCOptions).TypeInitializer);
            il.Emit(OpCodes.Ret);
            load.Invoke(null, null);
        }

        [Fact]
        public void OptionsSurviveARestart()
        {
            string folder = NewFolder();
            Restart(folder);
            FCOptions.MusicVolume = 3;
            FCOptions.DarkBG = true;
            FCOptions.PlayerInsignia = 7;
            Restart(folder);
            Assert.Equal(3, FCOptions.MusicVolume);
            Assert.True(FCOptions.DarkBG);
            Assert.Equal(7, FCOptions.PlayerInsignia);
        }

        [Fact]
        public void AnAchievementIsOneSavedBitOfItsSlot()
        {
            string folder = NewFolder();
            Restart(folder);
            using (Game game = new Game())
            {
                AchievementManager.SetUnlocked(AchievementManager.Achievement.Loner, true, game);
                // Callers unlock every frame while the condition holds: a second call writes nothing.
                File.Delete(folder + "options.dat");
                AchievementManager.SetUnlocked(AchievementManager.Achievement.Loner, true, game);
                Assert.False(File.Exists(folder + "options.dat"));
                AchievementManager.SetUnlocked(AchievementManager.Achievement.SelfControl, true, game);
            }
            Assert.Equal(1u << 18 | 1u << 19, FCOptions.Achievements);
            Restart(folder);
            Assert.True(AchievementManager.IsUnlocked(AchievementManager.Achievement.Loner));
            Assert.False(AchievementManager.IsUnlocked(AchievementManager.Achievement.Teamwork));
            FCOptions.SaveSlot = 1;
            Assert.False(AchievementManager.IsUnlocked(AchievementManager.Achievement.Loner));
        }
    }
}
