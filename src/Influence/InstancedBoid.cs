/*
 * Holds one boid's fixed world transform and three colours for instanced drawing. The transform is
 * built once in the constructor with a random offset, and all three colours are replaced together
 * whenever Hue is assigned.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace Influence
{
    class InstancedBoid
    {
        /// <summary>
        /// Shared by every instance, so boids built one after another draw from one sequence of
        /// random numbers.
        /// </summary>
        static Random random = new Random();
        Matrix transform;
        Vector4 secondaryColor = new Vector4(), tertiaryColor = new Vector4(), primaryColor=new Vector4();

        public Matrix Transform { get { return transform; } }
        public Vector4 PrimaryColor { get { return primaryColor; } }
        public Vector4 SecondaryColor { get { return secondaryColor; } }
        public Vector4 TertiaryColor { get { return tertiaryColor; } }
        /// <summary>
        /// There is no getter, so the hue itself is not kept, only the three vectors derived from
        /// it; secondary and tertiary differ only in the flag passed to Util.GetOneStepAway.
        /// </summary>
        public Byte Hue { set { secondaryColor = Util.GetOneStepAway(Util.GetColorFromHue(value), false).ToVector4(); tertiaryColor = Util.GetOneStepAway(Util.GetColorFromHue(value), true).ToVector4(); primaryColor = Util.GetColorFromHue(value).ToVector4(); } }

        public InstancedBoid()
        {
            int offset = random.Next(500);
            // XNA multiplies row vectors, so the leftmost matrix applies first: scale by 0.8, turn
            // 90° about X, then 60° about Z, then translate. One offset is used for both axes, so
            // offset 100 puts the boid at (333, 306, 0); every boid lands on the diagonal from
            // (233, 206) to (732, 705).
            transform = Matrix.CreateScale(.8f) * Matrix.CreateRotationX((float)Math.PI/2f) * Matrix.CreateRotationZ((float)Math.PI/3f) * Matrix.CreateFromYawPitchRoll(0f, 0f, 0f) * Matrix.CreateTranslation(new Vector3(233 + offset, 206 + offset, 0f));
        }
    }
}
