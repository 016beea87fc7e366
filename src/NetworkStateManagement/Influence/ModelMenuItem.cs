/*
 * Draws a 3D model as one menu entry. On each draw the model's absolute bone transforms are copied
 * once. Every effect of every mesh is then set up through the static ComplexEffect helper, with
 * default lighting, white colours, the caller's alpha and one fixed orthographic camera that all
 * instances share, and only then is the mesh drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Influence
{
	class ModelMenuItem : global::Influence.MenuItem
	{
		public Model Model { get; protected set; }

		/// <summary>
		/// The eye sits at (533, 300), the centre of a 1066×600 orthographic window, so world X
		/// from 0 to 1066 and Y from 0 to 600 fill the view.
		/// </summary>
		public static readonly Matrix view = Matrix.CreateLookAt(new Vector3(533f, 300f, 0f), new Vector3(533f, 300f, 0f) - Vector3.UnitZ * 10, Vector3.Up);
		public static readonly Matrix projection = Matrix.CreateOrthographic(1066f, 600f, -300f, 500f);
		public static readonly Vector3 cameraPosition = new Vector3(533f, 300f, 500f);

		public ModelMenuItem(Model model)
		{
			Model = model;
		}

        public override void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, float alpha, bool selected)
        {
			Matrix[] transforms = new Matrix[Model.Bones.Count];
			Model.CopyAbsoluteBoneTransformsTo(transforms);

			foreach (ModelMesh mesh in Model.Meshes)
			{
				foreach (Effect effect in mesh.Effects)
				{
					ComplexEffect.SetEffect(effect);
					ComplexEffect.EnableDefaultLighting();

					ComplexEffect.PrimaryColor = Vector3.One;
					ComplexEffect.SecondaryColor = Vector3.One;
					ComplexEffect.TertiaryColor = Vector3.One;

					ComplexEffect.Alpha = alpha;

					// The order is bone transform, then uniform scale 0.15×scale, then a quarter
					// turn about X and then about Z, then translation. Y becomes 600 − position.Y
					// because screen Y grows downward while this camera's up is +Y; for example
					// position (100, 50) lands at (100, 550, 0).
					ComplexEffect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(0.15f * scale) * Matrix.CreateRotationX(MathHelper.PiOver2) * Matrix.CreateRotationZ(MathHelper.PiOver2) *
						Matrix.CreateTranslation(new Vector3(position.X, 600 - position.Y, 0.0f));
					ComplexEffect.View = view;
					ComplexEffect.Projection = projection;
					ComplexEffect.CameraPosition = cameraPosition;
				}

				mesh.Draw();
			}

        }
    }

}
