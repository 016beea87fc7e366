// Skeleton
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement
{
    public static class ComplexEffect
    {
        public static void SetEffect(Effect effect) { }
        public static void EnableDefaultLighting() { }
        public static float Alpha { set { } }
        public static Vector3 PrimaryColor { set { } }
        public static Vector3 SecondaryColor { set { } }
        public static Vector3 TertiaryColor { set { } }
        public static Texture2D Texture { set { } }
        public static Matrix World { set { } }
        public static Matrix View { set { } }
        public static Matrix Projection { set { } }
        public static Vector3 CameraPosition { set { } }
    }
}
