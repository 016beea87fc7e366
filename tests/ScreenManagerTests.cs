/*
 * Tests the screen manager's stacking, input routing and transitions with a probe screen. The
 * probe counts input calls and transition callbacks, and exposes switches for consuming input and
 * accepting text. Each test gets a fresh game with a created device through Run. It then drives
 * manager.Update with fixed 0.1 s frames and reads the probes' counters and states between frames.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// The screen manager on a game window with a graphics device (DISPLAY must be set). Games
    /// are made one at a time: tests that open a game window share the "Game window" collection.
    /// </summary>
    [Collection("Game window")]
    public class ScreenManagerTests
    {
        /// <summary>
        /// Probe screen: the counters record HandleInput, TransitionedOn and TransitionedOff calls,
        /// and Consume and Typing drive ConsumedInput and IsAcceptingTextInput.
        /// </summary>
        class TestScreen : GameScreen
        {
            public int Inputs, On, Off;
            public bool Consume, Typing;

            public TestScreen(bool popup = false, bool toast = false, double seconds = 0)
            {
                IsPopup = popup;
                IsToast = toast;
                // With the default of zero seconds, a screen transitions on or off within a single
                // update.
                TransitionOnTime = TransitionOffTime = TimeSpan.FromSeconds(seconds);
            }

            public override bool IsAcceptingTextInput { get { return Typing; } }
            public override void HandleInput(InputState input) { Inputs++; }
            internal override bool ConsumedInput() { return Consume; }
            public override void TransitionedOn() { On++; }
            public override void TransitionedOff() { Off++; }
        }

        /// <summary>
        /// With a 0.2 s transition, each 0.1 s frame moves the transition halfway: 0.5 after the
        /// first update, done after the second.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));

        /// <summary>
        /// The game is never run, so its device is created here; the game is disposed after each
        /// test.
        /// </summary>
        static void Run(Action<ScreenManager> test)
        {
            using (Game game = new Game())
            {
                IGraphicsDeviceManager graphics = new GraphicsDeviceManager(game);
                graphics.CreateDevice();
                test(new ScreenManager(game));
            }
        }

        [Fact]
        public void InputGoesToTheTopScreenAndPastToastsThatDoNotConsumeIt()
        {
            Run(manager =>
            {
                TestScreen below = new TestScreen(), popup = new TestScreen(popup: true);
                manager.AddScreen(below, null);
                manager.AddScreen(popup, null);
                // Only the popup on top gets input, yet the screen beneath stays Active in state
                // while IsActive reports false.
                manager.Update(Frame);
                Assert.Equal((0, 1), (below.Inputs, popup.Inputs));
                Assert.Equal(ScreenState.Active, below.ScreenState);
                Assert.False(below.IsActive);

                // The exiting popup has zero off-time and is gone after the next update, leaving
                // the toast on top.
                popup.ExitScreen();
                TestScreen toast = new TestScreen(popup: true, toast: true);
                manager.AddScreen(toast, null);
                manager.Update(Frame);
                // A toast that does not consume input lets it pass to the screen beneath, which
                // then counts as active.
                Assert.Equal((1, 1), (below.Inputs, toast.Inputs));
                Assert.True(below.IsActive);

                // Once the toast consumes input, the screen beneath gets none (its count stays 1).
                toast.Consume = true;
                manager.Update(Frame);
                Assert.Equal((1, 2), (below.Inputs, toast.Inputs));

                // A screen accepting text input gets input ahead of the consuming toast, whose
                // count stays at 2.
                below.Typing = true;
                manager.Update(Frame);
                Assert.Equal((2, 2), (below.Inputs, toast.Inputs));

                TestScreen cover = new TestScreen();
                manager.AddScreen(cover, null);
                manager.Update(Frame);
                // A non-popup screen on top hides the one beneath, which gets TransitionedOff
                // exactly once.
                Assert.Equal(ScreenState.Hidden, below.ScreenState);
                Assert.Equal(1, below.Off);
            });
        }

        [Fact]
        public void ScreenTransitionsOnAndIsRemovedAfterTransitioningOff()
        {
            Run(manager =>
            {
                TestScreen screen = new TestScreen(seconds: 0.2);
                manager.AddScreen(screen, null);
                manager.Update(Frame);
                Assert.Equal(ScreenState.TransitionOn, screen.ScreenState);
                Assert.Equal(0.5f, screen.TransitionPosition);
                manager.Update(Frame);
                Assert.Equal((ScreenState.Active, 1), (screen.ScreenState, screen.On));

                screen.ExitScreen();
                manager.Update(Frame);
                Assert.Equal(ScreenState.TransitionOff, screen.ScreenState);
                // While transitioning off, the screen is still on the stack and still on top.
                Assert.Same(screen, manager.GetTopScreen());
                manager.Update(Frame);
                // One more 0.1 s frame ends the 0.2 s transition off, and the screen is removed.
                Assert.Empty(manager.GetScreens());
                Assert.Equal(1, screen.Off);
            });
        }
    }
}
