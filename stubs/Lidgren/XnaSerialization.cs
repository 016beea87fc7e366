// Stand-in for Lidgren.Network.Xna's XnaSerialization (not served by NuGet): the extension
// methods this game calls, writing XNA vectors to a NetBuffer as their float components.
using Microsoft.Xna.Framework;

namespace Lidgren.Network.Xna
{
    public static class XnaSerialization
    {
        public static void Write(this NetBuffer buffer, Vector2 vector)
        {
            buffer.Write(vector.X);
            buffer.Write(vector.Y);
        }

        public static void Write(this NetBuffer buffer, Vector4 vector)
        {
            buffer.Write(vector.X);
            buffer.Write(vector.Y);
            buffer.Write(vector.Z);
            buffer.Write(vector.W);
        }

        public static Vector2 ReadVector2(this NetBuffer buffer)
        {
            return new Vector2(buffer.ReadFloat(), buffer.ReadFloat());
        }

        public static Vector4 ReadVector4(this NetBuffer buffer)
        {
            return new Vector4(buffer.ReadFloat(), buffer.ReadFloat(), buffer.ReadFloat(), buffer.ReadFloat());
        }
    }
}
