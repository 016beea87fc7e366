// Skeleton
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Influence
{
    internal class GameSettings
    {
        public Color[] teamColors = new Color[8];
        public Color[] secondaryColors = new Color[8];
        public Color[] tertiaryColors = new Color[8];
        public byte[] teamInsignia = new byte[8];
        public byte[] teamShips = new byte[8];
        public string[] teamNames = new string[8];
        public bool[] customized = new bool[8];
        public int ActiveTeam;
        public int PlayerCount = 1;
        public int NeutralCount;
        public int AILevel;
        public int EgoCount;
        public bool Respawn;
        public bool TeamPlay;
        public float Zoom = 1;
        public Vector2 WorldSize = new Vector2(1066, 600);
        public Vector2 ScreenSize { get { return WorldSize / Zoom; } }
        public Vector2 CameraPosition;
        public Vector3 Camera;
        public Matrix view;
        public Matrix projection;
        public float AspectRatio;
        public GameMusic Music;

        public GameSettings() { }
        public GameSettings(bool multiplayer) { }

        public void Set3DCamera() { }
        public void SeparateColors() { }
        public void SetSecondaryAndTertiaryColors() { }
        public int GetAgility(int team) { return teamShips[team] & 3; }
        public int GetResistance(int team) { return (teamShips[team] & 12) >> 2; }
        public int GetSpeed(int team) { return (teamShips[team] & 48) >> 4; }
        public Vector2 GetTarget(int team) { return Vector2.Zero; }
        public void SetTarget(int team, Vector2 screenPos) { }
        public Vector2 TransformTarget(Vector2 screenPos) { return screenPos; }
        public void SetTargetAbsolute(int team, Vector2 world) { }
        public void SetTargetMenu(int team, Vector2 pos) { }
        public bool GetZoomed(int team) { return false; }
        public void SetZoomed(int team, bool zoomed) { }
        public bool IsPlayerControlled(int team) { return team == 0; }
        public void SetPlayerControlled(int team, bool controlled) { }
    }
}
