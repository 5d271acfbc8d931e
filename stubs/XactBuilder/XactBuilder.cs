// Stand-in for XNA's XACT tools: the Windows-only authoring tool and XactBld, which build an XACT project into the
// global settings (.xgs), wave bank (.xwb) and sound bank (.xsb) that AudioEngine, WaveBank and SoundBank load.
// The source is a cue list, one `<category> <cue> <seconds> [loop]` line per cue. Every cue gets its own generated
// tone (16-bit mono PCM) in place of recorded audio, in a sound of its category, looping when marked `loop`.
// The banks are written next to the built .xnb (which holds only the cue names), e.g. Content/GameSound.xgs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace XactBuilder
{
    [ContentImporter(".cues", DisplayName = "XACT cue list (XACT stand-in)", DefaultProcessor = "XactProcessor")]
    public class CueListImporter : ContentImporter<string[]>
    {
        public override string[] Import(string filename, ContentImporterContext context)
        {
            return File.ReadAllLines(filename).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")).ToArray();
        }
    }

    [ContentProcessor(DisplayName = "XACT banks (XACT stand-in)")]
    public class XactProcessor : ContentProcessor<string[], string[]>
    {
        const int Rate = 22050;
        const byte ZeroDecibels = 180;

        public override string[] Process(string[] input, ContentProcessorContext context)
        {
            string[][] cues = input.Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            List<string> categories = cues.Select(c => c[0]).Distinct().ToList();
            string bankName = Path.GetFileNameWithoutExtension(context.OutputFilename);

            // Global settings: the categories, each at full volume with no instance limit.
            var xgs = new BinaryWriter(new MemoryStream());
            int names = 77 + 10 * categories.Count;
            int end = names + categories.Sum(c => c.Length + 1);
            xgs.Write(Encoding.ASCII.GetBytes("XGSF"));
            xgs.Write((ushort)46);
            xgs.Write((ushort)42);
            xgs.Write((ushort)0);
            xgs.Write(0L);
            xgs.Write((byte)1);
            xgs.Write((ushort)categories.Count);
            xgs.Write(new byte[12]); // no variables, RPC curves or DSP presets
            foreach (int offset in new[] { 77, end, 0, 0, 0, 0, names, end, end, 0, end }) xgs.Write(offset);
            foreach (string c in categories)
            {
                xgs.Write((byte)255);
                xgs.Write(0);
                xgs.Write((byte)0);
                xgs.Write((ushort)0xFFFF);
                xgs.Write(ZeroDecibels);
                xgs.Write((byte)2);
            }
            foreach (string c in categories) xgs.Write(Encoding.ASCII.GetBytes(c + "\0"));

            // Wave bank: one PCM tone per cue, each at its own pitch, with 5 ms fades.
            var waves = new MemoryStream();
            var entries = new BinaryWriter(new MemoryStream());
            for (int i = 0; i < cues.Length; i++)
            {
                int samples = (int)(float.Parse(cues[i][2], System.Globalization.CultureInfo.InvariantCulture) * Rate);
                double frequency = 220 * Math.Pow(2, (i * 5 % 36) / 12.0);
                entries.Write(samples << 4);
                entries.Write(0 | 1 << 2 | Rate << 5 | 2 << 23 | 1 << 31);
                entries.Write((int)waves.Length);
                entries.Write(samples * 2);
                entries.Write(0L);
                for (int s = 0; s < samples; s++)
                {
                    double fade = Math.Min(1, Math.Min(s, samples - s) / (Rate * 0.005));
                    short v = (short)(8000 * fade * Math.Sin(2 * Math.PI * frequency * s / Rate));
                    waves.WriteByte((byte)v);
                    waves.WriteByte((byte)(v >> 8));
                }
            }
            var xwb = new BinaryWriter(new MemoryStream());
            xwb.Write(Encoding.ASCII.GetBytes("WBND"));
            xwb.Write(44);
            xwb.Write(44);
            foreach (int value in new[] { 52, 84, 136, 24 * cues.Length, 0, 0, 0, 0, 136 + 24 * cues.Length, (int)waves.Length })
                xwb.Write(value);
            xwb.Write(0);
            xwb.Write(cues.Length);
            xwb.Write(Name(bankName));
            xwb.Write(24);
            xwb.Write(0);
            xwb.Write(4);
            xwb.Write(Bytes(entries));
            xwb.Write(waves.ToArray());

            // Sound bank: one simple cue per line, each playing one complex sound (a clip with one PlayWave event).
            var xsb = new BinaryWriter(new MemoryStream());
            byte[] cueNames = Encoding.ASCII.GetBytes(string.Concat(cues.Select(c => c[1] + "\0")));
            int cueTable = 138 + cueNames.Length;
            int sounds = cueTable + 5 * cues.Length;
            xsb.Write(Encoding.ASCII.GetBytes("SDBK"));
            xsb.Write((ushort)46);
            xsb.Write((ushort)43);
            xsb.Write((ushort)0);
            xsb.Write(0L);
            xsb.Write((byte)1);
            xsb.Write((ushort)cues.Length);
            xsb.Write((ushort)0);
            xsb.Write(0);
            xsb.Write((byte)1);
            xsb.Write((ushort)cues.Length);
            xsb.Write((ushort)cueNames.Length);
            xsb.Write((ushort)0);
            foreach (int offset in new[] { cueTable, 0, 138, 0, 0, 0, 74, 0, 0, 0 }) xsb.Write(offset);
            xsb.Write(Name(bankName));
            xsb.Write(cueNames);
            for (int i = 0; i < cues.Length; i++)
            {
                xsb.Write((byte)0);
                xsb.Write(sounds + 36 * i);
            }
            for (int i = 0; i < cues.Length; i++)
            {
                xsb.Write((byte)1);
                xsb.Write((ushort)categories.IndexOf(cues[i][0]));
                xsb.Write(ZeroDecibels);
                xsb.Write((short)0);
                xsb.Write((byte)0);
                xsb.Write((ushort)36);
                xsb.Write((byte)1);
                xsb.Write(ZeroDecibels);
                xsb.Write(sounds + 36 * i + 19);
                xsb.Write(0);
                xsb.Write((byte)1);
                xsb.Write(1);
                xsb.Write((ushort)0);
                xsb.Write((ushort)0);
                xsb.Write((ushort)i);
                xsb.Write((byte)0);
                xsb.Write((byte)(cues[i].Length > 3 && cues[i][3] == "loop" ? 255 : 0));
                xsb.Write(0);
            }

            foreach (var bank in new[] { (".xgs", xgs), (".xwb", xwb), (".xsb", xsb) })
            {
                string file = Path.ChangeExtension(context.OutputFilename, bank.Item1);
                File.WriteAllBytes(file, Bytes(bank.Item2));
                context.AddOutputFile(file);
            }
            return cues.Select(c => c[1]).ToArray();
        }

        static byte[] Bytes(BinaryWriter writer)
        {
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        static byte[] Name(string name)
        {
            byte[] bytes = new byte[64];
            Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            return bytes;
        }
    }
}
