/*
 * Builds a song name from typed text and writes gameMusic.SongRecord as XML to
 * Games/Influence/Songs/<name>.igr under the Personal folder. HandleInput rebuilds the name from
 * TextInput each frame. A save starts from the save entry, from the Enter key, or from cancel when
 * there is no menu list to update. After a successful save, the given entry is removed from
 * removeFrom, or renamed if removeFrom is null; then the screen exits and TextInput is disposed.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Influence;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Popup screen that asks for a name and saves the recorded song under it.
    /// </summary>
    internal class SongNameScreen : MenuScreen
    {
        #region Fields
        MainMenuEntry accept, cancel;
        Texture2D grid,gridB;
        string enteredName;
        TextInput textInput;

        IList<MenuEntry> removeFrom;
        MenuEntry toRemove;
        GameMusic gameMusic;
        #endregion
        public override bool IsAcceptingTextInput
        {
            get { return true; }
        }
        #region Initialization

        public SongNameScreen(IList<MenuEntry> menuEntries, MenuEntry entry, GameMusic songSource)
            : base("")
        {
            removeFrom = menuEntries;
            toRemove = entry;
            gameMusic = songSource;
            
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            CanSelectNone = true;

            accept = new MainMenuEntry("save");
            accept.Selected += yes_Selected;
            MenuEntries.Add(accept);

            cancel = new MainMenuEntry("cancel");
            cancel.Selected += OnCancel;
            // Cancel is offered only when FCOptions.Name is not empty.
            if (!string.IsNullOrEmpty(FCOptions.Name))
                MenuEntries.Add(cancel);

            enteredName = "";
            // Song entries carry the file name, so the last four characters (the .igr extension)
            // are dropped: mysong.igr becomes mysong.
            if (toRemove is SongMenuEntry)
                enteredName = toRemove.Text.Substring(0, toRemove.Text.Length - 4);
        }
        public override void LoadContent()
        {
            grid = ScreenManager.Game.Content.Load<Texture2D>("grid_wide");
            gridB = ScreenManager.Game.Content.Load<Texture2D>("grid_wideB");
            textInput = new NetworkStateManagement.Screens.TextInput(ScreenManager.Game.Window.Handle);
            textInput.clearBuffer(); //clear buffer after opening.
            base.LoadContent();

        }
        #endregion
        #region Handle Input
        void yes_Selected(object sender, PlayerIndexEventArgs e)
        {
            SaveSong();
        }

        /// <summary>
        /// When the name is empty or the file already exists, it only shows a toast and leaves the
        /// screen open for another try.
        /// </summary>
        private void SaveSong()
        {
            //check for empty string.
            if (enteredName.Length <= 0)
            {
                ScreenManager.AddScreen(new ToastMessage("You must enter a name for your song.", 8f), ControllingPlayer);
            }
            else if (System.IO.File.Exists(Path.Combine(Environment.GetFolderPath(
                            Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "Games/Influence/Songs") + "/" + enteredName + ".igr"))
            {
                ScreenManager.AddScreen(new ToastMessage("A song with this name already exists.", 8f), ControllingPlayer);
            }
            else
            //save and refresh menu.
            {
                XmlSerializer serializer = new XmlSerializer(typeof(NoteRecord[]));
                string path = Path.Combine(Environment.GetFolderPath(
                            Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "Games/Influence/Songs");
                // CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                int count = 0;
                while (System.IO.File.Exists(path + "/" + count + ".igr"))
                    count++;
                path = path + "/" + enteredName + ".igr";
                // FileMode.Create would overwrite an existing file, but the existence check above
                // has already turned away a name that is taken.
                using (FileStream stream = new FileStream(path,
                    System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    serializer.Serialize(stream, gameMusic.SongRecord);

                if (removeFrom != null)
                {
                    removeFrom.Remove(toRemove);
                }
                else
                {
                    toRemove.Text = enteredName + ".igr";
                }
                ExitScreen();
                textInput.Dispose();
            }
        }

        /// <summary>
        /// Without a menu list, the song is still saved, under the entry's current name minus its
        /// four-character extension. If that file exists, SaveSong shows its toast and the screen
        /// stays open.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            //just save it without the name.
            if (removeFrom == null)
            {
                enteredName = toRemove.Text.Substring(0, toRemove.Text.Length - 4);
                SaveSong();
            }
            else
            {
                textInput.Dispose();
                base.OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Typed characters arrive through TextInput's buffer rather than through InputState. The
        /// name is capped at 14 characters after the buffer is appended.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (textInput.BackSpace && enteredName.Length > 0)
                enteredName = enteredName.Substring(0, enteredName.Length - 1);
            //add the results of textinput onto the string too.
            enteredName = enteredName + textInput.Buffer;
            //stop the name from getting too long.
            if (enteredName.Length > 14)
                enteredName = enteredName.Substring(0, 14);
            //stop repetitive output
            textInput.clearBuffer();

            //get separate enter / menu control enter messages from InputState
            PlayerIndex player;
            // Enter saves directly, in addition to whatever the base menu handling does with the
            // same key.
            if (input.IsNewKeyPress(Keys.Enter, null, out player))
            {
                SaveSong();
            }

            base.HandleInput(input);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The blur is 3 when TransitionPosition is 0 and falls to 0 as it reaches 1.
            ScreenManager.BlurBackBuffer(3 * (1 - TransitionPosition));

            ScreenManager.SpriteBatch.Begin();
            Color color = ((FCOptions.DarkBG) ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            ScreenManager.SpriteBatch.Draw((FCOptions.DarkBG) ? gridB : grid, new Vector2(533 - grid.Width / 2, 250), Color.White * (TransitionAlpha / 255f));
            // Each line of text is centered on x = 533 by subtracting half its measured size; the
            // trailing underscore on the name marks the cursor.
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Enter a name for this song:", new Vector2(533, 275) - ScreenManager.Font.MeasureString("Enter a name for this song:") / 2, color);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, enteredName + "_", new Vector2(533, 325) - ScreenManager.Font.MeasureString(enteredName + "_") / 2, color);

            // The selected entry is drawn in state 0, and the others in state 2.
            accept.Draw(this, new Vector2(1015,335),SelectedEntry == MenuEntries.IndexOf(accept) ? 0 : 2, gameTime);
            if (MenuEntries.Contains(cancel))
                cancel.Draw(this, new Vector2(42,335), SelectedEntry == MenuEntries.IndexOf(cancel) ? 0 : 2, gameTime);

            ScreenManager.SpriteBatch.End();
        }
        #endregion
    }
}
