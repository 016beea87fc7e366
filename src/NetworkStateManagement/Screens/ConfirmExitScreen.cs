/*
 * Yes/no popup menu that other confirmation screens reuse by subclassing. The constructor builds
 * the two entries, wires yes to the virtual yes_Selected and no to OnCancel, and sets a default
 * prompt. Subclasses change the prompt and entry text after that and override yes_Selected to
 * choose what yes does. Draw fades the grid, prompt and buttons with the transition, and it needs
 * LoadContent to have loaded the textures first.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// A popup that asks the user to confirm with yes or no,
    /// by default whether to exit the game.
    /// </summary>
    internal class ConfirmExitScreen : MenuScreen
    {
        protected MainMenuEntry yes;
        protected MainMenuEntry no;
        protected Texture2D grid, gridB;
        /// <summary>
        /// Subclass constructors can overwrite this text because this base constructor runs before
        /// their bodies.
        /// </summary>
        protected string prompt;

        #region Initialization

        public ConfirmExitScreen():base("")
        {
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(.2);
            TransitionOffTime = TimeSpan.FromSeconds(.2);
            CanSelectNone = true;
            yes = new MainMenuEntry("yes");
            yes.Selected += new EventHandler<PlayerIndexEventArgs>(yes_Selected);
            MenuEntries.Add(yes);
            
            no = new MainMenuEntry("no");
            no.Selected += OnCancel;
            MenuEntries.Add(no);

            prompt = "Are you sure you want to exit?";
        }

        /// <summary>
        /// Loads the background grid textures.
        /// </summary>
        public override void LoadContent()
        {
            grid = ScreenManager.Game.Content.Load<Texture2D>("grid_wide");
            gridB = ScreenManager.Game.Content.Load<Texture2D>("grid_wideB");
            base.LoadContent();
        }

        #endregion


        #region Handle Input

        /// <summary>
        /// By default, yes ends the whole game; subclasses override this.
        /// </summary>
        protected virtual void yes_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion


        #region Draw

     

        public override void Draw(GameTime gameTime)
        {
            // The blur grows as the popup comes in: a TransitionPosition of 1 gives 0 and a
            // TransitionPosition of 0 gives 3.
            ScreenManager.BlurBackBuffer(3 * (1 - TransitionPosition));

            ScreenManager.SpriteBatch.Begin();

            // grid.Width is used to centre either texture on x 533. Dividing TransitionAlpha by
            // 255 turns its 0 to 255 range into a 0 to 1 fade.
            ScreenManager.SpriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(533 - grid.Width / 2, 250), Color.White * (TransitionAlpha / 255f));
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, prompt, new Vector2(533, 275) - (ScreenManager.Font.MeasureString(prompt) / 2), (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f));

            // The buttons sit 40 px either side of x 533, at 493 and 573. The selected entry is
            // passed 0 and the other entry 2.
            yes.Draw(this, new Vector2(533 - 40 , 325), SelectedEntry == MenuEntries.IndexOf(yes) ? 0 : 2, gameTime);
            no.Draw(this, new Vector2(533 + 40, 325), SelectedEntry == MenuEntries.IndexOf(no) ? 0 : 2, gameTime);
            ScreenManager.SpriteBatch.End();
        }


        #endregion
    }
}
