using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Screens;
// <summary>
// A popup message box screen, used to display "are you sure?"
// confirmation messages.
// </summary>

namespace NetworkStateManagement
{
    class MessageBoxScreen : GameScreen
    {
        #region Fields
        protected string message;
        protected Texture2D grid;
        protected Texture2D gridB;

        protected bool wasClicked;
        protected double minDelay;
        #endregion

        #region Events


        /// <summary>
        /// Event raised when the user accepts the message box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;


        /// <summary>
        /// Event raised when the user cancels the message box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new message box with the specified body text.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        /// <summary>
        /// Constructs a new message box with the specified body text and
        /// usage text.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
            {
                this.message = message + "\n\n\n\nClick to continue.";
            }
            else
            {
                this.message = message;
            }

            IsPopup = true;

            // Seconds before any input is accepted; the last text line also stays hidden until
            // this runs out.
            minDelay = 2;

            TransitionOnTime = TimeSpan.FromSeconds(.2);
            TransitionOffTime = TimeSpan.FromSeconds(.2);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            grid = content.Load<Texture2D>(@"grid_wide");
            gridB = content.Load<Texture2D>(@"grid_wideB");
        }


        #endregion

        #region Handle Input

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Keeps counting below zero after the delay ends, because Draw uses the negative value
            // to time the fade-in of the last line.
            minDelay -= gameTime.ElapsedGameTime.TotalSeconds;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void HandleInput(InputState input)
        {
            // Reset every frame so ConsumedInput reports only this frame's outcome.
            wasClicked = false;
            if (minDelay <= 0)
            {
                PlayerIndex playerIndex;

                // We pass in our ControllingPlayer, which may either be null (to
                // accept input from any player) or a specific index. If we pass a null
                // controlling player, the InputState helper returns to us which player
                // actually provided the input. We pass that through to our Accepted and
                // Cancelled events, so they can tell which player triggered them.
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex) || input.IsNewMouseClick(true))
                {
                    // Raise the accepted event, then exit the message box.
                    if (Accepted != null)
                        Accepted(this, new PlayerIndexEventArgs(playerIndex));

                    wasClicked = true;

                    ExitScreen();
                }
                else if (input.IsMenuCancel(ControllingPlayer, out playerIndex) || input.IsNewMouseClick(false))
                {
                    // Raise the cancelled event, then exit the message box.
                    if (Cancelled != null)
                        Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                    wasClicked = true;
                    ExitScreen();
                }
            }
            else wasClicked = true;
        }

        internal override bool ConsumedInput()
        {
            return wasClicked;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            if (!IsToast)
            {
                // Toasts leave the background sharp. Otherwise the blur strength goes from 3 when
                // fully shown to 0 when fully transitioned off.
                ScreenManager.BlurBackBuffer(3f * (1 - TransitionPosition));
            }

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);

            spriteBatch.Begin();
            spriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(viewportSize.X / 2
                - grid.Width / 2,
                250),
                Color.White * (TransitionAlpha / 255f));

            // Wraps to 867 pixels before splitting, so one message can become several lines.
            string[] lines = TextDrawer.TextDrawer.WrapWord(message, font, new Rectangle(0, 0, 867, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);

            // Lines step by half a LineSpacing, so raising the start by a quarter LineSpacing per
            // extra line centers the block on y = 300. For example, 5 lines with LineSpacing 40
            // start at 300 - 10 * 4 = 260.
            float startYPos = 300 - (font.LineSpacing / 4) * (lines.Length - 1);

            for (int i = 0; i < lines.Length; i++)
            {
                // The last line, which is the "Click to continue." text when usage text is
                // included, fades in after the delay. Its alpha is min(1 - TransitionPosition,
                // -minDelay / 0.2) clamped at 0. For example, minDelay = -0.1 gives 0.5.
                if (i == lines.Length - 1)
                {
                    AllegianceSelectScreen.DrawCenteredText(spriteBatch, font, lines[i],
                      new Vector2(533,
                          startYPos + i * font.LineSpacing / 2),
                      (FCOptions.DarkBG ? Color.White : Color.Black) * (float)Math.Max(0, Math.Min(1 - TransitionPosition, -1 * minDelay / TransitionOnTime.TotalSeconds)));
                }
                else
                {
                    AllegianceSelectScreen.DrawCenteredText(spriteBatch, font, lines[i],
                     new Vector2(533,
                         startYPos + i * font.LineSpacing / 2),
                     (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f));
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Marks this box as a passive notice, which Draw shows without blurring the screens behind
        /// it.
        /// </summary>
        internal void DeclareToast()
        {
            IsToast = true;
        }
        #endregion
    }
}
