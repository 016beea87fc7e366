using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// The keys that work on any screen and the way out of the game, on the game as the program
    /// starts it (DISPLAY must be set), driven in frames of a tenth of a second.
    /// </summary>
    [Collection("Game window")]
    public class WindowKeysTests : IDisposable
    {
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));

        /// <summary>
        /// MonoGame shuts its sound down for the process when a game is disposed; it is marked
        /// not started so that this game starts it again. The backdrop's particles, kept for the
        /// process, belong to the earlier game's screens.
        /// </summary>
        internal static NetworkStateManagementGame NewGame(out ScreenManager manager)
        {
            BackgroundScreen.background = null;
            typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            NetworkStateManagementGame game = new NetworkStateManagementGame();
            game.RunOneFrame();
            manager = game.Components.OfType<ScreenManager>().Single();
            return game;
        }

        /// <summary>
        /// One update with these keys held (MonoGame's keyboard state is the list its window
        /// events fill).
        /// </summary>
        static List<Keys> HeldKeys => (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        static void Step(ScreenManager manager, params Keys[] held)
        {
            HeldKeys.Clear();
            HeldKeys.AddRange(held);
            manager.Update(Frame);
        }

        /// <summary>Lets the keys go, so the next test starts with none held.</summary>
        public void Dispose() => HeldKeys.Clear();

        static void Press(ScreenManager manager, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Step(manager, key);
                for (int i = 0; i < 3; i++)
                    Step(manager);
            }
        }

        [Fact]
        public void EscapeOrExitAsksNoReturnsAndYesQuits()
        {
            using (NetworkStateManagementGame game = NewGame(out ScreenManager manager))
            {
                bool exited = false;
                game.Exiting += (s, e) => exited = true;
                for (int i = 0; i < 100 && !(manager.GetTopScreen() is MainMenuScreen); i++)
                {
                    Step(manager);
                    manager.Draw(Frame);
                }
                Press(manager, Keys.Escape);
                Assert.IsType<ConfirmExitScreen>(manager.GetTopScreen());
                Press(manager, Keys.Down, Keys.Down, Keys.Enter);
                Assert.IsType<MainMenuScreen>(manager.GetTopScreen());

                // "exit" is the last entry of the main menu; "yes" the first of the question.
                Press(manager, Keys.Up, Keys.Enter);
                Assert.IsType<ConfirmExitScreen>(manager.GetTopScreen());
                Press(manager, Keys.Down, Keys.Enter);
                game.RunOneFrame();
                Assert.True(exited);
            }
        }

        [Fact]
        public void F12SavesAScreenshotBesideTheOptions()
        {
            FCOptionsLocation.FILE_LOCATION = Directory.CreateTempSubdirectory().FullName + "/";
            using (NetworkStateManagementGame game = NewGame(out ScreenManager manager))
            {
                Step(manager, Keys.F12);
                Step(manager);
                game.RunOneFrame();
                Assert.Single(Directory.GetFiles(FCOptionsLocation.FILE_LOCATION, "screenshot-*.png"));
            }
        }

        [Fact]
        public void F11TogglesFullScreen()
        {
            using (NetworkStateManagementGame game = NewGame(out ScreenManager manager))
            {
                GraphicsDeviceManager graphics = (GraphicsDeviceManager)game.Services.GetService<IGraphicsDeviceManager>();
                Assert.True(graphics.IsFullScreen);
                Step(manager, Keys.F11);
                Assert.False(graphics.IsFullScreen);
                Step(manager);
                Step(manager, Keys.F11);
                Assert.True(graphics.IsFullScreen);
            }
        }
    }
}
