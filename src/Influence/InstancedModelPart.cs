/*
 * Renders one model mesh part many times through the part's own effect. After construction,
 * Initialize must supply the graphics device before any Draw. The property setters push lighting,
 * texture and camera values into the effect at once, while Alpha is only kept and applied at draw
 * time. SetInstancingTechnique chooses the shader technique, and Draw takes parallel per-instance
 * arrays and either fills a second vertex stream or sets effect parameters instance by instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Influence
{
    /// <summary>
    /// Draws one mesh part of an instanced model for many instances, with the instancing effect
    /// the part carries. Its techniques are named as InstancingTechnique: HardwareInstancing
    /// sends the transforms and colours as a second vertex stream and draws every instance in one
    /// call; the other two set them as effect parameters and draw each instance alone, the last
    /// one also binding the buffers again for every instance.
    /// </summary>
    class InstancedModelPart
    {
        ModelMeshPart meshPart;
        /// <summary>
        /// The very Effect object the part holds, so every setter here changes it for anything else
        /// that draws with that part.
        /// </summary>
        Effect effect;
        GraphicsDevice graphicsDevice;

        /// <summary>
        /// Multiplies each instance's own alpha.
        /// </summary>
        float alpha = 1;

        // The per-instance data of hardware instancing, grown as batches need.
        InstanceData[] instances = new InstanceData[0];
        /// <summary>
        /// Null until the first hardware-instanced draw, and replaced only when too small, so its
        /// VertexCount can exceed the instance count of a later draw.
        /// </summary>
        DynamicVertexBuffer instanceBuffer;

        /// <summary>
        /// One vertex of the instance stream, 128 bytes: the 64-byte matrix and then four 16-byte
        /// vectors, in the order instanceDeclaration describes.
        /// </summary>
        struct InstanceData
        {
            public Matrix Transform;
            public Vector4 Primary;
            public Vector4 Secondary;
            public Vector4 Tertiary;
            public Vector4 Other;
        }

        /// <summary>
        /// Offsets step by 16 to match InstanceData: the four rows of Transform take usage indices
        /// 1 to 4, and Primary, Secondary, Tertiary and Other take 5 to 8.
        /// </summary>
        static readonly VertexDeclaration instanceDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 1),
            new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 2),
            new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 3),
            new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 4),
            new VertexElement(64, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 5),
            new VertexElement(80, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 6),
            new VertexElement(96, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 7),
            new VertexElement(112, VertexElementFormat.Vector4, VertexElementUsage.TextureCoordinate, 8));

        public InstancedModelPart(ModelMeshPart part)
        {
            meshPart = part;
            effect = part.Effect;
        }

        public void Initialize(GraphicsDevice device)
        {
            graphicsDevice = device;
        }

        /// <summary>
        /// Each setter writes into the effect at once; a name the effect lacks gives a null
        /// parameter, and the call throws.
        /// </summary>
        public Texture2D Texture { set { effect.Parameters["Texture"].SetValue(value); } }
        public Vector3 CameraPosition { set { effect.Parameters["CameraPosition"].SetValue(value); } }
        public float Alpha { set { alpha = value; } }
        public Vector3 AmbientLightColor { set { effect.Parameters["AmbientLightColor"].SetValue(value); } }
        public Vector3 DirLight0Direction { set { effect.Parameters["DirLight0Direction"].SetValue(value); } }
        public Vector3 DirLight0DiffuseColor { set { effect.Parameters["DirLight0DiffuseColor"].SetValue(value); } }
        public Vector3 DirLight0SpecularColor { set { effect.Parameters["DirLight0SpecularColor"].SetValue(value); } }
        public Vector3 DirLight1Direction { set { effect.Parameters["DirLight1Direction"].SetValue(value); } }
        public Vector3 DirLight1DiffuseColor { set { effect.Parameters["DirLight1DiffuseColor"].SetValue(value); } }
        public Vector3 DirLight1SpecularColor { set { effect.Parameters["DirLight1SpecularColor"].SetValue(value); } }
        public Vector3 DirLight2Direction { set { effect.Parameters["DirLight2Direction"].SetValue(value); } }
        public Vector3 DirLight2DiffuseColor { set { effect.Parameters["DirLight2DiffuseColor"].SetValue(value); } }
        public Vector3 DirLight2SpecularColor { set { effect.Parameters["DirLight2SpecularColor"].SetValue(value); } }
        public Vector3 SpecularColor { set { effect.Parameters["SpecularColor"].SetValue(value); } }
        public float SpecularPower { set { effect.Parameters["SpecularPower"].SetValue(value); } }

        /// <summary>
        /// The effect must hold a technique named exactly as the enum member. Draw's technique
        /// argument only picks the code path and leaves CurrentTechnique alone, so the two should
        /// agree.
        /// </summary>
        public void SetInstancingTechnique(InstancingTechnique technique)
        {
            effect.CurrentTechnique = effect.Techniques[technique.ToString()];
        }

        /// <summary>
        /// transforms.Length is the instance count, and primary, secondary, tertiary and other must
        /// each hold at least that many entries.
        /// </summary>
        public void Draw(InstancingTechnique technique, Matrix[] transforms, Vector4[] primary, Vector4[] secondary,
                         Vector4[] tertiary, Vector4[] other, Matrix view, Matrix projection)
        {
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);

            if (technique == InstancingTechnique.HardwareInstancing)
            {
                DrawHardwareInstancing(transforms, primary, secondary, tertiary, other);
                return;
            }

            SetBuffers();

            for (int i = 0; i < transforms.Length; i++)
            {
                // Only this technique binds the buffers again for every instance; the other keeps
                // the binding made before the loop.
                if (technique == InstancingTechnique.NoInstancingOrStateBatching)
                    SetBuffers();

                effect.Parameters["World"].SetValue(transforms[i]);
                // These paths send only the XYZ of each colour and drop W, while the hardware path
                // streams the whole Vector4.
                effect.Parameters["PrimaryColor"].SetValue(new Vector3(primary[i].X, primary[i].Y, primary[i].Z));
                effect.Parameters["SecondaryColor"].SetValue(new Vector3(secondary[i].X, secondary[i].Y, secondary[i].Z));
                effect.Parameters["TertiaryColor"].SetValue(new Vector3(tertiary[i].X, tertiary[i].Y, tertiary[i].Z));
                // Per-instance alpha is the Y of other times the shared alpha: other[i].Y of 0.5
                // with Alpha 0.8 gives 0.4.
                effect.Parameters["Alpha"].SetValue(other[i].Y * alpha);

                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.VertexOffset,
                                                         meshPart.StartIndex, meshPart.PrimitiveCount);
                }
            }
        }

        void SetBuffers()
        {
            graphicsDevice.SetVertexBuffer(meshPart.VertexBuffer);
            graphicsDevice.Indices = meshPart.IndexBuffer;
        }

        void DrawHardwareInstancing(Matrix[] transforms, Vector4[] primary, Vector4[] secondary,
                                    Vector4[] tertiary, Vector4[] other)
        {
            int count = transforms.Length;

            // Grows only when too small: draws of 50 and then 30 instances reuse the 50-slot
            // buffer, while a draw of 60 disposes it and allocates 60 slots, with a new array to
            // match.
            if (instanceBuffer == null || instanceBuffer.VertexCount < count)
            {
                if (instanceBuffer != null)
                    instanceBuffer.Dispose();

                instanceBuffer = new DynamicVertexBuffer(graphicsDevice, instanceDeclaration, count, BufferUsage.WriteOnly);
                instances = new InstanceData[count];
            }

            for (int i = 0; i < count; i++)
            {
                instances[i].Transform = transforms[i];
                instances[i].Primary = primary[i];
                instances[i].Secondary = secondary[i];
                instances[i].Tertiary = tertiary[i];
                instances[i].Other = other[i];
            }

            // Discard gives the buffer fresh storage, so it can be refilled every draw without
            // waiting on its previous contents; only the first count entries are written.
            instanceBuffer.SetData(instances, 0, count, SetDataOptions.Discard);

            // Stream 0 is the mesh, starting at VertexOffset and stepped per vertex, and stream 1
            // steps once per instance. Because the offset is in the binding, the draw passes base
            // vertex 0.
            graphicsDevice.SetVertexBuffers(new VertexBufferBinding(meshPart.VertexBuffer, meshPart.VertexOffset, 0),
                                            new VertexBufferBinding(instanceBuffer, 0, 1));
            graphicsDevice.Indices = meshPart.IndexBuffer;
            // Only the shared alpha goes to the effect here; each instance's Other vector travels
            // in the stream.
            effect.Parameters["Alpha"].SetValue(alpha);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                graphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, meshPart.StartIndex,
                                                       meshPart.PrimitiveCount, count);
            }
        }
    }
}
