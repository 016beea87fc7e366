using Microsoft.Xna.Framework;
using Influence;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.Influence
{
    /// <summary>
    /// The rules, teams and camera of one flock, shared by the flock, its boids, the game and the
    /// screens. Teams have eight slots; team -1 is the neutral grey. World coordinates match the
    /// 1066x600 game viewport at Zoom 1, and CameraPosition is the top-left of the view.
    /// </summary>
    class GameSettings
    {
        const int MaxTeams = 8;

        public Color[] teamColors = (Color[])ColorPickerScreen.defaultColors.Clone();
        public Color[] secondaryColors = new Color[MaxTeams];
        public Color[] tertiaryColors = new Color[MaxTeams];
        /// <summary>0 is no allegiance, 1 to 16 the allegiances.</summary>
        public byte[] teamInsignia = new byte[MaxTeams];
        /// <summary>Packed ship stats: bits 0-1 agility, 2-3 resistance, 4-5 speed.</summary>
        public byte[] teamShips = new byte[MaxTeams];
        public string[] teamNames = new string[MaxTeams];
        public bool[] customized = new bool[MaxTeams];

        /// <summary>The local player's team.</summary>
        public int ActiveTeam;
        /// <summary>Number of teams in play, the local player's included.</summary>
        public int PlayerCount;
        public int NeutralCount;
        public int AILevel;
        public int EgoCount;
        public bool Respawn;
        public bool TeamPlay;

        public float Zoom = 1f;
        public Vector2 WorldSize = new Vector2(1066, 600);
        public Vector2 CameraPosition;
        /// <summary>The eye of the 3D camera, above the centre of the view.</summary>
        public Vector3 Camera;
        public Matrix view;
        public Matrix projection;
        public float AspectRatio;
        public GameMusic Music;

        Vector2[] targets = new Vector2[MaxTeams];
        bool[] zoomed = new bool[MaxTeams];
        bool[] playerControlled = new bool[MaxTeams];

        public GameSettings() : this(false) { }

        /// <summary>
        /// Takes the rules last saved for single or multiplayer. In single player the local player
        /// controls team 0; in multiplayer the staging screen marks the players' teams.
        /// </summary>
        public GameSettings(bool multiplayer)
        {
            AILevel = multiplayer ? FCOptions.MultiAILevel : FCOptions.SingleAILevel;
            NeutralCount = multiplayer ? FCOptions.MultiNeutralCount : FCOptions.SingleNeutralCount;
            PlayerCount = (multiplayer ? FCOptions.MultiPlayerCount : FCOptions.SinglePlayerCount) + 1;
            EgoCount = multiplayer ? FCOptions.MultiEgoCount : FCOptions.SingleEgoCount;
            Respawn = multiplayer ? FCOptions.MultiRespawn : FCOptions.SingleRespawn;
            TeamPlay = multiplayer ? FCOptions.MultiTeamPlay : FCOptions.SingleTeamPlay;
            for (int i = 0; i < MaxTeams; i++)
                teamNames[i] = "";
            playerControlled[0] = !multiplayer;
            Set3DCamera();
        }

        /// <summary>The visible part of the world.</summary>
        public Vector2 ScreenSize
        {
            get { return WorldSize / Zoom; }
        }

        /// <summary>
        /// Places the camera over the view: at Zoom 1 the world fills a viewport of WorldSize
        /// pixels, and each zoom step brings the eye closer.
        /// </summary>
        public void Set3DCamera()
        {
            Camera = new Vector3(CameraPosition + ScreenSize / 2, -1000 / Zoom);
            view = Matrix.CreateLookAt(Camera, Camera + Vector3.UnitZ * 10, Vector3.Down);
            projection = Matrix.CreatePerspective(WorldSize.X / 15f, WorldSize.Y / 15f, 1000f / 15f, 10000f);
        }

        /// <summary>
        /// Gives every team other than the active one a new hue while it is too close, in L*a*b*,
        /// to another team's colour, then derives the trim colours again.
        /// </summary>
        public void SeparateColors()
        {
            Vector3[] lab = new Vector3[teamColors.Length];
            for (int i = 0; i < lab.Length; i++)
                lab[i] = Util.XYZToLAB(Util.RGBToXYZ(teamColors[i]));

            float minDif = 0.035f / 4;
            for (int i = lab.Length - 1; i >= 0; i--)
            {
                if (i == ActiveTeam)
                    continue;
                while (SyncGameDataScreen.GetMinDistSq(lab, i) < minDif)
                {
                    teamColors[i] = Util.GetColorFromHue((byte)Util.random.Next(256));
                    lab[i] = Util.XYZToLAB(Util.RGBToXYZ(teamColors[i]));
                }
            }
            SetSecondaryAndTertiaryColors();
        }

        /// <summary>
        /// Derives each team's two trim colours, the nearest clearly different hue on either side.
        /// </summary>
        public void SetSecondaryAndTertiaryColors()
        {
            for (int i = 0; i < teamColors.Length; i++)
            {
                secondaryColors[i] = Util.GetOneStepAway(teamColors[i], false);
                tertiaryColors[i] = Util.GetOneStepAway(teamColors[i], true);
            }
        }

        public int GetAgility(int team) { return teamShips[team] & 3; }
        public int GetResistance(int team) { return (teamShips[team] & 12) >> 2; }
        public int GetSpeed(int team) { return (teamShips[team] & 48) >> 4; }

        /// <summary>The team's steering target in world coordinates.</summary>
        public Vector2 GetTarget(int team) { return targets[team]; }

        /// <summary>Sets the target from a position in viewport pixels.</summary>
        public void SetTarget(int team, Vector2 screenPosition)
        {
            targets[team] = TransformTarget(screenPosition);
        }

        /// <summary>
        /// Turns viewport pixels into world coordinates. Zoomed in, the view may lie across the
        /// world's wrap, so the point is brought back into the world.
        /// </summary>
        public Vector2 TransformTarget(Vector2 screenPosition)
        {
            Vector2 world = CameraPosition + screenPosition / Zoom;
            if (Zoom > 1f)
            {
                world.X = (world.X % WorldSize.X + WorldSize.X) % WorldSize.X;
                world.Y = (world.Y % WorldSize.Y + WorldSize.Y) % WorldSize.Y;
            }
            return world;
        }

        /// <summary>Sets a target already in world coordinates, as the host receives it.</summary>
        public void SetTargetAbsolute(int team, Vector2 worldPosition)
        {
            targets[team] = worldPosition;
        }

        /// <summary>Sets the target of a menu's flock, whose world is the unzoomed viewport.</summary>
        public void SetTargetMenu(int team, Vector2 position)
        {
            targets[team] = position;
        }

        /// <summary>Whether the team's player is zoomed in, so its ships steer across the wrap.</summary>
        public bool GetZoomed(int team) { return zoomed[team]; }
        public void SetZoomed(int team, bool isZoomed) { zoomed[team] = isZoomed; }

        /// <summary>False for the neutral team -1 and for teams the AI plays.</summary>
        public bool IsPlayerControlled(int team)
        {
            return team >= 0 && playerControlled[team];
        }

        public void SetPlayerControlled(int team, bool controlled)
        {
            playerControlled[team] = controlled;
        }
    }
}
