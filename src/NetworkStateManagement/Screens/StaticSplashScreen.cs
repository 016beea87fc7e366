using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Shows one logo in the middle of the screen: it fades in, stays for a while and fades out by
    /// itself. A skippable logo also goes at a mouse click.
    /// </summary>
    internal class StaticSplashScreen : GameScreen
    {
        /// <summary>
        /// Seconds from the start of the fade-in to the start of the fade-out; the time only runs
        /// while the splash is the active screen, so stacked splashes show one after another.
        /// </summary>
        private const float SHOW_TIME = 2.5f;

        string textureName;
        bool skippable;
        Texture2D texture;
        float shownTime;

        public StaticSplashScreen(string textureName, bool skippable = false)
        {
            this.textureName = textureName;
            this.skippable = skippable;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            texture = ScreenManager.Game.Content.Load<Texture2D>(textureName);
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                shownTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (shownTime > SHOW_TIME)
                {
                    ExitScreen();
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            if (skippable && input.IsNewMouseClick(true))
            {
                ExitScreen();
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 position = new Vector2(viewport.Width - texture.Width, viewport.Height - texture.Height) / 2;
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(texture, position, Color.White * (TransitionAlpha / 255f));
            ScreenManager.SpriteBatch.End();
        }
    }
}
