/*
 * Menu screen that lists every achievement in enum order with its icon, name and description,
 * drawing locked ones at half opacity with a lock insignia in place of the icon. Four rows fit in
 * a grid box, and the list scrolls by mouse wheel or by dragging a slider. HandleInput only moves
 * the whole-row targetScrollPosition, Update eases the fractional scrollPosition toward it, and
 * both the slider and the rows are placed from scrollPosition. The single menu entry, back,
 * cancels the screen.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Influence;
using NetworkStateManagement.Achievements;
#endregion

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Shows a scrollable list of all achievements and whether they are unlocked.
    /// </summary>
    class AchievementListScreen : MenuScreen
    {
        /// <summary>
        /// Rows fully visible at once; while scrolling, a fifth row is drawn partly faded.
        /// </summary>
        private const int DISPLAY_COUNT = 4;
        /// <summary>
        /// Vertical pixel pitch between rows.
        /// </summary>
        private const int CHEEV_HEIGHT = 68;


        /// <summary>
        /// Indexed by each achievement's position in Enum.GetValues; Draw casts the row index back
        /// to the enum, so icons only line up when the enum's values run 0, 1, 2 and so on in
        /// order.
        /// </summary>
        Texture2D[] icons;

        MainMenuEntry back;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AchievementListScreen()
            : base("achievements")
        {
        }

        /// <summary>
        /// Eased, fractional row offset used for drawing; targetScrollPosition holds the whole-row
        /// goal set by input.
        /// </summary>
        float scrollPosition = 0;
        float targetScrollPosition = 0;

        Texture2D grid, gridB;
        Texture2D slider;
        Vector2 gSize;
        Texture2D bg, bgB;
        Texture2D locked;
        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            List<Texture2D> _icons = new List<Texture2D>();
            foreach (AchievementManager.Achievement a in Enum.GetValues(typeof(AchievementManager.Achievement)))
            {
                // These two asset names differ from the enum names' text, so they get explicit
                // paths; every other icon loads from cheeves/ plus the enum name.
                switch (a)
                {
                    case AchievementManager.Achievement.ToughNutToCrack:
                        _icons.Add(ScreenManager.Game.Content.Load<Texture2D>("cheeves/ToughNuttoCrack"));
                        break;
                    case AchievementManager.Achievement.BringOnTheNoise:
                        _icons.Add(ScreenManager.Game.Content.Load<Texture2D>("cheeves/BringontheNoise"));
                        break;
                    default:
                        _icons.Add(ScreenManager.Game.Content.Load<Texture2D>("cheeves/" + a.ToString()));
                        break;
                }
            }
            icons = _icons.ToArray();
            

            //load back
            back = new MainMenuEntry("back");
            back.Selected += OnCancel;
            MenuEntries.Add(back);

            grid = ScreenManager.Game.Content.Load<Texture2D>("grid_xlarge");
            gridB = ScreenManager.Game.Content.Load<Texture2D>("grid_xlargeB");
            // Half the grid size, used to centre the grid on (533, 369) and to find its top edge
            // and height for the slider.
            gSize = new Vector2(grid.Width, grid.Height) / 2;

            slider = ScreenManager.Game.Content.Load<Texture2D>("scroller");

            bg = ScreenManager.Game.Content.Load<Texture2D>("cheeves/cheeveBoxLight");
            bgB = ScreenManager.Game.Content.Load<Texture2D>("cheeves/cheeveBoxDark");
            locked = ScreenManager.Game.Content.Load<Texture2D>("Insignia/i0");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                         bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                // Moves 10 percent of the remaining distance each active update, e.g. going from 0
                // toward 3 gives 0.3, 0.57, 0.81.
                scrollPosition = scrollPosition * 0.9f + targetScrollPosition * 0.1f;
                // Snaps to the nearest whole row once within 0.05 of it, e.g. 2.97 gives |0.97 -
                // 0.5| = 0.47 > 0.45 and becomes 3, so the easing settles instead of creeping
                // forever.
                if (Math.Abs(scrollPosition - (int)scrollPosition - 0.5f) > 0.45f)
                {
                    scrollPosition = (float)Math.Round(scrollPosition);
                }
                ReCheckMousePosition = true;
            }
        }


        /// <summary>
        /// Responds to user input, scrolling the list and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Only the sign of this delta is used, so each wheel reading moves one row however far
            // the wheel turned.
            float mwd = (input.CurrentMouseState.ScrollWheelValue - input.LastMouseState.ScrollWheelValue) / 100.0f;

            // Wheel forward gives a positive delta and scrolls toward the top of the list.
            targetScrollPosition -= Math.Sign(mwd);
            targetScrollPosition = Math.Max(targetScrollPosition, 0f);
            // Clamps the target to rows 0 through icons.Length - DISPLAY_COUNT, the last offset
            // that still fills four rows.
            targetScrollPosition = Math.Min(targetScrollPosition, icons.Length - DISPLAY_COUNT);
            Point mousePosition = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);

            // A drag starts only when a fresh click lands on the slider; releasing the left button
            // ends it.
            if (input.IsNewMouseClick(true))
            {
                
                if (GetSliderRect().Contains(mousePosition))
                {
                    scrolling = true;
                }
            }
            if (input.CurrentMouseState.LeftButton == ButtonState.Released)
            {
                scrolling = false;
            }
            if (scrolling)
            {
                // Fraction of the way down the grid box, whose top is 369 - gSize.Y and height 2 *
                // gSize.Y; e.g. with 10 achievements a mouse at the grid's middle gives 0.5 and a
                // target of row 3.
                float per = (mousePosition.Y - (369 - gSize.Y)) / (2 * gSize.Y);
                targetScrollPosition = (int)Math.Round(per * (icons.Length - DISPLAY_COUNT));
                targetScrollPosition = Math.Max(targetScrollPosition, 0f);
                targetScrollPosition = Math.Min(targetScrollPosition, icons.Length - DISPLAY_COUNT);
            }

        }

        Rectangle GetSliderRect()
        {
            return new Rectangle((int)GetSliderPos().X, (int)GetSliderPos().Y, slider.Width, slider.Height);
        }

        Vector2 GetSliderPos()
        {
            // 0 at the top of the list and 1 at the last full page.
            float per = scrollPosition / (icons.Length - DISPLAY_COUNT);

            // The slider sits at a fixed x and travels down from the grid's top by the grid height
            // less its own height and a 6 px margin.
            return new Vector2(977 - iconOffset.X, 372 - gSize.Y + (gSize.Y * 2 - slider.Height - 6) * per);
        }

        #region Draw

        Vector2 iconOffset = new Vector2(21f, 0f);
        Vector2 nameOffset = new Vector2(106f, 5f);
        Vector2 descriptionOffset = new Vector2(106f, 29f);

        private bool scrolling = false;
        /// <summary>
        /// Draws the achievement list screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.SpriteBatch.Begin();

            // Squaring the transition position makes the slide start slowly and speed up.
            float pos = (float)Math.Pow(TransitionPosition, 2);

            // Draw the title
            Vector2 vi = new Vector2(533, 94);
            // Dividing TransitionAlpha by 255 turns it into a 0 to 1 colour multiplier.
            Color c = Color.White * (TransitionAlpha / 255f);
            Color c2 = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            // The title rises by up to 512 px as the screen transitions.
            vi.Y -= pos * 512;
            SpriteFont font = ScreenManager.TitleFont;
            // Narrows the shared title font's spacing for this title; set back once it is drawn.
            font.Spacing -= 15;
            Vector2 strSize = font.MeasureString(MenuTitle) / 2;

            // Draw menu entries
            back.Draw(this, new Vector2(35, 580 + (100 * pos)), (SelectedEntry == MenuEntries.IndexOf(back)) ? 0 : 2, gameTime);

            this.ScreenManager.SpriteBatch.DrawString(font, MenuTitle, vi, c2, 0, strSize, 1, 0, 0);
            font.Spacing += 15;


            this.ScreenManager.SpriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(533, 369) - gSize, c);
            this.ScreenManager.SpriteBatch.Draw(slider, GetSliderPos(), c2);


            // Draws rows floor(scrollPosition) through floor + DISPLAY_COUNT; e.g. at 2.3 rows 2
            // to 6 are drawn, row 2 at alpha 0.7 and row 6 at 0.3, while at exactly 2 row 6 gets
            // alpha 0.
            for (int i = (int)scrollPosition; i <= scrollPosition + DISPLAY_COUNT && i < icons.Length; i++)
            {
                float rowAlpha = 1;
                if (i == (int)scrollPosition)
                {
                    rowAlpha = 1 - (scrollPosition - (int)scrollPosition);
                }
                if (i == (int)scrollPosition + DISPLAY_COUNT)
                {
                    rowAlpha = scrollPosition - (int)scrollPosition;
                }

                // Row alpha is capped by the screen's fade and halved for locked achievements.
                DrawCheev(this.ScreenManager.SpriteBatch, i, Math.Min(rowAlpha, 1f - TransitionPosition)*((AchievementManager.IsUnlocked((AchievementManager.Achievement)i))?1f:0.5f));
            }

            this.ScreenManager.SpriteBatch.End();
        }

        private void DrawCheev(SpriteBatch spriteBatch, int i, float alpha)
        {
            // Subtracting scrollPosition lets rows slide smoothly between whole positions; the row
            // at scrollPosition lands at y = 369 - 0.8 * gSize.Y.
            Vector2 pos = new Vector2(89, 369 - gSize.Y * 0.8f) + new Vector2(0, (i - scrollPosition) * CHEEV_HEIGHT);

            AchievementManager.Achievement a = (AchievementManager.Achievement)i;

            Color c = FCOptions.DarkBG ? Color.White : Color.Black;
            if (AchievementManager.IsUnlocked(a))
            {
                this.ScreenManager.SpriteBatch.Draw(icons[i], pos + iconOffset, Color.White * alpha);
            }
            else
            {
                Vector2 _p = pos + iconOffset;
                // The lock insignia is stretched to 64x64 and tinted with the text colour, while
                // unlocked icons draw at native size in white.
                this.ScreenManager.SpriteBatch.Draw(locked, new Rectangle((int)_p.X, (int)_p.Y, 64, 64), c * alpha);
            }
            this.ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, AchievementManager.GetName(a), pos + nameOffset, c * alpha);
            this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.SmallFont, AchievementManager.GetDesc(a), pos + descriptionOffset, c * alpha);
        }
        #endregion
    }
}
