/*
 * Holds one shader in a static field, so any code can set the ship parameters without passing the
 * effect around. SetEffect must come first, and every setter then writes into whichever effect was
 * set last. EnableDefaultLighting copies its lights from a private BasicEffect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement
{
    /// <summary>
    /// Sets the parameters of the ship shader ("ComplexEffect"): SetEffect picks the effect that
    /// the setters then write. The ship is tinted by three team colours and an insignia texture.
    /// </summary>
    static class ComplexEffect
    {
        /// <summary>
        /// Null until SetEffect; every setter and EnableDefaultLighting dereferences it.
        /// </summary>
        static Effect effect;
        static BasicEffect lights;

        public static void SetEffect(Effect current)
        {
            // Keeps a reference rather than a copy, so later writes land on the caller's effect.
            effect = current;
        }

        /// <summary>
        /// The three-light rig of BasicEffect.EnableDefaultLighting, with a soft specular power of 4.
        /// </summary>
        public static void EnableDefaultLighting()
        {
            // The BasicEffect is kept across calls and is remade only when it is missing or when
            // the current effect lives on another graphics device, since an effect belongs to the
            // device it was created on.
            if (lights == null || lights.GraphicsDevice != effect.GraphicsDevice)
            {
                lights = new BasicEffect(effect.GraphicsDevice);
                lights.EnableDefaultLighting();
            }
            Set("AmbientLightColor", lights.AmbientLightColor);
            Set("DirLight0Direction", lights.DirectionalLight0.Direction);
            Set("DirLight0DiffuseColor", lights.DirectionalLight0.DiffuseColor);
            Set("DirLight0SpecularColor", lights.DirectionalLight0.SpecularColor);
            Set("DirLight1Direction", lights.DirectionalLight1.Direction);
            Set("DirLight1DiffuseColor", lights.DirectionalLight1.DiffuseColor);
            Set("DirLight1SpecularColor", lights.DirectionalLight1.SpecularColor);
            Set("DirLight2Direction", lights.DirectionalLight2.Direction);
            Set("DirLight2DiffuseColor", lights.DirectionalLight2.DiffuseColor);
            Set("DirLight2SpecularColor", lights.DirectionalLight2.SpecularColor);
            Set("SpecularColor", lights.SpecularColor);
            // Written directly because the Set overloads take only Vector3 and Matrix.
            effect.Parameters["SpecularPower"].SetValue(4f);
        }

        static void Set(string name, Vector3 value)
        {
            // A parameter name missing from the effect gives null, and SetValue then throws.
            effect.Parameters[name].SetValue(value);
        }

        static void Set(string name, Matrix value)
        {
            effect.Parameters[name].SetValue(value);
        }

        public static Matrix World { set { Set("World", value); } }
        public static Matrix View { set { Set("View", value); } }
        public static Matrix Projection { set { Set("Projection", value); } }
        /// <summary>The eye position, for the specular highlight.</summary>
        public static Vector3 CameraPosition { set { Set("CameraPosition", value); } }
        public static float Alpha { set { effect.Parameters["Alpha"].SetValue(value); } }
        public static Vector3 PrimaryColor { set { Set("PrimaryColor", value); } }
        public static Vector3 SecondaryColor { set { Set("SecondaryColor", value); } }
        public static Vector3 TertiaryColor { set { Set("TertiaryColor", value); } }
        public static Texture2D Texture { set { effect.Parameters["Texture"].SetValue(value); } }
    }
}
