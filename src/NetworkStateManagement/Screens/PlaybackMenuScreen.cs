/*
 * Lists the .igr files in the song folder once, when the screen is built, placing them after the
 * back and rename entries, so songs saved later appear only on a new screen. Choosing a song loads
 * it into a fresh GameMusic, which Update advances every frame until playback ends. Rename hands
 * that song and its music to SongNameScreen. Draw shows a status line for the last song chosen and
 * lays the songs out in columns.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// The "songs" menu: lists the songs saved from the results screen, plays the one clicked,
    /// and renames the one last played through SongNameScreen.
    /// </summary>
    class PlaybackMenuScreen : MenuScreen
    {
        MainMenuEntry back, rename;
        SongMenuEntry current;
        GameMusic music;
        float songLength;
        bool playing;
        Texture2D wideGrid, wideGridB;

        /// <summary>
        /// Where SongNameScreen saves songs.
        /// </summary>
        public static string SongFolder
        {
            // DoNotVerify returns the path even when the folder does not exist yet; the
            // constructor checks for the folder before listing it.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "Games/Influence/Songs"); }
        }

        public PlaybackMenuScreen()
            : base("songs")
        {
            CanSelectNone = true;
            back = new MainMenuEntry("back");
            back.Selected += OnCancel;
            MenuEntries.Add(back);
            rename = new MainMenuEntry("rename");
            rename.Selected += rename_Selected;
            MenuEntries.Add(rename);
            if (Directory.Exists(SongFolder))
            {
                // Sorted by full path, which within one folder orders by file name.
                foreach (string file in Directory.GetFiles(SongFolder, "*.igr").OrderBy(f => f))
                {
                    SongMenuEntry song = new SongMenuEntry(Path.GetFileName(file));
                    song.Selected += song_Selected;
                    MenuEntries.Add(song);
                }
            }
        }

        public override void LoadContent()
        {
            wideGrid = ScreenManager.Game.Content.Load<Texture2D>("grid_wide");
            wideGridB = ScreenManager.Game.Content.Load<Texture2D>("grid_wideB");
            base.LoadContent();
        }

        void song_Selected(object sender, PlayerIndexEventArgs e)
        {
            current = (SongMenuEntry)sender;
            // Each choice makes a new GameMusic on default settings; the previous one is dropped,
            // so its playback stops advancing.
            music = new GameMusic(new GameSettings());
            music.SongRecord = current.Load();
            songLength = GameMusic.GetSongLength(music.SongRecord);
            playing = true;
        }

        /// <summary>
        /// The song is held in memory and its file removed, so SongNameScreen writes it again
        /// under the new name, or under the old one when cancelled.
        /// </summary>
        void rename_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Does nothing until a song has been chosen, which is also when the rename entry
            // starts being drawn.
            if (current == null)
                return;
            // Stopping first keeps Update from advancing the music that SongNameScreen now
            // receives.
            playing = false;
            File.Delete(current.FilePath);
            ScreenManager.AddScreen(new SongNameScreen(null, current, music), e.PlayerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (playing)
            {
                music.UpdatePlayback((float)gameTime.ElapsedGameTime.TotalSeconds);
                // Once playback completes, the status line drops the time.
                playing = !music.PlaybackComplete();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            float fade = (float)Math.Pow(TransitionPosition, 2);
            Color textColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            SpriteFont titleFont = ScreenManager.TitleFont;

            spriteBatch.Begin();
            spriteBatch.Draw(FCOptions.DarkBG ? wideGridB : wideGrid, new Vector2(533 - wideGrid.Width / 2, 600 - wideGrid.Height), Color.White * (TransitionAlpha / 255f));
            spriteBatch.DrawString(titleFont, MenuTitle, new Vector2(533, 94 - fade * 512), textColor, 0, titleFont.MeasureString(MenuTitle) / 2, 1, SpriteEffects.None, 0);
            back.Draw(this, new Vector2(35, 580 + 100 * fade), SelectedEntry == 0 ? 0 : 2, gameTime);
            if (current != null)
            {
                rename.Draw(this, new Vector2(1020, 580 + 100 * fade), SelectedEntry == 1 ? 0 : 2, gameTime);
                // Times are cut to whole seconds, as in "12 / 95 s" after the song's name.
                string status = current.Text + (playing ? "  " + (int)music.PlaybackTime + " / " + (int)songLength + " s" : "");
                spriteBatch.DrawString(ScreenManager.SmallFont, status, new Vector2(533, 520) - ScreenManager.SmallFont.MeasureString(status) / 2, textColor);
            }
            // Two entries means only back and rename: no song files were found.
            if (MenuEntries.Count == 2)
            {
                string none = "No songs yet: save one from the results of a game.";
                spriteBatch.DrawString(ScreenManager.SmallFont, none, new Vector2(533, 300) - ScreenManager.SmallFont.MeasureString(none) / 2, textColor);
            }

            // Songs fill columns of twelve rows under the title.
            for (int i = 2; i < MenuEntries.Count; i++)
            {
                // Entries from index 2 on are all songs, since the constructor adds nothing else
                // after back and rename.
                SongMenuEntry song = (SongMenuEntry)MenuEntries[i];
                song.CustomFont = ScreenManager.SmallFont;
                // Song index i - 2 gives column (i - 2) / 12 and row (i - 2) % 12: entry 15 is
                // index 13, which is column 1 at x 420 and row 1 at y 198, plus 512 * fade to
                // slide it down during transitions.
                Vector2 position = new Vector2(200 + (i - 2) / 12 * 220, 170 + (i - 2) % 12 * 28 + 512 * fade);
                song.Draw(this, position, SelectedEntry == i ? 0 : 2, gameTime);
            }
            spriteBatch.End();
        }
    }
}
