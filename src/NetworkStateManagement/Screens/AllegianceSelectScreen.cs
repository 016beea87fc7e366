/*
 * Shows a screen where the player picks one of sixteen allegiances from a dock of insignia, with
 * statistics about the chosen one. The constructor turns saved FCOptions counters into four
 * arrays: percentages, nemesis indexes, preferred-type indexes and victory totals.
 * DetermineRankings then orders these arrays, and they stay null unless the screen has a back
 * entry and more than four allegiances have been seen. HandleInput maps the mouse over the pie
 * chart and victory bars to an allegiance and passes it to the dock, and Update copies the dock's
 * selection into FCOptions.PlayerInsignia. Draw renders the description, a pie chart rebuilt
 * through GDI+, the bar graph and 3D models, or, when there is no back entry, a sliding banner
 * over a blurred backdrop.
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
using NetworkStateManagement.Influence;
using TextDrawer;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using MouseState = Microsoft.Xna.Framework.Input.MouseState;
using Graphics = System.Drawing.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Point = Microsoft.Xna.Framework.Point;
using Matrix = Microsoft.Xna.Framework.Matrix;
using System.Drawing.Drawing2D;
using Influence;
using Model = Microsoft.Xna.Framework.Graphics.Model;
using NetworkStateManagement;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// The allegiance selection screen.
    /// </summary>
    internal class AllegianceSelectScreen : MenuScreen
    {
        /// <summary>
        /// Keyword lines, one per allegiance in dock order, so index 0 belongs to insignia asset
        /// i1; filled by PopulateDescriptions and read by Draw and GetShortDesc.
        /// </summary>
        static string[] shortDescs;
        /// <summary>
        /// Paragraphs in the same order as shortDescs, word-wrapped to 867 pixels when drawn.
        /// </summary>
        static string[] longDescs;
        #region Fields
        /// <summary>
        /// Only one of cancel and accept is created, depending on noCancel, so Draw tests each for
        /// null before drawing it.
        /// </summary>
        MainMenuEntry cancel;
        MainMenuEntry accept;

        /// <summary>
        /// The dock's SelectedIndex is 0-based while FCOptions.PlayerInsignia is 1-based with 0
        /// meaning nothing chosen, hence the +1 and -1 conversions throughout.
        /// </summary>
        DockMenu _insigniaList;

        ContentManager content;
        Texture2D grid;
        Texture2D gridB;
        Texture2D shade;
        Texture2D shadeB;
        Texture2D wideGrid;
        Texture2D wideGridB;
        /// <summary>
        /// Half the grid texture's size, subtracted in DrawGrid so each panel is centered on the
        /// point given.
        /// </summary>
        Vector2 gSize;
        SpriteFont descFont;

        /// <summary>
        /// True when the screen is a forced step: a "continue" entry replaces "back", OnCancel is
        /// ignored, and the banner replaces the statistics panels.
        /// </summary>
        bool noCancel;

        GameSettings applyToSettings; // if not null, applies allegiance choice to this game settings structure

        /// <summary>
        /// Percentage share of each allegiance among all sightings, indexed by allegiance; null
        /// when no statistics were built.
        /// </summary>
        float[] presences;
        /// <summary>
        /// For each allegiance, the index of its most popular type; Draw reads three two-bit fields
        /// from it to pick part models.
        /// </summary>
        int[] preferreds;
        /// <summary>
        /// For each allegiance, the allegiance with the largest count in its AllegianceNemeses row.
        /// </summary>
        int[] incompatibles;
        /// <summary>
        /// Rank by presence, 0 being the largest share, adjusted in DetermineRankings so tied
        /// values get distinct ranks.
        /// </summary>
        int[] pRanks;
        /// <summary>
        /// Rank by victories, built the same way as pRanks.
        /// </summary>
        int[] vRanks;
        /// <summary>
        /// pOrder[k] is the allegiance at presence rank k; the pie slices and the hit test walk
        /// this order.
        /// </summary>
        int[] pOrder;
        /// <summary>
        /// Largest entry of victories, at least 1, used as the divisor that scales bar heights.
        /// </summary>
        ulong[] victories;
        ulong maxVictories;
        /// <summary>
        /// Pie chart texture rebuilt during Draw; the previous one is disposed on replacement and
        /// again in UnloadContent.
        /// </summary>
        Texture2D ChartTexture;

        /// <summary>
        /// Allegiance under the mouse on the pie or the bar graph, or -1 for none; Draw uses them
        /// for a middle alpha level.
        /// </summary>
        int selectedPiePiece;
        int selectedGraphBar;

        Texture2D[] insignia;
        Texture2D dot;

        /// <summary>
        /// Starts at 2 and drives both the banner's slide and the backdrop blur strength.
        /// </summary>
        float messageTimer;

        /// <summary>
        /// While randomChange holds, the dock jumps to a random insignia every time this counts
        /// down past zero.
        /// </summary>
        float randomChangeTimer;
        bool randomChange;

        /// <summary>
        /// Colors by presence rank: slice k of the pie uses ChartColors[k], and the bar for
        /// allegiance i uses ChartColors[pRanks[i]], so a bar matches the color of its slice.
        /// </summary>
        System.Drawing.Color[] ChartColors = new System.Drawing.Color[] { 
            System.Drawing.Color.FromArgb(255,0,0), System.Drawing.Color.FromArgb(39,0,255), System.Drawing.Color.FromArgb(255,191,0),
            System.Drawing.Color.FromArgb(229,0,255), System.Drawing.Color.FromArgb(126,255,0), System.Drawing.Color.FromArgb(255,0,88),
            System.Drawing.Color.FromArgb(0,153,255), System.Drawing.Color.FromArgb(0,255,66), System.Drawing.Color.FromArgb(255,98,0),
            System.Drawing.Color.FromArgb(0,252,255), System.Drawing.Color.FromArgb(0,59,255), System.Drawing.Color.FromArgb(28,255,0),
            System.Drawing.Color.FromArgb(132,0,255), System.Drawing.Color.FromArgb(220,255,0), System.Drawing.Color.FromArgb(255,0,186),
            System.Drawing.Color.FromArgb(0,255,163)
        };
        #endregion
        /// <summary>
        /// Filling the arrays here lets GetShortDesc work before any instance of the screen is
        /// built.
        /// </summary>
        static AllegianceSelectScreen() {
            PopulateDescriptions();
        }
#region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public AllegianceSelectScreen()
            : this(false, null)
        {
        }

        /// <summary>
        /// toApply may be null; when it is not, Update writes the chosen insignia into its first
        /// team slot.
        /// </summary>
        public AllegianceSelectScreen(bool noCancel, GameSettings toApply) : base("allegiance")
        {
            applyToSettings = toApply;
            // Half-second fades in and out; Draw uses the transition values to slide the title and
            // buttons and fade the chart.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            messageTimer = 2f;
            // noCancel decides which single entry the menu gets: "continue" when going back is not
            // allowed, "back" otherwise.
            if (noCancel)
            {
                accept = new MainMenuEntry("continue");
                accept.Selected += accept_Selected;
                MenuEntries.Add(accept);
               
            }
            if (!noCancel)
            {
                
                cancel = new MainMenuEntry("back");
                cancel.Selected += cancel_Selected;
                MenuEntries.Add(cancel);
            }
            this.noCancel = noCancel;
            // PlayerInsignia of 0 means nothing was chosen yet, so the dock cycles through random
            // insignia until the mouse goes over it.
            randomChange = FCOptions.PlayerInsignia - 1 < 0;
            randomChangeTimer = 4;
            // populate stuff
            PopulateDescriptions();
            // Statistics are only gathered for the screen with a back entry, since the forced
            // version draws the banner instead.
            if (!noCancel)
            {
                // Total sightings across all sixteen allegiances, used as the divisor for the
                // percentages below.
                ulong t = 0;
                for (int i = 0; i < 16; i++)
                {
                    t += FCOptions.AllegiancesSeen[i];
                }
                // With four or fewer sightings nothing is computed, the arrays stay null and Draw
                // and HandleInput skip the charts.
                if (t > 4)
                {
                    List<float> presences = new List<float>();
                    for (int i = 0; i < 16; i++)
                    {
                        // Example: with 20 sightings in total, an allegiance seen 5 times gets 25.
                        // The loop that follows raises a nonzero value by 0.00001 until no earlier
                        // entry equals it, so IndexOf in DetermineRankings can match each nonzero
                        // share to one allegiance.
                        float f = ((float)FCOptions.AllegiancesSeen[i] / t) * 100;

                        while (f != 0 && presences.Contains(f)) f += .00001f;

                        presences.Add(f);
                    }
                    this.presences = presences.ToArray();
                    // For each allegiance, keep the column with the largest count; the strict
                    // comparison keeps the lowest index on ties, and an all-zero row yields 0.
                    int[] nemeses = new int[16];
                    for (int a = 0; a < 16; a++)
                    {
                        ulong n = 0;
                        int ind = 0;
                        for (int b = 0; b < 16; b++)
                        {
                            if (FCOptions.AllegianceNemeses[a][b] > n)
                            {
                                n = FCOptions.AllegianceNemeses[a][b];
                                ind = b;
                            }
                        }
                        nemeses[a] = ind;
                    }
                    incompatibles = nemeses;
                    // Same arg-max scan over TypePopularity, whose rows may differ in length; an
                    // all-zero row again yields index 0.
                    int[] preferreds = new int[16];
                    for (int a = 0; a < 16; a++)
                    {
                        ulong p = 0;
                        int ind = 0;
                        for (int b = 0; b < FCOptions.TypePopularity[a].Length; b++)
                        {
                            if (FCOptions.TypePopularity[a][b] > p)
                            {
                                p = FCOptions.TypePopularity[a][b];
                                ind = b;
                            }
                        }
                        preferreds[a] = ind;
                    }
                    this.preferreds = preferreds;
                    // The cloned array keeps the values read here even if
                    // FCOptions.AllegianceVictories changes later.
                    victories = (ulong[])FCOptions.AllegianceVictories.Clone();
                    // Must run after presences and victories are set, because it sorts both.
                    DetermineRankings();
                }
            }
        }

        /// <summary>
        /// Builds pRanks, vRanks and pOrder by sorting copies of presences and victories in
        /// descending order and looking values up with IndexOf. Example with three entries:
        /// presences [10, 50, 40] sort to [50, 40, 10], giving pRanks [2, 0, 1] and pOrder [1, 2,
        /// 0].
        /// </summary>
        private void DetermineRankings()
        {
            pRanks = new int[16];
            vRanks = new int[16];
            pOrder = new int[16];
            // Unsorted copy, needed because List.IndexOf is used to map a sorted value back to its
            // allegiance.
            var presenceUnsorted = new List<float>(presences);
            var presenceSorted = new List<float>(presences);
            // Sort then Reverse gives descending order, so rank 0 is the largest value.
            presenceSorted.Sort();
            presenceSorted.Reverse();
            var victorySorted = new List<ulong>(victories);
            victorySorted.Sort();
            victorySorted.Reverse();
            // The tallest victory bar is scaled to the full 100 px height; with no victories yet
            // every bar stays flat.
            maxVictories = Math.Max(victorySorted[0], 1);
            for (int i = 0; i < 16; i++)
            {
                pRanks[i] = presenceSorted.IndexOf(presences[i]);
                pOrder[i] = presenceUnsorted.IndexOf(presenceSorted[i]);
                vRanks[i] = victorySorted.IndexOf(victories[i]);
            }
            // Equal values get the same IndexOf rank, so each later duplicate is pushed up by one
            // for each earlier equal entry. Example: ranks [0, 3, 3, 3] become [0, 3, 4, 5],
            // because i = 1 moves both later threes to 4 and i = 2 moves the last one to 5.
            for (int i = 0; i < 16; i++)
            {
                for (int j = i + 1; j < 16; j++)
                {
                    if (vRanks[i] == vRanks[j]) vRanks[j]++;
                    if (pRanks[i] == pRanks[j]) pRanks[j]++;
                }
            }
        }

        /// <summary>
        /// Escape or back input only closes the screen when a back entry exists; on the forced
        /// screen the player must use "continue".
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // allow exit only if we can just press "back" to get out
            if (!noCancel)
            {
                base.OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Load graphics content for the game screen.
        /// </summary>
        public override void LoadContent()
        {
            // The dock's initial selection is the saved insignia converted to 0-based, or a random
            // one of the sixteen when none was saved.
            _insigniaList = new DockMenu(
                new Rectangle(25, 140, 1017, 100), FCOptions.PlayerInsignia - 1 < 0 ? Util.random.Next(16) : FCOptions.PlayerInsignia - 1,
                ScreenManager.MouseOverSound, ScreenManager.ClickSound);
            CanSelectNone = true;
            _insigniaList.ClickOnly = true;
            content = ScreenManager.Game.Content;
            // Run before any Draw, which reads Flock.core, its part arrays, baseColor and
            // textures.
            Flock.LoadContent(content);
            insignia = new Texture2D[16];
            for (int i = 0; i < 16; i++)
            {
                // Asset names are 1-based (i1 to i16) while the dock and the insignia array are
                // 0-based.
                _insigniaList.AddItem(new InsigniaMenuItem(content.Load<Texture2D>("Insignia/i" + (i + 1))));
                insignia[i] = content.Load<Texture2D>("Insignia/i" + (i + 1));
            }
            dot = content.Load<Texture2D>("dot");
            shade = content.Load<Texture2D>("shade_wide");
            shadeB = content.Load<Texture2D>("shade_wideB");
            grid = content.Load<Texture2D>("grid_small");
            gridB = content.Load<Texture2D>("grid_smallB");
            wideGrid = content.Load<Texture2D>("grid_wide");
            wideGridB = content.Load<Texture2D>("grid_wideB");
            // Half the grid size, so DrawGrid can center the texture on a point.
            gSize = new Vector2(grid.Width, grid.Height) / 2;
            descFont = content.Load<SpriteFont>("descfont");
            base.LoadContent();
        }

        #endregion
        #region Handle Input

        /// <summary>
        /// Event handler for when the Accept button is selected.
        /// </summary>
        void accept_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Nothing is stored here, because Update has already written each new dock selection
            // into FCOptions.
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Cancel button is selected.
        /// </summary>
        void cancel_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        #endregion
        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Selection sync and timers only run while the screen is active, so changes stop
            // during transitions.
            if (ScreenState == ScreenState.Active)
            {
                // The comparison writes FCOptions and the game settings only when the dock
                // selection actually changed.
                if (FCOptions.PlayerInsignia != _insigniaList.SelectedIndex + 1)
                {
                    FCOptions.PlayerInsignia = (byte)(_insigniaList.SelectedIndex + 1);
                    if (applyToSettings != null) applyToSettings.teamInsignia[0] = FCOptions.PlayerInsignia;
                }

                // The timer first falls linearly from 2 to 1, then shrinks by a tenth per update.
                // From 1 it drops below the 0.001 blur cutoff after about 66 updates.
                if (messageTimer > 1) messageTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                else messageTimer *= .9f;

                if (randomChange)
                {
                    randomChangeTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (randomChangeTimer < 0)
                    {
                        // Picks any of the sixteen, which may be the current one, then restarts
                        // the four-second wait.
                        _insigniaList.Select(Util.random.Next(16));
                        randomChangeTimer = 4;
                    }
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // The dock is updated with a fixed 0.02 step instead of the frame's elapsed time.
            _insigniaList.Update(.02f, input);
            // Once the mouse is over the dock, random cycling stops for the rest of this screen's
            // life.
            if (_insigniaList.MouseOverIndex >= 0)
            {
                randomChange = false;
            }
            // A non-null pRanks means the statistics were built, so the chart and bars exist to
            // hit-test.
            if (pRanks != null)
            {
                Point mouse = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);
                Vector2 move = new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y);
                {
                    // (137, 472) is the center where Draw places the pie texture; the hit radius
                    // is 75 pixels.
                    Vector2 diff = move - new Vector2(137, 472);
                    if (diff.LengthSquared() < 5625) // 75^2
                    {
                        // Atan2 measures from the +X axis, turning clockwise on screen because Y
                        // grows downward; adding a quarter turn measures from the top, where the
                        // first slice starts. Example: a point straight to the right gives 0 +
                        // pi/2, a quarter of the way round.
                        double clicked = Math.Atan2(diff.Y, diff.X) + Math.PI / 2;
                        if (clicked < 0) { clicked += Math.PI * 2; }
                        double compareTo = 0;
                        for (int i = 0; i < 16; i++)
                        {
                            // A share divided by 50 and multiplied by pi is that share of a full
                            // turn. Example: a first slice of 25 percent spans angles up to 1.571,
                            // so a click at 1.0 selects pOrder[0].
                            compareTo += (presences[pOrder[i]] / 50) * Math.PI;
                            if (compareTo > clicked)
                            {
                                selectedPiePiece = pOrder[i];
                                break;
                            }
                        }
                        // Hovering a slice also sets the dock's mouse-over, so the description
                        // text follows the chart.
                        _insigniaList.SetMouseOver(selectedPiePiece);
                        selectedGraphBar = -1;
                    }
                    else
                    {
                        selectedPiePiece = -1;
                        selectedGraphBar = -1;
                        for (int i = 0; i < 16; i++)
                        {
                            // The hit rectangle starts one pixel left of the drawn 4-pixel bar and
                            // is 6 pixels wide, covering the gap to the next bar. Example: 50
                            // victories with a maximum of 200 gives a 25-pixel bar whose top is at
                            // 417 + 75 = 492.
                            if (new Rectangle(830 + 6 * vRanks[i] - 1, 417 + (int)(100 * (1 - ((float)victories[i] / maxVictories))),
                                6, (int)(100 * ((float)victories[i] / maxVictories))).Contains(mouse))
                            {
                                selectedGraphBar = i;
                                _insigniaList.SetMouseOver(i);
                            }
                        }
                    }
                    // This tests the held state rather than a press edge, so selection repeats
                    // every frame while the button is down.
                    if (input.CurrentMouseState.LeftButton == ButtonState.Pressed)
                    {
                        if (selectedPiePiece >= 0)
                        {
                            _insigniaList.Select(selectedPiePiece);
                        }
                        if (selectedGraphBar >= 0)
                        {
                            _insigniaList.Select(selectedGraphBar);
                        }
                    }
                }
            }
            base.HandleInput(input);
        }

        public override void UnloadContent()
        {
            // The chart texture comes from a stream, not the content manager, so it has to be
            // disposed here.
            if (ChartTexture != null)
                ChartTexture.Dispose();
            base.UnloadContent();
        }

        /// <summary>
        /// Draws the allegiance selection screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw the background
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Squaring the transition position makes the title and buttons ease as they slide.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Vector2 titlePosition = new Vector2(533, 94);
            // The title is white on a dark background and black on a light one, faded by
            // TransitionAlpha scaled to 0..1.
            Color titleColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            Color selectColor = Color.White * (TransitionAlpha / 255f);

            // Fully transitioned off, the title sits 512 pixels above its resting place.
            titlePosition.Y -= transitionOffset * 512;

            SpriteFont titleFont = ScreenManager.TitleFont;

            Vector2 titleOrigin = titleFont.MeasureString(MenuTitle) / 2;

            spriteBatch.Begin();

            spriteBatch.Draw(FCOptions.DarkBG ? shadeB : shade, new Vector2(0, 140), selectColor);

            _insigniaList.Draw(spriteBatch, gameTime, 1 - TransitionPosition);

            spriteBatch.DrawString(titleFont, MenuTitle, titlePosition, titleColor, 0,
                titleOrigin, 1, SpriteEffects.None, 0);

            // A hovered dock item overrides the selected one, so descriptions and charts preview
            // under the mouse.
            int descriptionToDisplay = _insigniaList.SelectedIndex;
            if (_insigniaList.MouseOverIndex >= 0) descriptionToDisplay = _insigniaList.MouseOverIndex;

            DrawCenteredText(spriteBatch, ScreenManager.Font, shortDescs[descriptionToDisplay], new Vector2(533, 265), titleColor);

            int i = 0;

            // The text is wrapped to 867 pixels, then split on the wrapper's newline marker so
            // each line can be centered on x = 533.
            string[] display = TextDrawer.TextDrawer.WrapWord(
                    longDescs[descriptionToDisplay], descFont,
                    new Rectangle(0, 0, 867, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);
            foreach (string desc in display)
            {
                DrawCenteredText(spriteBatch, descFont, desc, new Vector2(533, 300 + i * descFont.LineSpacing / 2), titleColor);
                i++;
            }

            // The four statistic panels appear only on the screen with a back entry, and each
            // chart also needs its array to be non-null.
            if (!noCancel)
            {
                DrawGrid(spriteBatch, new Vector2(167, 457), selectColor);
                DrawGrid(spriteBatch, new Vector2(411, 457), selectColor);
                DrawGrid(spriteBatch, new Vector2(656, 457), selectColor);
                DrawGrid(spriteBatch, new Vector2(900, 457), selectColor);
                DrawCenteredText(spriteBatch, ScreenManager.SmallFont, "presence", new Vector2(167, 397), titleColor);
                DrawCenteredText(spriteBatch, ScreenManager.SmallFont, "preferred id", new Vector2(411, 397), titleColor);
                DrawCenteredText(spriteBatch, ScreenManager.SmallFont, "nemesis", new Vector2(656, 397), titleColor);
                DrawCenteredText(spriteBatch, ScreenManager.SmallFont, "victories", new Vector2(900, 397), titleColor);

                if (presences != null)
                {
                    // The 122-pixel bitmap holds the 120-pixel enlarged slice plus room for the
                    // outline pen.
                    Bitmap chart = new Bitmap(122, 122);
                    Graphics cgp = Graphics.FromImage(chart);
                    cgp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    float p = 0;
                    float gp = 0;
                    for (int i2 = 0; i2 < 16; i2++)
                    {
                        // The displayed allegiance's slice is opaque and drawn at full 120-pixel
                        // size from the corner, so it sticks out. The hovered slice uses alpha 200
                        // and the others 100 at 100 pixels, inset by 10. GDI+ angles are degrees
                        // clockwise from +X: multiplying a percent by 3.6 gives degrees, and -90
                        // starts at the top. Example: a slice beginning at 25 percent starts at 0
                        // degrees, the 3 o'clock position.
                        using (SolidBrush slice = new SolidBrush(System.Drawing.Color.FromArgb(pOrder[i2] == descriptionToDisplay ? 255 : pOrder[i2] == selectedPiePiece ? 200 : 100, ChartColors[i2])))
                            cgp.FillPie(slice,
                                        pOrder[i2] == descriptionToDisplay ? 0 : 10, pOrder[i2] == descriptionToDisplay ? 0 : 10,
                                        pOrder[i2] == descriptionToDisplay ? 120 : 100, pOrder[i2] == descriptionToDisplay ? 120 : 100,
                                        (p * 3.6f) - 90, presences[pOrder[i2]] * 3.6f);
                        // gp records where the displayed slice begins so its outline can be drawn
                        // over it after the loop.
                        if (pOrder[i2] == descriptionToDisplay) gp = p;
                        p += presences[pOrder[i2]];
                    }
                    Pen cp1 = new Pen(FCOptions.DarkBG ? System.Drawing.Color.White : System.Drawing.Color.Black);
                    cp1.Width = 1f;
                    cp1.Alignment = PenAlignment.Inset;
                    // The outline uses the full 120-pixel box so it traces the enlarged slice.
                    cgp.DrawPie(cp1, 0, 0, 120, 120, (gp * 3.6f) - 90, presences[descriptionToDisplay] * 3.6f);
                    cp1.Dispose();
                    cgp.Dispose();
                    // The GDI+ bitmap is encoded to PNG in memory and read back as a Texture2D.
                    // This happens on every frame, and frees the previous frame's texture.
                    Stream ChartStream = new MemoryStream();
                    chart.Save(ChartStream, ImageFormat.Png);
                    chart.Dispose();
                    ChartStream.Position = 0;
                    if (ChartTexture != null)
                        ChartTexture.Dispose();
                    ChartTexture = Texture2D.FromStream(ScreenManager.GraphicsDevice, ChartStream);
                    ChartStream.Dispose();
                    // The texture is drawn centered on the same point the hit test uses.
                    spriteBatch.Draw(ChartTexture, new Vector2(137 - ChartTexture.Width / 2, 472 - ChartTexture.Height / 2), selectColor);
                    // "#0.0" gives one decimal, for example 25 becomes "25.0%"; the rank is shown
                    // 1-based as an ordinal.
                    string perc = presences[descriptionToDisplay].ToString("#0.0") + "%";
                    string ord = GetOrdinal(pRanks[descriptionToDisplay] + 1);
                    // Subtracting the measured size right-aligns the text against x = 257.
                    spriteBatch.DrawString(ScreenManager.Font, perc, new Vector2(257, 522) - ScreenManager.Font.MeasureString(perc), titleColor);
                    spriteBatch.DrawString(ScreenManager.Font, ord, new Vector2(257, 482) - ScreenManager.Font.MeasureString(ord), titleColor);
                }
                if (incompatibles != null)
                {
                    // Shows the nemesis insignia in the third panel, tinted like the title.
                    spriteBatch.Draw(insignia[incompatibles[descriptionToDisplay]], new Rectangle(606, 417, 100, 100), titleColor);
                }
                if (victories != null)
                {
                    // Each alpha level is capped by TransitionAlpha, so the bars fade with the
                    // screen.
                    byte a = Math.Min(TransitionAlpha, (byte)255);
                    byte b = Math.Min(TransitionAlpha, (byte)100);
                    byte c = Math.Min(TransitionAlpha, (byte)200);
                    for (int i2 = 0; i2 < 16; i2++)
                    {
                        // Bars sit 6 pixels apart in victory-rank order and grow upward from y =
                        // 517. The selected allegiance is drawn fully opaque, the hovered one at
                        // 200 and the rest at 100.
                        spriteBatch.Draw(dot, new Rectangle(830 + 6 * vRanks[i2], 417 + (int)(100 * (1 - ((float)victories[i2] / maxVictories))),
                            4, (int)(100 * ((float)victories[i2] / maxVictories))),
                            ConvertColor(ChartColors[pRanks[i2]], i2 == _insigniaList.SelectedIndex ? a : i2 == selectedGraphBar ? c : b));
                        // The displayed allegiance's bar gets an outline so it can be found when
                        // its height is small.
                        if (i2 == descriptionToDisplay)
                        {
                            Util.DrawRect(spriteBatch, dot, new Rectangle(830 + 6 * vRanks[i2], 417 + (int)(100 * (1 - ((float)victories[i2] / maxVictories))),
                            4, (int)(100 * ((float)victories[i2] / maxVictories))), 1, titleColor);
                        }
                    }
                    string vic = GetOrdinal(vRanks[descriptionToDisplay] + 1);
                    spriteBatch.DrawString(ScreenManager.Font, vic, new Vector2(990, 482) - ScreenManager.Font.MeasureString(vic), selectColor);
                    // Large counts are shortened, for example 2,500,000 shows as "2m".
                    string wins = GetShortForm(victories[descriptionToDisplay]);
                    spriteBatch.DrawString(ScreenManager.Font, wins, new Vector2(990, 522) - ScreenManager.Font.MeasureString(wins), selectColor);
                }
                // The sprite batch ends before the 3D models, which need their own device states.
                spriteBatch.End();
                if (preferreds != null)
                {
                    // Opaque blending and the default depth state are restored for the meshes.
                    ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
                    ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                    DrawModel(gameTime, descriptionToDisplay, Flock.core);
                    // preferreds packs three two-bit fields: agility in bits 0–1, resistance in
                    // bits 2–3 and speed in bits 4–5. Example: 38 (binary 100110) gives agility 2,
                    // resistance 1 and speed 2.
                    int a = preferreds[descriptionToDisplay] & 3;
                    int r = (preferreds[descriptionToDisplay] & 12) >> 2;
                    int s = (preferreds[descriptionToDisplay] & 48) >> 4;
                    if (a > 0)
                    {
                        // A field value of 0 draws no part; values 1 to 3 index that part array
                        // after subtracting one.
                        DrawModel(gameTime, descriptionToDisplay, Flock.agility[a - 1]);
                    }
                    if (r > 0)
                    {
                        DrawModel(gameTime, descriptionToDisplay, Flock.resistance[r - 1]);
                    }
                    if (s > 0)
                    {
                        DrawModel(gameTime, descriptionToDisplay, Flock.speed[s - 1]);
                    }
                }
            }
            else
            {
                // The batch must end before blurring the back buffer, then begins again to draw
                // the banner over it.
                spriteBatch.End();
                // The blur fades with messageTimer from strength 3 down to nothing and is skipped
                // once the timer is below 0.001.
                if(messageTimer > .001f) ScreenManager.BlurBackBuffer(Math.Min(messageTimer, 1) * 3);
                spriteBatch.Begin();
                // The banner rests at y = 350 while messageTimer is at least 1, then slides toward
                // y = 550 as the timer decays.
                float offsetAgain = 550 - 200 * MathHelper.Min(messageTimer, 1);
                string banner = "What influences you? Choose your allegiance. Identify with what moves you.";
                spriteBatch.Draw(FCOptions.DarkBG ? wideGridB : wideGrid, new Vector2(0, offsetAgain - 50), Color.White * (TransitionAlpha/255f));
                int j = 0;
                string[] bannerLines = TextDrawer.TextDrawer.WrapWord(
                        banner, ScreenManager.Font,
                        new Rectangle(0, 0, 867, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);
                // Lines are half a LineSpacing apart, so moving up a quarter LineSpacing per extra
                // line centers the block on offsetAgain.
                float drawHere = offsetAgain - ScreenManager.Font.LineSpacing / 4 * (bannerLines.Length - 1);
                foreach (string desc in bannerLines)
                {
                    DrawCenteredText(spriteBatch, ScreenManager.Font, desc, new Vector2(533, drawHere + j * ScreenManager.Font.LineSpacing / 2),
                        (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f));
                    j++;
                }
                spriteBatch.End();
            }
            // The last batch draws the menu entry on top of both branches, bottom-left for back
            // and bottom-right for continue, pushed down 100 pixels as the screen transitions off.
            spriteBatch.Begin();

            if (cancel != null) cancel.Draw(this, new Vector2(35, 580 + 100 * transitionOffset), SelectedEntry == MenuEntries.IndexOf(cancel) ? 0 : 2, gameTime);
            if (accept != null) accept.Draw(this, new Vector2(1015, 580 + 100 * transitionOffset), SelectedEntry == MenuEntries.IndexOf(accept) ? 0 : 2, gameTime);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws one model at a fixed screen spot with the displayed allegiance's texture, fading
        /// with the transition and spinning with total game time. Core and part models share the
        /// same transform, so they line up.
        /// </summary>
        private void DrawModel(GameTime gameTime, int descriptionToDisplay, Model m)
        {
            // Absolute bone transforms are copied first so each mesh is placed by its parent bone.
            Matrix[] bones = new Matrix[m.Bones.Count];
            m.CopyAbsoluteBoneTransformsTo(bones);
            foreach (ModelMesh mesh in m.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    ComplexEffect.SetEffect(currentEffect);
                    ComplexEffect.EnableDefaultLighting();
                    ComplexEffect.Alpha = 1 - TransitionPosition;
                    ComplexEffect.PrimaryColor = Flock.baseColor.ToVector3();
                    ComplexEffect.SecondaryColor = Flock.baseColor.ToVector3();
                    ComplexEffect.TertiaryColor = Flock.baseColor.ToVector3();

                    // Flock.textures is indexed 1-based like the insignia assets, hence the +1.
                    ComplexEffect.Texture = Flock.textures[descriptionToDisplay + 1];
                    // The matrices apply left to right: bone, scale, two fixed rotations, a yaw
                    // from elapsed seconds, then a move to the drawing spot.
                    ComplexEffect.World = bones[mesh.ParentBone.Index]
                                        * Matrix.CreateScale(.3f)
                                        * Matrix.CreateRotationX(MathHelper.PiOver2)
                                        * Matrix.CreateRotationZ(MathHelper.Pi / 3)
                                        * Matrix.CreateFromYawPitchRoll((float)gameTime.TotalGameTime.TotalSeconds, 75, 0)
                                        * Matrix.CreateTranslation(new Vector3(411f, 128, 0));
                    ComplexEffect.View = ModelMenuItem.view;
                    ComplexEffect.Projection = ModelMenuItem.projection;
                    ComplexEffect.CameraPosition = ModelMenuItem.cameraPosition;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Divides by the largest power of a thousand below the value and truncates with a suffix.
        /// Examples: 999 is "999", 1,500 is "1k", 2,999,999 is "2m", and values of 10^15 or more
        /// use "q".
        /// </summary>
        private string GetShortForm(ulong p)
        {
            if (p < 1000) return p.ToString();
            if (p < 1000000)
            {
                ulong u = p / 1000;
                return u.ToString() + "k";
            }
            if (p < 1000000000)
            {
                ulong m = p / 1000000;
                return m.ToString() + "m";
            }
            if (p < 1000000000000)
            {
                ulong b = p / 1000000000;
                return b.ToString() + "b";
            }
            if (p < 1000000000000000)
            {
                ulong t = p / 1000000000000;
                return t.ToString() + "t";
            }
            else
            {
                ulong q = p / 1000000000000000;
                return q.ToString() + "q";
            }
        }

        /// <summary>
        /// Keeps the RGB channels and replaces the alpha, turning a GDI+ color into an XNA one.
        /// </summary>
        private Color ConvertColor(System.Drawing.Color color, byte a)
        {
            return new Color(color.R, color.G, color.B, a);
        }

        /// <summary>
        /// Only 11, 12 and 13 are handled as exceptions to the last-digit rule. Examples: 1 is
        /// "1st", 2 is "2nd", 12 is "12th", 21 is "21st".
        /// </summary>
        private string GetOrdinal(int p)
        {
            if (p == 11) return p.ToString() + "th";
            if (p == 12) return p.ToString() + "th";
            if (p == 13) return p.ToString() + "th";
            switch (p % 10)
            {
                case 1:
                    return p.ToString() + "st";
                case 2:
                    return p.ToString() + "nd";
                case 3:
                    return p.ToString() + "rd";
                default:
                    return p.ToString() + "th";
            }
        }

        private void DrawGrid(SpriteBatch spriteBatch, Vector2 vector2, Color titleColor)
        {
            // The grid variant follows the same DarkBG choice as the other backgrounds.
            spriteBatch.Draw(FCOptions.DarkBG ? gridB : grid, vector2 - gSize, titleColor);
        }

        /// <summary>
        /// Centers the text on v by subtracting half its measured size; a null string draws
        /// nothing.
        /// </summary>
        public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont spriteFont, string s, Vector2 v, Color c)
        {
            if (s == null) return;
            Vector2 size = spriteFont.MeasureString(s);
            spriteBatch.DrawString(spriteFont, s, v - size / 2, c);
        }

        /// <summary>
        /// The array order must match the insignia asset order i1 to i16, since both are indexed by
        /// allegiance.
        /// </summary>
        private static void PopulateDescriptions()
        {
            shortDescs = new string[] { 
                "future, progress, innovation","peace, harmony, acceptance","apathy, nullity, void","calculation, logic, intellect","faith, diligence, service","emotion, sensation, art","freedom, independence, autonomy","efficiency, productivity, flow","spirit, soul, life","identity, oneness, individuality","secrecy, anonymity, ambiguity","unity, community, collective","past, history, memory","curiosity, mystery, wonder","domination, power, wealth","truth, inquiry, investigation"
            };

            longDescs = new string[] {
                "Driven by the promise of the horizon, the resilient, resourceful, inventive nature of life and the kinetic allure of motion. These are the inventors, the architects, the tinkerers and bridge builders, the future-forecasting forward-thinking minds of tomorrow.",	//progress
    "Driven by the hope of universal openness and the potential for peace. These are the diplomats, the silent protesters, the white-flag wavers and neutral zoners, the institutions with open doors for all.",	//peacedom
    "Driven by the inevitable extermination and grand inconsequence of life. These are the loners, the philosophers, the realists and atheists, those who understand the imminent.",	//antipathy
    "Driven by the immobile fact, the elegant interplay of numbers and variables and their quantifiable relationships and outcomes. These are the statisticians, the problem solvers, the impartial judges, those who believe there is no greater power than that of a well ordered mind.",	//logic
    "Driven by the command of a higher order and an unquestionable moral compass. These are the selfless disciples, the tireless missionaries, the seers who dedicated their lives to serving others.",	//faith
    "Driven by the need to feel, sense, emote, and express. These are the singers and songwriters, painters and sculptors, the fervent lovers and every soul who has ever known beauty.",	//passion
    "Driven by the westwind, the open ocean, the need to be always unbridled and free to create one's own destiny. These are the runners, the horse-riders, the freedom fighters and revolutionaries, the ones who walk always to their own beat.",	//liberty
    "Driven by the compulsion to do more, better, faster, to the peak of the curve and the highlight of ability. These are the managers, the engineers, the people who will accept nothing less than the best.",	//discipline
    "Driven by the inherent, intrinsic, internal power within every individual and every natural entity. These are the orange monks and feng shui followers, the disciplined meditators, the fiery tree huggers.",	//animation
    "Driven by their own experience, their own accomplishments and history, and a stalwart sense of self. These are the entrepreneurs, the lead singers, the celebrities and salesmen, and anyone who needs no one to survive.",	//individuality
    "Driven by the intangible gray- between black and white extremes or within the mass mask of humanity. These are the internet creepers and reluctant heroes, the silent agents and invisible power always lurking just out of reach of the law.",	//secrecy
    "Driven by the unshakeable sense of belonging that arises from an impassioned group. These are the flag-wavers, the clan leaders, the families that are always there and the friends that never let you down.",	//community
    "Driven by all that has come before and built the foundation of the now. These are the journal-keepers, the photo-takers, the historians and archaeologists, those whose footfalls are laden with the knowledge of their evolution.",	//history
    "Driven by the surreal and jaw-dropping miracle of existence and all that comes with it. These are the old souls and the forever youngs, the believers and the dreamers, the children who won't stop asking 'why'.",	//wonder
    "Driven by an unending compulsion to overpower those around them, to assert authority and gain complete control. These are the dictators, the war-mongers, the experience-hardened executives, the ones who know without doubt that they are right.",	//dominance
    "Driven by the desire for knowledge at all costs, to enlighten, to learn, to find the untarnished and unbent reality. These are the scholars, the inquisitors, the hunch-backed researchers, the ceaseless followers of the truth."	//veracity
            };
        }

        /// <summary>
        /// Takes a 0-based allegiance index; values outside 0 to 15 throw IndexOutOfRangeException.
        /// </summary>
        public static string GetShortDesc(int insignia)
        {
            return shortDescs[insignia];
        }

        #endregion
    }
}
