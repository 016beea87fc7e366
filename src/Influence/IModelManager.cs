/*
 * Declares the contract for drawing many copies of an instanced model in one call. The caller
 * passes one transform and four colour or data vectors per instance, plus the view, projection and
 * camera position. The enum lists the three instancing modes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Influence {
    public interface IModelManager {
        void DrawInstances(InstancedModel modelToDraw, Matrix[] instanceTransforms,
            Vector4[] primaryColor, Vector4[] secondaryColor, Vector4[] tertiaryColor, Vector4[] otherData,
             Matrix view, Matrix projection, Vector3 cameraPosition);
    }

    public enum InstancingTechnique { HardwareInstancing, NoInstancing, NoInstancingOrStateBatching };
}
