/*
 * Implements the abstract buffer on a Lidgren NetBuffer created from the given NetBase. Primitive
 * values go straight to the buffer, while XNA vectors and colours go through the library's XNA
 * serialization helpers.
 */
using System;
using Lidgren.Network;
using Microsoft.Xna.Framework;
using Lidgren.Network.Xna;

namespace NetworkStateManagement.Lidgren
{
    class LidgrenADB : AbstractDataBuffer
    {
        public NetBuffer Buffer { get; protected set; }
        public LidgrenADB(NetBase source)
        {
            Buffer = source.CreateBuffer();
        }
        internal override Color ReadColor()
        {
            // A colour travels as a Vector4 of four floats, so it must be written with
            // Write(Color) or Write(Vector4) for this read to line up.
            return new Color(XnaSerialization.ReadVector4(Buffer));
        }
        internal override byte ReadByte()
        {
            return Buffer.ReadByte();
        }
        internal override void Write(byte p)
        {
            Buffer.Write(p);
        }
        internal override void Write(Color color)
        {
            XnaSerialization.Write(Buffer, color.ToVector4());
        }
        internal override void Write(Vector2 vector2)
        {
            XnaSerialization.Write(Buffer, vector2);
        }
        internal override void Write(Vector4 vector4)
        {
            XnaSerialization.Write(Buffer, vector4);
        }
        internal override Vector2 ReadVector2()
        {
            return XnaSerialization.ReadVector2(Buffer);
        }
        internal override Vector4 ReadVector4()
        {
            return XnaSerialization.ReadVector4(Buffer);
        }
        internal override void Write(float f)
        {
            Buffer.Write(f);
        }
        internal override float ReadSingle()
        {
            // A read that throws ArgumentException yields 1f instead of propagating, so the caller
            // receives 1 rather than an error.
            try
            {
                return Buffer.ReadFloat();
            }
            catch (ArgumentException)
            {
                return 1f;
            }
        }
        internal override string ReadString()
        {
            return Buffer.ReadString();
        }
        internal override void Write(string p)
        {
            Buffer.Write(p);
        }
        internal override void Write(Int32 i)
        {
            Buffer.Write(i);
        }
        internal override Int32 ReadInt()
        {
            return Buffer.ReadInt32();
        }

        /// <summary>
        /// Plain auto-property, so the value is never written into or read from the buffer.
        /// </summary>
        public override byte RemoteID { get; set; }
        /// <summary>
        /// Compares the read position with the written length in bits, so this becomes true once
        /// every written bit has been consumed.
        /// </summary>
        public override bool AtEndOfStream { get { return Buffer.Position >= Buffer.LengthBits; } }
    }
}
