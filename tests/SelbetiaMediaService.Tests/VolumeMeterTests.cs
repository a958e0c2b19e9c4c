/*
 * Tests VolumeMeter's capture, level bar and delay properties, using synthetic WAV files that the
 * device list names as microphone sources, and tests the fallback answers of ObsWrappedDllProxy.
 * The constructor writes three files, with a constant high level, silence and an alternating
 * level, and lists them after the sample devices. Setting SelectedDeviceName starts capture on
 * that device. The test then pumps until the bar named progressBar1 shows the expected value,
 * while VolumeChanged records each left level under a lock because it is raised from the capture
 * thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Selbetia.MediaService;
using User.DirectX.DirectSound;
using User.Windows.Forms;
using Xunit;

namespace SelbetiaMediaService.Tests
{
    [Collection("ToolBox")]
    public class VolumeMeterTests
    {
        public VolumeMeterTests()
        {
            // The meter reads the device names once a process, so its microphones are listed first.
            WriteWav("loud.wav", i => 12000);
            WriteWav("silent.wav", i => 0);
            // Sample i switches between 12000 and 6000 every 40 samples: i/40 is 0 for i from 0 to
            // 39, giving 12000, and 1 for i from 40 to 79, giving 6000. At 8 kHz, 40 samples last
            // 5 ms.
            WriteWav("tone.wav", i => (short)(i / 40 % 2 == 0 ? 12000 : 6000));
            Ui.Devices(Ui.Camera, Ui.Microphone, Ui.Speaker,
                "AudioInputDevice|Loud Mic|@device:cm:{33D9A762-90C8-11D0-BD43-00A0C911CE86}\\wave:{10000000-0000-0000-0000-000000000001}|loud.wav",
                "AudioInputDevice|Silent Mic|@device:cm:{33D9A762-90C8-11D0-BD43-00A0C911CE86}\\wave:{10000000-0000-0000-0000-000000000002}|silent.wav",
                "AudioInputDevice|Tone Mic|@device:cm:{33D9A762-90C8-11D0-BD43-00A0C911CE86}\\wave:{10000000-0000-0000-0000-000000000003}|tone.wav");
        }

        /// <summary>A mono 16-bit PCM WAV of 4000 frames at 8 kHz, sample i the given value.</summary>
        private static void WriteWav(string name, System.Func<int, short> sample)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Ui.Dir, name))))
            {
                // The RIFF size is 36 header bytes plus 8000 data bytes, and 8000 bytes hold 4000
                // 16-bit samples.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 8000); w.Write("WAVEfmt ".ToCharArray());
                // The format chunk holds: size 16, PCM format 1, one channel, 8000 Hz, 16000 bytes
                // per second (8000 × 2), block align 2 and 16 bits per sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(8000);
                // 4000 frames at 8000 Hz make half a second of audio.
                for (int i = 0; i < 4000; i++) w.Write(sample(i));
            }
        }

        [Fact]
        public void ChoosingAMicrophoneStartsCaptureAndTheBarFollowsItsLevel()
        {
            using (Form form = new Form())
            {
                VolumeMeter meter = new VolumeMeter();
                form.Controls.Add(meter);
                form.Show();
                // Only the AudioInputDevice entries appear, in file order. The camera and speaker
                // lines are left out.
                Assert.Equal(new[] { "Microphone (USB Audio)", "Loud Mic", "Silent Mic", "Tone Mic" }, meter.DeviceNames.Cast<string>());
                ProgressBarGradient bar = Ui.Find<ProgressBarGradient>(meter, "progressBar1");
                List<int> levels = new List<int>();
                meter.VolumeChanged += e => { lock (levels) levels.Add(e.NewLeft); };

                meter.SelectedDeviceName = "Loud Mic";
                Assert.True(meter.VisualizerOn);
                // The bar reaches the constant sample value 12000 itself, and the last event
                // reports the same value.
                Assert.True(Ui.PumpUntil(() => bar.Value == 12000), bar.Value.ToString());
                lock (levels) Assert.Equal(12000, levels.Last());

                meter.SelectedDeviceName = "Silent Mic";
                Assert.True(Ui.PumpUntil(() => bar.Value == 0), bar.Value.ToString());
                lock (levels) Assert.Equal(0, levels.Last());

                // Both delays 0: the capture thread sets the bar at each change of a level that
                // changes every 5 ms, while the message loop goes on repainting it.
                int ticks = 0;
                // Counts WinForms timer ticks while capture runs with both delays at zero. More
                // than 30 ticks in the 3 s pump shows the message loop still gets through.
                Timer timer = new Timer { Interval = 10 };
                timer.Tick += (s, e) => ticks++;
                timer.Start();
                meter.SampleDelay = 0;
                meter.FrameDelay = 0;
                meter.SelectedDeviceName = "Tone Mic";
                Assert.True(Ui.PumpUntil(() => bar.Value == 12000), bar.Value.ToString());
                Ui.Pump(3000);
                timer.Stop();
                Assert.True(ticks > 30, ticks.ToString());

                meter.Stop();
                Assert.False(meter.VisualizerOn);
                // An unknown name makes SelectedDeviceName read back "(none)", and Start with no
                // device leaves the visualizer off.
                meter.SelectedDeviceName = "没有的麦克风";
                Assert.Equal("(none)", meter.SelectedDeviceName);
                meter.Start();
                Assert.False(meter.VisualizerOn);
            }
        }

        [Fact]
        public void DelaysClamp()
        {
            using (VolumeMeter meter = new VolumeMeter())
            {
                // FrameDelay is capped at SampleDelay: 80 reads back 50, and lowering SampleDelay
                // to 20 pulls FrameDelay down to 20. A negative value for either delay reads back
                // 0.
                meter.SampleDelay = 50;
                meter.FrameDelay = 80;
                Assert.Equal(50, meter.FrameDelay);
                meter.SampleDelay = 20;
                Assert.Equal(20, meter.FrameDelay);
                meter.FrameDelay = -1;
                Assert.Equal(0, meter.FrameDelay);
                meter.SampleDelay = -5;
                Assert.Equal(0, meter.SampleDelay);
            }
        }
    }

    public class ObsWrappedDllProxyTests
    {
        [Fact]
        public void WithoutTheLibraryEachWrapperAnswersItsDefault()
        {
            // Without the native library, each wrapper returns its fallback value instead of
            // throwing, the out array stays null, and UnloadDll must not throw.
            ObsWrappedDllProxy proxy = new ObsWrappedDllProxy();
            Assert.Equal("error", proxy.ObsWrappedTest());
            Assert.Equal(0u, proxy.ObsWrappedInit());
            Assert.Equal(0.0, proxy.ObsWrappedGetFPS());
            Assert.Equal(0.0f, proxy.ObsWrappedMidiaPlayerGetPosition());
            Assert.Equal(0L, proxy.ObsWrappedMidiaPlayerGetLength());
            string[] devices;
            Assert.Equal(0, proxy.ObsWrappedGetAudioDevices(out devices));
            Assert.Null(devices);
            proxy.UnloadDll();
        }
    }
}
