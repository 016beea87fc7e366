/*
 * Draws one bar of a hue strip. The texture is stretched to the given width and to 30 × scale in
 * height, tinted with the item's color, or grey when inactive, and faded by alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement.Influence
{
    class HueDockMenuItem : global::Influence.TextureMenuItem
    {
        float _width;
        Color _color;
        /// <summary>
        /// When false, Draw uses grey in place of this item's color.
        /// </summary>
        public bool Active;
        public HueDockMenuItem(Texture2D tex, float width, Color color)
            : base(tex)
        {
            _width = width;
            _color = color;
            Active = true;
            
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, float alpha, bool selected)
        {
            spriteBatch.Draw(Texture,position,null,(Active ? _color : Color.Gray) * alpha, 0, Vector2.One / 2, new Vector2(_width, 30 * scale), SpriteEffects.None, 0);
        }
    }
}
