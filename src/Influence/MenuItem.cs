/*
 * An abstract menu item is drawn by its caller with a position, scale, fade alpha and selected
 * flag. The texture subclass holds one texture that only it and its subclasses can replace.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Influence
{
    abstract class MenuItem
    {
        

        public abstract void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, float alpha, bool selected);
    }
    class TextureMenuItem : MenuItem
    {
        public TextureMenuItem(Texture2D texture)
        {
            Texture = texture;
        }
        public Texture2D Texture { get; protected set; }

        public override void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, float alpha, bool selected)
        {
            
        }

        
    }
}
