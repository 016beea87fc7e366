/*
 * Popup that collects an alias typed through a window text hook, capped at 14 characters and shown
 * with an underscore cursor over a grid backdrop. Without a GameSpy component, accepting just
 * stores the name in FCOptions; with one it either stores the name and retries after an invalid or
 * in-use error, or asks the component to change the nickname. The error value picks the prompt
 * and, together with whether a name is already saved, decides whether the player may cancel.
 * LoadContent creates the text input that HandleInput, ChangeName and OnCancel rely on, and
 * leaving the screen disposes it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.GSNet;
using Lidgren.Network;
using Microsoft.Xna.Framework.Net;

namespace NetworkStateManagement.Screens
{
    class NameEntryScreen : MenuScreen
    {
        public enum ErrorType { None, Unavailable, InUse, Invalid };
        MainMenuEntry accept, cancel;
        Texture2D grid, gridB;
        string enteredName;
        TextInput textInput;
        GameSpyPeerComponent component;
        ErrorType error;

        public override bool IsAcceptingTextInput
        {
            get { return true; } 
        }

        /// <summary>
        /// No component and no error: accepting only saves the name locally.
        /// </summary>
        public NameEntryScreen()
            : this(null, ErrorType.None)
        {
        }

        public NameEntryScreen(GameSpyPeerComponent component, ErrorType error)
            : base("")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
            CanSelectNone = true;

            this.component = component;
            this.error = error;

                // Create our menu entries.
                accept = new MainMenuEntry("accept");
                accept.Selected += yes_Selected;
                MenuEntries.Add(accept);

            // Create our menu entries.
            cancel = new MainMenuEntry("cancel");
            cancel.Selected += OnCancel;

            // Cancel is listed only when a name is already saved, so first-time entry has no
            // cancel entry.
            if (!String.IsNullOrEmpty(FCOptions.Name))
            {
                MenuEntries.Add(cancel);
            }

            // Starts from the saved name, or the operating-system user name when none is saved.
            enteredName = String.IsNullOrEmpty(FCOptions.Name) ? Environment.UserName : FCOptions.Name;


        }

        public override void LoadContent()
        {
            grid = ScreenManager.Game.Content.Load<Texture2D>("grid_wide");
            gridB = ScreenManager.Game.Content.Load<Texture2D>("grid_wideB");

            // Typed characters arrive through a hook on the game window; spaces are rejected and
            // the buffer starts empty so no earlier keystrokes leak in.
            textInput = new TextInput(ScreenManager.Game.Window.Handle);
            textInput.SpacesAllowed = false;
            textInput.GameSpyChars = true;
            textInput.clearBuffer();

            base.LoadContent();
        }

        void yes_Selected(object sender, PlayerIndexEventArgs e)
        {
            ChangeName();
        }

        private void ChangeName()
        {
            // Only the error branch writes FCOptions.Name before contacting the component; the
            // nickname-change branch runs for None or Unavailable and sends nothing when the name
            // is unchanged.
            if (component == null)
            {
                FCOptions.Name = enteredName;
            }
            else if (error == ErrorType.Invalid || error == ErrorType.InUse)
            {
                FCOptions.Name = enteredName;
                component.TryNewName();
            }
            else if (enteredName != FCOptions.Name)
            {
                component.ChangeNickname(enteredName);
            }
            // The text input is disposed here, so it cannot be used after accepting.
            ExitScreen();
            textInput.Dispose();
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancel is ignored unless a name is saved and no error is pending, so after a name
            // error the screen can only be left by accepting.
            if (!String.IsNullOrEmpty(FCOptions.Name) && error == ErrorType.None)
            {
                textInput.Dispose();
                base.OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Each frame applies one backspace, appends the buffered text and truncates, e.g. 13
            // characters plus "xyz" gives 16, cut to the first 14.
            if (textInput.BackSpace && enteredName.Length > 0)
            {
                enteredName = enteredName.Substring(0, enteredName.Length - 1); 
            }
            enteredName += textInput.Buffer;
            if (enteredName.Length > 14)
            {
                enteredName = enteredName.Substring(0, 14);
            }
            // Clearing stops the same characters from being appended again next frame.
            textInput.clearBuffer();

            PlayerIndex selectPlayer;
            // Enter from any player accepts, alongside selecting the accept entry.
            if (input.IsNewKeyPress(Keys.Enter, null, out selectPlayer))
            {
                ChangeName();
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            // Blur strength rises to 3 as the popup finishes transitioning on.
            ScreenManager.BlurBackBuffer(3 * (1 - TransitionPosition));

            var spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // Draw the background rectangle.
            var color = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);

            // Both grid textures are centered on x = 533 using the width of grid.
            spriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(533 - grid.Width / 2, 250f), Color.White * (TransitionAlpha / 255f));

            string prompt = GetPrompt();
            var position = new Vector2(533, 275) - ScreenManager.Font.MeasureString(prompt)/2;

            spriteBatch.DrawString(ScreenManager.Font, prompt, position,
                                         color);

            position = new Vector2(533, 325) - ScreenManager.Font.MeasureString(enteredName + "_") / 2;

            spriteBatch.DrawString(ScreenManager.Font, enteredName + "_", position,
                             color);

            // Passes 0 when selected and 2 otherwise as the distance value entries use for
            // styling.
            accept.Draw(this, new Vector2(1015, 335),
                        (SelectedEntry == MenuEntries.IndexOf(accept)) ? 0 : 2, gameTime);

            // Cancel is drawn under the same condition OnCancel uses to accept it.
            if (!String.IsNullOrEmpty(FCOptions.Name) && error == ErrorType.None)
            {
                cancel.Draw(this, new Vector2(42, 335),
                        (SelectedEntry == MenuEntries.IndexOf(cancel)) ? 0 : 2, gameTime);
            }

            spriteBatch.End();
        }

        private string GetPrompt()
        {
            switch (error)
            {
                case ErrorType.None:
                    return "Enter an alias:";

                case ErrorType.Unavailable:
                    return "Name unavailable.  Enter a different name:";

                case ErrorType.InUse:
                    return "Name in use.  Enter a different name:";

                case ErrorType.Invalid:
                    return "Name contains invalid characters.  Enter a different name:";
            }
            // Fallback for any value outside the listed cases.
            return "Enter an alias:";
        }
    }
}
