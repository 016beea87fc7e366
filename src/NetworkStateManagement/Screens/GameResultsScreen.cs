/*
 * Shows the end-of-match screen over the still-running game. It decides whether the local team
 * won, records career statistics and achievements once when content loads, and then replays the
 * winning team's song as a staff of notes beside a stacked area graph of how many boids each team
 * held over time. The constructor picks the title and menu entries, while LoadContent loads art,
 * takes the songs and calls PrepGraph to fix the team drawing order, the vertical scale and a
 * smoothed copy of the history. Update advances the music and the background game and spawns a
 * note particle each time the music step changes. Draw then layers the game, the graph, the staff,
 * per-player boxes with spinning 3D models and the menu, fading them in with the transition
 * position. In network play the host relays per-player readiness, and leaving or a cancelled
 * session routes back through the lobby screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Influence;
using NetworkStateManagement;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.GSNet;
using IndieCity;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Matrix = Microsoft.Xna.Framework.Matrix;
using FillMode = System.Drawing.Drawing2D.FillMode;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Achievements;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Menu screen whose three entries are, in order, restart or return to lobby, menu, and save
    /// song; Draw relies on that order when it leaves out the last entry after a game with no
    /// winner.
    /// </summary>
    internal class GameResultsScreen : MenuScreen
    {
        #region Fields

        // graphical fields
        private Texture2D _box;
        private Texture2D _dot;
        private Texture2D _border;
        private Texture2D _borderB;
        private Texture2D _staff;
        private Texture2D _staffB;
        private Texture2D _noteRing;
        private Texture2D _filledRing;
        private Texture2D _graph;
        private Texture2D _playerFrame, _playerFrameB;
        private Texture2D _winnerFrame, _winnerFrameB;
        private Texture2D _graphGradient;

        // logical fields
        private InfluenceGame _game;
        private NetworkStateManagement.Lidgren.AbstractNetworkLayer _networkSession;
        private NetworkStateManagement.Influence.GameSettings _settings;
        private SpriteFont _smallFont, _tinyFont;
        /// <summary>
        /// Rings spawned by Update as each music step plays; they are drawn over the static staff
        /// notes.
        /// </summary>
        private ParticleManager noteParticles;
        /// <summary>
        /// One flag per player slot, eight slots, set by SetReady and shown by turning that
        /// player's score box green.
        /// </summary>
        private bool[] _readiness;
        /// <summary>
        /// Per-step pitch of the shown song, indexed by music step; a negative entry means no note
        /// on that step. The song is the winner's, or the local team's when nobody won.
        /// </summary>
        private int[] _song;
        /// <summary>
        /// Same layout as _song, for the notes played on the half step.
        /// </summary>
        private int[] _halfSteps;
        /// <summary>
        /// Songs and half steps of the teammates in _alternateWinners, one row each in the same
        /// order; only built in team play.
        /// </summary>
        private int[][] _alternateSongs, _alternateHalfSteps;
        /// <summary>
        /// Starts empty so later loops over it do nothing when there are no teammate winners.
        /// </summary>
        private int[] _alternateWinners = new int[0];
        private int _winner;
        /// <summary>
        /// Music step for which note particles were last spawned; Update compares the current step
        /// against it so particles spawn once per step.
        /// </summary>
        private int lastStep;
        /// <summary>
        /// Set once the half-step particles for the current step are spawned, and cleared when the
        /// step changes.
        /// </summary>
        private bool halfStepIndicated;
        /// <summary>
        /// Largest total boid count seen in a final history state; it is the vertical scale of the
        /// graph, and nothing is plotted while it is zero.
        /// </summary>
        private int maxTotalBoids;
        private Texture2D[] _insignia;
        private bool _playedGong;
        private float graphTimer;
        private Matrix worldMatrix, viewMatrix, projectionMatrix;
        private BasicEffect basicEffect;
        private VertexDeclaration vertexDeclaration;
        /// <summary>
        /// History column indexes in drawing order: slot 0 is the neutral column, then teams in the
        /// order found by PrepGraph, with -1 in unused slots.
        /// </summary>
        private int[] teamOrder;
        /// <summary>
        /// Reused by BuildGraph, which recolors it for each team; disposed in UnloadContent.
        /// </summary>
        private System.Drawing.SolidBrush brush;
        /// <summary>
        /// Float copy of the history, resampled by FluffHistory to about one entry per graph pixel
        /// column.
        /// </summary>
        private List<float[]> fluffedHistory;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameResultsScreen(InfluenceGame game, NetworkStateManagement.Lidgren.AbstractNetworkLayer networkSession, NetworkStateManagement.Influence.GameSettings settings)
            : base(game.Winner < 0 ? "failure" : "results")
        {
            _game = game;
            _networkSession = networkSession;
            _settings = settings;
            // An index into the per-team settings arrays; a negative value means no one won and
            // switches the screen to its no-winner layout.
            _winner = _game.Winner;
            _playedGong = false;

            // In team play, every other player who shares the winner's insignia also counts as a
            // winner. _alternateWinners stays empty outside team play and when nobody won.
            if (_winner >= 0 && settings.TeamPlay)
            {
                List<int> winners = new List<int>();
                for (int i = 0; i < settings.PlayerCount; i++)
                {
                    if (i != _winner && (settings.teamInsignia[i] == settings.teamInsignia[_winner]))
                    {
                        winners.Add(i);
                    }
                }
                _alternateWinners = winners.ToArray();
            }

            // The local player wins either directly or as a teammate of the winner. Example: teams
            // 0 and 2 share an insignia, team 0 wins and ActiveTeam is 2, so the title becomes
            // victory.
            if (_winner == settings.ActiveTeam || (_alternateWinners != null &&
                new List<int>(_alternateWinners).Contains(_settings.ActiveTeam)))
            {
                MenuTitle = "victory";
            }
            else
            {
                MenuTitle = "silence";
            }

            // Flag that there is no need for the game to transition
            // off when it's closed. This would be annoying because the game is covered by the
            // results screen.
            TransitionOnTime = TimeSpan.FromSeconds(2.0);
            TransitionOffTime = TimeSpan.Zero;
            // Allows no entry to be selected; Draw then passes a distance of 2 to every entry.
            CanSelectNone = true;

            // With a session, the first entry returns to the lobby; offline it restarts the same
            // match.
            if (networkSession != null)
            {
                MenuEntry restartMulti = new MainMenuEntry("return to lobby");
                restartMulti.Selected += restartMulti_Selected;
                MenuEntries.Add(restartMulti);
            }
            else
            {
                MenuEntry restartSkirmish = new MainMenuEntry("restart");
                restartSkirmish.Selected += restartSkirmish_Selected;
                MenuEntries.Add(restartSkirmish);
            }

            MenuEntry menu = new MainMenuEntry("menu");
            menu.Selected += menu_Selected;
            MenuEntries.Add(menu);

            // Save song is always added last, and the no-winner layout in Draw leaves out the
            // final entry, so it stays hidden then.
            MenuEntry save = new MainMenuEntry("save song");
            save.Selected += new EventHandler<PlayerIndexEventArgs>(saveSong_Selected);
            MenuEntries.Add(save);

            // Eight slots, indexed by the player number received in SetReady.
            _readiness = new bool[8];

            noteParticles = new ParticleManager();
            noteParticles.Locked = true;
        }

        /// <summary>
        /// Opens the naming screen with this menu's entries and the chosen entry, plus the music
        /// object holding the songs to save.
        /// </summary>
        void saveSong_Selected(object sender, PlayerIndexEventArgs e)
        {
            // navigate to the name selection screen
            SongNameScreen screen = new SongNameScreen(MenuEntries, (MenuEntry)sender, _settings.Music);
            this.ScreenManager.AddScreen(screen, e.PlayerIndex);
        }

        #endregion

        #region Event handling code

        /// <summary>
        /// Rebuilds the screen stack as background, main menu, title lobby and staging, handing the
        /// staging screen the existing settings and session. The loop keeps the last peer component
        /// found, and gs stays null when there is none.
        /// </summary>
        void restartMulti_Selected(object sender, PlayerIndexEventArgs e)
        {
            GameSpyPeerComponent gs = null;
            foreach (GameComponent g in ScreenManager.Game.Components)
            {
                if (g is GameSpyPeerComponent)
                {
                    gs = g as GameSpyPeerComponent;
                }
            }

            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex,
                new BackgroundScreen(),
                new MainMenuScreen(),
                new GSTitleLobbyScreen(),
                new GSStagingScreen(gs, _settings, _networkSession));
        }

        /// <summary>
        /// When hosting, this ends the game for everyone; a client only leaves. Either way it then
        /// returns to the lobby, while offline it goes back to the color picker.
        /// </summary>
        void menu_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (_networkSession != null)
            {
                // notify everyone you're leaving, and leave
                if (_networkSession.IsHost)
                {
                    LidgrenServerANL server = _networkSession as LidgrenServerANL;
                    server.EndGame();
                }
                else
                {
                    LidgrenClientANL client = _networkSession as LidgrenClientANL;
                    client.LeaveGame();
                }

                // navigate to lobby, clearing out whole stack
                GameScreen[] screens = ScreenManager.GetScreens();
                // If a lobby screen is already on the stack, every screen above it is exited and
                // that lobby is shown again instead of loading a new one.
                for (int i = 0; i < screens.Length; i++)
                {
                    if (screens[i] is GSTitleLobbyScreen)
                    {
                        for (int j = i + 1; j < screens.Length; j++)
                        {
                            screens[j].ExitScreen();
                        }
                        return;
                    }
                }

                // no lobby on the stack, so load it fresh
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen(), new GSTitleLobbyScreen());
            }
            else
            {
                // navigate to color picker
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen(), new ColorPickerScreen(false));
            }
        }

        /// <summary>
        /// Resets the running game and closes this screen, leaving the screens below it.
        /// </summary>
        void restartSkirmish_Selected(object sender, PlayerIndexEventArgs e)
        {
            _game.Reset();
            ExitScreen();
        }

        /// <summary>
        /// Marks player slot p as ready; p must be below 8. Only the host rebroadcasts, so other
        /// machines take their flags from the host's list.
        /// </summary>
        internal void SetReady(byte p)
        {
            _readiness[p] = true;
            if (_networkSession != null && _networkSession.IsHost)
            {
                SendReadiness();
            }
        }

        /// <summary>
        /// Writes the message type followed by one byte per ready slot in ascending order; the
        /// number of slots is not written and follows from the message length. Example: slots 0 and
        /// 3 ready gives PlayerReady, 0, 3. The whole set is resent each time, so an unordered
        /// reliable channel is enough.
        /// </summary>
        private void SendReadiness()
        {
            AbstractDataBuffer dataGram = _networkSession.GetOutBuffer();
            dataGram.Write((byte)MessageType.PlayerReady);
            for (byte i = 0; i < 8; i++)
            {
                if (_readiness[i])
                {
                    dataGram.Write(i);
                }
            }
            _networkSession.SendDataToAll(dataGram, AbstractNetworkLayer.NetChannelType.ReliableUnordered);
        }

        // note that this method doesn't actually draw the graph, it merely caches
        // the things necessary to do so quickly.
        private void PrepGraph()
        {
            // Must run after the game has recorded at least one history entry, since the final
            // entry sets the scale, and after the screen manager is attached, since the projection
            // uses its viewport.
            List<int[]> history = _game.history;

            // create an array of teams that determines what order they'll be drawn in
            teamOrder = new int[_settings.PlayerCount + 1];
            for (int i = 0; i < teamOrder.Length; i++)
            {
                teamOrder[i] = -1;
            }
            // Slot 0 always holds the neutral column 0. History is scanned from the latest entry
            // back, so teams still holding boids at the end are listed first and teams that died
            // out earlier come later; a column is listed once, at its first positive count.
            teamOrder[0] = 0;
            int index = 1;
            for (int i = history.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < history[i].Length; j++)
                {
                    if (history[i][j] > 0 && !TeamListed(teamOrder, j))
                    {
                        teamOrder[index] = j;
                        index++;
                    }
                }
            }

            // get the total number of boids in the last state
            int max = 0;
            // Sum of all columns in the final state; maxTotalBoids only ever grows, so it stays
            // the ceiling of the graph.
            for (int i = 0; i < history[history.Count - 1].Length; i++)
            {
                max += history[history.Count - 1][i];
            }
            if (max > maxTotalBoids) { maxTotalBoids = max; }

            // One brush is created here and recolored for each band in BuildGraph.
            brush = new System.Drawing.SolidBrush(SDC(Flock.baseColor));

            viewMatrix = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, 1f),
                    Vector3.Zero, Vector3.Up);
            // Orthographic projection with y pointing down, so vertices can be given in screen
            // pixels.
            projectionMatrix = Matrix.CreateOrthographicOffCenter(0, ScreenManager.GraphicsDevice.Viewport.Width,
                    ScreenManager.GraphicsDevice.Viewport.Height, 0, 1.0f, 1000.0f);

            basicEffect = new BasicEffect(ScreenManager.GraphicsDevice);
            basicEffect.VertexColorEnabled = true;
            worldMatrix = Matrix.CreateTranslation(0, 0, 0);
            basicEffect.World = worldMatrix;
            basicEffect.View = viewMatrix;
            basicEffect.Projection = projectionMatrix;

            // Resampled to the same 641 by 362 size that Draw gives the graph rectangle.
            fluffedHistory = FluffHistory(history, 641, 362);
        }

        /// <summary>
        /// Renders the stacked area graph into a bitmap with System.Drawing and uploads it as
        /// _graph; pct limits how much of the history, counted from the start, is plotted.
        /// </summary>
        private void BuildGraph(float pct)
        {
            List<int[]> history = _game.history;
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(641, 362);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.HighQuality;
            
            // sweep from low to high priority
            for (int team = 1; team < teamOrder.Length; team++)
            {
                // Each band is a polygon running from the top of its stack down to the bottom
                // edge. Later bands are drawn over earlier ones, so each band stays visible only
                // for its own height.
                List<System.Drawing.PointF> points = new List<System.Drawing.PointF>();
                int teamId = teamOrder[team];

                if (teamId >= 0)
                {
                    for (int timestep = 0; (timestep < history.Count * pct); timestep++)
                    {
                        if (maxTotalBoids > 0)
                        {
                            // cTotal sums the columns listed before this team, and un is the empty
                            // headroom above all bands. Example: with maxTotalBoids 100, neutral
                            // 10, first team 30 and second team 40, un is 20. The first team's top
                            // is then at 30 percent of the height and the second's at 60 percent,
                            // leaving 30 percent of the first visible.
                            int cTotal = 0;
                            int un = maxTotalBoids;
                            for (int i = 0; i < teamOrder.Length; i++)
                            {
                                if (i < team)
                                {
                                    cTotal += history[timestep][teamOrder[i]];
                                }
                                if (teamOrder[i] >= 0)
                                {
                                    un -= history[timestep][teamOrder[i]];
                                }
                            }
                            // X spreads the timesteps across the full width using integer
                            // arithmetic; y grows downward from the top of the bitmap.
                            points.Add(new System.Drawing.PointF(timestep * bmp.Width / (history.Count - 1), (cTotal + un) * bmp.Height / maxTotalBoids));
                        }
                    }
                    if (points.Count > 0)
                    {
                        // Two corner points close the area along the bottom edge.
                        points.Add(new System.Drawing.PointF(points[points.Count - 1].X, bmp.Height));
                        points.Add(new System.Drawing.PointF(0, bmp.Height));
                        brush.Color = SDC(teamId == 0 ? Flock.baseColor : _settings.teamColors[teamId - 1]);
                        // A tension of 0.3 rounds the outline while keeping it close to the data
                        // points.
                        g.FillClosedCurve(brush, points.ToArray(), FillMode.Winding, 0.3f);
                    }
                }
            }

            // The bitmap goes through a PNG stream because Texture2D.FromStream reads encoded
            // image data; the stream is rewound before reading, and disposed even if the upload
            // throws.
            Stream stream = new MemoryStream();
            try
            {
                bmp.Save(stream, ImageFormat.Png);
                stream.Seek(0, SeekOrigin.Begin);
                _graph = Texture2D.FromStream(ScreenManager.GraphicsDevice, stream);
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }

        /// <summary>
        /// Draws the same stacked bands as BuildGraph directly with the sprite batch, one
        /// pixel-wide column per x, sampling fluffedHistory instead of the raw history; pct limits
        /// the drawn width from the left.
        /// </summary>
        private void DrawGraph(SpriteBatch spriteBatch, Rectangle position, float pct)
        {
            for (int team = 1; team < teamOrder.Length; team++)
            {
                List<System.Drawing.PointF> points = new List<System.Drawing.PointF>();
                int teamId = teamOrder[team];
                if (teamId >= 0)
                {
                    for (int x = 0; x < position.Width * pct; x++)
                    {
                        // Maps the pixel column to an entry. Example: with width 641 and 793
                        // entries, x 100 reads entry 100 * 793 / 641 = 123.
                        int timestep = x * fluffedHistory.Count / position.Width;
                        if (maxTotalBoids > 0)
                        {
                            float cTotal = 0;
                            float un = maxTotalBoids;
                            for (int i = 0; i < teamOrder.Length; i++)
                            {
                                if (i < team)
                                {
                                    cTotal += fluffedHistory[timestep][teamOrder[i]];
                                }
                                if (teamOrder[i] >= 0)
                                {
                                    un -= fluffedHistory[timestep][teamOrder[i]];
                                }
                            }
                            // Band tops follow the same headroom-plus-earlier-columns rule as
                            // BuildGraph, but here each column is only as tall as the team's own
                            // count plus one pixel, so bands barely overlap.
                            Point columnTop = new Point(x, (int)((cTotal + un) * position.Height / maxTotalBoids));
                            spriteBatch.Draw(_graphGradient, new Rectangle(columnTop.X + position.X, columnTop.Y + position.Y, 1, ((int)(position.Height * fluffedHistory[timestep][teamId] / maxTotalBoids)) + 1), teamId == 0 ? Flock.baseColor : _settings.teamColors[teamId - 1]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the smoothed history for DrawGraph in three steps. It drops repeated states, then
        /// halves the count while there are too many entries for the graph's aspect, then inserts
        /// cosine-interpolated entries until there are at least width entries.
        /// </summary>
        private List<float[]> FluffHistory(List<int[]> history, int width, int height)
        {
            List<float[]> fluffed = new List<float[]>();
            for (int i = 0; i < history.Count; i++)
            {
                float[] step = new float[history[i].Length];
                for (int j = 0; j < step.Length; j++)
                {
                    step[j] = history[i][j];
                }
                fluffed.Add(step);
            }

            // reduce it
            for (int i = fluffed.Count - 2; i >= 0; i--)
            {
                // Scanning backward removes an entry when the next one matches it, so of each run
                // of equal states only the last is kept.
                if (Match(fluffed[i], fluffed[i + 1]))
                {
                    fluffed.RemoveAt(i);
                }
            }
            // Removing every even index roughly halves the list, repeated until entries per pixel
            // of width no longer exceed boids per pixel of height. Example: width 641, height 362
            // and maxTotalBoids 100 stop once at most 177 entries remain.
            while ((float)fluffed.Count / width > (float)maxTotalBoids / height)
            {
                for (int i = fluffed.Count - 1; i >= 0; i--)
                {
                    if (i % 2 == 0) { fluffed.RemoveAt(i); }
                }
            }

            // inflate it
            int pointsPerGap = (width / fluffed.Count) + 1;
            // pointsPerGap is fixed from the count before inflating. Each pass inserts that many
            // entries after every entry but the last, interpolating from it toward the next at
            // fractions 0, 1/p, 2/p and so on. Because n advances over each insert, n - i points
            // back at the original entry and n + 1 at the following one. Example: 100 entries and
            // width 641 give p = 7, and one pass yields 100 + 99 * 7 = 793 entries. A single entry
            // is left alone.
            while (fluffed.Count < width && fluffed.Count > 1)
            {
                int ending = fluffed.Count;
                for (int n = 0; n < ending - 1; n++)
                {
                    for (int i = 0; i < pointsPerGap; i++)
                    {
                        float[] vector = new float[fluffed[n].Length];
                        for (int j = 0; j < vector.Length; j++)
                        {
                            vector[j] = (CosineInterpolate(fluffed[n - i][j], fluffed[n + 1][j], 1.0f / pointsPerGap * i));
                        }
                        fluffed.Insert(n + 1, vector);
                        n++;
                        ending = fluffed.Count;
                    }
                }
            }
            return fluffed;
        }

        /// <summary>
        /// Eases between y1 and y2: mu2 runs from 0 to 1 along a half cosine, so the curve is flat
        /// at both ends. Example: mu 0.25 gives mu2 of about 0.146, and mu 0.5 gives exactly 0.5.
        /// </summary>
        private float CosineInterpolate(float y1, float y2, float mu)
        {
            float mu2;
            mu2 = (float)((1 - Math.Cos(mu * Math.PI)) / (2.0f));
            return(y1*(1-mu2)+y2*mu2);
        }

        /// <summary>
        /// True when every column of i1 is within 0.5 of the same column of i2; since the values
        /// here come from integer counts, that means equal. The length of i1 sets how many columns
        /// are checked.
        /// </summary>
        private bool Match(float[] i1, float[] i2)
        {
            for (int i = 0; i < i1.Length; i++)
            {
                if (Math.Abs(i1[i] - i2[i]) > 0.5f) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Copies alpha, red, green and blue from an XNA color into a System.Drawing color for the
        /// bitmap brush.
        /// </summary>
        private System.Drawing.Color SDC(Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Linear search used by PrepGraph to keep each column from being listed twice.
        /// </summary>
        private bool TeamListed(int[] teamOrder, int team) {
            for (int i = 0; i < teamOrder.Length; i++)
            {
                if (teamOrder[i] == team) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Besides loading art, records this match's statistics, leaderboard scores and
        /// achievements, so that work runs once for each load.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            Microsoft.Xna.Framework.Content.ContentManager cm = ScreenManager.Game.Content;
            _box = cm.Load<Texture2D>("box");
            _dot = cm.Load<Texture2D>("dot");
            _graphGradient = cm.Load<Texture2D>("graphGradient");
            _border = cm.Load<Texture2D>("endgame");
            _borderB = cm.Load<Texture2D>("endgameB");
            _staff = cm.Load<Texture2D>("staff");
            _staffB = cm.Load<Texture2D>("staffB");
            _noteRing = cm.Load<Texture2D>("tinyRing");
            _filledRing = cm.Load<Texture2D>("tinyRingFilled");
            _playerFrame = cm.Load<Texture2D>("box_blackSmall");
            _playerFrameB = cm.Load<Texture2D>("box_blackSmallB");
            _winnerFrame = cm.Load<Texture2D>("box_blackWinner");
            _winnerFrameB = cm.Load<Texture2D>("box_blackWinnerB");

            _smallFont = cm.Load<SpriteFont>("descfont");
            _tinyFont = cm.Load<SpriteFont>("tinyfont");

            // When nobody won, the local team's song is shown instead of a winner's.
            _song = _settings.Music.GetTeamSong(_winner < 0 ? _settings.ActiveTeam : _winner);
            _halfSteps = _settings.Music.GetTeamHalfSteps(_winner < 0 ? _settings.ActiveTeam : _winner);

            // Teammate songs are only gathered in team play; Update and Draw read _alternateSongs
            // under the same condition, since it stays null otherwise.
            if (_settings.TeamPlay)
            {
                _alternateSongs = new int[_alternateWinners.Length][];
                _alternateHalfSteps = new int[_alternateWinners.Length][];
                for (int i = 0; i < _alternateWinners.Length; i++)
                {
                    _alternateSongs[i] = _settings.Music.GetTeamSong(_alternateWinners[i]);
                    _alternateHalfSteps[i] = _settings.Music.GetTeamHalfSteps(_alternateWinners[i]);
                }
            }

            // Seventeen insignia textures, indexed directly by the team insignia value.
            _insignia = new Texture2D[17];
            for (int i = 0; i < 17; i++)
            {
                _insignia[i] = cm.Load<Texture2D>("Insignia/i" + i);
            }

            // Reads _game.history, so it needs the finished match's history in place.
            PrepGraph();

            // post gameplay and score achievements
            FCOptions.SecondsPlayed += _game.LevelTime;
            // Peak boid count of the local team across the whole history.
            int most = 0;
            for (int i = 0; i < _game.history.Count; i++)
            {
                // Column 0 is the neutral team; team t is column t + 1.
                if (_game.history[i][_settings.ActiveTeam + 1] > most)
                {
                    most = _game.history[i][_settings.ActiveTeam + 1];
                }
            }
            // The starting boid is not counted as won. Example: a peak of 12 adds 11, and a peak
            // of 0 adds nothing.
            FCOptions.BoidsWon += (ulong)Math.Max(most - 1, 0); // don't count the first

            // which wins will count?
            bool winner = _winner == _settings.ActiveTeam;
            // Teammates of the winner also count as winners for the local player.
            if (_alternateWinners != null)
            {
                winner = winner || new List<int>(_alternateWinners).Contains(_settings.ActiveTeam);
            }

            // online multiplayer gameplay
            if (_networkSession != null && _networkSession.NumAllClients > 1)
            {
                // type/allegiance popularity
                ulong[][] newPop = (ulong[][])FCOptions.TypePopularity.Clone();
                // Only games with more than one client update these tallies and the multiplayer
                // win record. Each player with an insignia adds one to the count for that insignia
                // and ship type, at insignia - 1 because insignia 0 means none.
                for (int i = 0; i < _settings.PlayerCount; i++)
                {
                    if (_settings.teamInsignia[i] > 0)
                    {
                        newPop[_settings.teamInsignia[i] - 1][_settings.teamShips[i]]++;
                    }
                }
                FCOptions.TypePopularity = (ulong[][])newPop.Clone();

                // allegiance battles
                newPop = (ulong[][])FCOptions.AllegianceNemeses.Clone();
                for (int i = 0; i < _settings.PlayerCount; i++)
                {
                    // Every other allegiance is counted against the winner's allegiance. An
                    // insignia of 0 means no allegiance and is skipped on both sides, as is a game
                    // with no winner.
                    if (_winner >= 0 && _settings.teamInsignia[i] > 0 && _settings.teamInsignia[_winner] > 0 &&
                        _settings.teamInsignia[i] != _settings.teamInsignia[_winner])
                    {
                        newPop[_settings.teamInsignia[i] - 1][_settings.teamInsignia[_winner] - 1]++;
                    }
                }
                FCOptions.AllegianceNemeses = (ulong[][])newPop.Clone();

                // allegiance face-ups
                ulong[] newVictories = (ulong[])FCOptions.AllegiancesSeen.Clone();
                for (int i = 0; i < _settings.PlayerCount; i++)
                {
                    // recorded regardless of victory
                    if (_settings.teamInsignia[i] > 0)
                    {
                        newVictories[_settings.teamInsignia[i] - 1]++;
                    }
                }
                FCOptions.AllegiancesSeen = (ulong[])newVictories.Clone();

                // allegiance victories
                if (_winner >= 0 && _settings.teamInsignia[_winner] > 0)
                {
                    // Counted only when the winner has an insignia.
                    newVictories = (ulong[])FCOptions.AllegianceVictories.Clone();
                    newVictories[_settings.teamInsignia[_winner] - 1]++;
                    FCOptions.AllegianceVictories = (ulong[])newVictories.Clone();
                }

                // multiplayer actually matters for leaderboards
                if (winner)
                {
                    FCOptions.MultiWins += 1;
                }
                else
                {
                    FCOptions.MultiLosses += 1;
                }
            }
            else // skirmish
            {
                // Offline games, and network games with a single client, count as skirmishes.
                if (winner)
                {
                    FCOptions.SingleWins += 1;
                }
                else
                {
                    FCOptions.SingleLosses += 1;
                }
            }

            // leaderboards
            foreach (GameComponent g in ScreenManager.Game.Components)
            {
                // Subscribes to player departures so their slots can be cleared; UnloadContent
                // removes the handler.
                if (g is GameSpyPeerComponent)
                {
                    (g as GameSpyPeerComponent).PlayerLeftRoomEvent += PlayerLeftRoom;
                }
                if (g is IndieCityComponent)
                {
                    IndieCityComponent lbs = g as IndieCityComponent;
                    // Posts career totals, not this match's numbers. The ratio board stores wins
                    // over losses times 10000, with losses floored at 1; for example, 3 wins and 2
                    // losses post 15000. The overtaken total is capped at the largest long before
                    // the cast.
                    lbs.PostLeaderboardScore(41, (long)FCOptions.MultiWins);
                    lbs.PostLeaderboardScore(82, (long)Math.Min((ulong)Int64.MaxValue, FCOptions.BoidsOvertaken));
                    lbs.PostLeaderboardScore(83, (long)((float)FCOptions.MultiWins / Math.Max((float)FCOptions.MultiLosses, 1) * 10000));
                }
            }

            // check game achievements
            if (winner)
            {
                // Multiplayer achievements need more than one client; otherwise the skirmish-only
                // checks apply.
                if (_networkSession != null && _networkSession.NumAllClients > 1)
                {
                    // won a multi game
                    if (_settings.TeamPlay)
                    {
                        AchievementManager.SetUnlocked(AchievementManager.Achievement.Crusader, true, ScreenManager.Game);
                    }
                }
                else // check for skirmish-only achievements
                {
                    if (_settings.PlayerCount == 8)
                    {
                        // Slot 0 is skipped, so the other seven slots must all be customized.
                        bool allCustom = true;
                        for (int i = 1; i < 8; i++)
                        {
                            allCustom = allCustom && _settings.customized[i];
                        }

                        if (allCustom)
                        {
                            AchievementManager.SetUnlocked(AchievementManager.Achievement.Composer, true, ScreenManager.Game);
                        }
                    }
                }
                // Unlocked when the local team's agility, resistance and speed levels add up to
                // less than EgoCount. Example: EgoCount 9 with levels 2, 2 and 1 qualifies.
                if (_settings.GetAgility(_settings.ActiveTeam) + _settings.GetResistance(_settings.ActiveTeam) +
                    _settings.GetSpeed(_settings.ActiveTeam) < _settings.EgoCount)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.Handicap, true, ScreenManager.Game);
                }
                // Needs ship type 0 with EgoCount exactly 9.
                if (_settings.teamShips[_settings.ActiveTeam] == 0 && _settings.EgoCount == 9)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.IronMan, true, ScreenManager.Game);
                }
                // This and the next three checks each need one exact combination of agility,
                // resistance and speed levels.
                if (_settings.GetAgility(_settings.ActiveTeam) == 3 && _settings.GetResistance(_settings.ActiveTeam) == 0 &&
                    _settings.GetSpeed(_settings.ActiveTeam) == 0)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.FragileAgile, true, ScreenManager.Game);
                }
                if (_settings.GetAgility(_settings.ActiveTeam) == 0 && _settings.GetResistance(_settings.ActiveTeam) == 3 &&
                    _settings.GetSpeed(_settings.ActiveTeam) == 0)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.ToughNutToCrack, true, ScreenManager.Game);
                }
                if (_settings.GetAgility(_settings.ActiveTeam) == 0 && _settings.GetResistance(_settings.ActiveTeam) == 0 &&
                    _settings.GetSpeed(_settings.ActiveTeam) == 3)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.SpeedDemon, true, ScreenManager.Game);
                }
                if (_settings.GetAgility(_settings.ActiveTeam) == 3 && _settings.GetResistance(_settings.ActiveTeam) == 3 &&
                    _settings.GetSpeed(_settings.ActiveTeam) == 3)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.SuperEgo, true, ScreenManager.Game);
                }
                if (_settings.TeamPlay)
                {
                    // Holds only if no other player shares the local team's insignia.
                    bool victory = true;
                    for (int i = 0; i < _settings.PlayerCount; i++)
                    {
                        if (i != _settings.ActiveTeam && _settings.teamInsignia[i] == _settings.teamInsignia[_settings.ActiveTeam])
                        {
                            victory = false;
                        }
                    }
                    if (victory)
                    {
                        AchievementManager.SetUnlocked(AchievementManager.Achievement.Snowflake, true, ScreenManager.Game);
                    }
                }
                if (_game.flock.Indefatigable)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.Indefatigable, true, ScreenManager.Game);
                }
                if (_game.flock.MindControl)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.MindControl, true, ScreenManager.Game);
                }
                if (_game.ComebackKing)
                {
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.ComebackKing, true, ScreenManager.Game);
                }
            }
        }

        /// <summary>
        /// Releases the effect and brush made in PrepGraph and detaches the departure handler added
        /// in LoadContent.
        /// </summary>
        public override void UnloadContent()
        {
            basicEffect.Dispose();
            brush.Dispose();
            foreach (GameComponent g in ScreenManager.Game.Components)
            {
                if (g is GameSpyPeerComponent)
                {
                    (g as GameSpyPeerComponent).PlayerLeftRoomEvent -= PlayerLeftRoom;
                }
            }
        }

        /// <summary>
        /// Every slot whose name matches the departing nick is handed to the computer and has its
        /// name cleared; the score boxes then label it as an adversary.
        /// </summary>
        private void PlayerLeftRoom(object sender, PlayerNickEventArgs e)
        {
            for (int i = 0; i < _settings.PlayerCount; i++)
            {
                if (_settings.teamNames[i] == e.Nick)
                {
                    _settings.SetPlayerControlled(i, false);
                    _settings.teamNames[i] = "";
                }
            }
        }

        #endregion

        #region Update and Draw

		/// <summary>
		/// Does its work whether or not the screen is covered, keeping the music and the background
		/// match moving.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
            _settings.Music.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            // update the game in the background
            _game.Update(gameTime);

            if (!_playedGong)
            {
                _playedGong = true;
            }

            // we don't do anything with incoming messages
            do { } while (_networkSession != null && _networkSession.GetData() != null);

            // if server cancels the game, ditch
            if (_networkSession != null && !IsExiting && _networkSession.SessionState == NetworkSessionState.Playing)
            {
                // The IsExiting check skips this once the screen is already leaving.
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                    new BackgroundScreen(),
                    new MainMenuScreen(),
                    new GSTitleLobbyScreen(),
                    new ToastMessage("Game cancelled by host.", 2.0f));
            }

            // Spawns note particles once per music step, when the step index changes. X is pitch
            // times 8 plus 34, and y is 583 minus 16 per step, the same place Draw puts the static
            // ring. Example: pitch 5 on step 3 lands at (74, 535).
            if (_settings.Music.CurrentStep != lastStep)
            {
                if (_song[_settings.Music.CurrentStep] >= 0 )
                {
                    noteParticles.AddParticle(new NoteParticle(_filledRing, _noteRing, new Vector2(_song[_settings.Music.CurrentStep] * 8 + 34, 583 - 16 * _settings.Music.CurrentStep), false));
                }
                if (_settings.TeamPlay)
                {
                    foreach (int[] a_song in _alternateSongs)
                    {
                        if (a_song[_settings.Music.CurrentStep] >= 0)
                        {
                            noteParticles.AddParticle(new NoteParticle(_filledRing, _noteRing, new Vector2(a_song[_settings.Music.CurrentStep] * 8 + 34, 583 - 16 * _settings.Music.CurrentStep), false));
                        }
                    }
                }
                halfStepIndicated = false;
                lastStep = _settings.Music.CurrentStep;
            }

            // Half-step notes sit 8 pixels higher and are offset by a quarter of the ring size,
            // matching the half-scale rings in Draw. They are spawned once per step, after the
            // music reports the half step.
            if (!halfStepIndicated && _settings.Music.PlayedHalfStep)
            {
                halfStepIndicated = true;
                if (_halfSteps[_settings.Music.CurrentStep] >= 0) noteParticles.AddParticle(new NoteParticle(_filledRing, _noteRing, new Vector2(_halfSteps[_settings.Music.CurrentStep] * 8 + 34 + _noteRing.Width / 4, 575 - 16 * _settings.Music.CurrentStep + _noteRing.Height / 4), true));
                if (_settings.TeamPlay)
                {
                    foreach (int[] a_song in _alternateHalfSteps)
                    {
                        if (a_song[_settings.Music.CurrentStep] >= 0)
                        {
                            noteParticles.AddParticle(new NoteParticle(_filledRing, _noteRing, new Vector2(a_song[_settings.Music.CurrentStep] * 8 + 34 + _noteRing.Width / 4, 575 - 16 * _settings.Music.CurrentStep + _noteRing.Height / 4), true));
                        }
                    }
                }
            }

            noteParticles.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

            if (this.ScreenState == NetworkStateManagement.ScreenState.Active)
            {
                graphTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Counts ready slots and compares the count with the number of connected clients.
        /// </summary>
        private bool EnoughReady() {
            int playersReady = 0;
            foreach (bool b in _readiness)
            {
                if (b) { playersReady++; }
            }
            return playersReady >= _networkSession.NumAllClients;
        }

        /// <summary>
        /// True when every player-controlled slot among the eight is ready; computer slots are
        /// ignored.
        /// </summary>
        private bool AllReady()
        {
            for (int i = 0; i < _readiness.Length; i++)
            {
                if (_settings.IsPlayerControlled(i) && !_readiness[i]) { return false; }
            }
            return true;
        }

        /// <summary>
        /// The local team keeps steering toward the mouse while the results are up.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            _settings.SetTarget(_settings.ActiveTeam, new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y));

            // click anywhere restarts (ad hoc option)
            if (input.IsNewMouseClick(false) && _networkSession == null)
            {
                // Offline, any new click restarts the match, the same as the restart entry.
                _game.Reset();
                ExitScreen();
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Left empty so cancel input does not close the results screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The background game is drawn first. Clearing only the depth buffer afterward keeps
            // its image while letting the 3D models below draw without being hidden by it.
            _game.Draw(ScreenManager.SpriteBatch, ScreenManager.GraphicsDevice, gameTime, ScreenManager.BGColor, ScreenManager.Font, ScreenManager.SmallFont);
            ScreenManager.GraphicsDevice.Clear(ClearOptions.DepthBuffer, Vector4.Zero, 0.5f, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            // Fallback color for the no-winner case, picked to contrast with the background
            // setting.
            Color tint = FCOptions.DarkBG ? Color.White : Color.Black;

            global::Influence.Util.DrawRect(spriteBatch, _dot, new Rectangle(0, 0, (int)_settings.WorldSize.X, (int)_settings.WorldSize.Y), 3, _winner < 0 ? tint : _settings.teamColors[_winner]);
            // A wash fades in and out during the transition. Since (1 - p) * p peaks at p 0.5, the
            // wash reaches an alpha of 0.0625 there and the winner box min(0.5, 1) = 0.5.
            if (TransitionPosition > 0)
            {
                spriteBatch.Draw(_dot, new Rectangle(0, 0, (int)_settings.WorldSize.X, (int)_settings.WorldSize.Y), (_winner < 0 ? tint : _settings.teamColors[_winner]) * ((1 - TransitionPosition) * TransitionPosition / 4));
                if (_winner >= 0)
                {
                    spriteBatch.Draw(_box, new Rectangle(0, 0, (int)_settings.WorldSize.X, (int)_settings.WorldSize.Y), (_winner < 0 ? tint : _settings.teamColors[_winner]) * Math.Min((1 - TransitionPosition) * TransitionPosition * 2, 1.0f));
                }
            }
            if (_winner < 0)
            {
                // With no winner, the box dims the game at half the transition alpha.
                spriteBatch.Draw(_box, new Rectangle(0, 0, (int)_settings.WorldSize.X, (int)_settings.WorldSize.Y), tint * (TransitionAlpha / 255f / 2));
            }

            // Detail appears only in the second half of the transition. Its alpha, (1 - p - 0.5) *
            // 2, goes from 0 at p 0.5 to 1 at p 0; for example, p 0.25 gives 0.5.
            if (TransitionPosition < 0.5f)
            {
                if (_winner >= 0)
                {
                    Color color = Color.White * ((1 - TransitionPosition - 0.5f) * 2);
                    Color color2 = (FCOptions.DarkBG ? Color.White : Color.Black) * ((1 - TransitionPosition - 0.5f) * 2);

                    // draw graph
                    DrawGraph(spriteBatch, new Rectangle(212, 139, 641, 362), 1.0f);

                    // The border art is drawn over the graph, whose rectangle at (212, 139), sized
                    // 641 by 362, matches the size FluffHistory resampled to.
                    spriteBatch.Draw(FCOptions.DarkBG ? _borderB : _border, Vector2.Zero, color);

                    if (_settings.TeamPlay)
                    {
                        // In team play, the shared insignia stands for the winners instead of a
                        // ship model.
                        spriteBatch.Draw(_insignia[_settings.teamInsignia[_winner]], new Rectangle(32, 10, 100, 100), _settings.teamColors[_winner] * (TransitionAlpha / 255f));
                    }
                    // 3D logo model
                    else if (_winner >= 0)
                    {
                        // The sprite batch is ended before drawing 3D and begun again afterward.
                        // The viewport is widened to the display mode size for the model and then
                        // restored, and DrawWinnerModel places the model relative to the game
                        // viewport's offset.
                        spriteBatch.End();
                        ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                        ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
                        Viewport game = ScreenManager.GraphicsDevice.Viewport;
                        Viewport full = new Viewport();
                        full.Width = ScreenManager.GraphicsDevice.DisplayMode.Width;
                        full.Height = ScreenManager.GraphicsDevice.DisplayMode.Height;
                        ScreenManager.GraphicsDevice.Viewport = full;
                        DrawWinnerModel(game, full, Flock.core);
                        // Upgrade parts are layered on the core model, using the model for each
                        // level at level - 1; level 0 adds nothing.
                        if (_settings.GetAgility(_winner) > 0)
                        {
                            DrawWinnerModel(game, full, Flock.agility[_settings.GetAgility(_winner) - 1]);
                        }
                        if (_settings.GetResistance(_winner) > 0)
                        {
                            DrawWinnerModel(game, full, Flock.resistance[_settings.GetResistance(_winner) - 1]);
                        }
                        if (_settings.GetSpeed(_winner) > 0)
                        {
                            DrawWinnerModel(game, full, Flock.speed[_settings.GetSpeed(_winner) - 1]);
                        }
                        ScreenManager.GraphicsDevice.Viewport = game;
                        spriteBatch.Begin();
                    }

                    spriteBatch.DrawString(ScreenManager.TitleFont, MenuTitle, new Vector2(533, 94) - ScreenManager.TitleFont.MeasureString(MenuTitle) / 2, color2);

                    spriteBatch.Draw(FCOptions.DarkBG ? _staffB : _staff, new Vector2(32, -3), color);
                    // Static staff: every step with a note gets a ring, at the positions Update
                    // uses for particles. Teammate songs draw in their own colors at 90 percent
                    // alpha, and the winner's song also drops to 90 percent in team play.
                    for (int i = 0; i < _song.Length; i++)
                    {
                        if (_song[i] >= 0)
                        {
                            spriteBatch.Draw(_noteRing, new Vector2(_song[i] * 8 + 34, 583 - 16 * i), _settings.teamColors[_winner < 0 ? _settings.ActiveTeam : _winner] * (TransitionAlpha / 255f * (_settings.TeamPlay ? .9f : 1f)));
                        }
                        if (_settings.TeamPlay)
                        {
                            for (int s = 0; s < _alternateSongs.Length; s++)
                            {
                                if (_alternateSongs[s][i] >= 0)
                                {
                                    spriteBatch.Draw(_noteRing, new Vector2(_alternateSongs[s][i] * 8 + 34, 583 - 16 * i), _settings.teamColors[_alternateWinners[s]] * (TransitionAlpha / 255f * .9f));
                                }
                            }
                        }
                        // Half-step rings are drawn at half scale, 8 pixels above the full-step
                        // row.
                        if (_halfSteps[i] >= 0) spriteBatch.Draw(_noteRing, new Vector2(_halfSteps[i] * 8 + 34 + _noteRing.Width / 4, 575 - 16 * i + _noteRing.Height / 4), null, _settings.teamColors[_winner < 0 ? _settings.ActiveTeam : _winner] * (TransitionAlpha / 255f * (_settings.TeamPlay ? .9f : 1f)), 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);
                        if (_settings.TeamPlay)
                        {
                            for (int s = 0; s < _alternateSongs.Length; s++)
                            {
                                if (_alternateHalfSteps[s][i] >= 0)
                                {
                                    spriteBatch.Draw(_noteRing, new Vector2(_alternateHalfSteps[s][i] * 8 + 34 + _noteRing.Width / 4, 575 - 16 * i + _noteRing.Height / 4), null, _settings.teamColors[_alternateWinners[s]] * (TransitionAlpha / 255f * .9f), 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);
                                }
                            }
                        }
                    }
                    noteParticles.Draw(spriteBatch, 1 - TransitionPosition);

                    // draw player score boxes
                    Vector2 boxPos = new Vector2(995, 41) - new Vector2(_playerFrame.Width, _playerFrame.Height) / 2;
                    // One score box per player, 74 pixels apart. A box is green when its player is
                    // ready, and winners and their teammates get the winner frame.
                    for (int i = 0; i < _settings.PlayerCount; i++)
                    {
                        bool winner = i == _winner;
                        if (_settings.TeamPlay)
                        {
                            foreach (int j in _alternateWinners)
                            {
                                if (i == j) { winner = true; }
                            }
                        }
                        spriteBatch.Draw(winner ? FCOptions.DarkBG ? _winnerFrameB : _winnerFrame : FCOptions.DarkBG ? _playerFrameB : _playerFrame, boxPos, _readiness[i] ? Color.Green : color);

                        boxPos.Y += 74;
                    }

                    Vector2 position = new Vector2(533, 540);
                    for (int i = 0; i < MenuEntries.Count; i++)
                    {
                        MainMenuEntry entry = ((MainMenuEntry)MenuEntries[i]);
                        // Each entry is drawn with its distance from the selected entry, or 2 when
                        // nothing is selected.
                        entry.Draw(this, position, SelectedEntry >= 0 ? Math.Abs(i - SelectedEntry) : 2, gameTime);
                        position.Y += entry.GetHeight(this);
                    }

                    // The batch ends so the ship models can draw with opaque blending and the
                    // default depth test.
                    spriteBatch.End();

                    // draw boids
                    boxPos = new Vector2(1033.25f, 41);
                    ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                    ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
                    for (int i = 0; i < _settings.PlayerCount; i++)
                    {
                        // Each player's core model plus one part per nonzero upgrade, spun inside
                        // its box at the same 74-pixel spacing.
                        DrawTeamModel(gameTime, boxPos, i, Flock.core);
                        if (_settings.GetAgility(i) > 0)
                        {
                            DrawTeamModel(gameTime, boxPos, i, Flock.agility[_settings.GetAgility(i) - 1]);
                        }
                        if (_settings.GetResistance(i) > 0)
                        {
                            DrawTeamModel(gameTime, boxPos, i, Flock.resistance[_settings.GetResistance(i) - 1]);
                        }
                        if (_settings.GetSpeed(i) > 0)
                        {
                            DrawTeamModel(gameTime, boxPos, i, Flock.speed[_settings.GetSpeed(i) - 1]);
                        }
                        boxPos.Y += 74;
                    }

                    // draw player names and stats
                    spriteBatch.Begin();
                    // Text boxes sit one pixel right of the frames. Computer slots show the AI
                    // level, and each box lists the peak boid count over maxTotalBoids and the
                    // last time the team held any boids; team i reads history column i + 1.
                    boxPos = new Vector2(996, 41) - new Vector2(_playerFrame.Width, _playerFrame.Height) / 2;
                    for (int i = 0; i < 8; i++)
                    {
                        if (i < _settings.PlayerCount)
                        {
                            DrawPlayerBoxNote(spriteBatch, _smallFont, _settings.IsPlayerControlled(i) ? _settings.teamNames[i] : "Adversary " + _settings.AILevel, boxPos + new Vector2(8.5f, 18.5f), color2);
                            DrawPlayerBoxNote(spriteBatch, _tinyFont, GetMax(i + 1) + "/" + maxTotalBoids, boxPos + new Vector2(18.5f, 42), color2);
                            DrawPlayerBoxNote(spriteBatch, _tinyFont, GetTime(i + 1), boxPos + new Vector2(18.5f, 58), color2);
                        }

                        boxPos.Y += 74;
                    }
                }
                else
                {
                    // No-winner layout shows only the title and menu, and the loop stops one entry
                    // short so save song is left out.
                    Color titleColor = (FCOptions.DarkBG ? Color.White : Color.Black) * ((1 - TransitionPosition - 0.5f) * 2);

                    spriteBatch.DrawString(ScreenManager.TitleFont, MenuTitle, new Vector2(533, 94) - ScreenManager.TitleFont.MeasureString(MenuTitle) / 2, titleColor);

                    Vector2 position = new Vector2(533, 300);
                    for (int i = 0; i < MenuEntries.Count - 1; i++)
                    {
                        MainMenuEntry entry = ((MainMenuEntry)MenuEntries[i]);
                        entry.Draw(this, position, SelectedEntry >= 0 ? Math.Abs(i - SelectedEntry) : 2, gameTime);
                        position.Y += entry.GetHeight(this);
                    }
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws one part of a player's ship in its score box. The yaw follows total game time so
        /// the model turns, y is flipped as 600 minus the box y for the shared menu camera, and
        /// alpha is the detail fade divided by 1.5, reaching about 0.67 when fully shown.
        /// </summary>
        private void DrawTeamModel(GameTime gameTime, Vector2 boidPosition, int team, Model model)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model. A model can have multiple meshes, so loop.
            foreach (ModelMesh mesh in model.Meshes)
            {
                // This is where the mesh orientation is set, as well 
                // as our camera and projection.
                foreach (Effect effect in mesh.Effects)
                {
                    ComplexEffect.SetEffect(effect);
                    ComplexEffect.EnableDefaultLighting();
                    ComplexEffect.Alpha = (1 - TransitionPosition - 0.5f) * 2 / 1.5f;
                    ComplexEffect.PrimaryColor = _settings.teamColors[team].ToVector3();
                    ComplexEffect.SecondaryColor = _settings.secondaryColors[team].ToVector3();
                    ComplexEffect.TertiaryColor = _settings.tertiaryColors[team].ToVector3();
                    // The team's insignia value indexes the texture array.
                    ComplexEffect.Texture = Flock.textures[_settings.teamInsignia[team]];

                    ComplexEffect.World = transforms[mesh.ParentBone.Index] *
                        Matrix.CreateScale(0.2f) *
                        Matrix.CreateRotationX(MathHelper.PiOver2) *
                        Matrix.CreateRotationZ(MathHelper.PiOver2 * 2f / 3) *
                        Matrix.CreateFromYawPitchRoll((float)gameTime.TotalGameTime.TotalSeconds, 75, 0) *
                        Matrix.CreateTranslation(new Vector3(boidPosition.X, 600 - boidPosition.Y, -100));
                    ComplexEffect.View = ModelMenuItem.view;
                    ComplexEffect.Projection = ModelMenuItem.projection;
                    ComplexEffect.CameraPosition = new Vector3(boidPosition.X, 600 - boidPosition.Y, 0);
                }

                // Draw the mesh, using the effects set above.
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws one part of the winning ship, large, in the top-left corner, using an orthographic
        /// camera over the full display size. Y is flipped against full.Height and offset by the
        /// game viewport's position.
        /// </summary>
        private void DrawWinnerModel(Viewport game, Viewport full, Model victor)
        {
            Matrix[] transforms = new Matrix[victor.Bones.Count];
            victor.CopyAbsoluteBoneTransformsTo(transforms);
            
            // Draw the model. A model can have multiple meshes, so loop.
            foreach (ModelMesh mesh in victor.Meshes)
            {
                // This is where the mesh orientation is set, as well 
                // as our camera and projection.
                foreach (Effect effect in mesh.Effects)
                {
                    ComplexEffect.SetEffect(effect);
                    ComplexEffect.EnableDefaultLighting();
                    // Fades with the whole transition and reaches 1 / 1.8, about 0.56, when fully
                    // shown.
                    ComplexEffect.Alpha = (1 - TransitionPosition) / 1.8f;
                    ComplexEffect.PrimaryColor = _settings.teamColors[_winner].ToVector3();
                    ComplexEffect.SecondaryColor = _settings.secondaryColors[_winner].ToVector3();
                    ComplexEffect.TertiaryColor = _settings.tertiaryColors[_winner].ToVector3();
                    ComplexEffect.Texture = Flock.textures[_settings.teamInsignia[_winner]];

                    ComplexEffect.World = transforms[mesh.ParentBone.Index] *
                        Matrix.CreateScale(0.5f) *
                        Matrix.CreateRotationX(MathHelper.PiOver2) *
                        Matrix.CreateRotationZ(MathHelper.PiOver2 * 2f / 3) *
                        Matrix.CreateFromYawPitchRoll(0, 75, 0) *
                        Matrix.CreateTranslation(new Vector3(82 + game.X, full.Height - (60 + game.Y), -100));
                    // The camera looks down negative Z at the display center, so world x and y map
                    // directly to pixels.
                    Vector3 stareAt = new Vector3(full.Width / 2, full.Height / 2, 0.0f);
                    ComplexEffect.View = Matrix.CreateLookAt(stareAt, stareAt - Vector3.UnitZ * 10, Vector3.Up);
                    ComplexEffect.Projection = Matrix.CreateOrthographic(full.Width, full.Height, -300, 10000);
                    ComplexEffect.CameraPosition = new Vector3(full.Width / 2, full.Height / 2, 500);
                }

                // Draw the mesh, using the effects set above.
                mesh.Draw();
            }
        }

        /// <summary>
        /// Time when the team last held any boids, counting history entries as 0.125 seconds apart.
        /// Example: a last positive count at entry 80 returns "10.0s", and a team that never had
        /// boids gets "0s".
        /// </summary>
        private string GetTime(int team)
        {
            for (int i = _game.history.Count - 1; i >= 0; i--)
            {
                if (_game.history[i][team] > 0)
                {
                    return (i * 0.125f).ToString("####0.0") + "s";
                }
            }
            return "0s";
        }

        /// <summary>
        /// Peak boid count the team reached across the history, returned as text.
        /// </summary>
        private string GetMax(int team)
        {
            int max = 0;
            for (int i = 0; i < _game.history.Count; i++)
            {
                if (_game.history[i][team] > max) max = _game.history[i][team];
            }

            return "" + max;
        }

        private void DrawPlayerBoxNote(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color)
        {
            // Centers the text vertically on position using the small font's line height,
            // whichever font draws it.
            spriteBatch.DrawString(font, text, position - new Vector2(0, _smallFont.MeasureString(text).Y / 2), color);
        }

        /// <summary>
        /// Gives other code the session this screen was built with; it is null for offline games.
        /// </summary>
        internal NetworkStateManagement.Lidgren.AbstractNetworkLayer GetNetSession()
        {
            return _networkSession;
        }

        #endregion
    }
}
