// Stand-in for Managed DirectX's Microsoft.DirectX.DirectSound, which no registry serves and which
// needs Windows. Only what VolumeMeter calls. The capture devices are the audio inputs of
// devices.txt; a capture buffer gives the samples of the device's Source WAV at its write cursor,
// which runs on in real time from Start, looping over the file.
using System;
using System.Diagnostics;
using Stubs;

namespace Microsoft.DirectX.DirectSound
{
    public enum WaveFormatTag { Pcm = 1 }

    [Flags]
    public enum LockFlag { FromWriteCursor = 1 }

    public struct WaveFormat
    {
        public WaveFormatTag FormatTag;
        public short Channels;
        public int SamplesPerSecond;
        public int AverageBytesPerSecond;
        public short BlockAlign;
        public short BitsPerSample;
    }

    public class CaptureBufferDescription
    {
        public WaveFormat Format;
        public int BufferBytes;
    }

    public class DeviceInformation
    {
        public string Description { get; internal set; }
        public Guid DriverGuid { get; internal set; }
    }

    public class CaptureDevicesCollection
    {
        private readonly DeviceInformation[] devices;

        public CaptureDevicesCollection()
        {
            devices = DeviceList.Read("AudioInputDevice").ConvertAll(d => new DeviceInformation { Description = d.Name, DriverGuid = d.Guid }).ToArray();
        }

        public int Count
        {
            get { return devices.Length; }
        }

        public DeviceInformation this[int index]
        {
            get { return devices[index]; }
        }
    }

    public class Capture : IDisposable
    {
        internal readonly WavFile Source;

        public Capture(Guid driverGuid)
        {
            DeviceEntry device = DeviceList.Find(d => d.Category == "AudioInputDevice" && d.Guid == driverGuid);
            if (device == null)
                throw new ArgumentException("No capture device has this driver Guid.", "driverGuid");
            Source = WavFile.TryRead(device.SourcePath);
        }

        /// <summary>The device is the list's line and its WAV, read whole: nothing stays open.</summary>
        public void Dispose() { }
    }

    public class CaptureBuffer : IDisposable
    {
        private readonly CaptureBufferDescription description;
        private readonly WavFile source;
        private readonly Stopwatch clock = new Stopwatch();

        public CaptureBuffer(CaptureBufferDescription description, Capture capture)
        {
            this.description = description;
            source = capture.Source;
        }

        public bool Capturing
        {
            get { return clock.IsRunning; }
        }

        public void Start(bool looping) { clock.Start(); }

        public void Stop() { clock.Stop(); }

        public void Dispose() { clock.Stop(); }

        /// <summary>
        /// An array of the given ranks, filled in order with the asked format's interleaved
        /// samples: a channel the WAV lacks repeats its last one, a silent device gives zeros.
        /// </summary>
        public Array Read(int offset, Type returnedDataType, LockFlag flag, params int[] ranks)
        {
            Array result = Array.CreateInstance(returnedDataType, ranks);
            if (source == null)
                return result;
            int channels = description.Format.Channels;
            short[] samples = new short[result.Length];
            long cursor = (long)(clock.Elapsed.TotalSeconds * source.SampleRate);
            for (int i = 0; i < samples.Length; i++)
            {
                long frame = (cursor + i / channels) % source.Frames;
                int channel = Math.Min(i % channels, source.Channels - 1);
                samples[i] = source.Samples[frame * source.Channels + channel];
            }
            Buffer.BlockCopy(samples, 0, result, 0, Buffer.ByteLength(samples));
            return result;
        }
    }
}
