/*
 * A pre-game setup screen where the player picks a hue from a 255-item strip and a ship layout.
 * When hosting or playing alone, the player also sets the match options with sliders and check
 * boxes, while a sample boid and a spinning 3D ship preview the choices. The constructors only
 * record the mode, network session and GameSpy component. LoadContent builds every control from
 * FCOptions and must run before Update, HandleInput or Draw. HandleInput passes the mouse to the
 * controls. Update refreshes the preview and, for a client, exchanges a salutation with the host
 * and applies the host's settings and taken colors. play_Selected copies everything into
 * finalSettings and starts either a local game or a GameSpy staging screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.GSNet;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Lidgren;
using Influence;
using System;
using System.Collections.Generic;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Only cancel, play and possibly customizeAdversaries are menu entries; the sliders, check
    /// boxes, hue strip and ship selector are driven directly by HandleInput and Draw.
    /// </summary>
    class ColorPickerScreen : MenuScreen
    {
        /// <summary>
        /// Set to the game's own ContentManager in LoadContent if it is still null.
        /// </summary>
        ContentManager content;
        MainMenuEntry cancel, play, customizeAdversaries;
        private IdTypeSelector shipShape;
        HueDockMenu hue;
        AbstractNetworkLayer networkSession;
        /// <summary>
        /// Accumulated yaw (X) and pitch (Y) for the preview ship; DrawModel divides it by 100 to
        /// get radians.
        /// </summary>
        Vector2 shipRotation;
        /// <summary>
        /// True when the most recent new click landed inside the ship preview rectangle; while it
        /// holds and the button stays down, dragging rotates the ship and auto-spin pauses.
        /// </summary>
        private bool _clickedOnShip;

        Texture2D dot, wideGrid, wideGridB;
        SpriteFont descFont, TinyFont;
        /// <summary>
        /// A one-boid flock that previews the chosen hue and ship with trails.
        /// </summary>
        Flock sampleFlock;
        private Particles3D.BoidParticleManager newTrails;
        /// <summary>
        /// Kept apart from finalSettings: it drives only the preview flock and trail particles,
        /// with team 0 as the player.
        /// </summary>
        private GameSettings settingsForSampleBoid;
        private const int NumBoids = 1;
        /// <summary>
        /// Ranges set in LoadContent: ego 0-9, neutral 0 to maxBoids, adversaries 1-7, skill 1-6.
        /// </summary>
        Slider ai, boidCount, playerCount, egoCount;
        CheckBox respawn, teamPlay;
        bool multiplayer;
        /// <summary>
        /// Colors already taken, as sent by the host; null until the first salutation reply
        /// arrives.
        /// </summary>
        List<Color> forbiddenColors;
        /// <summary>
        /// Lets the client send its salutation once, on the first frame the connection reports
        /// Connected.
        /// </summary>
        bool sentSalutation;
        /// <summary>
        /// Created in LoadContent, so customizeAdversaries_Selected and play_Selected need
        /// LoadContent to have run.
        /// </summary>
        GameSettings finalSettings;
        /// <summary>
        /// Eight preset team colors, readable by other classes.
        /// </summary>
        public static readonly Color[] defaultColors = new Color[] { 
            new Color(219, 4, 0), new Color(219, 113, 0), new Color(216, 219, 0), 
            new Color(106, 219, 0), new Color(0, 157, 219), new Color(4, 0, 219), 
            new Color(113, 0, 219), new Color(219, 0, 216) };
        static readonly int[] defHues = { 1, 30, 60, 90, 196, 241, 270, 300 };
        /// <summary>
        /// Used here only to choose a starting hue when the saved player color is still
        /// Flock.baseColor.
        /// </summary>
        private static Random random = new Random();
        
        /// <summary>
        /// LoadContent fills this from the game's components when no constructor supplied one;
        /// play_Selected calls it in multiplayer.
        /// </summary>
        GameSpyPeerComponent GSComponent;
        /// <summary>
        /// Counts down in seconds; each time it runs out, 0.5 is added and a hue sound may play, so
        /// a sound plays at most about twice a second.
        /// </summary>
        float noteTimer;


        /// <summary>
        /// Multiplayer without a network session or GameSpy component; "play" is relabelled "host"
        /// in LoadContent, which also finds the game's GameSpy component for play_Selected.
        /// </summary>
        public ColorPickerScreen(bool multiplayer)
            : this()
        {
            this.multiplayer = multiplayer;
        }
        /// <summary>
        /// GameSpy host path: multiplayer with no session, so LoadContent labels play "host".
        /// </summary>
        public ColorPickerScreen(GameSpyPeerComponent component)
            : this()
        {
            GSComponent = component;
            multiplayer = true;
        }
        /// <summary>
        /// Client of a GameSpy game: the session makes this a client screen, and OnCancel also
        /// leaves the game room.
        /// </summary>
        public ColorPickerScreen(AbstractNetworkLayer networkSession, GameSpyPeerComponent component)
            : this()
        {
            GSComponent = component;
            this.networkSession = networkSession;
            multiplayer = true;
        }
        /// <summary>
        /// Client over a session only. GSComponent starts null here but may still be filled in by
        /// LoadContent.
        /// </summary>
        public ColorPickerScreen(AbstractNetworkLayer networkSession)
            : this()
        {
            this.networkSession = networkSession;
            multiplayer = true;
        }
        /// <summary>
        /// Every public constructor chains here, so networkSession is always still null at this
        /// point and customizeAdversaries is always added to MenuEntries; LoadContent takes it out
        /// again for a joining client.
        /// </summary>
        private ColorPickerScreen()
            : base("customize")
        {
            // Preview settings: team 0 takes the saved insignia and a zoom of 1 before the 3D
            // camera is set.
            settingsForSampleBoid = new GameSettings();
            settingsForSampleBoid.ActiveTeam = 0;
            settingsForSampleBoid.teamInsignia[0] = FCOptions.PlayerInsignia;
            settingsForSampleBoid.Zoom = 1;
            settingsForSampleBoid.Set3DCamera();

            CanSelectNone = true;
            
            // Entry order fixes the indices: cancel is 0 and play is 1, which Draw relies on when
            // comparing SelectedEntry.
            cancel = new MainMenuEntry("back");
            cancel.Selected += OnCancel;

            MenuEntries.Add(cancel);

            play = new MainMenuEntry("play");
            
            play.Selected += play_Selected;
            
            MenuEntries.Add(play);

            customizeAdversaries = new MainMenuEntry("customize adversaries");

            customizeAdversaries.Selected += customizeAdversaries_Selected;
            if (networkSession == null)
            {
                MenuEntries.Add(customizeAdversaries);
            }
            shipRotation = Vector2.Zero;

            // Seeded from Util.random; every grey boid is then moved to team 0 so it takes the
            // player's color.
            sampleFlock = new Flock(false, settingsForSampleBoid, Util.random.Next());
            sampleFlock.AddGreyBoids(NumBoids);
            for (int i = 0; i < NumBoids; i++)
            {
                BoidInfo info = sampleFlock.GetBoidInfo(i);
                info.Team = 0;
                sampleFlock.SetBoidInfo(i, info, null);
            }
            sentSalutation = false;
        }

        /// <summary>
        /// Writes the current adversary count, ship and color into finalSettings before opening the
        /// adversary screen, which gets the same object. The adversary slider's 1-7 becomes 2-8
        /// players once the player is counted. Update reads team 0's ship and color back when that
        /// screen closes.
        /// </summary>
        void customizeAdversaries_Selected(object sender, PlayerIndexEventArgs e)
        {
            finalSettings.PlayerCount = playerCount.Value + 1;
            finalSettings.teamShips[0] = shipShape.ShipType;
            finalSettings.teamColors[0] = GetColorFromHue((byte)hue.SelectedIndex);
            ScreenManager.AddScreen(new CustomizeAdversariesScreen(finalSettings), e.PlayerIndex);
        }

        

        /// <summary>
        /// Copies the control values into FCOptions and finalSettings and fills a ship for every
        /// team. It then either hosts through GameSpy and opens the staging screen, or loads a
        /// local game.
        /// </summary>
        void play_Selected(object sender, PlayerIndexEventArgs e)
        {
            FCOptions.PlayerColor = GetColorFromHue((byte)hue.SelectedIndex);
            FCOptions.PlayerShip = shipShape.ShipType;
            finalSettings.AILevel = ai.Value;
            finalSettings.NeutralCount = boidCount.Value;
            finalSettings.PlayerCount = playerCount.Value + 1;
            finalSettings.EgoCount = egoCount.Value;
            finalSettings.Respawn = respawn.Value;
            finalSettings.TeamPlay = teamPlay.Value;

            finalSettings.teamInsignia[0] = FCOptions.PlayerInsignia;
            finalSettings.teamShips[0] = FCOptions.PlayerShip;
            // Falls back to the operating system user name when no name is saved.
            finalSettings.teamNames[0] = string.IsNullOrEmpty(FCOptions.Name) ? Environment.UserName : FCOptions.Name;

            // Teams that were not customized get a random ship id in 0-63, passed through
            // IdTypeSelector.Limit with the ego budget; customized ones are only re-limited, since
            // EgoCount may have changed since they were chosen.
            for (int i = 0; i < finalSettings.PlayerCount; i++)
            {
                if (!finalSettings.customized[i])
                {
                    finalSettings.teamShips[i] = IdTypeSelector.Limit((byte)Util.random.Next(64), finalSettings.EgoCount);
                }
                else
                {
                    finalSettings.teamShips[i] = IdTypeSelector.Limit(finalSettings.teamShips[i], finalSettings.EgoCount);
                }
            }

            // Saved to FCOptions only when there is no session; a client's control values come
            // from the host.
            if (networkSession == null) FCOptions.SetFromSettings(finalSettings, multiplayer);
            //pass to next screen
            if (multiplayer)
            {
                // Team 0 gets the player color before SeparateColors runs, so that call works on
                // the final set of colors.
                finalSettings.teamColors[0] = FCOptions.PlayerColor;
                finalSettings.SeparateColors();
                // Needs GSComponent to be set; with the bool constructor it comes from
                // LoadContent's search of the game components.
                GSComponent.StartServerWithSettings(finalSettings, "");
                
                ScreenManager.AddScreen(new GSStagingScreen(GSComponent, finalSettings, networkSession), e.PlayerIndex);
                // This screen exits so the staging screen takes its place.
                ExitScreen();
            }
            else
            {
                finalSettings.teamColors[0] = FCOptions.PlayerColor;
                finalSettings.SeparateColors();
                // Single player: a loading screen opens a GameplayScreen with no network session.
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(null, finalSettings, null));
            }
        }
#region GraphicsHelpers
        /// <summary>
        /// Gets the best main-range HSV color with the given index. The
        /// "hue" is an integer from 0-255.
        /// </summary>
        public static Color GetColorFromHue(byte hue)
        {
            float saturation = 1f;
            float value = 1f;

            float first;
            float second;
            float third;

            // Maps 0-255 onto six 60-degree sectors. For hue 64 this gives 64 × 360 / 255 / 60 ≈
            // 1.506, so i = 1 and f ≈ 0.506. Then q ≈ 0.494 and p = 0, and case 1 returns (0.494,
            // 1, 0), a yellow-green.
            float hueTimesSixty = hue * 360.0f / 255.0f / 60f;
            int i = (int)(hueTimesSixty);
            float f = hueTimesSixty - i;
            // With saturation and value fixed at 1, p is always 0, so one channel is always zero
            // and another is always full.
            float p = value * (1.0f - saturation);
            float q = value * (1.0f - (saturation * f));
            float t = value * (1.0f - (saturation * (1.0f - f)));

            // Index 255, where hueTimesSixty is exactly 6.0, is sector 0 again: red.
            switch (i % 6)
            {
                case 0:
                    first = value;
                    second = t;
                    third = p;
                    break;

                case 1:
                    first = q;
                    second = value;
                    third = p;
                    break;

                case 2:
                    first = p;
                    second = value;
                    third = t;
                    break;

                case 3:
                    first = p;
                    second = q;
                    third = value;
                    break;

                case 4:
                    first = t;
                    second = p;
                    third = value;
                    break;

                // Sector 5 gives the red-magenta end.
                default:
                    first = value;
                    second = p;
                    third = q;
                    break;
            }

            // Components in the range 0-1 become 0-255 channels.
            return new Color(new Vector3(first, second, third));
        }
#endregion
        /// <summary>
        /// For a client, after the base cancel handling, this leaves the GameSpy room if a
        /// component is known and disconnects the client. The session is cast to LidgrenClientANL.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
            
            if (networkSession != null)
            {
                if (GSComponent != null)
                {
                    GSComponent.LeaveGameRoom();
                }
                ((LidgrenClientANL)networkSession).Client.Disconnect("Never Mind");
            }

        }

        /// <summary>
        /// Builds every control. Starting values come from FCOptions, which keeps separate
        /// single-player and multiplayer values.
        /// </summary>
        public override void LoadContent()
        {

            // Label: "play" alone, "host" with no session, "join" with one.
            play.Text = multiplayer ? (networkSession == null ? "host" : "join") : "play";
            if (networkSession != null)
                MenuEntries.Remove(customizeAdversaries);
            // A component given to a constructor is kept; otherwise the first GameSpyPeerComponent
            // found is taken.
            foreach (GameComponent gc in ScreenManager.Game.Components)
                if (GSComponent == null && gc is GameSpyPeerComponent) GSComponent = gc as GameSpyPeerComponent;

            finalSettings = new GameSettings(multiplayer);
            finalSettings.EgoCount = multiplayer ? FCOptions.MultiEgoCount : FCOptions.SingleEgoCount;
            // Team 0 is marked customized, so play_Selected only re-limits the player's ship
            // instead of rolling a random one. Saved adversary customizations are then applied.
            finalSettings.customized[0] = true;
            CustomizeAdversariesScreen.ApplyCustomizations(finalSettings);

            if (content == null)
            {
                content = ScreenManager.Game.Content;
            }

            shipShape = new IdTypeSelector(new Rectangle(350, 180, 100, 200), ScreenManager.ClickSound, content.Load<Texture2D>("idTypeSelectBG"), content.Load<Texture2D>("idTypeSelectCheckmark"), finalSettings);
            // The selector starts on the saved ship.
            shipShape.SetSelected(FCOptions.PlayerShip);

            // The starting index is random in 0-254 while the saved color is still the base color.
            // Otherwise the saved hue in degrees is mapped onto 0-255, so 180 degrees gives 127.
            hue = new HueDockMenu(new Rectangle(87, 385, 366, 70), (FCOptions.PlayerColor == Flock.baseColor) ? random.Next(255) : (int)(SyncGameDataScreen.GetHue(FCOptions.PlayerColor) / 360.0f * 255f));
            hue.ClickOnly = true;
            
            dot = content.Load<Texture2D>("dot");
            // Adds 255 items, one for each index 0-254, each hue.Width/255 wide. Item i shows
            // GetColorFromHue(i), so SelectedIndex maps straight back to a color.
            for (int a = 0; a < 255; a++)
            {
                hue.AddItem(new Influence.HueDockMenuItem(dot, hue.Width / 255f, GetColorFromHue((byte)a)));
            }

            TinyFont = content.Load<SpriteFont>("tinyfont");

            customizeAdversaries.CustomFont = TinyFont;

            wideGrid = content.Load<Texture2D>("grid_wide");
            wideGridB = content.Load<Texture2D>("grid_wideB");


            // Static Flock content is loaded here, before Draw reads Flock.core and the part model
            // arrays.
            Flock.LoadContent(content);
            newTrails = new Particles3D.BoidParticleManager(settingsForSampleBoid, ScreenManager.Game);

            descFont = content.Load<SpriteFont>("descfont");

            Texture2D sliderBar = content.Load<Texture2D>("sliderBar");
            Texture2D sliderControl = content.Load<Texture2D>("slider");

            egoCount = new Slider("ego count", "Number of Ego available to spend on your id.", new Rectangle(725, 160, 250, 30), sliderBar, dot, sliderControl, 0, 9, multiplayer ? FCOptions.MultiEgoCount : FCOptions.SingleEgoCount, ScreenManager.MouseOverSound, ScreenManager.ClickSound);
            // Each control is active only when there is no session, so a client sees the host's
            // values but cannot change them.
            egoCount.Active = networkSession == null;
            
            // Neutral cap: 200 in multiplayer, otherwise 300 with fast graphics and 500 without.
            // The saved count is clamped, so a saved 400 with fast graphics starts at 300.
            int maxBoids = multiplayer ? 200 : FCOptions.FastGraphics ? 300 : 500;
            boidCount = new Slider("neutral count", "How many neutral ids appear at the beginning of the game?\n(warning: higher values may cause performance issues on some systems.)", new Rectangle(725, 215, 250, 30), sliderBar, dot, sliderControl, 0, maxBoids, Math.Min(maxBoids,(multiplayer ? FCOptions.MultiNeutralCount : FCOptions.SingleNeutralCount)), ScreenManager.MouseOverSound, ScreenManager.ClickSound);
            boidCount.Active = networkSession == null;

            // Counts adversaries only; play_Selected adds one for the player.
            playerCount = new Slider("adversary count", "How many adversaries are in this game?", new Rectangle(725, 270, 250, 30), sliderBar, dot, sliderControl, 1, 7, multiplayer ? FCOptions.MultiPlayerCount : FCOptions.SinglePlayerCount, ScreenManager.MouseOverSound, ScreenManager.ClickSound);
            playerCount.Active = networkSession == null;

            ai = new Slider("adversary skill", "How intelligently should the adversary ids behave? (higher is more skillful)", new Rectangle(725, 325, 250, 30), sliderBar, dot, sliderControl, 1, 6, multiplayer ? FCOptions.MultiAILevel : FCOptions.SingleAILevel, ScreenManager.MouseOverSound, ScreenManager.ClickSound);
            ai.Active = networkSession == null;

            respawn = new CheckBox("respawn", "If a color is eliminated and there are neutral ids remaining, a neutral id will be converted to that color.", 395, multiplayer ? FCOptions.MultiRespawn : FCOptions.SingleRespawn, ScreenManager.MouseOverSound, ScreenManager.ClickSound);
            respawn.Active = networkSession == null;
            
            teamPlay = new CheckBox("allegiance", "Players who share allegiance are allies. (warning: all AI players will be allied.)", FCOptions.PlayerInsignia == 0 ? 10000 : 450, multiplayer ? FCOptions.MultiTeamPlay : FCOptions.SingleTeamPlay, ScreenManager.MouseOverSound, ScreenManager.ClickSound);
            teamPlay.Active = networkSession == null;
            // Called last, after all controls exist.
            base.LoadContent();
        }

        /// <summary>
        /// While active, this mirrors the hue into TempPlayerColor, spins and refreshes the preview
        /// boid, handles the client's talk with the host and paces hue sounds. Whether or not it is
        /// active, it pulls the ship and color back from a closing adversary screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                //if hue selected, check color restrictions
                if (FCOptions.PlayerColor != GetColorFromHue((byte)hue.SelectedIndex))
                {
                    // Only the temporary color changes here; FCOptions.PlayerColor is set in
                    // play_Selected.
                    FCOptions.TempPlayerColor = GetColorFromHue((byte)hue.SelectedIndex);
                    
                }
                
                if (Mouse.GetState().LeftButton != ButtonState.Pressed || !_clickedOnShip)
                {
                    // Adds 15 units a second, which is 0.15 radians of yaw a second after
                    // DrawModel divides by 100.
                    shipRotation.X += (float)gameTime.ElapsedGameTime.TotalSeconds * 15;
                }

                settingsForSampleBoid.teamColors[0] = GetColorFromHue((byte)hue.SelectedIndex);
                settingsForSampleBoid.teamShips[0] = shipShape.ShipType;
                settingsForSampleBoid.SetSecondaryAndTertiaryColors();
                for (int i = 0; i < NumBoids; i++)
                {
                    BoidInfo info = sampleFlock.GetBoidInfo(i);
                    // Each boid goes to team -1 and back to team 0 every frame, so SetBoidInfo
                    // sees a team change after the team 0 color and ship above were updated.
                    info.Team = -1;
                    sampleFlock.SetBoidInfo(i, info, null);
                    info.Team = 0;
                    sampleFlock.SetBoidInfo(i, info, null);
                }
                
                // The flock moves, emits its trails into newTrails, and then the particles
                // advance.
                sampleFlock.Update(elapsed, null);
                sampleFlock.DrawTrails(newTrails);
                newTrails.Update(gameTime);

                if (networkSession != null)
                {
                    //if connected send the setting salutation
                    if (!sentSalutation && ((LidgrenClientANL)networkSession).Client.ServerConnection != null &&
                        ((LidgrenClientANL)networkSession).Client.ServerConnection.Status == global::Lidgren.Network.NetConnectionStatus.Connected)
                    {
                        AbstractDataBuffer buf = networkSession.GetOutBuffer();
                        // The client's salutation is just the message type byte.
                        buf.Write((byte)(MessageType.PCColorSalutation));
                        networkSession.SendDataToAll(buf, AbstractNetworkLayer.NetChannelType.ReliableInOrder);
                        sentSalutation = true;
                    }
                    
                    //wait for game settings
                    AbstractDataBuffer incoming = networkSession.GetData();
                    // Drains every queued message each frame. A message whose first byte is not
                    // the salutation type is skipped after that byte is read.
                    while (incoming != null)
                    {
                        // Host reply order: skill byte, neutral count int, player count byte (1 is
                        // taken off to get adversaries), ego byte, respawn and teamplay bytes (1
                        // means true), a color count byte, then that many colors.
                        if (incoming.ReadByte() == (byte)(MessageType.PCColorSalutation))
                        {
                            ai.SetValue(incoming.ReadByte());
                            boidCount.SetValue(incoming.ReadInt());
                            playerCount.SetValue(incoming.ReadByte() - 1);
                            egoCount.SetValue(incoming.ReadByte());
                            respawn.SetValue(incoming.ReadByte() == 1);
                            teamPlay.SetValue(incoming.ReadByte() == 1);

                            int size = incoming.ReadByte();
                            forbiddenColors = new List<Color>(size);
                            for (int i = 0; i < size; i++)
                            {
                                forbiddenColors.Add(incoming.ReadColor());
                            }
                            // Greys out hues too close to the colors just received.
                            LockForbiddenHues();
                        }
                        incoming = networkSession.GetData();
                    }
                }
                if (noteTimer > 0) noteTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                else
                {
                    // Adding 0.5 instead of setting it keeps any overshoot. A sound plays only
                    // while the mouse is over the strip and audio is not muted.
                    noteTimer += .5f;
                    if (!FCOptions.MuteAudio && hue.MouseOverIndex >= 0)
                    {
                        GameMusic.PlayHueSound(hue.SelectedIndex);
                    }
                }
            }
            // While the adversary screen is closing, the player's ship and color from
            // finalSettings are copied back into the selector and the hue strip, with degrees
            // mapped onto 0-255.
            if ((ScreenManager.GetTopScreen() is CustomizeAdversariesScreen) && ScreenManager.GetTopScreen().ScreenState == ScreenState.TransitionOff)
            {
                shipShape.SetSelected(finalSettings.teamShips[0]);
                hue.SetSelected((int)(SyncGameDataScreen.GetHue(finalSettings.teamColors[0]) / 360f * 255));
            }
        }

        /// <summary>
        /// Default cutoff: 0.035 × 0.6055849 ≈ 0.0211955, the same squared distance that
        /// GetOneStepAway uses.
        /// </summary>
        private void LockForbiddenHues() { LockForbiddenHues(.6055849f); }
        /// <summary>
        /// Converts each taken color, and the color of each of the 255 hue items, to Lab through
        /// XYZ. An item is disabled when its squared distance to the nearest taken color is at or
        /// below the cutoff. A negative distance, meaning no taken colors, leaves the item active.
        /// ConfirmActive runs once, after all items are set.
        /// </summary>
        private void LockForbiddenHues(float factor)
        {
            float cutoff_sq = .035f;
            cutoff_sq *= factor;
            Vector3[] takenLabColors = new Vector3[forbiddenColors.Count];
            for (int i = 0; i < forbiddenColors.Count; i++)
            {
                takenLabColors[i] = SyncGameDataScreen.XYZToLAB(SyncGameDataScreen.RGBToXYZ(forbiddenColors[i]));
            }
            for (int i = 0; i < 255; i++) {
                float distsq = GetMinDistSq(takenLabColors, SyncGameDataScreen.XYZToLAB(SyncGameDataScreen.RGBToXYZ(GetColorFromHue((byte)i))), true);
                hue.SetActive(i, distsq > cutoff_sq || distsq < 0);
            }
            hue.ConfirmActive();
        }

        /// <summary>
        /// Steps from the input's hue index one index at a time in the given direction. It stops at
        /// the first hue whose Lab color is at least 0.021195473 squared distance from the input
        /// and returns that color. The byte cast wraps, so stepping below 0 carries on from 255.
        /// DrawModel uses the downward step for the secondary color and the upward step for the
        /// tertiary color.
        /// </summary>
        public static Color GetOneStepAway(Color input, bool increase)
        {
            int hue = (int)(SyncGameDataScreen.GetHue(input) / 360.0f * 255f);
            int direction = increase ? 1 : -1;
            Vector3 lab = SyncGameDataScreen.XYZToLAB(SyncGameDataScreen.RGBToXYZ(input));
            int stepcount = 0;
            Vector3 otherlab;
            do
            {
                stepcount++;
                otherlab = SyncGameDataScreen.XYZToLAB(SyncGameDataScreen.RGBToXYZ(GetColorFromHue((byte)(hue + direction * stepcount))));
            } while ((lab - otherlab).LengthSquared() < .021195473f);
            return GetColorFromHue((byte)(hue + direction * stepcount));
        }
        /// <summary>
        /// Returns the smallest squared distance from target to any entry, or -1 for an empty
        /// array. With allowZero false, exact matches are skipped, so -1 also comes back when every
        /// entry equals target.
        /// </summary>
        public static float GetMinDistSq(Vector3[] colors, Vector3 target, bool allowZero)
        {
            float sep = -1;
            for (int i = 0; i < colors.Length; i++)
            {
                float distsq = (target - colors[i]).LengthSquared();
                if ((distsq > 0 || allowZero) && (sep < 0 || distsq < sep)) sep = distsq;
            }
            return sep;
        }
        /// <summary>
        /// Each new click decides whether a drag belongs to the ship preview. A drag adds the
        /// mouse's pixel movement to shipRotation, so 100 pixels across turns the ship one radian
        /// of yaw.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsNewMouseClick(true))
            {
                _clickedOnShip = new Rectangle(102, 190, 196, 171).Contains(new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y));
             }

            if (_clickedOnShip && input.CurrentMouseState.LeftButton == ButtonState.Pressed && input.LastMouseState.LeftButton == ButtonState.Pressed)
            {
                shipRotation.X += input.CurrentMouseState.X - input.LastMouseState.X;
                shipRotation.Y += input.CurrentMouseState.Y - input.LastMouseState.Y;
            }
            
            // The hue strip is updated with a fixed 0.02 step rather than the frame time.
            hue.Update(.02f, input);
            shipShape.Update(input);
            // Passes the mouse position to the preview settings as team 0's menu target.
            settingsForSampleBoid.SetTargetMenu(0, new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y));

            ai.HandleInput(input);
            boidCount.HandleInput(input);
            playerCount.HandleInput(input);
            egoCount.HandleInput(input);
            respawn.HandleInput(input);
            teamPlay.HandleInput(input);

            // The ego count is copied on every input pass, not only when play is chosen.
            finalSettings.EgoCount = egoCount.Value;
            base.HandleInput(input);
        }


        /// <summary>
        /// Draws in layers: trails, the opaque preview flock, the alpha-blended ship parts, and
        /// then one SpriteBatch pass for buttons, title, hue strip, selector, sliders, boxes and
        /// description text.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Grows with the square of TransitionPosition (0 on screen, 1 off). At 0.5 it is 0.25,
            // which moves the title up 128 and the buttons down 25.
            float fade = (float)Math.Pow(TransitionPosition, 2);
            Vector2 titlePosition = new Vector2(533, 94);

            Color colorFade = Color.White * (TransitionAlpha / 255f);
            // Title color is white on a dark background and black otherwise, faded by
            // TransitionAlpha.
            Color colorFade2 = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            // Description text is drawn at half opacity at most.
            Color colorFade3 = (FCOptions.DarkBG ? Color.White : Color.Black) * (.5f * (1 - TransitionPosition));

            titlePosition.Y -= fade * 512f;
            SpriteFont titleFont = ScreenManager.TitleFont;
            Vector2 titleSize = titleFont.MeasureString(MenuTitle) / 2;

            // trail particles
            newTrails.Draw(gameTime);


            // draw boid goodies
            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            sampleFlock.Draw(spriteBatch);

            
            // draw 3d ship model
            ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            DrawModel(Flock.core);
            // Part levels start at 1; level 0 draws no part, and level n uses array index n - 1.
            if (shipShape.Agility > 0)
                DrawModel(Flock.agility[shipShape.Agility - 1]);
            if (shipShape.Resistance > 0)
                DrawModel(Flock.resistance[shipShape.Resistance - 1]);
            if (shipShape.Speed > 0)
                DrawModel(Flock.speed[shipShape.Speed - 1]);


            spriteBatch.Begin();
            // The style argument is 0 for the selected entry and 2 otherwise.
            cancel.Draw(this, new Vector2(35,580 + 100*fade), SelectedEntry == 0 ? 0 : 2, gameTime);
            play.Draw(this, new Vector2(1035, 580 + 100 * fade), SelectedEntry == 1 ? 0 : 2, gameTime);
            spriteBatch.DrawString(titleFont, MenuTitle, titlePosition, colorFade2, 0f, titleSize, 1f, 0, 0f);

            hue.Draw(spriteBatch, gameTime, 1 - TransitionPosition);
            shipShape.Draw(spriteBatch, 1 - TransitionPosition);

            if (networkSession == null)
            {
                // Drawn only without a session, which matches its removal from MenuEntries in
                // LoadContent.
                customizeAdversaries.Draw(this, new Vector2(818, 308 + 300 * fade), SelectedEntry == MenuEntries.IndexOf(customizeAdversaries) ? 0 : 2, gameTime);
            }

            ai.Draw(spriteBatch, descFont, 1 - TransitionPosition);
            boidCount.Draw(spriteBatch, descFont, 1 - TransitionPosition);
            playerCount.Draw(spriteBatch, descFont, 1 - TransitionPosition);
            egoCount.Draw(spriteBatch, descFont, 1 - TransitionPosition);
            respawn.Draw(spriteBatch, descFont, 1 - TransitionPosition);
            teamPlay.Draw(spriteBatch, descFont, 1 - TransitionPosition);

            //text decomposition
            spriteBatch.Draw(FCOptions.DarkBG ? wideGridB : wideGrid, new Vector2(533 - wideGrid.Width / 2,  600 - wideGrid.Height),colorFade);
            string desc = GetMenuItemDesc();

            // Centers the text block on y 550; three lines with a line spacing of 20 start at 520.
            float offset = 550 - (descFont.LineSpacing * desc.Split('\n').Length) / 2;

            foreach (string line in desc.Split('\n'))
            {
                // Each line is centered horizontally on x 533.
                spriteBatch.DrawString(descFont, line, new Vector2(533, offset) - descFont.MeasureString(line) / 2f, colorFade3);
                offset += descFont.LineSpacing;
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Draws one ship part. Every effect gets the player's hue as primary color and its
        /// one-step neighbours below and above as secondary and tertiary colors. The transform
        /// chain scales by 0.5, stands the model up about X, turns it 60 degrees about Z, applies
        /// the drag and spin rotation, then moves it to (200, 325, 0) under the shared
        /// ModelMenuItem camera.
        /// </summary>
        private void DrawModel(Model m)
        {
            Matrix[] transforms = new Matrix[m.Bones.Count];
            m.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in m.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    ComplexEffect.SetEffect(effect);
                    ComplexEffect.EnableDefaultLighting();
                    Color input = GetOneStepAway(GetColorFromHue((byte)hue.SelectedIndex), false);
                    ComplexEffect.SecondaryColor = input.ToVector3();

                    input = GetOneStepAway(GetColorFromHue((byte)hue.SelectedIndex), true);
                    ComplexEffect.TertiaryColor = input.ToVector3();
                    
                    // Alpha peaks at 1/1.8 ≈ 0.56 when fully on screen.
                    ComplexEffect.Alpha = (1f - TransitionPosition) / 1.8f;
                    
                    ComplexEffect.PrimaryColor =  GetColorFromHue((byte)hue.SelectedIndex).ToVector3();
                    ComplexEffect.World = transforms[mesh.ParentBone.Index]
                        * Matrix.CreateScale(.5f)
                        * Matrix.CreateRotationX(MathHelper.PiOver2)
                        * Matrix.CreateRotationZ(MathHelper.Pi/3f)
                        * Matrix.CreateFromYawPitchRoll(shipRotation.X / 100f, shipRotation.Y / 100f, 0)
                        * Matrix.CreateTranslation(new Vector3(200, 325, 0));
                    ComplexEffect.View = ModelMenuItem.view;
                    ComplexEffect.Projection = ModelMenuItem.projection;
                    ComplexEffect.CameraPosition = ModelMenuItem.cameraPosition;
                }
                mesh.Draw();
            }
        }


        /// <summary>
        /// Priority: hover over the ship selector, then a skill, neutral or adversary slider being
        /// dragged, then hover over any slider or box. With none of these it returns an empty
        /// string, and Draw shows one blank line.
        /// </summary>
        string GetMenuItemDesc()
        {
            if (shipShape.IsMouseOver) return shipShape.LongDesc;

            if (ai.IsBeingChanged) return ai.LongDesc;
            if (boidCount.IsBeingChanged) return boidCount.LongDesc;
            if (playerCount.IsBeingChanged) return playerCount.LongDesc;

            if (ai.IsMouseOver) return ai.LongDesc;
            if (boidCount.IsMouseOver) return boidCount.LongDesc;
            if (playerCount.IsMouseOver) return playerCount.LongDesc;
            if (egoCount.IsMouseOver) return egoCount.LongDesc;
            if (respawn.IsMouseOver) return respawn.LongDesc;
            if (teamPlay.IsMouseOver) return teamPlay.LongDesc;
            
            return "";
        }

    }
    /// <summary>
    /// Plain public fields for one player's color, ship, insignia and name.
    /// </summary>
    class PlayerInfo
    {
        public Color color;
        public int ship;
        public int insignia;

        public string name;

    }
}
