// Stand-in helper: reads a 16-bit PCM WAV file, the sound source of a stand-in microphone.
using System;
using System.IO;
using System.Text;

namespace Stubs
{
    internal class WavFile
    {
        public int Channels;
        public int SampleRate;
        public short[] Samples;   // interleaved, Channels a frame

        public int Frames
        {
            get { return Samples.Length / Channels; }
        }

        /// <summary>Null where the file is missing or is no 16-bit PCM WAV.</summary>
        public static WavFile TryRead(string path)
        {
            if (path == null || !File.Exists(path))
                return null;
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.BaseStream.Length < 12 || Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                    return null;
                reader.ReadInt32();
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                    return null;
                WavFile wav = new WavFile();
                int bits = 0;
                while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    int size = reader.ReadInt32();
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        short tag = reader.ReadInt16();
                        wav.Channels = reader.ReadInt16();
                        wav.SampleRate = reader.ReadInt32();
                        reader.ReadInt32();
                        reader.ReadInt16();
                        bits = reader.ReadInt16();
                        if (tag != 1 || bits != 16 || wav.Channels < 1)
                            return null;
                    }
                    else if (id == "data" && bits == 16)
                    {
                        byte[] data = reader.ReadBytes(size);
                        wav.Samples = new short[data.Length / 2];
                        Buffer.BlockCopy(data, 0, wav.Samples, 0, wav.Samples.Length * 2);
                        return wav.Frames > 0 ? wav : null;
                    }
                    reader.BaseStream.Position = next;
                }
                return null;
            }
        }
    }
}
