using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement.Influence
{
    /// <summary>
    /// An insignia in a dock: a square 40 pixels wide at scale 1, centred on its position, drawn
    /// at half strength unless it is the chosen one.
    /// </summary>
    class InsigniaMenuItem : global::Influence.TextureMenuItem
    {
        private const float SIZE = 40;

        public InsigniaMenuItem(Texture2D texture)
            : base(texture)
        {
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, float alpha, bool selected)
        {
            float size = SIZE * scale;
            spriteBatch.Draw(Texture, new Rectangle((int)(position.X - size / 2), (int)(position.Y - size / 2), (int)size, (int)size),
                Color.White * (selected ? alpha : alpha / 2));
        }
    }
}
