/*
 * Vertex layout for the particle renderer, in which the fields and the VertexDeclaration below
 * must stay in step. The declaration's byte offsets follow field order and sizes (Short2 4,
 * Vector3 12, Color 4, float 4, Vector2 8), giving a 44-byte vertex. The usage and index pairs are
 * the semantics a shader reads, so changing them needs matching shader inputs.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Custom vertex structure for drawing point sprite particles.
    /// </summary>
    struct ParticleVertex : IVertexType
    {
        /// <summary>
        /// Offset 0, read as POSITION0.
        /// </summary>
        public Short2 Corner;

        public Vector3 Position;
        public Color Color;

        /// <summary>
        /// Offset 20, read as TEXCOORD0.
        /// </summary>
        public float Time;

        public float Rotation;

        public Color Color2;
        public Color Color3;
        /// <summary>
        /// Offset 36, read as POSITION2, the last element.
        /// </summary>
        public Vector2 SwitchTimes;

        /// <summary>
        /// Lets library draw calls get the layout through IVertexType; it returns the same static
        /// declaration.
        /// </summary>
        VertexDeclaration IVertexType.VertexDeclaration { get { return VertexDeclaration; } }

        // Describe the layout of this vertex structure.
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0,  VertexElementFormat.Short2,   VertexElementUsage.Position, 0),
            new VertexElement(4,  VertexElementFormat.Vector3,  VertexElementUsage.Position, 1),
            new VertexElement(16, VertexElementFormat.Color,    VertexElementUsage.Color,    0),
            new VertexElement(20, VertexElementFormat.Single,   VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(24, VertexElementFormat.Single,   VertexElementUsage.TextureCoordinate, 1),
            new VertexElement(28, VertexElementFormat.Color,    VertexElementUsage.Color,    1),
            new VertexElement(32, VertexElementFormat.Color,    VertexElementUsage.Color,    2),
            new VertexElement(36, VertexElementFormat.Vector2,  VertexElementUsage.Position, 2)
        );        
    }
}
