/*
 * Loads the game's instanced models once in LoadContent and exposes them through public static
 * fields, so other code can reach them without a reference to this component. The constructor
 * registers the instance as the IModelManager service, which makes it reachable through
 * Game.Services as soon as it is built. The static fields stay null until XNA calls LoadContent.
 * Drawing goes through DrawInstances, which fixes the device's blend and depth state and then
 * hands the instance data to the chosen model.
 */
namespace Influence
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using Influence;

    /// <summary>
    /// This is a game component that holds all the asets for the game
    /// </summary>
    public class ModelManager : DrawableGameComponent, IModelManager
    {
        /// <summary>
        /// Single model built from the A0 asset with its own coreMap texture, and null before
        /// LoadContent runs.
        /// </summary>
        public static InstancedModel core;
        /// <summary>
        /// Each of the three tier arrays holds three entries, filled in LoadContent from the assets
        /// ending in 1, 3 and 5 and indexed 0 to 2 in that order.
        /// </summary>
        public static InstancedModel[] agility;
        public static InstancedModel[] resistance;
        public static InstancedModel[] speed;

        public ModelManager(Game game)
            : base(game)
        {
            // Register this class as a service that other classes can use through the Game.Services.GetService method
            game.Services.AddService(typeof(IModelManager), this);
        }

        public override void Initialize()
        {
            // for now, do nothing
            base.Initialize();
        }

        protected override void LoadContent()
        {
            core = new InstancedModel(Game.Content.Load<Model>("InstancedModels/A0"));
            core.Initialize(this.GraphicsDevice);
            core.EnableDefaultLighting();
            core.Texture = Game.Content.Load<Texture2D>("Textures/coreMap");

            agility = new InstancedModel[3];
            agility[0] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/A1"));
            agility[1] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/A3"));
            agility[2] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/A5"));

            // Each tier gets the same steps as the core model: it is initialized on the graphics
            // device, lit with default lighting and given the shared Textures/0 texture.
            foreach (var a in agility)
            {
                a.Initialize(this.GraphicsDevice);
                a.EnableDefaultLighting();
                a.Texture = Game.Content.Load<Texture2D>("Textures/0");
            }

            resistance = new InstancedModel[3];
            resistance[0] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/R1"));
            resistance[1] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/R3"));
            resistance[2] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/R5"));

            foreach (var r in resistance)
            {
                r.Initialize(this.GraphicsDevice);
                r.EnableDefaultLighting();
                r.Texture = Game.Content.Load<Texture2D>("Textures/0");
            }

            speed = new InstancedModel[3];
            speed[0] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/S1"));
            speed[1] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/S3"));
            speed[2] = new InstancedModel(Game.Content.Load<Model>("InstancedModels/S5"));

            foreach (var s in speed)
            {
                s.Initialize(this.GraphicsDevice);
                s.EnableDefaultLighting();
                s.Texture = Game.Content.Load<Texture2D>("Textures/0");
            }

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public void DrawInstances(InstancedModel modelToDraw, Matrix[] instanceTransforms, Vector4[] primaryColor, Vector4[] secondaryColor, Vector4[] tertiaryColor, Vector4[] otherData, Matrix view, Matrix projection, Vector3 cameraPosition)
        {
            GraphicsDevice device = Game.GraphicsDevice;
            // Sets alpha blending and default depth testing on every call, so the instances draw
            // the same way whatever state earlier drawing, such as a SpriteBatch pass, left on the
            // device.
            device.BlendState = BlendState.AlphaBlend;
            device.DepthStencilState = DepthStencilState.Default;
            // The camera position is assigned before drawing so the model uses the current
            // viewpoint for this call.
            modelToDraw.CameraPosition = cameraPosition;
            modelToDraw.DrawInstances(instanceTransforms, primaryColor, secondaryColor, tertiaryColor, otherData, view, projection);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
