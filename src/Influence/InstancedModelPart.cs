// Skeleton
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Influence
{
    internal class InstancedModelPart
    {
        public InstancedModelPart(ModelMeshPart part) { }
        public void Initialize(GraphicsDevice device) { }
        public Texture2D Texture { set { } }
        public Vector3 CameraPosition { set { } }
        public float Alpha { set { } }
        public Vector3 AmbientLightColor { set { } }
        public Vector3 DirLight0Direction { set { } }
        public Vector3 DirLight0DiffuseColor { set { } }
        public Vector3 DirLight0SpecularColor { set { } }
        public Vector3 DirLight1Direction { set { } }
        public Vector3 DirLight1DiffuseColor { set { } }
        public Vector3 DirLight1SpecularColor { set { } }
        public Vector3 DirLight2Direction { set { } }
        public Vector3 DirLight2DiffuseColor { set { } }
        public Vector3 DirLight2SpecularColor { set { } }
        public Vector3 SpecularColor { set { } }
        public float SpecularPower { set { } }
        public void SetInstancingTechnique(InstancingTechnique technique) { }
        public void Draw(InstancingTechnique technique, Matrix[] transforms, Vector4[] primary, Vector4[] secondary, Vector4[] tertiary, Vector4[] other, Matrix view, Matrix projection) { }
    }
}
