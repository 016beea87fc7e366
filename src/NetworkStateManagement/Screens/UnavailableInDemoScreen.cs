/*
 * Demo-limit notice whose yes button sends a store address to the system and quits. Its no button,
 * relabelled ok, keeps the base cancel handler.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TextDrawer;

namespace NetworkStateManagement.Screens
{
    internal class UnavailableInDemoScreen : ConfirmExitScreen
    {
        public UnavailableInDemoScreen()
            : base()
        {
            prompt = "You cannot use more than one ego point in the demo version.";
            no.Text = "ok";
            yes.Text = "buy the full version";
        }

        /// <summary>
        /// Passes the store address to the operating system to open, then exits the game.
        /// </summary>
        protected override void yes_Selected(object sender, PlayerIndexEventArgs e)
        {
            Process.Start("http://www.gamestore.example");
            ScreenManager.Game.Exit();
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.BlurBackBuffer(3 * (1 - TransitionPosition));

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(533 - grid.Width / 2, 250), Color.White * (TransitionAlpha / 255f));
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, prompt, new Vector2(533, 275) - (ScreenManager.Font.MeasureString(prompt) / 2), (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f));

            // No is drawn on the left and yes on the right, the reverse of the base layout, 65 px
            // either side of x 533. MenuEntries still lists yes first, so each index check matches
            // its own entry.
            no.Draw(this, new Vector2(533 - 65, 325), SelectedEntry == MenuEntries.IndexOf(no) ? 0 : 2, gameTime);
            yes.Draw(this, new Vector2(533 + 65, 325), SelectedEntry == MenuEntries.IndexOf(yes) ? 0 : 2, gameTime);
            ScreenManager.SpriteBatch.End();
        }
    }
}
