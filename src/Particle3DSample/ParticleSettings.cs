using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// User specifiable settings for the 3D particle system.
    /// You are encouraged to expose these in a game editor UI,
    /// so artists can experiment with them.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;
        /// <summary>
        /// These defaults apply unless each effect's settings override them.
        /// </summary>
        public int MaxParticles = 10000;
        public TimeSpan Duration = TimeSpan.FromSeconds(2);
        public float Size = 24;
        public BlendState BlendState = BlendState.AlphaBlend;
    }
}
