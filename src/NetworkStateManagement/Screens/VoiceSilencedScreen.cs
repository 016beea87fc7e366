/*
 * A popup with a blurred backdrop that shows "Your voice has been silenced." and offers restart,
 * resume, menu and, in some games, respawn. Restart resets the game and closes the popup. Respawn
 * sets the flock's RespawnThisGame and closes it. Resume goes through the base cancel handler, and
 * menu loads the background, main menu and colour picker screens. When
 * FCOptions.AllowRightClickRestart is set, a new mouse click also restarts. Draw lays the entries
 * out by hand, spreading them wider when respawn is present.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Influence;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Influence;


#region LandscapeMenu

namespace NetworkStateManagement.Screens
{
	class VoiceSilencedScreen : MenuScreen
	{
        MainMenuEntry restart;
        MainMenuEntry respawn;
        MainMenuEntry resume;
        MainMenuEntry remenu;
        Texture2D grid, gridB;
        InfluenceGame _game;
        GameSettings _settings;

		public VoiceSilencedScreen(InfluenceGame game, GameSettings settings)
            : base("")
		{
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(.2f);
            TransitionOffTime = TimeSpan.FromSeconds(.2f);
            CanSelectNone = true;

            _game = game;
            _settings = settings;

			restart = new MainMenuEntry("restart");
			restart.Selected += yes_Selected;
			MenuEntries.Add(restart);

            // Respawn is offered only when the settings' Respawn is off and flock.TeamCount(-1) is
            // above zero; otherwise the field stays null, which Draw checks.
            if (!_settings.Respawn && _game.flock.TeamCount(-1) > 0)
            {
                respawn = new MainMenuEntry("respawn");
                respawn.Selected += respawn_Selected;
                MenuEntries.Add(respawn);
            }

            resume = new MainMenuEntry("resume");
            // Resume reuses the base cancel handler, so it behaves like backing out of the popup.
            resume.Selected += OnCancel;
            MenuEntries.Add(resume);

            remenu = new MainMenuEntry("menu");
            remenu.Selected += remenu_Selected;
            MenuEntries.Add(remenu);

        }

        void remenu_Selected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, null,
                new BackgroundScreen(),
                new MainMenuScreen(),
                new ColorPickerScreen(false)
                );
        }

        void respawn_Selected(object sender, PlayerIndexEventArgs e)
        {
            _game.flock.RespawnThisGame = true;
            ExitScreen();
        }

        public override void LoadContent()
        {
            grid = ScreenManager.Game.Content.Load<Texture2D>("grid_wide");
            gridB = ScreenManager.Game.Content.Load<Texture2D>("grid_wideB");
            base.LoadContent();
        }

        void yes_Selected(object sender, PlayerIndexEventArgs e)
        {
            _game.Reset();
            ExitScreen();
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // IsNewMouseClick is called with false; when the option allows it, a click resets and
            // closes just like the restart entry.
            if (input.IsNewMouseClick(false) && FCOptions.AllowRightClickRestart)
            {
                _game.Reset();
                ExitScreen();
            }

        }
        

		public override void Draw(GameTime gameTime)
		{
            // Blur strength is 3 when fully shown (TransitionPosition 0) and falls to 0 as the
            // popup transitions off.
            ScreenManager.BlurBackBuffer(3 * (1 - TransitionPosition));
			
			ScreenManager.SpriteBatch.Begin();

            // TransitionAlpha is a 0 to 255 value, so dividing by 255 turns it into a colour
            // multiplier.
            Color tC = (FCOptions.DarkBG ? Color.White : Color.Black) * ((float)TransitionAlpha / 255);

			// Centred on x 533, half of the 1066 layout width used for the text and entries.
			ScreenManager.SpriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(533 - grid.Width / 2, 250), Color.White * ((float)TransitionAlpha / 255));

            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Your voice has been silenced.",
                new Vector2(533, 275) - ScreenManager.Font.MeasureString("Your voice has been silenced.") / 2, tC);

            // With respawn the top row sits at x 423, 533 and 643; without it restart and resume
            // sit at 463 and 603. The selected entry is drawn with style 0 and the rest with 2.
            restart.Draw(this, new Vector2(533 - (respawn == null ? 70 : 110), 305), (SelectedEntry == MenuEntries.IndexOf(restart)) ? 0 : 2, gameTime);
            if (respawn != null)
                respawn.Draw(this, new Vector2(533, 305), (SelectedEntry == MenuEntries.IndexOf(respawn)) ? 0 : 2, gameTime);
            resume.Draw(this, new Vector2(533 + (respawn == null ? 70 : 110), 305), (SelectedEntry == MenuEntries.IndexOf(resume)) ? 0 : 2, gameTime);
            remenu.Draw(this, new Vector2(533, 335), (SelectedEntry == MenuEntries.IndexOf(remenu)) ? 0 : 2, gameTime);

			ScreenManager.SpriteBatch.End();
		}

        
	}
}
#endregion
