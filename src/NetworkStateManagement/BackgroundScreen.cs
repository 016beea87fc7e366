/*
 * Keeps the animated particle background running behind the menus, and sends the player back to
 * the main menu when nothing sits above it. The particle manager is static, so it is built on the
 * first LoadContent and then shared by every later BackgroundScreen. Update stops before advancing
 * the particles whenever a gameplay, credits, tutorial or screen saver screen is on the stack.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;
#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// The background screen sits behind all the other menu screens
    /// and draws the animated particle background.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Initialization

        /// <summary>
        /// Shared by all instances and never reset here, so particles carry over when LoadingScreen
        /// replaces this screen with a new one.
        /// </summary>
        public static global::Influence.BackgroundParticleManager background;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads the particle texture and creates the shared background
        /// particle manager the first time it is needed.
        /// </summary>
        public override void LoadContent()
        {
            BackgroundParticle.Square = ScreenManager.Game.Content.Load<Texture2D>("square");
            if (background == null)
            {
                background = new global::Influence.BackgroundParticleManager(ScreenManager);
                background.Locked = true;
            }
            base.LoadContent();
        }


        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Always passes false for coveredByOtherScreen, so the base transition logic never
            // treats this screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);

            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                if (screen is GameplayScreen || screen is ComplexCreditsScreen
                    || screen is TutorialScreen || screen is ScreenSaverScreen)
                {
                    return;
                }
            }

            // When the base class reports this screen active, the screen stack is rebuilt as a
            // fresh background plus the main menu.
            if (IsActive)
            {
                LoadingScreen.Load(ScreenManager, true, null,
                                   new BackgroundScreen(),
                                   new MainMenuScreen());
            }

            background.Update((float)gameTime.ElapsedGameTime.TotalSeconds, null);
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ScreenManager.BGColor);
            ScreenManager.SpriteBatch.Begin();
            // Particle alpha follows the transition: 1 when fully on, 0 when fully off.
            background.Draw(ScreenManager.SpriteBatch, (1f - TransitionPosition));
            ScreenManager.SpriteBatch.End();
        }

        #endregion
    }
}
