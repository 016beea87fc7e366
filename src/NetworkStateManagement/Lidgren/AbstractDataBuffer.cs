/*
 * Declares a read/write contract for the values exchanged over the network, so callers can
 * serialize colours, vectors, numbers and strings without naming a network library. Values must be
 * read back in the same order and with the same types they were written.
 */
using System;

namespace NetworkStateManagement.Lidgren
{
    abstract class AbstractDataBuffer
    {
        internal abstract Microsoft.Xna.Framework.Color ReadColor();
        internal abstract byte ReadByte();
        internal abstract void Write(byte p);
        internal abstract void Write(Microsoft.Xna.Framework.Color color);
        internal abstract void Write(Microsoft.Xna.Framework.Vector2 vector2);
        internal abstract void Write(Microsoft.Xna.Framework.Vector4 vector4);
        internal abstract Microsoft.Xna.Framework.Vector2 ReadVector2();
        internal abstract Microsoft.Xna.Framework.Vector4 ReadVector4();
        internal abstract void Write(float f);
        internal abstract float ReadSingle();
        internal abstract string ReadString();
        internal abstract void Write(string p);
        internal abstract void Write(Int32 i);
        internal abstract Int32 ReadInt();
        /// <summary>
        /// A settable tag carried alongside the buffer, not read from its contents.
        /// </summary>
        public abstract byte RemoteID { get; set; }
        public abstract bool AtEndOfStream { get; }
    }
}
