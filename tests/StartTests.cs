using System;
using System.Linq;
using IndieCity;
using Microsoft.Xna.Framework;
using NetworkStateManagement;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// The game as the program starts it, on a window with a graphics device (DISPLAY must be
    /// set); its screens are then driven in frames of a tenth of a second.
    /// </summary>
    [Collection("Game window")]
    public class StartTests
    {
        [Fact]
        public void TheSplashScreensGiveWayToTheMainMenu()
        {
            using (NetworkStateManagementGame game = new NetworkStateManagementGame())
            {
                game.RunOneFrame();
                ScreenManager manager = game.Components.OfType<ScreenManager>().Single();
                Assert.IsType<StaticSplashScreen>(manager.GetTopScreen());
                // The IndieCity component can't be created here, and the game goes on without it.
                Assert.DoesNotContain(game.Components, component => component is IndieCityComponent);

                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));
                for (int i = 0; i < 100 && !(manager.GetTopScreen() is MainMenuScreen); i++)
                {
                    manager.Update(frame);
                    manager.Draw(frame);
                }
                Assert.IsType<MainMenuScreen>(manager.GetTopScreen());
            }
        }
    }
}
