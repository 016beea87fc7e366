/*
 * Runs the options menu, which mixes menu entries that open other screens with sliders and check
 * boxes mirroring the settings held in FCOptions. The constructor creates only the menu entries,
 * while LoadContent builds the controls and hover info boxes from the current FCOptions values, so
 * it must run before Update, HandleInput or Draw touch them. Each active Update copies any control
 * value that differs back into FCOptions. HandleInput passes input to every control and info box
 * before the base menu sees it. Draw shows the controls, the hover description taken from the
 * shared elements list, and the stats of the current save slot.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Achievements;
#endregion

namespace NetworkStateManagement.Screens
{
    internal class OptionsScreen : MenuScreen
    {
        /// <summary>
        /// The order these entries are added to MenuEntries fixes their indexes, which Draw
        /// compares with SelectedEntry to decide which one to highlight.
        /// </summary>
        private MainMenuEntry back;
        private MainMenuEntry allegiance;
        private MainMenuEntry clearSave;
        private MainMenuEntry credits;
        private MainMenuEntry achievements;
        /// <summary>
        /// Loaded in LoadContent, it serves as the clear-data entry's font and for the save slot's
        /// name and stat lines.
        /// </summary>
        private SpriteFont TinyFont;
        /// <summary>
        /// These controls stay null until LoadContent runs, and each starts from the matching
        /// FCOptions value read at load time.
        /// </summary>
        private Slider saveSlot;
        private Slider music;
        private CheckBox darkBG;
        private CheckBox rightClickRestart;
        private CheckBox startZoomedIn;
        private CheckBox fastGraphics;
        private Texture2D wideGrid;
        private Texture2D wideGridB;
        private Texture2D dot;
        /// <summary>
        /// Holds 17 insignia textures, indexed directly by FCOptions.PlayerInsignia in Draw, so
        /// that value must stay between 0 and 16.
        /// </summary>
        private Texture2D[] allegiances;
        /// <summary>
        /// Holds every control followed by every info box, and GetMenuItemDesc returns the
        /// description of the first one in this order that reports mouse-over.
        /// </summary>
        private List<GuiElement> elements;
        private List<InfoBox> infoBoxen;
        /// <summary>
        /// Anchor for the save-slot panel, with the offsets below measured from it; LoadContent
        /// uses the same values for info box rectangles and Draw uses them for text, so hover areas
        /// line up with the drawn stats.
        /// </summary>
        private Vector2 saveSlotInfoLocation;
        private Vector2 timeOffset;
        private Vector2 insigniaOffset;
        private Vector2 firstColumnBottomOffset;
        private Vector2 secondColumnBottomOffset;
        private Vector2 clearSaveOffset;

        public OptionsScreen()
            : base("options")
        {
            back = new MainMenuEntry("back");
            back.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);
            MenuEntries.Add(back);

            allegiance = new MainMenuEntry("change allegiance");
            allegiance.Selected += new EventHandler<PlayerIndexEventArgs>(allegiance_Selected);
            MenuEntries.Add(allegiance);

            clearSave = new MainMenuEntry("clear data");
            clearSave.Selected += new EventHandler<PlayerIndexEventArgs>(clearSave_Selected);
            MenuEntries.Add(clearSave);

            credits = new MainMenuEntry("credits");
            credits.Selected += new EventHandler<PlayerIndexEventArgs>(credits_Selected);
            MenuEntries.Add(credits);

            achievements = new MainMenuEntry("achievements");
            achievements.Selected += new EventHandler<PlayerIndexEventArgs>(achievements_Selected);
            MenuEntries.Add(achievements);

            CanSelectNone = true;
        }

        private void achievements_Selected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new AchievementListScreen(), e.PlayerIndex);
        }

        private void credits_Selected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new SimpleCreditsScreen(), e.PlayerIndex);
        }

        private void clearSave_Selected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new ConfirmClearSaveScreen(), ControllingPlayer);
        }

        private void allegiance_Selected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new AllegianceSelectScreen(), e.PlayerIndex);
        }

        public override void LoadContent()
        {
            ContentManager content = this.ScreenManager.Game.Content;
            TinyFont = content.Load<SpriteFont>("tinyfont");
            // The clear-data font must be set here because its LineSpacing is read later in this
            // method for that entry's info box.
            clearSave.CustomFont = TinyFont;
            allegiance.CustomFont = this.ScreenManager.SmallFont;
            achievements.CustomFont = this.ScreenManager.SmallFont;
            wideGrid = content.Load<Texture2D>("grid_wide");
            wideGridB = content.Load<Texture2D>("grid_wideB");
            // Files i0 to i16 are loaded; the count must match both the array size and the range
            // of FCOptions.PlayerInsignia.
            allegiances = new Texture2D[17];
            for (int i = 0; i < 17; i++)
            {
                allegiances[i] = content.Load<Texture2D>("Insignia/i" + i);
            }
            dot = content.Load<Texture2D>("dot");
            Texture2D sliderBar = content.Load<Texture2D>("sliderBar");
            Texture2D sliderHandle = content.Load<Texture2D>("slider");

            // The slider shows slots 1 to 10 while FCOptions.SaveSlot is zero-based, so one is
            // added here and one is removed in Update; SaveSlot 0 appears as 1.
            saveSlot = new Slider("save slot", "Choose a save file to use.", new Rectangle(156, 215, 275, 30), sliderBar, dot, sliderHandle, 1, 10, FCOptions.SaveSlot + 1, this.ScreenManager.MouseOverSound, this.ScreenManager.ClickSound);
            // The 0 to 10 range maps straight onto FCOptions.MusicVolume, with no conversion.
            music = new Slider("music volume", "Set the volume of the music.", new Rectangle(725, 215, 250, 30), sliderBar, dot, sliderHandle, 0, 10, FCOptions.MusicVolume, this.ScreenManager.MouseOverSound, this.ScreenManager.ClickSound);
            darkBG = new CheckBox("dark theme", "Use a darker background color.", 175f, FCOptions.DarkBG, this.ScreenManager.MouseOverSound, this.ScreenManager.ClickSound);
            rightClickRestart = new CheckBox("quick restart", "Right clicking restarts the current plane.", 285f, FCOptions.AllowRightClickRestart, this.ScreenManager.MouseOverSound, this.ScreenManager.ClickSound);
            startZoomedIn = new CheckBox("start zoomed in", "Zoom in at the beginning of each game.", 340f, FCOptions.StartZoomedIn, this.ScreenManager.MouseOverSound, this.ScreenManager.ClickSound);
            fastGraphics = new CheckBox("faster graphics", "Disables some advanced graphical effects, which may increase game speed on some systems.", 395f, FCOptions.FastGraphics, this.ScreenManager.MouseOverSound, this.ScreenManager.ClickSound);

            elements = new List<GuiElement>();
            elements.Add(saveSlot);
            elements.Add(darkBG);
            elements.Add(music);
            elements.Add(rightClickRestart);
            elements.Add(startZoomedIn);
            elements.Add(fastGraphics);

            infoBoxen = new List<InfoBox>();
            saveSlotInfoLocation = new Vector2(150f, 259f);
            timeOffset = new Vector2(315f, 0f);
            insigniaOffset = new Vector2(2f, 25f);
            firstColumnBottomOffset = new Vector2(42f, 65f);
            secondColumnBottomOffset = new Vector2(165f, 65f);
            clearSaveOffset = new Vector2(30f, 80f);

            SpriteFont smallFont = this.ScreenManager.SmallFont;
            // The box is centered vertically on y = 175, the line where Draw centers the
            // achievements entry, by subtracting half a line height.
            infoBoxen.Add(new InfoBox(new Rectangle(89, 175 - smallFont.LineSpacing / 2, 130, smallFont.LineSpacing), "View completed and remaining achievements."));

            // TimePlayed is split as whole minutes, with 1440 per day and 60 per hour, and
            // SecondsPlayed is appended; for example TimePlayed 1565 and SecondsPlayed 7 give
            // "1:02:05:07".
            string timePlayed = FCOptions.TimePlayed / 1440ul + ":" + (FCOptions.TimePlayed % 1440ul / 60ul).ToString("00") + ":" + (FCOptions.TimePlayed % 60ul).ToString("00") + ":" + FCOptions.SecondsPlayed.ToString("00");
            float timeWidth = smallFont.MeasureString(timePlayed).X;
            // The width comes from SmallFont, the same measurement Draw subtracts to right-align
            // the time at saveSlotInfoLocation + timeOffset, so the box reaches from just left of
            // the text to that edge. It is measured once at load.
            infoBoxen.Add(new InfoBox(new Rectangle((int)(saveSlotInfoLocation.X + timeOffset.X - 17f - timeWidth), (int)(saveSlotInfoLocation.Y + timeOffset.Y), (int)timeWidth + 16, smallFont.LineSpacing), "Time played (days, hours, minutes, seconds)"));

            // These two boxes cover the first stat column, whose lines Draw places above
            // firstColumnBottomOffset.
            infoBoxen.Add(new InfoBox(new Rectangle((int)(saveSlotInfoLocation.X + firstColumnBottomOffset.X - 2f), (int)(saveSlotInfoLocation.Y + firstColumnBottomOffset.Y) - 3 * TinyFont.LineSpacing, 70, TinyFont.LineSpacing), "Ids influenced."));
            infoBoxen.Add(new InfoBox(new Rectangle((int)(saveSlotInfoLocation.X + firstColumnBottomOffset.X - 2f), (int)(saveSlotInfoLocation.Y + firstColumnBottomOffset.Y) - TinyFont.LineSpacing, 70, TinyFont.LineSpacing), "Total ids controlled."));
            // This reads clearSave.CustomFont, so it depends on the font assignment made earlier
            // in this method.
            infoBoxen.Add(new InfoBox(new Rectangle((int)(saveSlotInfoLocation.X + clearSaveOffset.X) - 38, (int)(saveSlotInfoLocation.Y + clearSaveOffset.Y) - 7, 75, clearSave.CustomFont.LineSpacing), "Clear the data in this save slot."));
            // These two boxes cover the offline and online game counts in the second column.
            infoBoxen.Add(new InfoBox(new Rectangle((int)(saveSlotInfoLocation.X + secondColumnBottomOffset.X - 2f), (int)(saveSlotInfoLocation.Y + secondColumnBottomOffset.Y) - 3 * TinyFont.LineSpacing, 200, TinyFont.LineSpacing), "Games played (games won) offline."));
            infoBoxen.Add(new InfoBox(new Rectangle((int)(saveSlotInfoLocation.X + secondColumnBottomOffset.X - 2f), (int)(saveSlotInfoLocation.Y + secondColumnBottomOffset.Y) - TinyFont.LineSpacing, 200, TinyFont.LineSpacing), "Games played (games won) online."));
            infoBoxen.Add(new InfoBox(new Rectangle(89, 395 - smallFont.LineSpacing / 2, 150, smallFont.LineSpacing), "Choose a different allegiance."));

            // Info boxes are added after the controls, so a hovered control's description takes
            // precedence in GetMenuItemDesc.
            foreach (InfoBox infoBox in infoBoxen)
            {
                elements.Add(infoBox);
            }

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Values are written only while the screen is active, and each setter runs only when
            // the control and FCOptions disagree.
            if (IsActive)
            {
                // One is subtracted to turn the slider's 1-based slot back into FCOptions'
                // zero-based index.
                if (saveSlot.Value - 1 != FCOptions.SaveSlot)
                {
                    FCOptions.SaveSlot = saveSlot.Value - 1;
                }
                if (darkBG.Value != FCOptions.DarkBG)
                {
                    FCOptions.DarkBG = darkBG.Value;
                }
                if (rightClickRestart.Value != FCOptions.AllowRightClickRestart)
                {
                    FCOptions.AllowRightClickRestart = rightClickRestart.Value;
                }
                if (music.Value != FCOptions.MusicVolume)
                {
                    // Any change to a non-zero volume calls the unlock again, not only the first
                    // time; moving the slider to 0 stores the value without unlocking.
                    if (music.Value != 0)
                    {
                        AchievementManager.SetUnlocked(AchievementManager.Achievement.BringOnTheNoise, true, this.ScreenManager.Game);
                    }
                    FCOptions.MusicVolume = music.Value;
                }
                if (startZoomedIn.Value != FCOptions.StartZoomedIn)
                {
                    FCOptions.StartZoomedIn = startZoomedIn.Value;
                }
                if (fastGraphics.Value != FCOptions.FastGraphics)
                {
                    FCOptions.FastGraphics = fastGraphics.Value;
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // The controls and info boxes update their own state from this input before
            // base.HandleInput handles menu navigation.
            saveSlot.HandleInput(input);
            darkBG.HandleInput(input);
            music.HandleInput(input);
            rightClickRestart.HandleInput(input);
            startZoomedIn.HandleInput(input);
            fastGraphics.HandleInput(input);
            foreach (InfoBox infoBox in infoBoxen)
            {
                infoBox.HandleInput(input);
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            // Squaring the transition position eases the motion, so the title rises by
            // transitionOffset * 512 pixels and the bottom entries drop by 100 times it; a
            // position of 0.5 gives 0.25, which means 128 and 25 pixels.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2d);
            Vector2 titlePosition = new Vector2(533f, 94f);
            Color gridColor = Color.White * (TransitionAlpha / 255f);
            Color textColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            // The description is drawn at half opacity, and that fades further as
            // TransitionPosition moves toward 1.
            Color descColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (0.5f * (1f - TransitionPosition));
            SpriteFont font = this.ScreenManager.SmallFont;
            titlePosition.Y -= transitionOffset * 512f;
            SpriteFont titleFont = this.ScreenManager.TitleFont;
            Vector2 titleOrigin = titleFont.MeasureString(MenuTitle) / 2f;

            spriteBatch.Begin();
            // The grid is centered on x = 533 with its bottom at y = 600, and wideGrid's size is
            // used whichever texture is drawn.
            spriteBatch.Draw(FCOptions.DarkBG ? wideGridB : wideGrid, new Vector2(533 - wideGrid.Width / 2, 600 - wideGrid.Height), gridColor);

            // MainMenuEntry.Draw fades toward 1 - 0.2 * min(distance, 4), so distance 0 targets
            // full value and 2 targets 0.6, which separates the selected entry from the others.
            back.Draw(this, new Vector2(35f, 580f + 100f * transitionOffset), SelectedEntry == MenuEntries.IndexOf(back) ? 0 : 2, gameTime);
            credits.Draw(this, new Vector2(1020f, 580f + 100f * transitionOffset), SelectedEntry == MenuEntries.IndexOf(credits) ? 0 : 2, gameTime);
            allegiance.Draw(this, new Vector2(155f, 395f), SelectedEntry == MenuEntries.IndexOf(allegiance) ? 0 : 2, gameTime);
            achievements.Draw(this, new Vector2(138f, 175f), SelectedEntry == MenuEntries.IndexOf(achievements) ? 0 : 2, gameTime);

            spriteBatch.DrawString(titleFont, MenuTitle, titlePosition, textColor, 0f, titleOrigin, 1f, SpriteEffects.None, 0f);

            // Each control receives 1 - TransitionPosition as its opacity, so it is fully visible
            // when the transition position is 0.
            saveSlot.Draw(spriteBatch, font, 1f - TransitionPosition);
            darkBG.Draw(spriteBatch, font, 1f - TransitionPosition);
            music.Draw(spriteBatch, font, 1f - TransitionPosition);
            rightClickRestart.Draw(spriteBatch, font, 1f - TransitionPosition);
            startZoomedIn.Draw(spriteBatch, font, 1f - TransitionPosition);
            fastGraphics.Draw(spriteBatch, font, 1f - TransitionPosition);

            // The string is empty when nothing is hovered, and it is centered on (533, 550) by
            // subtracting half its measured size.
            string desc = GetMenuItemDesc();
            spriteBatch.DrawString(font, desc, new Vector2(533f, 550f) - font.MeasureString(desc) / 2f, descColor);

            spriteBatch.Draw(allegiances[FCOptions.PlayerInsignia], new Rectangle((int)(saveSlotInfoLocation.X + insigniaOffset.X), (int)(saveSlotInfoLocation.Y + insigniaOffset.Y), 32, 32), FCOptions.PlayerColor);

            // An empty or null name marks the slot as empty, and then neither the stats nor the
            // clear-data entry is drawn.
            if (string.IsNullOrEmpty(FCOptions.Name))
            {
                spriteBatch.DrawString(this.ScreenManager.SmallFont, "empty slot", saveSlotInfoLocation + new Vector2(2f, 0f), textColor);
            }
            else
            {
                spriteBatch.DrawString(TinyFont, FCOptions.Name, saveSlotInfoLocation, textColor);

                // Uses the same days, hours, minutes and seconds split as LoadContent, but
                // recomputed each frame.
                string timePlayed = FCOptions.TimePlayed / 1440ul + ":" + (FCOptions.TimePlayed % 1440ul / 60ul).ToString("00") + ":" + (FCOptions.TimePlayed % 60ul).ToString("00") + ":" + FCOptions.SecondsPlayed.ToString("00");
                // Subtracting the SmallFont width right-aligns the text at saveSlotInfoLocation +
                // timeOffset, matching the info box built in LoadContent.
                spriteBatch.DrawString(TinyFont, timePlayed, saveSlotInfoLocation + timeOffset + new Vector2(-this.ScreenManager.SmallFont.MeasureString(timePlayed).X, 0f), textColor);

                spriteBatch.DrawString(TinyFont, "ids taken: " + GetShortForm(FCOptions.BoidsOvertaken), saveSlotInfoLocation + firstColumnBottomOffset + new Vector2(0f, -3 * TinyFont.LineSpacing), textColor);
                spriteBatch.DrawString(TinyFont, "ids won: " + GetShortForm(FCOptions.BoidsWon), saveSlotInfoLocation + firstColumnBottomOffset + new Vector2(0f, -1.5f * TinyFont.LineSpacing), textColor);
                spriteBatch.DrawString(TinyFont, "offline: " + (FCOptions.SingleWins + FCOptions.SingleLosses) + " (" + FCOptions.SingleWins + " won)", saveSlotInfoLocation + secondColumnBottomOffset + new Vector2(0f, -3 * TinyFont.LineSpacing), textColor);
                spriteBatch.DrawString(TinyFont, "online: " + (FCOptions.MultiWins + FCOptions.MultiLosses) + " (" + FCOptions.MultiWins + " won)", saveSlotInfoLocation + secondColumnBottomOffset + new Vector2(0f, -1.5f * TinyFont.LineSpacing), textColor);

                clearSave.Draw(this, saveSlotInfoLocation + clearSaveOffset, SelectedEntry == MenuEntries.IndexOf(clearSave) ? 0 : 2, gameTime);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Returns the LongDesc of the first element in elements that reports mouse-over, or an
        /// empty string when none does.
        /// </summary>
        private string GetMenuItemDesc()
        {
            foreach (GuiElement element in elements)
            {
                if (element.IsMouseOver)
                {
                    return element.LongDesc;
                }
            }
            return "";
        }

        /// <summary>
        /// Divides by the largest suffix unit below the number and truncates the result, so 9999
        /// stays "9999", 12345 becomes "12k" and 1500000 becomes "1m"; anything from 10^15 up uses
        /// "q".
        /// </summary>
        private string GetShortForm(ulong number)
        {
            if (number < 10000ul)
            {
                return number.ToString();
            }
            if (number < 1000000ul)
            {
                return (number / 1000ul).ToString() + "k";
            }
            if (number < 1000000000ul)
            {
                return (number / 1000000ul).ToString() + "m";
            }
            if (number < 1000000000000ul)
            {
                return (number / 1000000000ul).ToString() + "b";
            }
            if (number < 1000000000000000ul)
            {
                return (number / 1000000000000ul).ToString() + "t";
            }
            return (number / 1000000000000000ul).ToString() + "q";
        }
    }
}
