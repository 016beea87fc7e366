using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Influence;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Opened by the main menu after a minute without input: an offline game played by AI teams
    /// alone, started again whenever it ends. Any key or mouse input closes it.
    /// </summary>
    class ScreenSaverScreen : GameScreen
    {
        InfluenceGame game;

        public GameSettings Settings { get; private set; }

        public ScreenSaverScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            Settings = new GameSettings(false);
            Settings.SetPlayerControlled(0, false);
            for (int i = 0; i < Settings.PlayerCount; i++)
            {
                Settings.teamShips[i] = IdTypeSelector.Limit((byte)Util.random.Next(64), Settings.EgoCount);
            }
            Settings.SeparateColors();
        }

        public Flock GetFlock()
        {
            return game == null ? null : game.flock;
        }

        public override void LoadContent()
        {
            game = new InfluenceGame(false, Settings, ScreenManager.Game);
            game.LoadContent(ScreenManager.Game.Content, ScreenManager.GraphicsDevice, ScreenManager.Game);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (ScreenState == ScreenState.TransitionOff)
                return;
            // The largest team stands for the watcher, so the zoom and the per-team achievement
            // timers follow a team that is in play.
            for (int i = 0; i < Settings.PlayerCount; i++)
            {
                if (game.flock.TeamCount(i) > game.flock.TeamCount(Settings.ActiveTeam))
                    Settings.ActiveTeam = i;
            }
            Settings.Music.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            game.Update(gameTime);
            if (game.GameOver)
                game.Reset();
        }

        public override void HandleInput(InputState input)
        {
            if (!input.CurrentMouseState.Equals(input.LastMouseState) || Keyboard.GetState().GetPressedKeys().Length > 0)
                ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            game.Draw(ScreenManager.SpriteBatch, ScreenManager.GraphicsDevice, gameTime, ScreenManager.BGColor, ScreenManager.Font, ScreenManager.SmallFont);
        }
    }
}
