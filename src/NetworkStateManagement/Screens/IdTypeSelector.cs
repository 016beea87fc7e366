// Skeleton
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    internal class IdTypeSelector : GuiElement
    {
        public IdTypeSelector(Rectangle area, SoundEffect click, Texture2D background, Texture2D checkmark, GameSettings settings) { }
        public byte ShipType { get { return 0; } }
        public int Agility { get { return 0; } }
        public int Resistance { get { return 0; } }
        public int Speed { get { return 0; } }
        public bool IsMouseOver { get { return false; } }
        public string LongDesc { get { return ""; } }
        public void SetSelected(byte ship) { }
        public static byte Limit(byte ship, int egoCount) { return ship; }
        public void Update(InputState input) { }
        public void Draw(SpriteBatch spriteBatch, float alpha) { }
    }
}
