// Stand-in for MonoGame's effect compiler mgfxc, which needs Windows (or Wine) to compile HLSL .fx files.
// This content processor turns a GLSL-based effect source into a MonoGame OpenGL effect: the MGFX bytes (version 10)
// that Effect(GraphicsDevice, byte[]) reads, written to XNB by MonoGame's own CompiledEffectContent writer.
//
// Source format (read with MonoGame's EffectImporter, which only reads the text):
//   uniform <float|vec2|vec3|vec4|mat4|sampler2D|samplerCube> <name>;   an effect parameter (before the first section)
//   #technique <name> <vertex section> <fragment section> [DEFINE...]   a technique of one pass
//   #vertex <name> / #fragment <name>                                     starts a GLSL section
// Every shader gets the parameters it names: textures as sampler uniforms of that name (clamped, linear), the rest
// as #defines into one vec4 array per shader (MonoGame's constant buffer). Vertex attributes are named by semantic,
// e.g. `attribute vec4 POSITION0;`. A vertex shader may use `uniform vec4 posFixup;` as MonoGame's own shaders do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace EffectCompiler
{
    [ContentProcessor(DisplayName = "GLSL Effect (mgfxc stand-in)")]
    public class GlslEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        const int MGFX = 0x5846474D;
        static readonly string[] Usages = { "POSITION", "COLOR", "TEXCOORD", "NORMAL" };

        List<string[]> parameters; // { type, name }
        Dictionary<string, string> sections;
        List<byte[]> shaders;
        List<string> shaderKeys;
        List<byte[]> cbuffers;

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            parameters = new List<string[]>();
            sections = new Dictionary<string, string>();
            shaders = new List<byte[]>();
            shaderKeys = new List<string>();
            cbuffers = new List<byte[]>();
            var techniques = new List<string[]>();
            string section = null;
            var code = new StringBuilder();
            foreach (string line in input.EffectCode.Split('\n'))
            {
                string[] w = line.Trim().TrimEnd(';').Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 2 && (w[0] == "#vertex" || w[0] == "#fragment"))
                {
                    if (section != null) sections[section] = code.ToString();
                    section = w[0] + " " + w[1];
                    code.Clear();
                }
                else if (w.Length >= 4 && w[0] == "#technique")
                    techniques.Add(w.Skip(1).ToArray());
                else if (section != null)
                    code.Append(line).Append('\n');
                else if (w.Length == 3 && w[0] == "uniform")
                    parameters.Add(new[] { w[1], w[2] });
            }
            if (section != null) sections[section] = code.ToString();

            var passes = new List<int[]>();
            foreach (string[] t in techniques)
                passes.Add(new[] { Shader(true, t[1], t.Skip(3)), Shader(false, t[2], t.Skip(3)) });

            var body = new MemoryStream();
            var bw = new BinaryWriter(body);
            bw.Write(cbuffers.Count);
            foreach (byte[] cb in cbuffers) bw.Write(cb);
            bw.Write(shaders.Count);
            foreach (byte[] s in shaders) bw.Write(s);
            bw.Write(parameters.Count);
            foreach (string[] p in parameters)
            {
                int size = Size(p[0]);
                bool texture = p[0].StartsWith("sampler");
                bw.Write((byte)(texture ? 3 : p[0] == "float" ? 0 : p[0] == "mat4" ? 2 : 1)); // EffectParameterClass
                bw.Write((byte)(texture ? (p[0] == "samplerCube" ? 9 : 7) : 3));              // EffectParameterType
                bw.Write(p[1]);
                bw.Write("");
                bw.Write(0);
                bw.Write((byte)(texture ? 0 : p[0] == "mat4" ? 4 : 1));
                bw.Write((byte)(texture ? 0 : p[0] == "mat4" ? 4 : size));
                bw.Write(0);
                bw.Write(0);
                // Every non-texture parameter starts at zero here, while mgfxc writes the initial
                // values that the .fx source gives.
                for (int i = 0; !texture && i < (p[0] == "mat4" ? 16 : size); i++) bw.Write(0f);
            }
            bw.Write(techniques.Count);
            for (int i = 0; i < techniques.Count; i++)
            {
                bw.Write(techniques[i][0]);
                bw.Write(0);
                // Each technique has exactly one pass, named P0, with no annotations. The three
                // false values leave out blend, depth-stencil and rasterizer state, whereas mgfxc
                // writes the passes and states declared in the technique.
                bw.Write(1);
                bw.Write("P0");
                bw.Write(0);
                bw.Write(passes[i][0]);
                bw.Write(passes[i][1]);
                bw.Write(false);
                bw.Write(false);
                bw.Write(false);
            }
            byte[] bodyBytes = body.ToArray();

            var result = new MemoryStream();
            var rw = new BinaryWriter(result);
            rw.Write(MGFX);
            rw.Write((byte)10);
            rw.Write((byte)0);
            rw.Write(BitConverter.ToInt32(SHA256.HashData(bodyBytes), 0));
            rw.Write(bodyBytes);
            rw.Write(MGFX);
            return new CompiledEffectContent(result.ToArray());
        }

        static byte[] Bytes(BinaryWriter writer)
        {
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        static int Size(string type)
        {
            return type == "mat4" ? 4 : type.StartsWith("vec") ? type[3] - '0' : 1;
        }

        int Shader(bool vertex, string name, IEnumerable<string> defines)
        {
            string key = (vertex ? "#vertex " : "#fragment ") + name;
            string full = key + " " + string.Join(" ", defines);
            int index = shaderKeys.IndexOf(full);
            if (index >= 0) return index;
            if (!sections.TryGetValue(key, out string code))
                throw new InvalidContentException("No section '" + key + "'.");

            var glsl = new StringBuilder();
            string cb = vertex ? "vs_uniforms_vec4" : "ps_uniforms_vec4";
            var cbEntries = new BinaryWriter(new MemoryStream());
            var samplers = new BinaryWriter(new MemoryStream());
            int slots = 0, entries = 0, samplerCount = 0;
            for (int i = 0; i < parameters.Count; i++)
            {
                string type = parameters[i][0], param = parameters[i][1];
                if (!Regex.IsMatch(code, @"\b" + param + @"\b")) continue;
                if (type.StartsWith("sampler"))
                {
                    glsl.Append("uniform ").Append(type).Append(' ').Append(param).Append(";\n");
                    samplers.Write((byte)(type == "samplerCube" ? 1 : 0));
                    samplers.Write((byte)samplerCount);
                    samplers.Write((byte)samplerCount++);
                    samplers.Write(true);
                    // Every sampler is clamped and linear, whatever the shader uses. mgfxc takes
                    // these states from the sampler_state blocks of the .fx source.
                    samplers.Write(new byte[] { 1, 1, 1, 0, 0, 0, 0, 0 }); // clamp U, V, W; border colour; linear
                    samplers.Write(4);
                    samplers.Write(0);
                    samplers.Write(0f);
                    samplers.Write(param);
                    samplers.Write((byte)i);
                    continue;
                }
                string slot = cb + "[" + slots + "]";
                glsl.Append("#define ").Append(param).Append(' ').Append(
                    type == "mat4" ? "mat4(" + string.Join(", ", Enumerable.Range(slots, 4).Select(s => cb + "[" + s + "]")) + ")" :
                    type == "vec4" ? slot : slot + "." + "xyz".Substring(0, Size(type))).Append('\n');
                cbEntries.Write(i);
                cbEntries.Write((ushort)(slots * 16));
                slots += type == "mat4" ? 4 : 1;
                entries++;
            }
            if (slots > 0)
            {
                glsl.Insert(0, "uniform vec4 " + cb + "[" + slots + "];\n");
                var buffer = new BinaryWriter(new MemoryStream());
                buffer.Write(cb);
                buffer.Write((short)(slots * 16));
                buffer.Write(entries);
                buffer.Write(Bytes(cbEntries));
                cbuffers.Add(Bytes(buffer));
            }
            foreach (string d in defines) glsl.Insert(0, "#define " + d + "\n");
            glsl.Insert(0, "#ifdef GL_ES\nprecision mediump float;\n#endif\n").Append(code);

            var shader = new BinaryWriter(new MemoryStream());
            byte[] source = Encoding.ASCII.GetBytes(glsl.ToString());
            shader.Write(vertex);
            shader.Write(source.Length);
            shader.Write(source);
            shader.Write((byte)samplerCount);
            shader.Write(Bytes(samplers));
            shader.Write((byte)(slots > 0 ? 1 : 0));
            if (slots > 0) shader.Write((byte)(cbuffers.Count - 1));
            MatchCollection attributes = Regex.Matches(vertex ? code : "", @"attribute\s+\w+\s+([A-Z]+)(\d+)\s*;");
            shader.Write((byte)attributes.Count);
            foreach (Match a in attributes)
            {
                shader.Write(a.Groups[1].Value + a.Groups[2].Value);
                shader.Write((byte)Array.IndexOf(Usages, a.Groups[1].Value));
                shader.Write(byte.Parse(a.Groups[2].Value));
                shader.Write((short)0);
            }
            shaders.Add(Bytes(shader));
            shaderKeys.Add(full);
            return shaders.Count - 1;
        }
    }
}
