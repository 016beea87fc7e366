#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// A fixed-size pool of camera-facing particles drawn with the particle effect. Particles live
    /// in a circular queue of MaxParticles slots: new ones are added at the end, and the oldest
    /// retire from the front once they are older than the Duration. The effect computes each
    /// particle's age, fade and colour, so nothing is updated per particle on the CPU.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        ParticleSettings settings = new ParticleSettings();

        ContentManager content;

        Effect particleEffect;

        EffectParameter effectViewParameter;
        EffectParameter effectProjectionParameter;
        EffectParameter effectTimeParameter;

        /// <summary>
        /// Four vertices per particle, one at each corner of its quad.
        /// </summary>
        ParticleVertex[] particles;

        DynamicVertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;

        // The queue: active particles run from firstActiveParticle up to (not including)
        // firstFreeParticle, wrapping at MaxParticles. Those from firstNewParticle on are not yet
        // in the vertex buffer. One slot always stays free, so a full queue differs from an empty one.
        int firstActiveParticle;
        int firstNewParticle;
        int firstFreeParticle;

        /// <summary>
        /// Seconds since the system was last empty; particles are stamped with it.
        /// </summary>
        float currentTime;

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Applies the derived system's settings, then loads the effect and texture through
        /// DrawableGameComponent.Initialize.
        /// </summary>
        public override void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles * 4];

            for (int i = 0; i < settings.MaxParticles; i++)
            {
                particles[i * 4 + 0].Corner = new Short2(-1, -1);
                particles[i * 4 + 1].Corner = new Short2(1, -1);
                particles[i * 4 + 2].Corner = new Short2(1, 1);
                particles[i * 4 + 3].Corner = new Short2(-1, 1);
            }

            base.Initialize();
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        protected override void LoadContent()
        {
            // Each system sets its own texture, duration and size, so it needs its own copy.
            particleEffect = content.Load<Effect>("ParticleEffect").Clone();

            EffectParameterCollection parameters = particleEffect.Parameters;
            effectViewParameter = parameters["View"];
            effectProjectionParameter = parameters["Projection"];
            effectTimeParameter = parameters["CurrentTime"];
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["Size"].SetValue(settings.Size);
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));

            vertexBuffer = new DynamicVertexBuffer(GraphicsDevice, ParticleVertex.VertexDeclaration,
                                                   settings.MaxParticles * 4, BufferUsage.WriteOnly);

            // Two triangles per particle, clockwise on screen; MaxParticles * 4 vertices fit
            // 16-bit indices.
            ushort[] indices = new ushort[settings.MaxParticles * 6];

            for (int i = 0; i < settings.MaxParticles; i++)
            {
                indices[i * 6 + 0] = (ushort)(i * 4 + 0);
                indices[i * 6 + 1] = (ushort)(i * 4 + 2);
                indices[i * 6 + 2] = (ushort)(i * 4 + 1);

                indices[i * 6 + 3] = (ushort)(i * 4 + 0);
                indices[i * 6 + 4] = (ushort)(i * 4 + 3);
                indices[i * 6 + 5] = (ushort)(i * 4 + 2);
            }

            indexBuffer = new IndexBuffer(GraphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);
        }

        /// <summary>
        /// Advances the clock and retires the particles older than the Duration.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;

            while (firstActiveParticle != firstFreeParticle &&
                   currentTime - particles[firstActiveParticle * 4].Time >= duration)
            {
                int next = (firstActiveParticle + 1) % settings.MaxParticles;

                // A particle that retires before it was ever drawn need not be uploaded.
                if (firstNewParticle == firstActiveParticle)
                    firstNewParticle = next;

                firstActiveParticle = next;
            }

            // Restarting the clock while the system is empty keeps the times precise.
            if (firstActiveParticle == firstFreeParticle)
                currentTime = 0;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            effectViewParameter.SetValue(view);
            effectProjectionParameter.SetValue(projection);
        }

        /// <summary>
        /// Adds a particle at <paramref name="position"/>, turned by <paramref name="rotation"/>, in
        /// <paramref name="color"/>; <paramref name="color2"/> and <paramref name="color3"/> take
        /// over the last <paramref name="switch1"/> and <paramref name="switch2"/> of its life.
        /// Returns false when the system is full.
        /// </summary>
        public bool AddParticle(Vector3 position, float rotation, Color color, Color color2, float switch1, Color color3, float switch2)
        {
            int nextFreeParticle = (firstFreeParticle + 1) % settings.MaxParticles;

            if (nextFreeParticle == firstActiveParticle)
                return false;

            for (int i = 0; i < 4; i++)
            {
                ref ParticleVertex vertex = ref particles[firstFreeParticle * 4 + i];
                vertex.Position = position;
                vertex.Color = color;
                vertex.Time = currentTime;
                vertex.Rotation = rotation;
                vertex.Color2 = color2;
                vertex.Color3 = color3;
                vertex.SwitchTimes = new Vector2(switch1, switch2);
            }

            firstFreeParticle = nextFreeParticle;

            return true;
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = GraphicsDevice;

            if (firstNewParticle != firstFreeParticle)
                AddNewParticlesToVertexBuffer();

            if (firstActiveParticle == firstFreeParticle)
                return;

            device.BlendState = settings.BlendState;
            device.DepthStencilState = DepthStencilState.DepthRead;

            effectTimeParameter.SetValue(currentTime);

            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;

            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Apply();

                if (firstActiveParticle < firstFreeParticle)
                {
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, firstActiveParticle * 6,
                                                 (firstFreeParticle - firstActiveParticle) * 2);
                }
                else
                {
                    // The active particles wrap around the end of the queue: two draws.
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, firstActiveParticle * 6,
                                                 (settings.MaxParticles - firstActiveParticle) * 2);

                    if (firstFreeParticle > 0)
                        device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, firstFreeParticle * 2);
                }
            }

            device.DepthStencilState = DepthStencilState.Default;
        }

        /// <summary>
        /// Uploads the particles added since the last draw.
        /// </summary>
        void AddNewParticlesToVertexBuffer()
        {
            const int stride = 44;

            if (firstNewParticle < firstFreeParticle)
            {
                vertexBuffer.SetData(firstNewParticle * stride * 4, particles, firstNewParticle * 4,
                                     (firstFreeParticle - firstNewParticle) * 4, stride, SetDataOptions.NoOverwrite);
            }
            else
            {
                vertexBuffer.SetData(firstNewParticle * stride * 4, particles, firstNewParticle * 4,
                                     (settings.MaxParticles - firstNewParticle) * 4, stride, SetDataOptions.NoOverwrite);

                if (firstFreeParticle > 0)
                    vertexBuffer.SetData(0, particles, 0, firstFreeParticle * 4, stride, SetDataOptions.NoOverwrite);
            }

            firstNewParticle = firstFreeParticle;
        }
    }
}
