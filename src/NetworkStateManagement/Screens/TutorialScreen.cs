/*
 * Runs an interactive tutorial as a menu screen layered over a live game. LoadContent builds a
 * Flock and an InfluenceGame that share one GameSettings, and SetTutorialStep fills the flock and
 * sets the message for steps 0 to 5. Update feeds the mouse position to the active team, advances
 * the game, and watches the flock's winner and team counts to show hints and a repeating "click
 * next" indicator. Draw renders the game, then a cross-faded message and the menu entries, parking
 * any hidden entry 1000 pixels to the right.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Influence;
using Influence;
using Microsoft.Xna.Framework.Content;

namespace NetworkStateManagement.Screens
{
    class TutorialScreen : MenuScreen
    {
        private InfluenceGame _game;
        GameSettings _settings;
        Flock _flock;
        Texture2D grid;
        Texture2D gridB;
        Texture2D ring;
        MainMenuEntry menu;
        MainMenuEntry changeColor;
        MainMenuEntry previous;
        MainMenuEntry next;
        string _message;
        string _oldMessage;
        float _messageFade;
        /// <summary>
        /// Current step, 0 to 5; it selects the case in SetTutorialStep, the hints in Update and
        /// which menu entries Draw shows.
        /// </summary>
        int tutStep;
        /// <summary>
        /// Seconds spent in the current step; set to -1 after a timed hint fires, which stops
        /// counting until the next step.
        /// </summary>
        float stepTimer;
        /// <summary>
        /// Countdown in seconds to the next indicator particle, used only while the step is
        /// complete.
        /// </summary>
        float nextIndicateTimer;
        ParticleManager indicator;
        /// <summary>
        /// Stays the default Viewport until Draw first runs with Zoom at least 2; that viewport is
        /// then captured and reused.
        /// </summary>
        Viewport zoomed;
        public GameSettings Settings { get { return _settings; } }
        /// <summary>
        /// True only while this screen is active and on the last step.
        /// </summary>
        public bool ShowTutorialParticle { get { return IsActive && tutStep == 5; } }
        public TutorialScreen() : base("")
        {
            _settings = new GameSettings(false);
            // A player colour that matches Flock.baseColor is left alone; any other colour
            // replaces the active team's, and SeparateColors is called right after the change.
            if (FCOptions.PlayerColor != Flock.baseColor)
            {
                _settings.teamColors[_settings.ActiveTeam] = FCOptions.PlayerColor;
                _settings.SeparateColors();
            }
            SetUpGameSettings();
            CanSelectNone = true;
            // Create our menu entries.
            menu = new MainMenuEntry("leave tutorial");
            // Hook up menu event handlers.
            menu.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(menu);
            // Draw places each entry at an explicit position rather than by list order, while
            // selection highlighting compares SelectedEntry with each entry's index in
            // MenuEntries.
            changeColor = new MainMenuEntry("change color");
            changeColor.Selected += new EventHandler<PlayerIndexEventArgs>(changeColor_Selected);
            MenuEntries.Add(changeColor);
            previous = new MainMenuEntry("previous");
            previous.Selected += new EventHandler<PlayerIndexEventArgs>(previous_Selected);
            MenuEntries.Add(previous);
            next = new MainMenuEntry("next");
            next.Selected += new EventHandler<PlayerIndexEventArgs>(next_Selected);
            MenuEntries.Add(next);
            _message = "";
        }

        void next_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Passes fromAbove false, so the next step's boids are added to whatever the flock
            // holds now.
            SetTutorialStep(tutStep + 1, false);
        }

        void previous_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Passes fromAbove true, so the earlier step first clears the flock and rebuilds its
            // starting boids.
            SetTutorialStep(tutStep - 1, true);
        }

        /// <summary>
        /// Moving forward keeps the current flock and only adds the new step's boids; moving back
        /// clears the flock and recreates what the step expects before adding them. For example,
        /// step 2 reached by "previous" clears, adds one coloured boid, then adds 50 grey ones.
        /// </summary>
        void SetTutorialStep(int newStep, bool fromAbove)
        {
            switch (newStep)
            {
                    
                    
                case 0:
                    if (fromAbove)
                        _game.ClearFlock();
                    _flock.AddColoredBoids(1,_game.Rings);
                    SetMessage("This is your id.  It is attracted to your mouse cursor.");
                    break;

                case 1://grey tutorial
                    if (fromAbove) {
                        _game.ClearFlock();
                        _flock.AddColoredBoids(1, _game.Rings);
                    }
                    // One grey boid on top of the player's boid.
                    _flock.AddGreyBoids(1);
                    SetMessage("Colorless ids are neutral.  Convert them to your color by approaching them.");
                    break;

                case 2://grey flocking tutorial
                    if (fromAbove)
                    {
                        _game.ClearFlock();
                        _flock.AddColoredBoids(1, _game.Rings);

                    }
                    // 50 grey boids, which StepComplete measures against the requirement of 40
                    // boids for team 0.
                    _flock.AddGreyBoids(50);
                    SetMessage("You cannot convert groups that are bigger than yours.  Find a small group of neutrals or cut one away from the herd.");
                    break;

                case 3://coloured tutorial
                    if (fromAbove)
                    {
                        _game.ClearFlock();
                        // Rebuilds 50 boids from a default BoidInfo, advancing Position by (0.1,
                        // 0.1) after each add.
                        BoidInfo info=new BoidInfo();
                        for (int i = 0; i < 50; i++)
                        {
                            _flock.AddBoidFromInfo(info);
                            info.Position += new Vector2(.1f);
                        }
                    }
                    BoidInfo info2 = new BoidInfo();
                    info2.Team = 1;
                    info2.Velocity = Vector2.One;
                    // Adds 40 team-1 boids with velocity (1, 1), ten fewer than the 50 rebuilt
                    // above.
                    for (int i = 0; i < 40; i++)
                    {
                        _flock.AddBoidFromInfo(info2);
                        info2.Position += new Vector2(.1f);
                    }
                    // Steps 3 to 5 replace the AI level of 3 from SetUpGameSettings: 2 here, 1 in
                    // steps 4 and 5.
                    _settings.AILevel = 2;
                    SetMessage("Beware!  Colored ids can influence you!  Make sure you have numerical superiority before engaging them.");
                    break;

                case 4://densities tutorial
                    if (fromAbove)
                    {
                        _game.ClearFlock();
                        BoidInfo info4 = new BoidInfo();
                        for (int i = 0; i < 50; i++)
                        {
                            _flock.AddBoidFromInfo(info4);
                            info4.Position += new Vector2(.1f);
                        }
                    }
                    _settings.AILevel = 1;
                    BoidInfo info5 = new BoidInfo();
                    // The same info adds two team-2 boids, first at the world centre and then at
                    // the origin.
                    info5.Position = _settings.WorldSize / 2f;
                    info5.Velocity = Vector2.One;
                    info5.Team = 2;
                    _flock.AddBoidFromInfo(info5);
                    info5.Position = Vector2.Zero;
                    _flock.AddBoidFromInfo(info5);
                    SetMessage("Some ids are faster than others.  Faster ids have more trails.");
                    break;

                case 5://power tutorial
                    if (fromAbove)
                    {
                        _game.ClearFlock();
                        BoidInfo info6 = new BoidInfo();
                        // Unlike steps 3 and 4, all 50 rebuilt boids share one default position.
                        for (int i = 0; i < 50; i++)
                        {
                            _flock.AddBoidFromInfo(info6);
                        }
                    }
                    _settings.AILevel = 1;
                    BoidInfo info7 = new BoidInfo();
                    info7.Position = _settings.WorldSize / 2f;
                    info7.Velocity = Vector2.One;
                    // A single team-3 boid at the world centre.
                    info7.Team = 3;
                    _flock.AddBoidFromInfo(info7);
                    SetMessage("Some ids take longer to influence than others.  Resistant ids have more rings in their bodies.");
                    break;
            }
            stepTimer = 0;
            tutStep = newStep;
            // Zero makes the "click next" indicator appear on the first update in which the new
            // step counts as complete; LoadContent sets it to 15 after step 0.
            nextIndicateTimer = 0f;
        }

        void changeColor_Selected(object sender, PlayerIndexEventArgs e)
        {
            // The picker receives this screen's own settings and game.
            ScreenManager.AddScreen(new TutorialColorPickerScreen(_settings, _game), e.PlayerIndex);
        }

        private void SetUpGameSettings()
        {
            _settings.AILevel = 3;
            _settings.PlayerCount = 4;
            _settings.SetPlayerControlled(0, true);
            // Team ship values per team; steps 0 to 2 replace them via the boids they add, but
            // these values stay in the settings.
            _settings.teamShips[0] = 21;
            _settings.teamShips[1] = 21;
            _settings.teamShips[2] = 48;
            _settings.teamShips[3] = 12;
        }

        private void SetMessage(string newMessage)
        {
            // Keeps the outgoing text so Draw can fade it out while the new one fades in.
            _oldMessage = _message;
            _message = newMessage;
            // Update lowers this by elapsed seconds down to 0, so a change cross-fades over one
            // second: after 0.25 s the old text is drawn at alpha 0.75 and the new one at 0.25.
            _messageFade = 1;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            ContentManager content = ScreenManager.Game.Content;
            grid = content.Load<Texture2D>("grid_wide");
            gridB = content.Load<Texture2D>("grid_wideB");
            ring = content.Load<Texture2D>("ring");
            indicator = new ParticleManager();
            indicator.Locked = true;
            // The flock gets a seed from Util.random.
            _flock = new Flock(false, _settings, Util.random.Next());
            _game = new InfluenceGame(false, _settings, ScreenManager.Game);
            _game.SetTutorial(true);
            _game.LoadContent(content, ScreenManager.GraphicsDevice, ScreenManager.Game);
            _game.SetFlock(_flock);
            // Step 0 uses both _flock and _game.Rings, so it runs only after the game is loaded
            // and has been given the flock.
            SetTutorialStep(0, false);
            // Delays the first indicator by 15 seconds.
            nextIndicateTimer = 15;
           
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                // Each frame the mouse position, relative to the current viewport, becomes the
                // active team's target.
                RelativeMouseState rms = new RelativeMouseState(Microsoft.Xna.Framework.Input.Mouse.GetState(), ScreenManager.GraphicsDevice.Viewport);
                Vector2 vec = new Vector2(rms.X, rms.Y);
                _settings.SetTarget(_settings.ActiveTeam, vec);
                _settings.SetZoomed(_settings.ActiveTeam, (_settings.Zoom > 1));
                _settings.Music.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                _game.Update(gameTime);
                indicator.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                _messageFade -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (_messageFade < 0)
                    _messageFade = 0;
                // Counts only while non-negative, so each timed hint below fires at most once per
                // step.
                if (stepTimer >= 0f)
                    stepTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // After 15 s in step 1 with no winner yet (GetWinner below 0), a zoom hint
                // replaces the message once.
                if (tutStep == 1 && stepTimer>15f && _flock.GetWinner()<0)
                {
                    stepTimer = -1f;
                    SetMessage("If you are having trouble finding the neutral id, press 'Page Down' or scroll down with the mousewheel to zoom out and see the whole field.");
                }
                // Same timing for step 4; the hint mentions zooming out only while Zoom is not 1.
                if (tutStep == 4 && stepTimer > 15f && _flock.GetWinner() < 0)
                {
                    stepTimer = -1f;
                    if(_settings.Zoom==1)
                        SetMessage("You can't catch a faster id by chasing it.  You'll have to try and cut it off.");
                    else
                        SetMessage("You can't catch a faster id by chasing it.  Press 'Page Down' or scroll down with the mousewheel to zoom out and try and cut it off.");
                }
                // SetMessage runs on every update while the step stays complete.
                if (StepComplete())
                {
                    if (tutStep == 1)
                        SetMessage("Neutral ids that you influence will take on your id's shape in addition to your color.");
                    else if(tutStep==4)
                        SetMessage("Colored ids that you influence retain their shape and attributes.");
                    else if (tutStep == 5)
                        SetMessage("Tutorial complete.  Click 'previous' to retry earlier segments, or click 'leave tutorial' to return to the main menu.");
                    // While complete, the indicator repeats every 15 seconds: a text particle for
                    // steps 0 to 4, a TutorialParticle bound to this screen for step 5.
                    if (nextIndicateTimer > 0)
                        nextIndicateTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    else
                    {
                        nextIndicateTimer = 15;
                        if(tutStep!=5)
                            indicator.AddParticle(new TextParticle(ScreenManager.Font, "click next to continue", new Vector2(950f, 480f)));
                        else
                            indicator.AddParticle(new TutorialParticle(this));
                    }
                }
                // A winner index above 0 means a team other than 0 won.
                if (_flock.GetWinner() > 0)
                    SetMessage("Click 'previous' to try again.");
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private bool StepComplete()
        {
            // Complete when team 0 is the winner or, in step 2 only, when team 0 has at least 40
            // boids; for example, converting 39 of the 50 neutrals gives team 0 its 40th boid.
            return _flock.GetWinner() == 0 || (tutStep == 2 && (!(_flock.TeamCount(0) < 40)));
        }
        public override void HandleInput(InputState input)
        {
            // The game sees the raw input first; only the menu below gets the remapped mouse.
            _game.HandleInput(input);
            // At Zoom 2 or more, mouse states are remapped into the captured zoomed viewport, so
            // menu hit-testing matches where Draw placed the entries.
            if (_settings.Zoom >= 2f) { input.CurrentMouseState = new RelativeMouseState(input.CurrentMouseState, zoomed); input.LastMouseState = new RelativeMouseState(input.LastMouseState, zoomed); }
            base.HandleInput(input);
        }
        public override void Draw(GameTime gameTime)
        {
            _game.Draw(ScreenManager.SpriteBatch, ScreenManager.GraphicsDevice, gameTime, ScreenManager.BGColor, ScreenManager.Font, ScreenManager.SmallFont);
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Squaring the transition position eases the menu entries' slide of up to 100 pixels
            // downward.
            float p = (float)Math.Pow(TransitionPosition, 2);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // Captured once: a copy of the current viewport moved so its bottom meets the
            // display's bottom. With a display height of 1080 and a viewport height of 600, Y
            // becomes 480.
            if (zoomed.Equals(new Viewport()) && _settings.Zoom >= 2f) { zoomed = viewport; zoomed.Y = ScreenManager.GraphicsDevice.DisplayMode.Height - viewport.Height; }
            // Only the overlay is drawn in the zoomed viewport; the original is restored at the
            // end of Draw.
            if (_settings.Zoom >= 2f) { ScreenManager.GraphicsDevice.Viewport = zoomed; }
            spriteBatch.Begin();
            // Centred on x = 533 using the width of grid, even when gridB is the texture drawn.
            spriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, new Vector2(533 - grid.Width / 2, 500), Color.White * (TransitionAlpha / 255f));
            if (_messageFade > 0f)
            {
                DrawMessage(spriteBatch, font, _oldMessage, _messageFade);
            }
            DrawMessage(spriteBatch, font, _message, 1 - _messageFade);
            menu.Draw(this, new Vector2(100, 580 + 100 * p), SelectedEntry == MenuEntries.IndexOf(menu) ? 0 : 2, gameTime);
            // Hidden entries are moved 1000 pixels to the right: "change color" appears only on
            // step 0, and "previous" on every other step.
            changeColor.Draw(this, new Vector2(533 + (tutStep==0? 0: 1000), 580 + 100 * p), SelectedEntry == MenuEntries.IndexOf(changeColor) ? 0 : 2, gameTime);
            previous.Draw(this, new Vector2(533 + (tutStep==0? 1000 : 0), 580 + 100 * p), SelectedEntry == MenuEntries.IndexOf(previous) ? 0 : 2, gameTime);
            // "next" shows only before step 5 and only once the current step is complete.
            next.Draw(this, new Vector2(1015 + (tutStep < 5 && StepComplete() ? 0 : 1000), 580 + 100 * p), SelectedEntry == MenuEntries.IndexOf(next) ? 0 : 2, gameTime);
            indicator.Draw(spriteBatch, 1f - TransitionPosition);
            spriteBatch.End();
            if (_settings.Zoom >= 2f) ScreenManager.GraphicsDevice.Viewport = viewport;
        }

        private void DrawMessage(SpriteBatch spriteBatch, SpriteFont font, string message, float alpha)
        {
            int i = 0;
            // WrapWord breaks lines with "\r\n", and splitting on both characters leaves an empty
            // string between them. So "a\r\nb" becomes ["a", "", "b"], and with rows LineSpacing/2
            // apart, visible lines end up a full LineSpacing apart.
            string[] lines = TextDrawer.TextDrawer.WrapWord(message, font, new Rectangle(0, 0, 867, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);
            // Integer division centres the block on y = 550. With LineSpacing 30 and three
            // entries, top = 550 - 7 * 2 = 536, and rows fall at 536, 551 and 566.
            float top = 550 - font.LineSpacing/4*(lines.Length-1);
            foreach (string s in lines)
            {
                // The text fades with whichever is lower, the message alpha or the screen's
                // transition.
                AllegianceSelectScreen.DrawCenteredText(spriteBatch, font, s, new Vector2(533f, top + i*font.LineSpacing/2), (FCOptions.DarkBG ? Color.White : Color.Black) * Math.Min(alpha, 1 - TransitionPosition));
                i++;
            }
        }
    }
}
