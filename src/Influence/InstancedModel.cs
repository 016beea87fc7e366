/*
 * Draws every mesh part of a Model many times in one call per part, using per-instance transforms,
 * colours and extra data. The constructor wraps each ModelMeshPart in an InstancedModelPart, and
 * the class then passes every setting on to all of them. Initialize must run before DrawInstances,
 * which throws otherwise; it stores the device, initializes each part and picks an instancing
 * technique. EnableDefaultLighting also needs that device, since it builds a BasicEffect from it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Influence
{
    public class InstancedModel
    {
        Model model;
        /// <summary>
        /// One InstancedModelPart per ModelMeshPart, in mesh order and then part order; every
        /// setter and every draw walks this list.
        /// </summary>
        List<InstancedModelPart> modelParts;
        GraphicsDevice graphicsDevice;
        /// <summary>
        /// Technique chosen by Initialize or SetInstancingTechnique, and handed to each part on
        /// every draw.
        /// </summary>
        InstancingTechnique instancingTechnique;

        /// <summary>
        /// Write-only: the value goes to every part, so parts cannot be given different textures
        /// through this class.
        /// </summary>
        public Texture2D Texture
        {
            set
            {
                foreach (InstancedModelPart part in modelParts)
                {
                    part.Texture = value;
                }
            }
        }

        public Vector3 CameraPosition
        {
            set
            {
                foreach (InstancedModelPart part in modelParts)
                {
                    part.CameraPosition = value;
                }
            }
        }

        public float Alpha
        {
            set
            {
                foreach (InstancedModelPart part in modelParts)
                {
                    part.Alpha = value;
                }
            }
        }

        public InstancedModel(Model m)
        {
            model = m;
            modelParts = new List<InstancedModelPart>();

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    modelParts.Add(new InstancedModelPart(meshPart));
                }
            }
        }

        public void Initialize(GraphicsDevice device)
        {
            // Stored before anything else because IsTechniqueSupported reads the device profile
            // and DrawInstances checks it to detect a missing Initialize.
            graphicsDevice = device;

            foreach (InstancedModelPart part in modelParts)
            {
                part.Initialize(device);
            }

            // Pick the first technique the device supports.
            InstancingTechnique technique = InstancingTechnique.HardwareInstancing;
            // IsTechniqueSupported rejects only HardwareInstancing, so on a device without the
            // HiDef profile the loop steps once to the next enum value and stops.
            while (!IsTechniqueSupported(technique))
            {
                technique++;
            }
            SetInstancingTechnique(technique);
        }

        public void EnableDefaultLighting()
        {
            // Created only to read the library's default three-light setup; its values are copied
            // into each part and the effect is disposed at the end.
            BasicEffect effect = new BasicEffect(graphicsDevice);
            effect.EnableDefaultLighting();

            foreach (InstancedModelPart part in modelParts)
            {
                part.AmbientLightColor = effect.AmbientLightColor;

                part.DirLight0Direction = effect.DirectionalLight0.Direction;
                part.DirLight0DiffuseColor = effect.DirectionalLight0.DiffuseColor;
                part.DirLight0SpecularColor = effect.DirectionalLight0.SpecularColor;

                part.DirLight1Direction = effect.DirectionalLight1.Direction;
                part.DirLight1DiffuseColor = effect.DirectionalLight1.DiffuseColor;
                part.DirLight1SpecularColor = effect.DirectionalLight1.SpecularColor;

                part.DirLight2Direction = effect.DirectionalLight2.Direction;
                part.DirLight2DiffuseColor = effect.DirectionalLight2.DiffuseColor;
                part.DirLight2SpecularColor = effect.DirectionalLight2.SpecularColor;

                part.SpecularColor = effect.SpecularColor;
                // Fixed specular exponent, not taken from the effect.
                part.SpecularPower = 4;
            }

            effect.Dispose();
        }

        public InstancingTechnique InstancingTechnique
        {
            get { return instancingTechnique; }
        }

        public void SetInstancingTechnique(InstancingTechnique technique)
        {
            instancingTechnique = technique;

            foreach (InstancedModelPart part in modelParts)
            {
                part.SetInstancingTechnique(technique);
            }
        }

        /// <summary>
        /// Hardware instancing needs the HiDef profile; every other technique is reported as
        /// supported. Reads the device, so Initialize must have stored it.
        /// </summary>
        public bool IsTechniqueSupported(InstancingTechnique technique)
        {
            return technique != InstancingTechnique.HardwareInstancing
                || graphicsDevice.GraphicsProfile == GraphicsProfile.HiDef;
        }

        public void DrawInstances(Matrix[] instanceTransforms, Vector4[] instanceColors, Vector4[] instanceSecondaryColors,
                                  Vector4[] instanceTertiaryColors, Vector4[] instanceOtherData, Matrix view, Matrix projection)
        {
            if (graphicsDevice == null)
            {
                throw new InvalidOperationException("InstanceModel.Initialize must be called before DrawInstances.");
            }

            // With zero instances the parts are skipped entirely.
            if (instanceTransforms.Length == 0)
                return;

            foreach (InstancedModelPart part in modelParts)
            {
                part.Draw(instancingTechnique, instanceTransforms, instanceColors, instanceSecondaryColors,
                          instanceTertiaryColors, instanceOtherData, view, projection);
            }
        }
    }
}
