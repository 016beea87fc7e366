// Part of the stand-in for MonoGame's content pipeline: where mgfxc (which needs Windows) would
// compile the game's effects, this packs the game's own GLSL shaders (src/Content/*.glsl) with
// their parameters and techniques into MonoGame's OpenGL effect format (MGFX version 10, profile
// 0), the layout MonoGame 3.8's Effect reader takes on DesktopGL.
//
// Each uniform of a shader becomes an effect parameter of the same name. Plain uniforms (float,
// vec2, vec3, vec4, mat4) are packed into the stage's vec4 array ("vs_uniforms_vec4" or
// "ps_uniforms_vec4") that MonoGame uploads as a constant buffer; arrays must be vec4 arrays and
// each is its own constant buffer, with the element type of the parameter in a trailing comment.
// Each sampler2D becomes a Texture2D parameter. Each attribute names its vertex element in a
// trailing comment (POSITION0, NORMAL0, TEXCOORD1...). posFixup is MonoGame's own uniform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ContentBuilder
{
    public static class EffectWriter
    {
        /// <summary>
        /// The techniques of each effect, one pass each: name, vertex shader, pixel shader (files
        /// in src/Content without ".glsl"). Without a vertex shader, SpriteBatch's own stays.
        /// </summary>
        static readonly Dictionary<string, (string Name, string Vertex, string Pixel)[]> Effects = new()
        {
            ["GaussianBlur"] = new[] { ("GaussianBlur", (string)null, "GaussianBlur.frag") },
            ["ComplexEffect"] = new[] { ("ComplexEffect", "Ship.vert", "Ship.frag") },
            ["ParticleEffect"] = new[] { ("Particles", "Particle.vert", "Particle.frag") },
            // One technique per InstancingTechnique value, named as the enum.
            ["InstancedModel"] = new[]
            {
                ("HardwareInstancing", "InstancedShip.vert", "Ship.frag"),
                ("NoInstancing", "Ship.vert", "Ship.frag"),
                ("NoInstancingOrStateBatching", "Ship.vert", "Ship.frag"),
            },
        };

        static readonly string[] Usages = { "POSITION", "COLOR", "TEXCOORD", "NORMAL", "BINORMAL", "TANGENT", "BLENDINDICES", "BLENDWEIGHT" };

        static readonly Dictionary<string, (byte Class, byte Rows, byte Columns)> Types = new()
        {
            ["float"] = (0, 1, 1),
            ["vec2"] = (1, 1, 2),
            ["vec3"] = (1, 1, 3),
            ["vec4"] = (1, 1, 4),
            ["mat4"] = (2, 4, 4),
        };

        record Parameter(string Name, byte Class, byte Type, byte Rows, byte Columns, int Elements);

        public static void Write(string assetName, string xnbPath)
        {
            byte[] effect = Build(assetName);
            Xnb.Write(xnbPath, new[] { "EffectReader" }, w =>
            {
                w.Write(effect.Length);
                w.Write(effect);
            });
        }

        /// <summary>The MGFX bytes of an effect of the table.</summary>
        internal static byte[] Build(string effectName)
        {
            var parameters = new List<Parameter>();
            var buffers = new List<(string Name, int Size, List<(int Parameter, int Offset)> Members)>();
            var shaders = new List<byte[]>();
            var shaderIndex = new Dictionary<string, int>();

            int Shader(string file, bool vertex)
            {
                if (file == null)
                    return -1;
                if (!shaderIndex.TryGetValue(file, out int index))
                {
                    shaderIndex[file] = index = shaders.Count;
                    shaders.Add(ReadShader(file, vertex, parameters, buffers));
                }
                return index;
            }

            var techniques = new List<(string Name, int Vertex, int Pixel)>();
            foreach (var technique in Effects[effectName])
                techniques.Add((technique.Name, Shader(technique.Vertex, true), Shader(technique.Pixel, false)));

            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write(buffers.Count);
            foreach (var buffer in buffers)
            {
                w.Write(buffer.Name);
                w.Write((short)buffer.Size);
                w.Write(buffer.Members.Count);
                foreach (var member in buffer.Members)
                {
                    w.Write(member.Parameter);
                    w.Write((ushort)member.Offset);
                }
            }
            w.Write(shaders.Count);
            foreach (byte[] shader in shaders)
                w.Write(shader);
            w.Write(parameters.Count);
            foreach (Parameter parameter in parameters)
                WriteParameter(w, parameter, parameter.Name, parameter.Elements);
            w.Write(techniques.Count);
            foreach (var technique in techniques)
            {
                w.Write(technique.Name);
                w.Write(0);
                w.Write(1);
                w.Write("");
                w.Write(0);
                w.Write(technique.Vertex);
                w.Write(technique.Pixel);
                w.Write(false);
                w.Write(false);
                w.Write(false);
            }
            w.Flush();

            var effect = new MemoryStream();
            var header = new BinaryWriter(effect);
            header.Write("MGFX"u8);
            header.Write((byte)10);
            header.Write((byte)0);
            // The key under which MonoGame caches the effect: a hash of its content.
            int key = unchecked((int)2166136261);
            foreach (byte b in body.ToArray())
                key = unchecked((key ^ b) * 16777619);
            header.Write(key);
            header.Write(body.ToArray());
            header.Write("MGFX"u8);
            return effect.ToArray();
        }

        /// <summary>
        /// One shader record: the GLSL with its plain uniforms turned into reads of the stage's
        /// vec4 array, its samplers, constant buffers and attributes.
        /// </summary>
        static byte[] ReadShader(string file, bool vertex, List<Parameter> parameters,
                                 List<(string Name, int Size, List<(int Parameter, int Offset)> Members)> buffers)
        {
            string source = File.ReadAllText(Path.Combine(ContentFolder(), file + ".glsl"));
            string array = (vertex ? "vs" : "ps") + "_uniforms_vec4";
            var members = new List<(int Parameter, int Offset)>();
            var bufferIndexes = new List<int>();
            var samplers = new List<(string Name, int Parameter)>();
            int registers = 0;

            int Add(Parameter parameter)
            {
                int index = parameters.FindIndex(p => p.Name == parameter.Name);
                if (index < 0)
                {
                    parameters.Add(parameter);
                    index = parameters.Count - 1;
                }
                return index;
            }

            source = Regex.Replace(source, @"^uniform\s+(\w+)\s+(\w+)(?:\[(\d+)\])?;[ \t]*(?://[ \t]*(\w+))?", m =>
            {
                string type = m.Groups[1].Value, name = m.Groups[2].Value;
                if (name == "posFixup")
                    return m.Value;
                if (type == "sampler2D")
                {
                    samplers.Add((name, Add(new Parameter(name, 3, 7, 0, 0, 0))));
                    return m.Value;
                }
                if (m.Groups[3].Success)
                {
                    var element = Types[m.Groups[4].Success ? m.Groups[4].Value : "vec4"];
                    int count = int.Parse(m.Groups[3].Value);
                    int index = Add(new Parameter(name, element.Class, 3, element.Rows, element.Columns, count));
                    buffers.Add((name, count * 16, new List<(int, int)> { (index, 0) }));
                    bufferIndexes.Add(buffers.Count - 1);
                    return m.Value;
                }
                var shape = Types[type];
                members.Add((Add(new Parameter(name, shape.Class, 3, shape.Rows, shape.Columns, 0)), registers * 16));
                string read = type switch
                {
                    "float" => $"{array}[{registers}].x",
                    "vec2" => $"{array}[{registers}].xy",
                    "vec3" => $"{array}[{registers}].xyz",
                    "vec4" => $"{array}[{registers}]",
                    _ => $"mat4({array}[{registers}], {array}[{registers + 1}], {array}[{registers + 2}], {array}[{registers + 3}])",
                };
                registers += shape.Rows;
                return $"#define {name} {read}";
            }, RegexOptions.Multiline);
            if (registers > 0)
            {
                source = $"uniform vec4 {array}[{registers}];\n" + source;
                buffers.Add((array, registers * 16, members));
                bufferIndexes.Add(buffers.Count - 1);
            }

            var record = new MemoryStream();
            var w = new BinaryWriter(record);
            w.Write(vertex);
            byte[] code = Encoding.ASCII.GetBytes(source);
            w.Write(code.Length);
            w.Write(code);
            w.Write((byte)samplers.Count);
            for (int i = 0; i < samplers.Count; i++)
            {
                w.Write((byte)0);
                w.Write((byte)i);
                w.Write((byte)i);
                w.Write(false);
                w.Write(samplers[i].Name);
                w.Write((byte)samplers[i].Parameter);
            }
            w.Write((byte)bufferIndexes.Count);
            foreach (int index in bufferIndexes)
                w.Write((byte)index);
            var attributes = Regex.Matches(source, @"^attribute\s+\w+\s+(\w+);\s*//\s*([A-Z]+)(\d+)", RegexOptions.Multiline);
            w.Write((byte)attributes.Count);
            foreach (Match a in attributes)
            {
                w.Write(a.Groups[1].Value);
                w.Write((byte)Array.IndexOf(Usages, a.Groups[2].Value));
                w.Write(byte.Parse(a.Groups[3].Value));
                w.Write((short)0);
            }
            w.Flush();
            return record.ToArray();
        }

        /// <summary>A parameter, or one element of an array parameter (no name, no elements).</summary>
        static void WriteParameter(BinaryWriter w, Parameter p, string name, int elements)
        {
            w.Write(p.Class);
            w.Write(p.Type);
            w.Write(name);
            w.Write("");
            w.Write(0);
            w.Write(p.Rows);
            w.Write(p.Columns);
            w.Write(elements);
            for (int i = 0; i < elements; i++)
                WriteParameter(w, p, "", 0);
            w.Write(0);
            if (elements == 0 && p.Type == 3)
                w.Write(new byte[p.Rows * p.Columns * 4]);
        }

        /// <summary>src/Content of the source tree this program was built from.</summary>
        static string ContentFolder([CallerFilePath] string thisFile = "")
        {
            return Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "src", "Content");
        }
    }
}
