/*
 * Scrolls a fixed list of credits up the screen and exits once the last entry has left the top or
 * the player cancels. Update accumulates elapsed time, and Draw turns that into a starting height
 * and lays out each entry below the previous one. When the bottom of the list passes y = 0, Draw
 * sets a flag that the next Update turns into ExitScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;

namespace NetworkStateManagement.Screens
{
    internal class SimpleCreditsScreen : GameScreen
    {
        /// <summary>
        /// Seconds since the screen was created; sets the scroll offset.
        /// </summary>
        float timeElapsed = 0f;
        bool done = false;
        /// <summary>
        /// Each entry's type chooses its layout in DrawCredit: the title string, short strings
        /// centered, two-element string arrays as a pair split around the center, and long strings
        /// wrapped as a paragraph; the empty strings add blank lines.
        /// </summary>
        object[] credits = new object[]{
            "Credits",
            new string [] {"Sam Rivers", "Studio Lead"},
            new string [] {"Dana Brooks", "X Designer"},
            new string [] {"Robin Hale", "Lead Programmer"},
            new string [] {"Casey Lane", "Lead Artist"},
            new string [] {"Jordan Reed", "Programmer"},
            new string [] {"Taylor Quinn", "Artist"},
            new string [] {"Morgan Ellis", "Artist"},
            @"This product contains software technology licensed from GameSpy Industries, Inc. © 1999-2010 GameSpy Industries, Inc. GameSpy and the ""Powered By GameSpy"" design are trademarks of GameSpy Industries, Inc. All rights reserved.",
         "",
         "",
         "",
            "Thanks for Playing"
        };

        public SimpleCreditsScreen()
        {
            this.TransitionOnTime = System.TimeSpan.FromSeconds(2);
            this.TransitionOffTime = System.TimeSpan.FromSeconds(1);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // done is set by Draw, so the exit begins on the frame after the list leaves the
            // screen.
            if (done)
                ExitScreen();
            timeElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex p;
            if (input.IsMenuCancel(null, out p))
            {
                ExitScreen();
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.SpriteBatch.Begin();

            // The list starts at y = 600 and rises 16 pixels per second: after 10 s its top is at
            // 440. The x of 533 is the center line for every entry.
            Vector2 position = new Vector2(533, 600 - timeElapsed * 16);
            for (int i = 0; i < credits.Length; i++)
                DrawCredit(ref position, credits[i]);

            this.ScreenManager.SpriteBatch.End();

            // position now holds the y just below the last entry, so a negative value means the
            // whole list has scrolled off the top.
            if (position.Y < 0)
                done = true;
        }

        private void DrawCredit(ref Vector2 centerPosition, object credit)
        {
            Color color = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            // The title gets a big-font line of space above and below it.
            if (credit is string && (string)credit == "Credits")
            {
                centerPosition.Y += this.ScreenManager.BigFont.LineSpacing;
                AllegianceSelectScreen.DrawCenteredText(this.ScreenManager.SpriteBatch, this.ScreenManager.BigFont,
                "Credits", centerPosition, color);
                centerPosition.Y += this.ScreenManager.BigFont.LineSpacing;
            }
            else if (credit is string && ((string)credit).Length < 40)
            {
                // Strings under 40 characters, including the empty spacers, take one normal-font
                // line centered on the x.
                AllegianceSelectScreen.DrawCenteredText(this.ScreenManager.SpriteBatch, this.ScreenManager.Font,
                    (string)credit, centerPosition, color);
                centerPosition.Y += this.ScreenManager.Font.LineSpacing;
            }
            else if (credit is string[])
            {
                int cur = 0;
                // The first string is right-aligned to end 10 pixels left of the center and the
                // second starts 10 pixels right of it, leaving a 20-pixel gap around the center.
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, (credit as string[])[cur],
                    centerPosition - new Vector2(this.ScreenManager.Font.MeasureString((credit as string[])[cur]).X + 10, 0), color);
                cur++;
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, (credit as string[])[cur],
                    centerPosition + new Vector2(10, 0), color);
                centerPosition.Y += this.ScreenManager.Font.LineSpacing;
            }
            else
            {
                centerPosition.Y += this.ScreenManager.BigFont.LineSpacing;
                string paragraph = credit as string;
                int width = 500;
                // Strings of 40 characters or more reach here; they are wrapped to a 500-pixel
                // width in the small font and split into lines.
                string[] lines = TextDrawer.TextDrawer.WrapWord(paragraph, this.ScreenManager.SmallFont, new Rectangle(0, 0, width, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);

                for (int i = 0; i < lines.Length; i++)
                {
                    // Each line starts 250 pixels left of the center, so the 500-pixel block is
                    // centered.
                    this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.SmallFont, lines[i],
                        centerPosition - new Vector2(width / 2, 0), color);
                    centerPosition.Y += this.ScreenManager.SmallFont.LineSpacing / 2;
                }
                // A normal-font line of space follows the paragraph.
                centerPosition.Y += this.ScreenManager.Font.LineSpacing;
            }
        }
    }
}
