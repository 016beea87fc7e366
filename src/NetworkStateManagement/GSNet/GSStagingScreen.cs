/*
 * A pre-game lobby screen where a host or joining client gathers each player's name, team slot,
 * colour, insignia and ship before a match starts. The host gives each new name the lowest free
 * slot, stores that player's settings and broadcasts the full name list and settings to everyone.
 * The client sends its own name once connected and rebuilds its lists from the host's name
 * messages. `names` and `teams` are parallel lists, so `names[k]` sits in slot `teams[k]`. Update
 * polls the network while the screen is active, HandleInput drives chat, hover info and
 * cancelling, and Draw renders the slot grid with spinning 3D models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;
using Influence;
using Lidgren.Network;
using Lidgren.Network.Xna;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.Achievements;
using System.Net;
using System.Net.NetworkInformation;

namespace NetworkStateManagement.GSNet
{
    internal class GSStagingScreen : MenuScreen
    {
        #region Private Members Used By Methods

        /// <summary>
        /// True when no client connection was supplied; it picks UpdateHost or UpdateClient and
        /// decides which component events are subscribed and unsubscribed.
        /// </summary>
        private bool isHost;
        /// <summary>
        /// Taken from the session in the constructor, or created in LoadContent when hosting
        /// without one; stays null on a client.
        /// </summary>
        private NetworkStateManagement.Lidgren.LidgrenServerANL gameServer;
        /// <summary>
        /// Makes the host broadcast MSG_HELLO only on its first active update.
        /// </summary>
        private bool sentHello;
        private NetClient gameClient;
        /// <summary>
        /// Cleared again when the host says hello, so the client resends its details.
        /// </summary>
        private bool sentName;
        /// <summary>
        /// Parallel to `teams`: both lists are added to and removed from at the same index.
        /// </summary>
        private List<string> names;
        private List<byte> teams;
        private GameSettings gameSettings;
        private string pcName;
        /// <summary>
        /// Counts down in seconds; each time it runs out, 0.5 is added back and the hovered team's
        /// hue note plays.
        /// </summary>
        private float noteTimer = 0;
        /// <summary>
        /// Slot under the mouse, recomputed every HandleInput; -1 means no slot is hovered.
        /// </summary>
        private int noteTeam = -1;


        private Texture2D grid;
        private Texture2D gridB;
        private Texture2D[] insignia;
        /// <summary>
        /// Half the grid texture size, used to centre each slot's grid on its coordinates.
        /// </summary>
        private Vector2 gSize;
        private Vector2 textOffset;
        private Vector2 insigniaOffset;
        /// <summary>
        /// Short insignia description shown at the bottom; cleared every HandleInput unless an
        /// insignia is hovered.
        /// </summary>
        private string displayInsignia;

        MainMenuEntry cancel;
        MainMenuEntry ready;

        #endregion

        /// <summary>
        /// First byte of every lobby message, telling the reader how to parse the rest.
        /// </summary>
        const byte MSG_NAMES = 0;
        const byte MSG_HELLO = 1;
        const byte MSG_SETTINGS = 100;

        /// <summary>
        /// Once a TextInput exists, HandleInput turns chatting on, so text input is accepted for
        /// most of the screen's life.
        /// </summary>
        public override bool IsAcceptingTextInput { get { return chatting; } }

        public GSStagingScreen(GameSpyPeerComponent component, GameSettings settings, AbstractNetworkLayer networkSession)
            : base("lobby")
        {
            // Slot centres: four columns and two rows, with slot i at (xCoords[i % 4], yCoords[i /
            // 4]); for example slot 5 is at (411, 457). This caps drawable slots at eight.
            xCoords = new float[] { 533f - 366f, 533f - 122f, 533f + 123f, 533f + 367f };
            yCoords = new float[] { 262f, 457 };

            this.component = component;
            this.resetReady = false;
            chatMessages = new List<string>();
            chatMessageTimes = new List<float>();
            component.ChatMessageReceivedEvent += ChatMessageReceived;
            // This local hides the field and is set only for a non-host session; the field is
            // assigned from it in the client branch below.
            NetClient gameClient = null;
            if (networkSession != null && !networkSession.IsHost)
            {
                gameClient = ((LidgrenClientANL)networkSession).Client;
            }

            CanSelectNone = true;
            cancel = new MainMenuEntry("back");
            cancel.Selected += OnCancel;
            MenuEntries.Add(cancel);
            ready = new MainMenuEntry("ready");
            ready.Selected += ready_Selected;
            MenuEntries.Add(ready);
            this.gameSettings = settings;
            // Host when the session is null or reports IsHost.
            this.isHost = gameClient == null;
            // Without a configured name, appends "0" or "1" to the account user name, so host and
            // client on one account get different defaults.
            pcName = string.IsNullOrEmpty(FCOptions.Name) ? Environment.UserName + (isHost ? "0" : "1") : FCOptions.Name;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.names = new List<string>();
            teams = new List<byte>();
            // Seeds the lists from the slots already marked player-controlled, keeping `names[k]`
            // aligned with `teams[k]`.
            for(int i=0; i<gameSettings.PlayerCount; i++)
            {
                if (gameSettings.IsPlayerControlled(i))
                {
                    teams.Add((byte)i);
                    names.Add(gameSettings.teamNames[i]);
                }
            }
            if (isHost)
            {
                gameSettings.SetPlayerControlled(0, true);
                // The host's own name takes the next free slot only if it is not already listed,
                // so a name is never added twice.
                if (!names.Contains(pcName))
                {
                    names.Add(pcName);
                    AddNextTeam();
                }
                this.gameServer = networkSession as LidgrenServerANL;
                component.PlayerLeftRoomEvent += PlayerLeft;
            }
            else
            {
                this.gameClient = gameClient;
                this.sentName = false;
                component.GameStartedByHostEvent += GameStartedByHost;
            }
            // Secondary and tertiary colours derive from team colours, so they are recomputed
            // after any team colour change.
            this.gameSettings.SetSecondaryAndTertiaryColors();
        }

        #region Drawing
        float[] xCoords, yCoords;
        #endregion

        #region Chat
        private bool chatting;
        private GameSpyPeerComponent component;
        private bool resetReady;
        private string chatBuffer;
        private List<string> chatMessages;
        private List<float> chatMessageTimes;
        private TextInput textInput;
        SpriteFont tinyFont;
        #endregion

        /// <summary>
        /// New messages start at 3; every message older than the newest three is capped at 1.
        /// Because Update decrements only those older ones, the newest three stay opaque and the
        /// rest fade within a second. With five messages, entries 0 and 1 fade.
        /// </summary>
        private void ChatMessageReceived(object sender, ChatEventArgs e)
        {
            chatMessages.Add(e.Message);
            chatMessageTimes.Add(3f);
            for (int i = 0; i < chatMessageTimes.Count - 3; i++) chatMessageTimes[i] = Math.Min(chatMessageTimes[i], 1);
        }

        private void ready_Selected(object sender, PlayerIndexEventArgs e)
        {

            // Draw hides the ready button once this flag is set, and HandleInput's cancel clears
            // it again.
            component.Ready = true;
        }

        public override void TransitionedOn()
        {
            // The host checks that some active UDP listener is on GamePort; if none is found it
            // shows a toast and exits.
            textInput = new TextInput(ScreenManager.Game.Window.Handle, true);
            if (isHost)
            {
                bool found = false;
                foreach (IPEndPoint ip in IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners())
                {
                    if (ip.Port == GameSpyPeerComponent.GamePort) found = true;
                }
                if (!found)
                {
                    ScreenManager.AddScreen(new ToastMessage("Unable to create server.  Please check your firewall settings.", 7), ControllingPlayer);
                    ExitScreen();
                }
            }

        }

        /// <summary>
        /// `resetReady` is set only when leaving to start a game, so only then is the ready flag
        /// cleared here.
        /// </summary>
        public override void TransitionedOff()
        {
            if (textInput != null)
            {
                textInput.Dispose();
                textInput = null;
            }
            if (resetReady)
            {
                component.Ready = false;
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
            if (isHost)
            {
                // The host shuts its server and hosting down, while a client disconnects and
                // leaves the room.
                gameServer.EndGame();
                component.CancelHostingGame();
            }
            else
            {
                gameClient.Disconnect("Leaving Game");
                component.LeaveGameRoom();
            }
        }

        /// <summary>
        /// Appends the lowest slot index not yet in `teams`; with teams {0, 2} and PlayerCount 4 it
        /// adds 1. It throws when every slot below PlayerCount is taken.
        /// </summary>
        private void AddNextTeam()
        {
            for (byte i = 0; i < gameSettings.PlayerCount; i++)
            {
                if (!teams.Contains(i))
                {
                    teams.Add(i);
                    return;
                }
            }
            throw new Exception("More Players Than Allowed");
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            Flock.LoadContent(content);

            grid = content.Load<Texture2D>("grid_small");
            gridB = content.Load<Texture2D>("grid_smallB");
            gSize = new Vector2(grid.Width, grid.Height) / 2;
            // Both text offset coordinates come from gSize.Y; the insignia is drawn one font line
            // below the name.
            textOffset = new Vector2(gSize.Y - 69);
            insigniaOffset = new Vector2(textOffset.X, textOffset.Y + ScreenManager.Font.LineSpacing);
            insignia = new Texture2D[17];
            for (int i = 0; i < 17; i++)
                insignia[i] = content.Load<Texture2D>("Insignia/i" + i);

            if (isHost)
            {
                // Covers hosting with no server passed in, so UpdateHost always has a server.
                if (gameServer == null)
                {
                    gameServer = new LidgrenServerANL(ScreenManager.Game);
                }
            }
            if (isHost)
            {
                AchievementManager.SetUnlocked(AchievementManager.Achievement.PartyAnimal, true, ScreenManager.Game);
            }
            else
            {
                AchievementManager.SetUnlocked(AchievementManager.Achievement.Socialite, true, ScreenManager.Game);
            }
            tinyFont = content.Load<SpriteFont>("tinyfont");
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            // Removes exactly the handlers the constructor added for this role.
            component.ChatMessageReceivedEvent -= ChatMessageReceived;
            if (isHost)
            {
                component.PlayerLeftRoomEvent -= PlayerLeft;
            }
            else
            {
                component.GameStartedByHostEvent -= GameStartedByHost;
            }
            base.UnloadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Squaring the transition position eases motion: at 0.5, x is 0.25, so the title rises
            // 128 px and the buttons drop 25 px.
            float x = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = new Vector2(533, 32 + 62);
            Color textColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            position.Y -= x * 512;
            SpriteFont font = ScreenManager.TitleFont;
            Vector2 fontOrigin = font.MeasureString(MenuTitle) / 2;

            spriteBatch.Begin();

            cancel.Draw(this, new Vector2(35, 580 + 100 * x), SelectedEntry == 0 ? 0 : 2, gameTime);
            if (!IsExiting && !component.Ready) ready.Draw(this, new Vector2(1025, 580 + 100 * x), SelectedEntry == MenuEntries.IndexOf(ready) ? 0 : 2, gameTime);
            spriteBatch.DrawString(font, MenuTitle, position, textColor, 0, fontOrigin, 1, SpriteEffects.None, 0);
            // Until the client receives a name list, `teams` is empty and only a connecting
            // message appears.
            if (teams == null || teams.Count == 0)
            {
                string text = "Connecting...";
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, text, new Vector2(533f, 300f) - (ScreenManager.Font.MeasureString(text) / 2), textColor);
            }
            else
            {
                // Every slot is drawn; empty slots get -1, so only their grid appears.
                for (byte i = 0; i < gameSettings.PlayerCount; i++)
                {
                    int toDraw;
                    if (!teams.Contains(i))
                    {
                        toDraw = -1;
                    }
                    else
                    {
                        toDraw = i;
                    }
                    DrawGamer(toDraw, new Vector2(xCoords[i % 4], yCoords[i / 4]), gameTime);
                }
            }

            if (!string.IsNullOrEmpty(displayInsignia)) ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, displayInsignia, new Vector2(533f, 575f) - (ScreenManager.Font.MeasureString(displayInsignia) / 2), textColor);

            // Messages stack upward from y 580 with the newest lowest; each one's opacity is the
            // smaller of the transition alpha and its remaining time.
            for (int i = 0; i < chatMessages.Count; i++)
                spriteBatch.DrawString(tinyFont, chatMessages[i], new Vector2(100, 580 - tinyFont.LineSpacing * (chatMessages.Count - i + 0.5f)), textColor * Math.Min(TransitionAlpha / 255f, chatMessageTimes[i]));
            if (chatting) spriteBatch.DrawString(tinyFont, chatBuffer + "_", new Vector2(100, 580), textColor);

            spriteBatch.End();
        }


        /// <summary>
        /// Draws a slot's grid; for an occupied slot it also draws the name, green once that player
        /// is ready, and the insignia. It then ends the sprite batch, sets depth and alpha-blend
        /// states and draws the core model. Agility, resistance and speed models are added at index
        /// level minus one when the level is above zero. Begin is called again before returning,
        /// because Draw's later sprite calls and its End need an open batch.
        /// </summary>
        private void DrawGamer(int settingsIndex, Vector2 position, GameTime gameTime)
        {
            Vector2 pos = (position - gSize);
            Color tint = Color.White * (TransitionAlpha / 255f);
            Color textColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            ScreenManager.SpriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, pos, tint);
            if (settingsIndex >= 0)
            {
                // `teams.IndexOf` maps the slot back to its name through the parallel lists.
                string name = names[teams.IndexOf((byte)settingsIndex)];
                ScreenManager.SpriteBatch.DrawString(ScreenManager.SmallFont, name, pos + textOffset, (!IsExiting && component.IsReady(name) ? Color.Green * (TransitionAlpha / 255f) : textColor));
                ScreenManager.SpriteBatch.Draw(insignia[(int)gameSettings.teamInsignia[settingsIndex]], (position + insigniaOffset - gSize), null, tint, 0, Vector2.Zero, 0.08f, SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.End();
                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                DrawGamerModel(settingsIndex, position, gameTime, Flock.core);
                if (gameSettings.GetAgility(settingsIndex) > 0) DrawGamerModel(settingsIndex, position, gameTime, Flock.agility[gameSettings.GetAgility(settingsIndex) - 1]);
                if (gameSettings.GetResistance(settingsIndex) > 0) DrawGamerModel(settingsIndex, position, gameTime, Flock.resistance[gameSettings.GetResistance(settingsIndex) - 1]);
                if (gameSettings.GetSpeed(settingsIndex) > 0) DrawGamerModel(settingsIndex, position, gameTime, Flock.speed[gameSettings.GetSpeed(settingsIndex) - 1]);
                ScreenManager.SpriteBatch.Begin();
            }

        }

        /// <summary>
        /// Sets every mesh effect to the team's colours, insignia texture and transition fade
        /// before drawing it. The world matrix applies the bone transform, scale 0.4 and fixed
        /// tilts, spins with total game seconds, then moves to the slot with Y flipped around 600.
        /// Slot y 262 becomes 338.
        /// </summary>
        private void DrawGamerModel(int settingsIndex, Vector2 position, GameTime gameTime, Model m)
        {
            Matrix[] transforms = new Matrix[m.Bones.Count];
            m.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in m.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    ComplexEffect.SetEffect(effect);
                    ComplexEffect.EnableDefaultLighting();
                    ComplexEffect.Alpha = 1 - TransitionPosition;
                    ComplexEffect.PrimaryColor = gameSettings.teamColors[settingsIndex].ToVector3();
                    ComplexEffect.SecondaryColor = gameSettings.secondaryColors[settingsIndex].ToVector3();
                    ComplexEffect.TertiaryColor = gameSettings.tertiaryColors[settingsIndex].ToVector3();
                    ComplexEffect.Texture = Flock.textures[(int)gameSettings.teamInsignia[settingsIndex]];
                    ComplexEffect.World = transforms[mesh.ParentBone.Index]
                        * Matrix.CreateScale(0.4f)
                        * Matrix.CreateRotationX(MathHelper.PiOver2)
                        * Matrix.CreateRotationZ(MathHelper.TwoPi / 6)
                        * Matrix.CreateFromYawPitchRoll((float)gameTime.TotalGameTime.TotalSeconds, 75f, 0)
                        * Matrix.CreateTranslation(new Vector3(position.X, 600 - position.Y, 0));
                    ComplexEffect.View = ModelMenuItem.view;
                    ComplexEffect.Projection = ModelMenuItem.projection;

                }
                mesh.Draw();
            }
        }

        #region Update and Handle Input

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Network polling, hue notes and chat fading run only while the screen is active.
            if (ScreenState == ScreenState.Active)
            {
                if (isHost)
                {
                    UpdateHost();
                }
                else
                {
                    UpdateClient();
                }
                if (noteTimer > 0) noteTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                else
                {
                    noteTimer += 0.5f;
                    // Maps hue from 0-360 onto 0-255; a hue of 180 plays note 127.
                    if (!FCOptions.MuteAudio && noteTeam >= 0) GameMusic.PlayHueSound((int)(SyncGameDataScreen.GetHue(gameSettings.teamColors[noteTeam]) / 360 * 255));
                }
                
                for (int i = 0; i < chatMessageTimes.Count - 3; i++) chatMessageTimes[i] -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        /// <summary>
        /// Responds to user input, changing menu selection.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Allow the user to cancel.
            PlayerIndex playerIndex;
            // If the player is ready, cancel only withdraws readiness; otherwise it leaves the
            // lobby.
            if (input.IsMenuCancel(PlayerIndex.One, out playerIndex) || input.IsNewMouseClick(false))
            {
                if (component.Ready)
                {
                    component.Ready = false;
                }
                else
                {
                    OnCancel(PlayerIndex.One);
                }
            }
            Point mouse = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            displayInsignia = "";
            for (byte i = 0; i < gameSettings.PlayerCount; i++)
            {
                if (teams != null && teams.Contains(i))
                {
                    // A 32x32 hit box at the insignia's drawn position; the description index is
                    // the insignia value minus one.
                    Rectangle bounds = new Rectangle((int)(xCoords[i % 4] - gSize.X + insigniaOffset.X), (int)(yCoords[i / 4] - gSize.Y + insigniaOffset.Y), 32, 32);
                    if (bounds.Contains(mouse)) displayInsignia = AllegianceSelectScreen.GetShortDesc(gameSettings.teamInsignia[i] - 1);
                }
            }
            noteTeam = -1;
            for (byte i = 0; i < gameSettings.PlayerCount; i++)
            {
                if (teams != null && teams.Contains(i))
                {
                    // The whole grid cell is the hover area; where cells overlap, the higher slot
                    // wins.
                    Rectangle bounds = new Rectangle((int)(xCoords[i % 4] - gSize.X), (int)(yCoords[i / 4] - gSize.Y), (int)gSize.X * 2, (int)gSize.Y * 2);
                    if (bounds.Contains(mouse)) noteTeam = i;
                }
            }
            float scroll = (input.CurrentMouseState.ScrollWheelValue - input.LastMouseState.ScrollWheelValue) / 100f;
            if (scroll > 0)
            {
                // Scrolling up resets the newest six messages to 2, briefly showing them again.
                for (int i = Math.Max(0, chatMessageTimes.Count - 6); i < chatMessageTimes.Count; i++) chatMessageTimes[i] = 2f;
            }
            if (textInput != null)
            {
                if (chatting)
                {
                    chatBuffer += textInput.Buffer;
                    if (textInput.BackSpace) if (chatBuffer.Length > 0) chatBuffer = chatBuffer.Substring(0, chatBuffer.Length - 1);
                    while (tinyFont.MeasureString(FCOptions.Name + ": " + chatBuffer).X > 650) chatBuffer = chatBuffer.Substring(0, chatBuffer.Length - 1);
                    textInput.clearBuffer();
                }
                else
                {
                    chatting = true;
                    textInput.clearBuffer();
                }
                // Enter sends a non-empty buffer and clears it; chatting turns off, but the branch
                // above turns it back on next frame.
                if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex))
                {
                    if (chatting)
                    {
                        if (!string.IsNullOrEmpty(chatBuffer))
                        {
                            component.SendChatMessage(chatBuffer);
                        }
                        chatBuffer = "";
                        chatting = false;
                    }
                    else
                    {
                        chatting = true;
                        textInput.clearBuffer();
                    }
                }
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Handles at most one incoming message per call. The name message carries the name,
        /// colour, insignia and ship of ActiveTeam, in the order UpdateHost reads them.
        /// </summary>
        private void UpdateClient()
        {
            NetBuffer inBuf = gameClient.CreateBuffer();
            NetBuffer outBuf = gameClient.CreateBuffer();
            if (!sentName && gameClient.Status == NetConnectionStatus.Connected)
            {
                sentName = true;
                outBuf.Write(MSG_NAMES); //send update name request
                outBuf.Write(pcName);
                outBuf.Write(gameSettings.teamColors[gameSettings.ActiveTeam].ToVector4());
                outBuf.Write(gameSettings.teamInsignia[gameSettings.ActiveTeam]);
                outBuf.Write(gameSettings.teamShips[gameSettings.ActiveTeam]);
                gameClient.SendMessage(outBuf, NetChannel.ReliableInOrder1);
            }
            NetMessageType type;
            if (gameClient.ReadMessage(inBuf, out type))
            {
                if (type == NetMessageType.Data)
                {
                    byte nextByte = inBuf.ReadByte();
                    if (nextByte == MSG_NAMES)
                    {
                        byte playerCount = inBuf.ReadByte();
                        // playerCount must fit the eight drawable slots and all four team arrays;
                        // otherwise the list is ignored.
                        if (playerCount <= xCoords.Length * yCoords.Length && (playerCount == 0 || FitsTeamArrays(playerCount - 1)))
                        {
                            names = new List<string>();
                            teams = new List<byte>();
                            gameSettings.PlayerCount = playerCount;
                            byte numNames = inBuf.ReadByte();
                            for (int i = 0; i < numNames; i++)
                            {

                                string name = inBuf.ReadString();
                                byte b = inBuf.ReadByte();
                                Vector4 color = inBuf.ReadVector4();
                                byte teamInsignia = inBuf.ReadByte();
                                byte teamShip = inBuf.ReadByte();
                                // Out-of-range slots are skipped only after all their fields are
                                // read, so the next entry stays aligned.
                                if (b >= playerCount) continue;
                                names.Add(name);
                                teams.Add(b);
                                gameSettings.teamNames[b] = names[names.Count - 1];
                                gameSettings.teamColors[b] = new Color(color);
                                gameSettings.teamInsignia[b] = teamInsignia;
                                gameSettings.teamShips[b] = teamShip;
                            }
                            // Controlled flags are rebuilt so exactly the listed slots are
                            // player-controlled.
                            for (byte i = 0; i < gameSettings.PlayerCount; i++) gameSettings.SetPlayerControlled(i, teams.Contains(i));
                            gameSettings.SetSecondaryAndTertiaryColors();
                        }
                    }
                    if (nextByte == MSG_HELLO) //host hello, resend name
                    {
                        sentName = false;
                    }
                }
                else if (type == NetMessageType.StatusChanged)
                {
                    // Any disconnect, whatever its cause, returns to the title lobby with a
                    // cancellation toast.
                    if (gameClient.Status == NetConnectionStatus.Disconnected || gameClient.Status == NetConnectionStatus.Disconnecting)
                    {
                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                                new GameScreen[] { new BackgroundScreen(), 
                new MainMenuScreen(), 
                new GSTitleLobbyScreen(), 
                new ToastMessage("Game cancelled by host.", 2)});
                    }
                }
            }
        }

        /// <summary>
        /// True only if `index` is valid in all four team arrays; called with playerCount - 1, so a
        /// count of 6 needs arrays of at least 6.
        /// </summary>
        private bool FitsTeamArrays(int index)
        {
            return index >= 0
                && index < gameSettings.teamNames.Count()
                && index < gameSettings.teamColors.Count()
                && index < gameSettings.teamInsignia.Count()
                && index < gameSettings.teamShips.Count();
        }

        private void GameStartedByHost(object sender, EventArgs e)
        {
            // Set so TransitionedOff clears the ready flag once this screen leaves.
            resetReady = true;
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer,
                new SyncGameDataScreen(new LidgrenClientANL(gameClient), gameSettings));
        }

        /// <summary>
        /// Broadcasts hello once, then handles at most one client message per call. A new name
        /// takes the next free slot and calls UpdateState when that fills PlayerCount; a known name
        /// reuses its slot. The colour, insignia and ship are stored there, then the name list and
        /// settings are rebroadcast.
        /// </summary>
        private void UpdateHost()
        {
            AbstractDataBuffer toClient;
            if (!sentHello)
            {
                sentHello = true;
                toClient = gameServer.GetOutBuffer();
                toClient.Write(MSG_HELLO);
                gameServer.SendDataToAll(toClient, AbstractNetworkLayer.NetChannelType.ReliableUnordered);
            }
            AbstractDataBuffer fromClient = gameServer.GetData();
            if (fromClient != null)
            {
                byte b = fromClient.ReadByte();
                if (b == MSG_NAMES)
                {

                    string name = fromClient.ReadString();
                    int i = 0;
                    if (!names.Contains(name))
                    {
                        names.Add(name);
                        AddNextTeam();
                        i = teams[teams.Count - 1];
                        if (teams.Count == gameSettings.PlayerCount) component.UpdateState();
                    }
                    else
                    {
                        i = teams[names.IndexOf(name)];
                    }

                    gameSettings.teamNames[i] = name;
                    gameSettings.teamColors[i] = new Color(fromClient.ReadVector4());
                    gameSettings.teamInsignia[i] = fromClient.ReadByte();
                    gameSettings.teamShips[i] = fromClient.ReadByte();
                    SendNameList();
                    SendSettingsAndColors();
                    gameSettings.SetSecondaryAndTertiaryColors();
                }
                else if (b == MSG_SETTINGS)
                {
                    SendSettingsAndColors();
                }
            }
            // Starts the match as soon as the component reports everyone ready.
            if (EveryoneIsReady())
            {
                resetReady = true;
                component.StartGame();
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new SyncGameDataScreen(gameServer, gameSettings));
            }
        }

        private void PlayerLeft(object sender, PlayerNickEventArgs e)
        {
            if (names.Contains(e.Nick))
            {
                // UpdateState runs when the room was full before this removal.
                if (teams.Count == gameSettings.PlayerCount) component.UpdateState();
                gameSettings.SetPlayerControlled(teams[names.IndexOf(e.Nick)], false);
                // The removal index is taken before the name is removed, so both lists lose the
                // same entry.
                teams.RemoveAt(names.IndexOf(e.Nick));
                names.Remove(e.Nick);
                SendNameList();
                SendSettingsAndColors();
            }
        }

        private bool EveryoneIsReady()
        {
            return component.AllReady();
        }

        /// <summary>
        /// Broadcasts AI level, neutral count, player and ego counts, respawn and team-play flags
        /// as 1 or 0, then one colour per occupied slot in `teams` order.
        /// </summary>
        private void SendSettingsAndColors()
        {
            AbstractDataBuffer buf = gameServer.GetOutBuffer();
            buf.Write(MSG_SETTINGS);
            buf.Write((byte)gameSettings.AILevel);
            buf.Write(gameSettings.NeutralCount);
            buf.Write((byte)gameSettings.PlayerCount);
            buf.Write((byte)gameSettings.EgoCount);
            buf.Write((byte)(gameSettings.Respawn ? 1 : 0));
            buf.Write((byte)(gameSettings.TeamPlay ? 1 : 0));
            buf.Write((byte)teams.Count);
            for (int i = 0; i < teams.Count; i++) buf.Write(gameSettings.teamColors[teams[i]].ToVector4());
            gameServer.SendDataToAll(buf, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
        }

        /// <summary>
        /// The layout matches what UpdateClient reads: player count, entry count, then name, slot,
        /// colour, insignia and ship per entry. Controlled flags are also updated locally.
        /// </summary>
        private void SendNameList()
        {
            AbstractDataBuffer buf = gameServer.GetOutBuffer();
            buf.Write(MSG_NAMES);
            buf.Write((byte)gameSettings.PlayerCount);
            buf.Write((byte)names.Count);
            for (int i = 0; i < names.Count; i++)
            {
                buf.Write(names[i]);
                buf.Write(teams[i]);
                buf.Write(gameSettings.teamColors[teams[i]].ToVector4());
                buf.Write(gameSettings.teamInsignia[teams[i]]);
                buf.Write(gameSettings.teamShips[teams[i]]);
            }
            for (byte i = 0; i < gameSettings.PlayerCount; i++) gameSettings.SetPlayerControlled(i, teams.Contains(i));
            gameServer.SendDataToAll(buf, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
        }

        #endregion

        internal AbstractNetworkLayer GetNetSession()
        {
            // Always null on a client, since only the host ever sets `gameServer`.
            return gameServer;
        }
    }
}
