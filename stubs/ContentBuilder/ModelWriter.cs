// Part of the stand-in for MonoGame's content pipeline: placeholder ship models (the art is
// missing), written in the layout of MonoGame's Model reader. Each part is a few flat-shaded
// diamonds in model space (+X the nose, +Y toward the camera, the ship lying in the XZ plane),
// with position, normal and texture coordinates, one bone, one mesh and one mesh part.
// 3DShips/idParts/* carry ComplexEffect (Flock.cs replaces it with clones anyway);
// InstancedModels/* carry the instancing effect that InstancedModelPart draws with.
using System;
using System.Collections.Generic;
using System.IO;

namespace ContentBuilder
{
    public static class ModelWriter
    {
        /// <summary>
        /// The diamonds of each part: centre x, centre z, half-lengths along x, y and z. A diamond
        /// off the centre line has a mirror twin. A0 is the core; A, R and S are the agility
        /// (wings), resistance (armour) and speed (engines) add-ons at levels 1, 3 and 5.
        /// </summary>
        static readonly Dictionary<string, float[][]> Parts = new()
        {
            ["A0"] = new[] { new float[] { 0, 0, 150, 40, 90 } },
            ["A1"] = new[] { new float[] { -30, 110, 60, 10, 40 } },
            ["A3"] = new[] { new float[] { -30, 130, 70, 10, 60 } },
            ["A5"] = new[] { new float[] { -30, 150, 80, 10, 80 } },
            ["R1"] = new[] { new float[] { 0, 0, 90, 55, 50 } },
            ["R3"] = new[] { new float[] { 0, 0, 110, 60, 65 }, new float[] { 130, 0, 40, 30, 40 } },
            ["R5"] = new[] { new float[] { 0, 0, 130, 65, 80 }, new float[] { 150, 0, 50, 35, 50 }, new float[] { 40, 90, 50, 30, 25 } },
            ["S1"] = new[] { new float[] { -170, 40, 40, 20, 20 } },
            ["S3"] = new[] { new float[] { -180, 45, 55, 22, 22 } },
            ["S5"] = new[] { new float[] { -190, 50, 70, 25, 25 }, new float[] { -200, 0, 60, 20, 20 } },
        };

        public static void Write(string assetName, string xnbPath)
        {
            var vertices = new MemoryStream();
            var vw = new BinaryWriter(vertices);
            var indices = new List<ushort>();
            float radius = 0;
            foreach (float[] d in Parts[Path.GetFileName(assetName)])
            {
                foreach (float side in d[1] == 0 ? new[] { 1f } : new[] { 1f, -1f })
                {
                    float cx = d[0], cz = d[1] * side;
                    radius = Math.Max(radius, Math.Max(Math.Abs(cx) + d[2], Math.Abs(cz) + d[4]));
                    // Eight faces, one for each octant; each gets its own three vertices.
                    foreach (int sx in new[] { 1, -1 })
                        foreach (int sy in new[] { 1, -1 })
                            foreach (int sz in new[] { 1, -1 })
                            {
                                float[][] corners =
                                {
                                    new[] { cx + sx * d[2], 0, cz },
                                    new[] { cx, sy * d[3], cz },
                                    new[] { cx, 0, cz + sz * d[4] },
                                };
                                // The face's outward normal; XNA's front faces wind clockwise seen
                                // from outside, so the order flips where it would not.
                                float nx = sx / d[2], ny = sy / d[3], nz = sz / d[4];
                                float length = MathF.Sqrt(nx * nx + ny * ny + nz * nz);
                                int first = (int)(vertices.Length / 32);
                                foreach (float[] c in corners)
                                {
                                    vw.Write(c[0]);
                                    vw.Write(c[1]);
                                    vw.Write(c[2]);
                                    vw.Write(nx / length);
                                    vw.Write(ny / length);
                                    vw.Write(nz / length);
                                    vw.Write(0.5f + c[0] / 500);
                                    vw.Write(0.5f + c[2] / 500);
                                }
                                bool clockwise = sx * sy * sz < 0;
                                indices.Add((ushort)first);
                                indices.Add((ushort)(first + (clockwise ? 1 : 2)));
                                indices.Add((ushort)(first + (clockwise ? 2 : 1)));
                            }
                }
            }
            vw.Flush();
            int vertexCount = (int)(vertices.Length / 32);
            byte[] effect = EffectWriter.Build(assetName.StartsWith("InstancedModels/") ? "InstancedModel" : "ComplexEffect");

            Xnb.Write(xnbPath, new[] { "ModelReader", "VertexBufferReader", "IndexBufferReader", "EffectReader", "VertexDeclarationReader" }, w =>
            {
                // One bone: no name, identity transform, no parent, no children.
                w.Write(1u);
                w.Write7BitEncodedInt(0);
                for (int i = 0; i < 16; i++)
                    w.Write(i % 5 == 0 ? 1f : 0f);
                w.Write((byte)0);
                w.Write(0u);
                // One mesh on bone 0 (references count from 1), with its bounding sphere.
                w.Write(1);
                w.Write7BitEncodedInt(0);
                w.Write((byte)1);
                w.Write(0f);
                w.Write(0f);
                w.Write(0f);
                w.Write(radius);
                w.Write7BitEncodedInt(0);
                // One part: vertex offset, vertex count, start index, triangle count, no tag, then
                // shared resources 1, 2 and 3 (vertex buffer, index buffer, effect).
                w.Write(1);
                w.Write(0);
                w.Write(vertexCount);
                w.Write(0);
                w.Write(indices.Count / 3);
                w.Write7BitEncodedInt(0);
                w.Write7BitEncodedInt(1);
                w.Write7BitEncodedInt(2);
                w.Write7BitEncodedInt(3);
                // Root bone, no tag.
                w.Write((byte)1);
                w.Write7BitEncodedInt(0);

                // Vertex buffer: declaration (stride, then offset, format, usage, usage index of
                // position, normal and texture coordinate), vertex count, vertices.
                w.Write7BitEncodedInt(2);
                w.Write(32);
                w.Write(3);
                foreach (int[] element in new[] { new[] { 0, 2, 0, 0 }, new[] { 12, 2, 3, 0 }, new[] { 24, 1, 2, 0 } })
                    foreach (int value in element)
                        w.Write(value);
                w.Write(vertexCount);
                w.Write(vertices.ToArray());
                // Index buffer: 16-bit indices.
                w.Write7BitEncodedInt(3);
                w.Write(true);
                w.Write(indices.Count * 2);
                foreach (ushort index in indices)
                    w.Write(index);
                // Effect.
                w.Write7BitEncodedInt(4);
                w.Write(effect.Length);
                w.Write(effect);
            }, 3);
        }
    }
}
