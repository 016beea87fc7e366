/*
 * Edits the colours and ships held in the GameSettings it is given, in place, and keeps the
 * adversaries' choices in static arrays that outlive the screen. The constructor adds back as
 * entry 0 and one entry per player after it. LoadContent builds a 255-step hue dock and a ship
 * selector, then shows the first adversary. Each HandleInput compares the dock and selector with
 * the values last shown, and writes any change to the settings and, for adversaries, to the saved
 * arrays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Sets the colour and ship of each team of an offline game: pick a team on the right, then
    /// its hue and ship as on the colour picker. Hues too close to another team's colour are
    /// greyed, so GameSettings.SeparateColors keeps the choice. An adversary that was changed is
    /// marked customized, and its choice is kept for the next visits by ApplyCustomizations.
    /// </summary>
    class CustomizeAdversariesScreen : MenuScreen
    {
        /// <summary>
        /// settings.teamColors must have at least this many entries, since ShowTeam reads all of
        /// them whatever the player count.
        /// </summary>
        const int MaxTeams = 8;
        static Color[] savedColors = new Color[MaxTeams];
        static byte[] savedShips = new byte[MaxTeams];
        /// <summary>
        /// Set only by HandleInput, and never for index 0, so the player's own choice is never
        /// carried over.
        /// </summary>
        static bool[] saved = new bool[MaxTeams];

        GameSettings settings;
        MainMenuEntry back;
        /// <summary>
        /// teams[i] is menu entry i + 1, because back is added first; Draw depends on that offset.
        /// </summary>
        MainMenuEntry[] teams;
        HueDockMenu hue;
        IdTypeSelector ship;
        int team, shownHue;
        byte shownShip;
        Texture2D dot, wideGrid, wideGridB;
        SpriteFont descFont;

        public CustomizeAdversariesScreen(GameSettings finalSettings)
            : base("adversaries")
        {
            settings = finalSettings;
            CanSelectNone = true;
            back = new MainMenuEntry("back");
            back.Selected += OnCancel;
            MenuEntries.Add(back);
            teams = new MainMenuEntry[settings.PlayerCount];
            for (int i = 0; i < teams.Length; i++)
            {
                teams[i] = new MainMenuEntry(i == 0 ? "you" : "adversary " + i);
                teams[i].Selected += team_Selected;
                MenuEntries.Add(teams[i]);
            }
        }

        /// <summary>
        /// Gives the adversaries of new settings the colours and ships chosen on earlier visits.
        /// </summary>
        public static void ApplyCustomizations(GameSettings settings)
        {
            // Starts at 1, so the player's colour and ship are left as they are.
            for (int i = 1; i < MaxTeams; i++)
            {
                if (saved[i])
                {
                    settings.teamColors[i] = savedColors[i];
                    settings.teamShips[i] = savedShips[i];
                    settings.customized[i] = true;
                }
            }
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            dot = content.Load<Texture2D>("dot");
            wideGrid = content.Load<Texture2D>("grid_wide");
            wideGridB = content.Load<Texture2D>("grid_wideB");
            descFont = content.Load<SpriteFont>("descfont");
            hue = new HueDockMenu(new Rectangle(87, 385, 366, 70), 0);
            hue.ClickOnly = true;
            for (int a = 0; a < 255; a++)
            {
                hue.AddItem(new HueDockMenuItem(dot, hue.Width / 255f, ColorPickerScreen.GetColorFromHue((byte)a)));
            }
            ship = new IdTypeSelector(new Rectangle(350, 180, 100, 200), ScreenManager.ClickSound, content.Load<Texture2D>("idTypeSelectBG"), content.Load<Texture2D>("idTypeSelectCheckmark"), settings);
            // Opens on adversary 1, or on the player when there is only one team: a PlayerCount of
            // 1 gives index 0.
            ShowTeam(Math.Min(1, teams.Length - 1));
            base.LoadContent();
        }

        void team_Selected(object sender, PlayerIndexEventArgs e)
        {
            ShowTeam(Array.IndexOf(teams, sender));
        }

        /// <summary>
        /// Loads a team's colour and ship into the dock and the selector, and greys the hues too
        /// close to the other teams' colours.
        /// </summary>
        void ShowTeam(int index)
        {
            team = index;
            Vector3[] others = new Vector3[MaxTeams - 1];
            // others gathers the Lab colours of the seven other slots, including slots past the
            // player count.
            for (int i = 0, j = 0; i < MaxTeams; i++)
            {
                if (i != team)
                    others[j++] = SyncGameDataScreen.XYZToLAB(SyncGameDataScreen.RGBToXYZ(settings.teamColors[i]));
            }
            for (int i = 0; i < 255; i++)
            {
                Vector3 lab = SyncGameDataScreen.XYZToLAB(SyncGameDataScreen.RGBToXYZ(ColorPickerScreen.GetColorFromHue((byte)i)));
                // A hue stays pickable only when GetMinDistSq against the other colours is at
                // least .035 / 4, which is 0.00875.
                hue.SetActive(i, ColorPickerScreen.GetMinDistSq(others, lab, true) >= .035f / 4);
            }
            // Maps the hue in degrees onto the dock: 180 degrees gives 180 / 360 * 255 = 127.5,
            // cut to item 127.
            hue.SetSelected((int)(SyncGameDataScreen.GetHue(settings.teamColors[team]) / 360f * 255));
            ship.SetSelected(settings.teamShips[team]);
            // Recording what was loaded keeps HandleInput from taking the load itself as a change
            // by the player.
            shownHue = hue.SelectedIndex;
            shownShip = ship.ShipType;
        }

        public override void HandleInput(InputState input)
        {
            hue.Update(.02f, input);
            ship.Update(input);
            // Any difference writes both hue and ship together, even when only one of them moved.
            if (hue.SelectedIndex != shownHue || ship.ShipType != shownShip)
            {
                shownHue = hue.SelectedIndex;
                shownShip = ship.ShipType;
                // The stored colour is the dock's pure hue, so it replaces the team's earlier
                // shade.
                settings.teamColors[team] = ColorPickerScreen.GetColorFromHue((byte)shownHue);
                settings.teamShips[team] = shownShip;
                // Only adversaries are marked customized and saved; a change to the player's own
                // team stays in these settings alone.
                if (team > 0)
                {
                    settings.customized[team] = saved[team] = true;
                    savedColors[team] = settings.teamColors[team];
                    savedShips[team] = shownShip;
                }
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // fade is the squared transition and is 0 when fully shown: at TransitionPosition 0.5
            // it is 0.25, and the title sits 128 pixels higher.
            float fade = (float)Math.Pow(TransitionPosition, 2);
            Color textColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
            SpriteFont titleFont = ScreenManager.TitleFont;

            spriteBatch.Begin();
            spriteBatch.Draw(FCOptions.DarkBG ? wideGridB : wideGrid, new Vector2(533 - wideGrid.Width / 2, 600 - wideGrid.Height), Color.White * (TransitionAlpha / 255f));
            spriteBatch.DrawString(titleFont, MenuTitle, new Vector2(533, 94 - fade * 512), textColor, 0, titleFont.MeasureString(MenuTitle) / 2, 1, SpriteEffects.None, 0);
            back.Draw(this, new Vector2(35, 580 + 100 * fade), SelectedEntry == 0 ? 0 : 2, gameTime);
            for (int i = 0; i < teams.Length; i++)
            {
                Vector2 position = new Vector2(850 + 300 * fade, 170 + 40 * i);
                // State 0 marks the team being edited, 1 a hovered entry, and 2 the rest.
                teams[i].Draw(this, position, i == team ? 0 : SelectedEntry == i + 1 ? 1 : 2, gameTime);
                // The swatch sits 120 pixels left of its entry and fades out with the transition.
                spriteBatch.Draw(dot, new Rectangle((int)position.X - 120, (int)position.Y - 10, 20, 20), settings.teamColors[i] * (1 - TransitionPosition));
            }
            hue.Draw(spriteBatch, gameTime, 1 - TransitionPosition);
            ship.Draw(spriteBatch, 1 - TransitionPosition);
            if (ship.IsMouseOver)
                spriteBatch.DrawString(descFont, ship.LongDesc, new Vector2(533, 530) - descFont.MeasureString(ship.LongDesc) / 2, textColor * .5f);
            spriteBatch.End();
        }
    }
}
