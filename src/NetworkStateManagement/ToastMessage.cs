/*
 * Self-closing popup notice built on MessageBoxScreen. Update counts the time down only while the
 * screen is Active and calls ExitScreen when the time runs out. A click inside the message band
 * sets the time to zero, so the next active Update closes the toast. The fromTop flag keeps
 * drawing and click testing on the same band, near the top or lower down.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Screens;
using Microsoft.Xna.Framework.Net;

using TextDrawer;
#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// A popup message that closes itself after a set time or when clicked.
    /// </summary>
    class ToastMessage : MessageBoxScreen
    {
        /// <summary>
        /// Remaining seconds; at zero or below, the next active Update closes the toast.
        /// </summary>
        public double timeLeft;
        bool fromTop = false;
        public ToastMessage(string message, float time)
            : this(message, time, false)
        { }

        public ToastMessage(string message, float time, bool fromTop):base(message, false)
        {
            IsToast = true;
            timeLeft = time;
            this.fromTop = fromTop;
            // HandleInput ignores clicks until minDelay is zero or below, so starting it at 1
            // blocks clicks at first.
            minDelay = 1;
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Counting only while Active stops the fade-in and fade-out from using up display
            // time.
            if (ScreenState == ScreenState.Active)
            {
                timeLeft -= gameTime.ElapsedGameTime.TotalSeconds;
                if (timeLeft <= 0)
                    ExitScreen();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // wasClicked is cleared on each call, so it reports only a click from this input pass.
            wasClicked = false;
            // Base input handling is not called, so only a click in the band checked below can
            // close the toast.
            if (minDelay <= 0 && input.IsNewMouseClick(true))
            {
                if (fromTop)
                {
                    // Clicks count only in a 100-pixel band on the box, 50 to 150 when drawn at
                    // the top and 500 to 600 otherwise, matching the Y of 50 or 500 where the
                    // grid is drawn.
                    if (input.CurrentMouseState.Y > 50 && input.CurrentMouseState.Y < 150)
                    {
                        wasClicked = true;
                        timeLeft = 0;
                    }
                }
                else
                {
                    if (input.CurrentMouseState.Y > 500 && input.CurrentMouseState.Y < 600)
                    {
                        wasClicked = true;
                        timeLeft = 0;
                    }
                }
            }
            
        }

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The height is fixed at 1000 rather than taken from the viewport; below, only the
            // width is used, to centre the grid.
            Vector2 viewportSize = new Vector2(viewport.Width, 1000);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            spriteBatch.Begin();

            spriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(viewportSize.X / 2 - grid.Width / 2, fromTop ? 50 : 500), Color.White * (TransitionAlpha / 255f));

            int line = 0;
            string[] lines = TextDrawer.TextDrawer.WrapWord(message, font, new Rectangle(0, 0, 867, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);
            // Centres the wrapped lines on y 100 or 550, inside the grid's band. Lines are
            // LineSpacing/2 apart, so half of the (n-1) total spacing is subtracted, and a single
            // line sits exactly on the centre.
            float offset = (fromTop? 100: 550) -( (font.LineSpacing / 4) * (lines.Length - 1));
            foreach (string str in lines)
            {
                AllegianceSelectScreen.DrawCenteredText(spriteBatch, font, str, new Vector2(533, offset + line * font.LineSpacing / 2), (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f));
                line++;
            }
            spriteBatch.End();
        }

    }
}
