/*
 * Shows the game's opening menu over an animated backdrop: a small flock of boids steered toward
 * the mouse, their particle trails, the player's faded insignia, and a title drawn as a trail of
 * stretched, fading copies. LoadContent builds the textures, settings, trail managers and flock
 * that Update, HandleInput and Draw all share, so it has to run before them. Each Update copies
 * the player's color, ship and insignia options into the shared settings and advances the flock
 * and both trail managers. HandleInput sets team 0's target to the cursor and arms an idle timer
 * that opens a screen saver after a minute without mouse movement. Menu entries open other screens
 * through the screen manager.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Windows.Forms;
using Influence;
using NetworkStateManagement.Particles3D;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {

        #region Initialization

        ContentManager content;

        /// <summary>
        /// Number of boids in the backdrop flock; the team-assignment loops in LoadContent and
        /// Update use it as the boid index bound.
        /// </summary>
        const int flockSize = 3;

        Texture2D[] insignia;
        Vector2[] inSize;
        Texture2D ring, smallRing;
        Vector2 ringSize, smallRingSize;

        /// <summary>
        /// History of title font spacings, one slot per Draw call with the newest at index 0; slots
        /// at zero (the array default) or -1 (written during transition off) are skipped when
        /// drawing.
        /// </summary>
        float[] oldSpacings;
        global::Influence.ParticleManager trails;
        BoidParticleManager newTrails;
        Flock flock;
        Random random;

        GameSettings settings;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen()
            : base("influence")
        {
            // Create our menu entries.
            var singlePlayerMenuEntry = new MainMenuEntry("play offline");
            var onlineMenuEntry = new MainMenuEntry("play online");
            var allegianceMenuEntry = new MainMenuEntry("allegiance");
            var optionsMenuEntry = new MainMenuEntry("options");
            var songsMenuEntry = new MainMenuEntry("songs");
            var tutorialMenuEntry = new MainMenuEntry("tutorial");
            var exitMenuEntry = new MainMenuEntry("exit");


            // Hook up menu event handlers.
            tutorialMenuEntry.Selected += tutorial_Selected;
            singlePlayerMenuEntry.Selected += SinglePlayerSelected;
            onlineMenuEntry.Selected += online_Selected;
            allegianceMenuEntry.Selected += allegiance_Selected;
            optionsMenuEntry.Selected += options_Selected;
            songsMenuEntry.Selected += songs_Selected;
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(tutorialMenuEntry);
            MenuEntries.Add(singlePlayerMenuEntry);
            MenuEntries.Add(onlineMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(songsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
            // With 240 slots and copies drawn only at multiples of 40, at most six title copies
            // appear: indices 0, 40, 80, 120, 160 and 200.
            oldSpacings = new float[240];
            random = new Random();
        }

        void songs_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PlaybackMenuScreen(), e.PlayerIndex);
        }

        void tutorial_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TutorialScreen(), e.PlayerIndex);
        }

        void options_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created once and reused if LoadContent runs again.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // Draw indexes these arrays with FCOptions.PlayerInsignia, so that option must stay
            // within 0..16; inSize holds half sizes used as draw origins so each insignia is
            // centered.
            insignia = new Texture2D[17];
            inSize = new Vector2[17];
            for (int i = 0; i < 17; i++)
            {
                insignia[i] = content.Load<Texture2D>("Insignia/i" + i);
                inSize[i] = new Vector2(insignia[i].Width / 2, insignia[i].Height / 2);
            }

            ring = content.Load<Texture2D>("ring");
            ringSize = new Vector2(ring.Width / 2, ring.Height / 2);
            smallRing = content.Load<Texture2D>("tinyRing");
            smallRingSize = new Vector2(smallRing.Width / 2, smallRing.Height / 2);

            settings = new GameSettings(false);
            settings.Zoom = 1f;
            settings.Set3DCamera();

            trails = new global::Influence.ParticleManager();
            newTrails = new BoidParticleManager(settings, ScreenManager.Game);
            // This game object is loaded with the screen's content manager and the shared settings
            // and is not stored afterwards.
            InfluenceGame game = new InfluenceGame(false, settings, ScreenManager.Game);
            game.LoadContent(content, ScreenManager.GraphicsDevice, ScreenManager.Game);

            flock = new Flock(false, settings, Util.random.Next());

            flock.AddGreyBoids(flockSize);
            settings.teamColors[0] = FCOptions.PlayerColor;
            settings.teamShips[0] = FCOptions.PlayerShip;
            // Each boid is moved from the grey group onto team 0 so it uses the player's color and
            // ship set just above.
            for (int i = 0; i < flockSize; i++)
            {
                BoidInfo info = flock.GetBoidInfo(i);
                info.Team = 0;
                flock.SetBoidInfo(i, info, null);
            }
            // Secondary and tertiary colors are derived from teamColors, so this follows the team
            // 0 assignment.
            settings.SetSecondaryAndTertiaryColors();
            base.LoadContent();
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases every asset loaded through this screen's own content manager, including the
            // insignia and ring textures.
            content.Unload();
            base.UnloadContent();
        }


        

        #endregion

        #region Handle Input

        void allegiance_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new AllegianceSelectScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the play offline menu entry is selected.
        /// </summary>
        void SinglePlayerSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ColorPickerScreen(false), e.PlayerIndex);
        }

        
        /// <summary>
        /// Event handler for when the play online menu entry is selected.
        /// </summary>
        void online_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new GSNet.GSTitleLobbyScreen(), e.PlayerIndex);
            if (String.IsNullOrEmpty(FCOptions.Name))
            {
                ScreenManager.AddScreen(new ConnectingScreen(), e.PlayerIndex);
                ScreenManager.AddScreen(new NameEntryScreen(), e.PlayerIndex);
            }
            if (FCOptions.PlayerInsignia == 0)
            {
                ScreenManager.AddScreen(new MessageBoxScreen("If you want to change your allegiance, use the options menu."), null);
                ScreenManager.AddScreen(new AllegianceSelectScreen(true, null), null);
            }
        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {

            ScreenManager.AddScreen(new ConfirmExitScreen(), playerIndex);
        }
 
        #endregion

        #region Menu

        /// <summary>
        /// Seconds the mouse has stayed still while this screen is active; screenSaverCounting is
        /// set by HandleInput each frame.
        /// </summary>
        float screenSaverTimer;
        bool screenSaverCounting;

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Options are copied every frame, so changes made on the options or allegiance screens
            // show up in the backdrop right away.
            settings.teamColors[0] = FCOptions.PlayerColor;
            settings.SetSecondaryAndTertiaryColors();
            settings.teamShips[0] = FCOptions.PlayerShip;
            settings.teamInsignia[0] = FCOptions.PlayerInsignia;
            settings.ActiveTeam = 0;
            flock.Update(elapsedSeconds, null);
            flock.DrawTrails(newTrails);
            trails.Update(elapsedSeconds);
            newTrails.Update(gameTime);
            // Because teamShips[0] was just assigned, this branch is entered when teamShips[1]
            // differs from the chosen ship; each boid is then passed through SetBoidInfo with team
            // -1 and again with team 0.
            if (settings.teamShips[0] != FCOptions.PlayerShip || settings.teamShips[1] != FCOptions.PlayerShip)
            {
                settings.teamShips[0] = FCOptions.PlayerShip;
                settings.teamShips[1] = FCOptions.PlayerShip;
                for (int i = 0; i < flockSize; i++)
                {
                    BoidInfo info = flock.GetBoidInfo(i);
                    info.Team = -1;
                    flock.SetBoidInfo(i, info, null);
                    info.Team = 0;
                    flock.SetBoidInfo(i, info, null);
                }
            }
            if (ScreenState == ScreenState.TransitionOff)
            {
                // The player color fades with the transition, e.g. TransitionPosition 0.5 gives
                // alpha 127, and clearing the spacing history removes the title copies.
                settings.teamColors[0].A = (byte)(255f*(1f-TransitionPosition));
                for (int i = 0; i < oldSpacings.Length; i++)
                    oldSpacings[i] = -1f;
            }
            // Any mouse movement, or the screen losing active state, resets the count, so only 60
            // continuous idle seconds reach the screen saver; resetting after adding it restarts
            // the wait.
            if (screenSaverCounting && ScreenState == ScreenState.Active)
                screenSaverTimer += elapsedSeconds;
            else
                screenSaverTimer = 0;
            if (screenSaverTimer > 60)
            {
                ScreenManager.AddScreen(new NetworkStateManagement.Screens.ScreenSaverScreen(), ControllingPlayer);
                screenSaverTimer = 0;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        
        public override void HandleInput(InputState input)
        {
            Point lastPoint = new Point(input.LastMouseState.X, input.LastMouseState.Y),
                currentPoint = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            settings.SetTarget(0, new Vector2(currentPoint.X, currentPoint.Y));
            // Equal positions mean the mouse has not moved since the previous frame.
            screenSaverCounting = lastPoint.Equals(currentPoint);
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            var spriteBatch = this.ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            trails.Draw(spriteBatch, 1 - TransitionPosition);
            spriteBatch.End();
            newTrails.Draw(gameTime);
            // Blend and depth states are set explicitly before the flock draws, so the flock does
            // not depend on what the trail pass left on the device.
            ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            flock.Draw(spriteBatch);
            spriteBatch.Begin();
            // Insignia is centered at (533, 211) at 0.8 scale with opacity 0.03 on a dark
            // background or 0.3 on a light one, fading out with the transition.
            spriteBatch.Draw(insignia[FCOptions.PlayerInsignia], new Vector2(533f, 211f), null, Color.White * ((FCOptions.DarkBG ? .03f : .3f) * (1 - TransitionPosition)), 0f, inSize[FCOptions.PlayerInsignia], .8f, SpriteEffects.None, 0f);
            spriteBatch.End();

            Vector2 position = new Vector2(533, 420f);
            // Squaring eases the slide: TransitionPosition 0.5 gives 0.25, moving entries down and
            // the title up by 128 pixels.
            float anim = (float)Math.Pow(TransitionPosition, 2);

            position.Y += 512 * anim;

            spriteBatch.Begin();
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                var entry = MenuEntries[i] as MainMenuEntry;

                // Draw the entry.
                entry.Draw(this, position, Math.Abs(i - SelectedEntry), gameTime);
                position.Y += entry.GetHeight(this);
            }

            SpriteFont titleFont = ScreenManager.TitleFont;

            position = new Vector2(533, 211);

            position.Y -= anim * 512;

            // Shifts the history one slot per frame before recording the current spacing at index
            // 0.
            for (int i = oldSpacings.Length - 1; i > 0; i--)
                oldSpacings[i] = oldSpacings[i - 1];
            oldSpacings[0] = titleFont.Spacing;
            // Iterating from oldest to newest draws newer copies on top; a copy at i = 120 gets a
            // = 0.5, opacity 0.125 and vertical scale 1.25, and when the current spacing is
            // positive the final i = 0 pass leaves titleFont.Spacing at the value recorded this
            // frame.
            for (int i = oldSpacings.Length - 1; i >= 0; i--)
            {
                if (oldSpacings[i] > 0 && i % 40 == 0)
                {
                    titleFont.Spacing = oldSpacings[i];
                    Vector2 origin = titleFont.MeasureString(MenuTitle) / 2;
                    float a = 1f - (float)i / (float)oldSpacings.Length;
                    Color c = (FCOptions.DarkBG ? Color.White : Color.Black) * (a * a * a);
                    spriteBatch.DrawString(titleFont, MenuTitle, position, c, 0f, origin, new Vector2(1f, 1f + .5f * (float)i / (float)oldSpacings.Length), SpriteEffects.None, 0f);
                }
            }

            spriteBatch.End();
        }

        internal Flock GetVisibleFlock()
        {
            return this.flock;
        }
        #endregion
    }


}
