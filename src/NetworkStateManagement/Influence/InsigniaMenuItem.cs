// Skeleton
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement.Influence
{
    internal class InsigniaMenuItem : global::Influence.TextureMenuItem
    {
        public InsigniaMenuItem(Texture2D texture) : base(texture) { }
    }
}
