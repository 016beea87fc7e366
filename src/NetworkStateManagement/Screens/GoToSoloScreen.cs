/*
 * Popup shown after the initial trials that offers to switch to daydream mode. It relabels the
 * inherited buttons and sends yes to a loading screen. Its own Draw wraps the longer prompt and
 * centres each line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TextDrawer;

namespace NetworkStateManagement.Screens
{
    internal class GoToSoloScreen : ConfirmExitScreen
    {
        public GoToSoloScreen()
        {
            prompt = "You have completed the initial trials. Daydream mode has been unlocked.\n\nYou can switch modes at any time from the main menu.";
            yes.Text = "switch to daydream";
            no.Text = "continue exploring";
            
        }

        /// <summary>
        /// Instead of exiting, this replaces the current screens through LoadingScreen with a
        /// background, the main menu and a colour picker.
        /// </summary>
        protected override void yes_Selected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, null, 
                new BackgroundScreen(),
                        new MainMenuScreen(), new ColorPickerScreen(false));
        }
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.BlurBackBuffer(3 * (1 - TransitionPosition));

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(0, 250), Color.White * (TransitionAlpha / 255f));
            int line = 0;
            // Wraps the prompt to 867 px, then splits the result into separate lines so each can
            // be drawn centred.
            string[] lines = TextDrawer.TextDrawer.WrapWord(prompt, ScreenManager.Font, new Rectangle(0, 0, 867, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);
            // Centres the block on y 280 by stepping lines LineSpacing/2 apart and subtracting
            // half of the (n-1) gaps. With LineSpacing 30 and 3 lines, integer division gives
            // 280-14=266, so the lines fall at 266, 281 and 296.
            float offset = 280 - (ScreenManager.Font.LineSpacing / 4) * (lines.Length - 1);
            foreach (string str in lines)
            {
                AllegianceSelectScreen.DrawCenteredText(ScreenManager.SpriteBatch, ScreenManager.Font, str, new Vector2(533, offset + line * ScreenManager.Font.LineSpacing / 2), (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f));
                line++;
            }

            // The buttons sit 120 px either side of x 533, at 413 and 653.
            yes.Draw(this, new Vector2(533 - (10 * 12) , 325), SelectedEntry == MenuEntries.IndexOf(yes) ? 0 : 2, gameTime);
            no.Draw(this, new Vector2(533 + (10 * 12), 325), SelectedEntry == MenuEntries.IndexOf(no) ? 0 : 2, gameTime);
            ScreenManager.SpriteBatch.End();
        }

    }
}
