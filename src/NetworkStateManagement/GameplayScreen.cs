/*
 * Runs one match of the flocking game as a screen, for a single player or for a networked session.
 * Update is the core of it. It steers the local team's target from the mouse and advances the
 * InfluenceGame. It opens and closes the vanquish, loss and results screens as the game state
 * changes. In network play the host simulates and broadcasts while clients send their targets and
 * apply what the host streams back. HandleInput handles pausing, restarting and a chat line fed by
 * the GameSpy peer component's events, and Draw renders the game, an optional team HUD and fading
 * chat lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.Screens;
using NetworkStateManagement.GSNet;
using NetworkStateManagement.Achievements;
using NetworkStateManagement.Influence;
using Influence;

namespace NetworkStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen {
        #region Fields
        /// <summary>
        /// Null in single player; every multiplayer branch in Update, HandleInput and Draw depends
        /// on this being non-null.
        /// </summary>
        private AbstractNetworkLayer networkSession;
        private Random random = new Random();

        ContentManager content;
        /// <summary>
        /// _smallFont draws the HUD notes; _tinyFont draws chat lines and sets the chat width
        /// limit.
        /// </summary>
        SpriteFont _smallFont, _tinyFont;
        InfluenceGame _game;
        GameSettings _settings;
        Flock _flock;

        /// <summary>
        /// Results and vanquish screens currently pushed by this screen, kept so Update opens each
        /// only once and can close the vanquish screen.
        /// </summary>
        Screens.GameResultsScreen _results;
        Screens.VanquishScreen _vanquish;

        Texture2D _playerFrame, _playerFrameB;

        /// <summary>
        /// Viewport captured the first time zoom reaches 2 and reused for HUD and chat drawing
        /// while zoomed.
        /// </summary>
        Viewport zoomed;

        /// <summary>
        /// Seconds since the last left click, advanced in Update only while active; compared
        /// against the system double-click time to detect a double click.
        /// </summary>
        private double _doubleClickTimer;

        GameSpyPeerComponent component;
        string chatBuffer;
        /// <summary>
        /// Parallel lists: chatMessageTimes[i] is the remaining life in seconds of chatMessages[i],
        /// and both are always added and removed together.
        /// </summary>
        List<string> chatMessages;
        List<float> chatMessageTimes;

        TextInput textInput;

        bool chatting;
        public override bool IsAcceptingTextInput { get { return chatting; } }

        /// <summary>
        /// Latest level time reported by the host; a client only advances its own simulation while
        /// it is behind this value.
        /// </summary>
        float targetGameTime;

        #endregion

        #region Initialization

        /// <summary>
        /// In network play this stays true while pause or other screens cover this one, so the host
        /// keeps simulating and sending; only exiting stops it.
        /// </summary>
        private bool IsActive {
            get {
                if (networkSession == null) return base.IsActive;
                else return !IsExiting;
            }
        }
        public GameSettings Settings {
            get { return _settings; }
        }

        public GameplayScreen(AbstractNetworkLayer networkSession, GameSettings settings, Flock flock) {
            this.networkSession = networkSession;

            chatMessages = new List<string>();
            chatMessageTimes = new List<float>();

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // A null settings argument falls back to fresh GameSettings(false).
            _settings = settings != null ? settings : new GameSettings(false);
            _flock = flock;

            targetGameTime = 0;

        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent() {
            // Uses the game's shared ContentManager, so nothing loaded here is unloaded by this
            // screen.
            if (content == null) content = ScreenManager.Game.Content;
            // The first argument tells InfluenceGame whether this is a networked game.
            _game = new InfluenceGame(networkSession != null, _settings, ScreenManager.Game);
            _game.LoadContent(content, ScreenManager.GraphicsDevice, ScreenManager.Game);
            _playerFrame = content.Load<Texture2D>("box_blackSmall");
            _playerFrameB = content.Load<Texture2D>("box_blackSmallB");

            _smallFont = content.Load<SpriteFont>("descfont");
            _tinyFont = content.Load<SpriteFont>("tinyfont");

            // A flock handed in by the caller is applied only after the game has loaded its own
            // content.
            if (_flock != null) _game.SetFlock(_flock);

            // Keeps the time spent loading from arriving as one huge first frame.
            ScreenManager.Game.ResetElapsedTime();

            component = null;
            // The last GameSpyPeerComponent in the component list wins; with none, chat and
            // player-left handling stay off and textInput stays null.
            foreach (GameComponent gc in ScreenManager.Game.Components) {
                if (gc is GameSpyPeerComponent) component = gc as GameSpyPeerComponent;
            }

            if (component != null) {
                component.ChatMessageReceivedEvent += ChatMessageReceived;
                textInput = new TextInput(ScreenManager.Game.Window.Handle, true);

                component.PlayerLeftRoomEvent += PlayerLeft;
            }

            if (Settings.TeamPlay) {
                AchievementManager.SetUnlocked(AchievementManager.Achievement.Teamwork, true, ScreenManager.Game);
            }
        }

        /// <summary>
        /// Hands every slot whose team name matches the departing nick to AI control, blanks the
        /// name, and posts a local chat notice.
        /// </summary>
        private void PlayerLeft(object sender, PlayerNickEventArgs e) {
            for (int i = 0; i < _settings.PlayerCount; i++) {
                if (_settings.teamNames[i] == e.Nick) {
                    _settings.SetPlayerControlled(i, false);
                    _settings.teamNames[i] = "";
                    ChatMessageReceived(null, new ChatEventArgs(e.Nick + " has left the game."));
                }
            }
        }

        /// <summary>
        /// New messages live for 3 seconds; every message older than the newest three is cut to at
        /// most 1 second so it fades out soon. With five messages, indexes 0 and 1 are capped at 1.
        /// </summary>
        private void ChatMessageReceived(object sender, ChatEventArgs e) {
            chatMessages.Add(e.Message);
            chatMessageTimes.Add(3f);
            for (int i = 0; i < chatMessageTimes.Count - 3; i++) {
                chatMessageTimes[i] = Math.Min(chatMessageTimes[i], 1f);
            }
        }

        /// <summary>
        /// The text hook is released when the screen finishes transitioning off, not in
        /// UnloadContent.
        /// </summary>
        public override void TransitionedOff() {
            if (textInput != null) {
                textInput.Dispose();
                textInput = null;
            }
            base.TransitionedOff();
        }

        /// <summary>
        /// Unsubscribing here stops the component from calling into this screen once it is removed.
        /// </summary>
        public override void UnloadContent() { // dispose of non-content game objects
            if (component != null) {
                component.ChatMessageReceivedEvent -= ChatMessageReceived;

                component.PlayerLeftRoomEvent -= PlayerLeft;
            }
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Single player: the local mouse drives the active team directly and the game runs
            // only while the screen is active.
            if (IsActive && networkSession == null) { // single player updates here. multiplayer updates below.
                RelativeMouseState state = new RelativeMouseState(Mouse.GetState(), ScreenManager.GraphicsDevice.Viewport);
                Vector2 pos = new Vector2(state.X, state.Y);
                float deltaSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

                _settings.SetTarget(_settings.ActiveTeam, pos);
                // Zoom above 1 is recorded per team so the simulation knows that team is zoomed
                // in.
                _settings.SetZoomed(_settings.ActiveTeam, _settings.Zoom > 1f);
                _settings.Music.Update(deltaSeconds);

                _game.Update(gameTime);

                // ShouldAlertLoss decides when to push the loss screen over the game.
                if (_game.ShouldAlertLoss()) ScreenManager.AddScreen(new Screens.VoiceSilencedScreen(_game, _settings), ControllingPlayer);
            }

            // Chat lifetimes tick down every frame, even when inactive. Messages are appended in
            // time order, so expired ones are removed from the front.
            for (int i = 0; i < chatMessageTimes.Count; i++) chatMessageTimes[i] -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            while (chatMessageTimes.Count > 0 && chatMessageTimes[0] < 0) {
                chatMessageTimes.RemoveAt(0);
                chatMessages.RemoveAt(0);
            }

            if (IsActive) {
                _doubleClickTimer += gameTime.ElapsedGameTime.TotalSeconds;

                // Once nothing covers this screen the results reference is dropped. If the game is
                // still over, the next check pushes a new results screen.
                if (_results != null && !coveredByOtherScreen) _results = null;
                if (_results == null && _game.GameOver) {
                    // An open vanquish screen is closed before the results screen is shown.
                    if (_vanquish != null) {
                        if (!_vanquish.IsExiting) _vanquish.ExitScreen();
                        _vanquish = null;
                    }

                    _results = new Screens.GameResultsScreen(_game, networkSession, _settings);

                    _settings.SetZoomed(_settings.ActiveTeam, false);

                    ScreenManager.AddScreen(_results, ControllingPlayer);

                    // In multiplayer this screen exits behind the results screen. The host
                    // broadcasts byte 5 with the winner reliably, and clients read that byte in
                    // their receive loop. Send errors are swallowed.
                    if (networkSession != null) {
                        ExitScreen();

                        // multiplayer GAME OVER syncronization
                        if (networkSession.IsHost) {
                            AbstractDataBuffer outBuffer = networkSession.GetOutBuffer();
                            outBuffer.Write((byte)5);
                            outBuffer.Write((byte)_game.Winner);
                            try { networkSession.SendDataToAll(outBuffer, AbstractNetworkLayer.NetChannelType.ReliableUnordered); } catch (Exception) { }
                        }
                    }
                }

                // Adjusts the particle cap by 10 each frame, downward while XNA reports the frame
                // running slowly and upward otherwise.
                if (gameTime.IsRunningSlowly) ParticleManager.ParticleCap -= 10;
                else ParticleManager.ParticleCap += 10;

                // dictate/update my team's target
                RelativeMouseState state = new RelativeMouseState(Mouse.GetState(), ScreenManager.GraphicsDevice.Viewport);
                Vector2 pos = new Vector2(state.X, state.Y);
                // The host sets its own team's target locally. A client sends byte 1, its team,
                // the target converted by TransformTarget, and a zoom byte to the host over an
                // unreliable in-order channel.
                if (networkSession != null) {
                    if (networkSession.IsHost) {
                        _settings.SetTarget(_settings.ActiveTeam, pos);
                        _settings.SetZoomed(_settings.ActiveTeam, _settings.Zoom > 1f);
                    } else {
                        AbstractDataBuffer outBuffer = networkSession.GetOutBuffer();
                        outBuffer.Write((byte)1);
                        outBuffer.Write((byte)_settings.ActiveTeam);
                        outBuffer.Write(Settings.TransformTarget(pos));
                        _settings.SetZoomed(_settings.ActiveTeam, _settings.Zoom > 1f);
                        outBuffer.Write((byte)(_settings.GetZoomed(_settings.ActiveTeam) ? 1 : 0));
                        networkSession.SendDataToClient(networkSession.HostID, outBuffer, AbstractNetworkLayer.NetChannelType.UnreliableInOrder);
                    }
                }

                // The vanquish screen exists exactly while CanVanquish holds; networked games use
                // the multiplayer variant.
                if (_game.CanVanquish()) {
                    if (_vanquish == null) {
                        if (networkSession == null) _vanquish = new Screens.VanquishScreen(_game, _settings);
                        else _vanquish = new Screens.VanquishMultiplayerScreen(networkSession, _game, _settings);
                        ScreenManager.AddScreen(_vanquish, ControllingPlayer);
                    }
                } else {
                    if (_vanquish != null) {
                        if (!_vanquish.IsExiting) _vanquish.ExitScreen();
                        _vanquish = null;
                    }
                }
            }

            // Host per-frame step: advance the game, then broadcast byte 1, the level time, the
            // team count and each team's target and zoom, followed by ten boid index/info pairs.
            if (networkSession != null && networkSession.IsHost) { // host updating the game
                _settings.Music.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

                _game.Update(gameTime);

                // servers data out code
                AbstractDataBuffer data = networkSession.GetOutBuffer();
                data.Write((byte)1);
                data.Write(_game.LevelTime);

                // The team count is written as one byte; clients treat the value 255 as a request
                // to resynchronise.
                data.Write((byte)_settings.teamColors.Length);
                for (int i = 0; i < _settings.teamColors.Length; i++) {
                    data.Write((byte)i);
                    data.Write(_settings.GetTarget(i));
                    data.Write((byte)(_settings.GetZoomed(i) ? 1 : 0));
                }

                // Only ten boids are sent per frame, with FlockCounter advancing each time, so the
                // flock is streamed across successive frames. The index precedes each record so
                // clients can read pairs until the stream ends.
                for (int i = 0; i < 10; i++) {
                    data.Write(_game.flock.FlockCounter);
                    Screens.SyncGameDataScreen.WriteBoidInfo(_game.flock.GetBoidInfo(_game.flock.FlockCounter), data);
                    _game.flock.FlockCounter++;
                }
                try { networkSession.SendDataToAll(data, AbstractNetworkLayer.NetChannelType.UnreliableInOrder); } catch (Exception) { }
            }

            if (networkSession != null) {
                // Pumps the network layer before reading the packets queued for this frame.
                networkSession.Update();

                if (networkSession.IsHost) { // host getting data from users
                    AbstractDataBuffer data = networkSession.GetData();
                    while (data != null) {
                        byte c = data.ReadByte();
                        // From a client, byte 1 is target input. Packets from the host itself are
                        // skipped, and a team byte outside the team range or equal to the host's
                        // own team is ignored. The target is applied absolutely because the client
                        // already transformed it.
                        if (c == 1) { // INPUT_TARGET_DATA
                            if (data.RemoteID != networkSession.MyID) {
                                int team = data.ReadByte();
                                Vector2 target = data.ReadVector2();
                                bool zoomedIn = data.ReadByte() == 1;
                                if (team >= 0 && team < _settings.teamColors.Length && team != _settings.ActiveTeam) {
                                    _settings.SetTargetAbsolute(team, target);
                                    _settings.SetZoomed(team, zoomedIn);
                                }
                            }
                        } else if (c == (byte)MessageType.PlayerReady) {
                            // Ready notices only matter after the game ends and a results screen
                            // exists.
                            if (_game.GameOver) if (_results != null) _results.SetReady(data.ReadByte());
                        } else if (c == (byte)PacketType.VANQUISH) { // VANQUISH REQUEST
                            // The host re-checks a vanquish request with AnyoneCanVanquish before
                            // acting. It then broadcasts the team of boid 0 after the takeover,
                            // which clients assign to every boid.
                            if (AnyoneCanVanquish()) {
                                _game.Vanquish();

                                AbstractDataBuffer outBuffer = networkSession.GetOutBuffer();
                                outBuffer.Write((byte)PacketType.VANQUISH);
                                outBuffer.Write((byte)_game.flock.GetBoidInfo(0).Team);
                                try { networkSession.SendDataToAll(outBuffer, AbstractNetworkLayer.NetChannelType.ReliableUnordered); } catch (Exception) { }
                            }
                        }
                        data = networkSession.GetData();
                    }

                } else { // client getting data from host
                    AbstractDataBuffer data = networkSession.GetData();
                    while (data != null) {
                        byte c = data.ReadByte();
                        // From the host, byte 1 is game state: level time, team targets, then boid
                        // records until the end of the stream.
                        if (c == 1) { // GAME_DATA
                            targetGameTime = Math.Max(targetGameTime, data.ReadSingle());
                            int teams = data.ReadByte();
                            // 255 in the team-count slot switches to SyncGameDataScreen for a full
                            // resync, and the return skips the rest of this frame.
                            if (teams == 255) {
                                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new Screens.SyncGameDataScreen(networkSession, _settings));
                                return;
                            }
                            for (int i = 0; i < teams; i++) {
                                int team = data.ReadByte();
                                Vector2 target = data.ReadVector2();
                                bool zoomedIn = data.ReadByte() == 1;
                                if (team >= 0 && team < _settings.teamColors.Length) {
                                    _settings.SetTargetAbsolute(team, target);
                                    _settings.SetZoomed(team, zoomedIn);
                                }
                            }

                            while (!data.AtEndOfStream) _game.SetBoidInfo(data.ReadInt(), Screens.SyncGameDataScreen.ReadBoidInfo(data));
                        } else if (_game.GameOver && c == (byte)MessageType.PlayerReady) {
                            while (!data.AtEndOfStream && _results != null) _results.SetReady(data.ReadByte());
                        } else if (c == (byte)PacketType.VANQUISH) { // Vanquish Message
                            byte team = data.ReadByte();
                            for (int i = 0, count = _game.flock.GetBoidInfo().Count; i < count; i++) {
                                BoidInfo b = _game.flock.GetBoidInfo(i);
                                b.Team = team;
                                _game.SetBoidInfo(i, b);
                            }
                        } else if (c == (byte)PacketType.CMD_MOVE_TO_LOBBY) { // Host Canceled
                            GameSpyPeerComponent comp = null;
                            foreach (GameComponent gc in ScreenManager.Game.Components) {
                                if (gc is GameSpyPeerComponent) comp = gc as GameSpyPeerComponent;
                            }
                            LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new MainMenuScreen(), new GSTitleLobbyScreen(), new GSStagingScreen(comp, _settings, networkSession));
                        } else if (c == 5) { // Game Over
                            _game.SetWinner(data.ReadByte());
                            targetGameTime = float.MaxValue;
                        }

                        data = networkSession.GetData();
                    }

                    _settings.Music.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
                    // A client's simulation never runs past the last level time the host reported.
                    if (targetGameTime > _game.LevelTime) _game.Update(gameTime);
                }
            }

            // FCOptions.BoidsOvertaken is checked every frame; the achievement unlocks once it
            // passes one million.
            if (FCOptions.BoidsOvertaken > 1000000) {
                AchievementManager.SetUnlocked(AchievementManager.Achievement.Millionaire, true, ScreenManager.Game);
            }

            // Session-state watchdog. Creating sends the player back to the staging screen.
            // Playing returns to the lobby with a "Game cancelled by host" toast.
            if (networkSession != null && !IsExiting) {
                if (networkSession.SessionState == NetworkSessionState.Creating) {
                    GameSpyPeerComponent comp = null;
                    foreach (GameComponent gc in ScreenManager.Game.Components) {
                        if (gc is GameSpyPeerComponent) comp = gc as GameSpyPeerComponent;
                    }
                    LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new MainMenuScreen(), new GSTitleLobbyScreen(), new GSStagingScreen(comp, _settings, networkSession));
                } else if (networkSession.SessionState == NetworkSessionState.Playing) {
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new BackgroundScreen(), new MainMenuScreen(), new GSTitleLobbyScreen(), new ToastMessage("Game cancelled by host.", 2f));
                }
            }
        }

        /// <summary>
        /// True when at least one boid has team -1 and every other boid shares a single team. For
        /// teams {2, -1, 2} the result is true, for {2, 3, -1} it is false, and with no -1 boid it
        /// is false.
        /// </summary>
        bool AnyoneCanVanquish() {
            int team = -1;
            bool partialTakeover = false;
            foreach (BoidInfo b in _game.flock.GetBoidInfo()) {
                if (b.Team == -1)
                    partialTakeover = true;
                else if (team < 0)
                    team = b.Team;
                else if (b.Team != team)
                    return false;
            }
            return partialTakeover;
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Handles user input. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void HandleInput(InputState input) {
            // Rejects a null input state with ArgumentNullException.
            if (input == null) throw new ArgumentNullException("input");

            _game.HandleInput(input);
            // Restarting with that click is single-player only and needs
            // FCOptions.AllowRightClickRestart; any open vanquish screen is closed.
            if (networkSession == null && input.IsNewMouseClick(false) && FCOptions.AllowRightClickRestart) { // Restart Game
                _game.Reset();
                if (_vanquish != null) _vanquish.ExitScreen();
            }

            PlayerIndex playerIndex;

            // Look up inputs for the active player profile.
            if (ControllingPlayer != null) HandlePlayerInput(input, (PlayerIndex)ControllingPlayer);
            else if (networkSession != null) HandlePlayerInput(input, PlayerIndex.One);

            // chat
            if (chatting) {
                // Typed text is appended and a backspace removes one character. The buffer is then
                // trimmed from the end until "Name: buffer" fits within 650 pixels in the tiny
                // font.
                chatBuffer += textInput.Buffer;
                if (textInput.BackSpace && chatBuffer.Length > 0) chatBuffer = chatBuffer.Substring(0, chatBuffer.Length - 1);
                while (_tinyFont.MeasureString(FCOptions.Name + ": " + chatBuffer).X > 650) chatBuffer = chatBuffer.Substring(0, chatBuffer.Length - 1);
                textInput.clearBuffer();
            }

            // Enter sends a non-empty chat line, unlocks an achievement and leaves chat mode.
            // Otherwise Enter opens chat, but only in network play with a peer component.
            if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex)) {
                if (chatting) {
                    if (!string.IsNullOrEmpty(chatBuffer)) {
                        component.SendChatMessage(chatBuffer);
                        AchievementManager.SetUnlocked(AchievementManager.Achievement.DividedAttention, true, ScreenManager.Game);
                    }
                    chatBuffer = "";
                    chatting = false;
                } else if (networkSession != null && component != null) {
                    chatting = true;
                    textInput.clearBuffer();
                }
            }
        }

        private void HandlePlayerInput(InputState input, PlayerIndex playerIndex) {
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];
            // Counts as a disconnect only on the frame the pad goes from connected to not
            // connected.
            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[(int)playerIndex];

            // Pause the game if there is no results screens and ESC or the controller's start button is pressed or the gamepad is disconnected.
            if (!_game.GameOver && (input.IsPauseGame(playerIndex) || gamePadDisconnected || (input.IsNewMouseClick(true) && CountDoubleClick()))) {
                if (networkSession == null) {
                    var screen = new Lidgren.LidgrenPauseScreen(null, _settings);
                    screen.Reset += screen_Reset;
                    ScreenManager.AddScreen(screen, playerIndex);
                } else {
                    ScreenManager.AddScreen(networkSession.GetPauseMenuScreen(_settings), playerIndex);
                }
            }

            // The timer is reset after the double-click test, so the test measures the gap from
            // the previous click.
            if (input.IsNewMouseClick(true)) _doubleClickTimer = 0;
        }

        private bool CountDoubleClick() {
            // DoubleClickTime is in milliseconds, so 500 ms becomes 0.5 s to match the timer.
            if (_doubleClickTimer < System.Windows.Forms.SystemInformation.DoubleClickTime / 1000.0) {
                return true;
            } else return false;
        }

        private void screen_Reset(object sender, EventArgs e) {
            _game.Reset();
        }

        #endregion


        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime) {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color chatColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);

            // The game is drawn unless the screen is transitioning off without exiting.
            if (ScreenState != ScreenState.TransitionOff || IsExiting) {
                _game.Draw(spriteBatch, ScreenManager.GraphicsDevice, gameTime, ScreenManager.BGColor, ScreenManager.Font, ScreenManager.SmallFont);
            }

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The zoomed viewport is captured once, with X forced to 0, and reused for every later
            // zoomed frame.
            if (zoomed.Equals(default(Viewport)) && _settings.Zoom >= 2f) {
                zoomed = viewport;
                zoomed.X = 0;
            }
            // HUD and chat draw into the zoomed viewport; the original viewport is restored at the
            // end of Draw.
            if (_settings.Zoom >= 2f) ScreenManager.GraphicsDevice.Viewport = zoomed;

            spriteBatch.Begin();
            // The team HUD is shown only while Tab or the middle mouse button is held.
            if (Keyboard.GetState().IsKeyDown(Keys.Tab) || Mouse.GetState().MiddleButton == ButtonState.Pressed) DrawHUD(spriteBatch);

            // Lines stack upward from y = 580 with the newest lowest. With three messages, index 2
            // sits at 580 − 1.5 line spacings and index 0 at 580 − 3.5. Fade uses the remaining
            // lifetime, so a line dims during its last second.
            for (int i = 0; i < chatMessages.Count; i++) {
                float fade = Math.Min(TransitionAlpha / 255f, chatMessageTimes[i]);
                spriteBatch.DrawString(_tinyFont, chatMessages[i], new Vector2(100, 580 - _tinyFont.LineSpacing * (chatMessages.Count - i + 0.5f)), chatColor * fade);
            }
            // The line being typed is drawn at y = 580 with an underscore as the cursor.
            if (chatting) spriteBatch.DrawString(_tinyFont, chatBuffer + "_", new Vector2(100, 580), chatColor);
            spriteBatch.End();

            if (_settings.Zoom >= 2f) ScreenManager.GraphicsDevice.Viewport = viewport;
        }

        /// <summary>
        /// Draws one frame, model and text block per player, 74 pixels apart vertically. It is
        /// called inside an open SpriteBatch and leaves one open on return.
        /// </summary>
        private void DrawHUD(SpriteBatch spriteBatch) {

            Color color = Color.White * 0.5f;

            // Clears only the depth buffer so the HUD models are not hidden by depth already in
            // the scene.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.DepthBuffer, Vector4.Zero, 0.5f, 0);

            Vector2 playerPosition = new Vector2(70, 41) - new Vector2(_playerFrame.Width, _playerFrame.Height) / 2;
            for (int i = 0; i < _settings.PlayerCount; i++) {
                spriteBatch.Draw(FCOptions.DarkBG ? _playerFrameB : _playerFrame, playerPosition, color);
                playerPosition.Y += 74;
            }

            // The batch is ended so the 3D models can be drawn with their own depth and blend
            // states, then a new batch is begun for the text.
            spriteBatch.End();
            Vector2 boidPosition = new Vector2(74.25f, 41);
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.None;
            ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            for (int i = 0; i < _settings.PlayerCount; i++) {
                DrawHudModel(boidPosition, i, Flock.core);
                // Upgrade levels are 1-based: level n uses model index n − 1, and level 0 draws
                // nothing.
                if (_settings.GetAgility(i) > 0) DrawHudModel(boidPosition, i, Flock.agility[_settings.GetAgility(i) - 1]);
                if (_settings.GetResistance(i) > 0) DrawHudModel(boidPosition, i, Flock.resistance[_settings.GetResistance(i) - 1]);
                if (_settings.GetSpeed(i) > 0) DrawHudModel(boidPosition, i, Flock.speed[_settings.GetSpeed(i) - 1]);
                boidPosition.Y += 74;
            }
            spriteBatch.Begin();

            playerPosition = new Vector2(67, 41) - new Vector2(_playerFrame.Width, _playerFrame.Height) / 2;

            Color noteColor = (FCOptions.DarkBG ? Color.White : Color.Black) * 0.5f;
            // Iterates eight slots but writes text only for existing players. The first note is
            // the team name for human players or "Adversary" with the AI level, and the second is
            // that team's boid count.
            for (int i = 0; i < 8; i++) { // HUD Text
                if (i < _settings.PlayerCount) {
                    DrawPlayerBoxNote(spriteBatch, _smallFont, _settings.IsPlayerControlled(i) ? _settings.teamNames[i] : "Adversary " + _settings.AILevel, playerPosition + new Vector2(8.5f, 18.5f), noteColor);
                    DrawPlayerBoxNote(spriteBatch, _smallFont, _game.flock.TeamCount(i).ToString(), playerPosition + new Vector2(18.5f, 42f), noteColor);
                }
                playerPosition.Y += 74;
            }
        }

        /// <summary>
        /// Renders a team-coloured, two-thirds transparent model at a HUD slot using the menu
        /// camera. The screen y is flipped through 600 − y at depth −100.
        /// </summary>
        private void DrawHudModel(Vector2 boidPosition, int team, Model model) {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes) {
                foreach (Effect effect in mesh.Effects) {
                    ComplexEffect.SetEffect(effect);
                    ComplexEffect.EnableDefaultLighting();
                    ComplexEffect.Alpha = 0.6666667f;
                    ComplexEffect.PrimaryColor = _settings.teamColors[team].ToVector3();
                    ComplexEffect.SecondaryColor = _settings.secondaryColors[team].ToVector3();
                    ComplexEffect.TertiaryColor = _settings.tertiaryColors[team].ToVector3();
                    // Each team's insignia index selects its texture from Flock.textures.
                    ComplexEffect.Texture = Flock.textures[_settings.teamInsignia[team]];
                    ComplexEffect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(.15f) * Matrix.CreateRotationX(MathHelper.PiOver2) * Matrix.CreateRotationZ(MathHelper.Pi / 3) * Matrix.CreateFromYawPitchRoll(0f, 75f, 0) * Matrix.CreateTranslation(new Vector3(boidPosition.X, 600 - boidPosition.Y, -100));
                    ComplexEffect.View = ModelMenuItem.view;
                    ComplexEffect.Projection = ModelMenuItem.projection;
                    ComplexEffect.CameraPosition = ModelMenuItem.cameraPosition;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Shifts text up by half its measured height, so position marks the vertical centre of the
        /// line.
        /// </summary>
        private void DrawPlayerBoxNote(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color) {
            spriteBatch.DrawString(font, text, position - new Vector2(0, _smallFont.MeasureString(text).Y / 2), color);
        }

        /// <summary>
        /// Exposes internals of the running game (flock, ring particles, network session) to other
        /// screens in the assembly.
        /// </summary>
        internal Flock GetFlock() {
            return _game.flock;
        }

        internal ParticleManager GetGameParticles() {
            return _game.Rings;
        }

        internal AbstractNetworkLayer GetNetSession() {
            return networkSession;
        }
    }
}
