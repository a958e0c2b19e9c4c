/*
 * Tests MediaControl, the two driver setup classes, FileHelper logging, AudioControl2 and the
 * image resize, using the sample devices that the constructor writes before each test. Driver
 * installs complete asynchronously, so tests wait on a ManualResetEvent set by the completion
 * event, for at most ten seconds. Log output is read back through Ui.LogOf, which returns only
 * what a call appended to today's log. One test runs the microphone route in a separate AppDomain
 * whose config file is a rewritten copy, so that domain sees different audio settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Selbetia.MediaService;
using Xunit;

namespace SelbetiaMediaService.Tests
{
    [Collection("ToolBox")]
    public class ServiceTests
    {
        public ServiceTests()
        {
            // Rewrites the device list before each test, because VolumeMeterTests in the same
            // collection writes a longer one.
            Ui.SampleDevices();
        }

        /// <summary>
        /// Installs the sound card driver and then the camera driver. The shared event is reset
        /// between them, so the second wait returns only on the camera's completion, and each wait
        /// fails the test after 10 seconds.
        /// </summary>
        private static void InstallBothDrivers()
        {
            ManualResetEvent done = new ManualResetEvent(false);
            VscDriveSetup vsc = new VscDriveSetup();
            vsc.OnVscInstallComplete += (s, e) => done.Set();
            vsc.Install();
            Assert.True(done.WaitOne(10000));
            done.Reset();
            VCamDriveSetup vcam = new VCamDriveSetup();
            vcam.OnVCamInstallComplete += (s, e) => done.Set();
            vcam.Install();
            Assert.True(done.WaitOne(10000));
        }

        /// <summary>
        /// Opens the route in a domain whose App.config has IsUseAudio 1 and AudioName set, the
        /// settings being read once per domain.
        /// </summary>
        private static bool OpenMicWithConfiguredName(string micName)
        {
            string config = Path.GetTempFileName();
            // Copies the running test config and switches the two keys by plain text replacement.
            // The replacement takes effect only where the config holds those keys exactly as
            // written, with value 0 and an empty AudioName.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile)
                .Replace("\"IsUseAudio\" value=\"0\"", "\"IsUseAudio\" value=\"1\"").Replace("\"AudioName\" value=\"\"", "\"AudioName\" value=\"Microphone (USB Audio)\""));
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Ui.Dir, ConfigurationFile = config };
            AppDomain domain = AppDomain.CreateDomain("IsUseAudio", null, setup);
            try
            {
                // The static callback takes no arguments, so the name goes in and the result comes
                // out through the domain's SetData and GetData under "micName" and "opened".
                domain.SetData("micName", micName);
                domain.DoCallBack(OpenMicInDomain);
                return (bool)domain.GetData("opened");
            }
            finally
            {
                // Runs in finally, so the domain is unloaded and the temporary config deleted even
                // when the callback throws.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        private static void OpenMicInDomain()
        {
            // Static fields are separate in each AppDomain, so CURRENT_DIR is set again here with
            // the trailing slash that FileHelper joins paths by.
            FileHelper.CURRENT_DIR = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            AppDomain.CurrentDomain.SetData("opened", new MediaControl().OpenMicToVCard((string)AppDomain.CurrentDomain.GetData("micName")));
        }

        [Fact]
        public void GetDevicesTellsWhetherTheVirtualSoundCardAndCameraAreInstalled()
        {
            MediaControl media = new MediaControl();
            // Compared as an exact string, so key order and spelling in the JSON both matter.
            // Before any install both flags are false.
            Assert.Equal("{\"response\":\"status\",\"auido\":false,\"video\":false}", media.GetDevices());
            InstallBothDrivers();
            Assert.Equal("{\"response\":\"status\",\"auido\":true,\"video\":true}", media.GetDevices());
        }

        [Fact]
        public void DriverSetupsInstallOnAWorkerThreadThenAnswerAtOnce()
        {
            VscDriveSetup vsc = new VscDriveSetup();
            VCamDriveSetup vcam = new VCamDriveSetup();
            // Installing one driver leaves the other reported as not installed, as checked after
            // the first install.
            Assert.False(vsc.IsInstalled);
            Assert.False(vcam.IsInstalled);

            InstallEventArgs result = null;
            int thread = 0;
            ManualResetEvent done = new ManualResetEvent(false);
            vsc.OnVscInstallComplete += (s, e) => { result = e; thread = Thread.CurrentThread.ManagedThreadId; done.Set(); };
            vsc.Install();
            Assert.True(done.WaitOne(10000));
            Assert.Equal(InstallStatus.Success, result.Status);
            Assert.Contains("Drivers installed successfully.", result.Data);
            // The handler records its thread id, and an id different from the test thread's shows
            // the install ran on a worker thread.
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, thread);
            Assert.True(vsc.IsInstalled);
            Assert.False(vcam.IsInstalled);

            done.Reset();
            vcam.OnVCamInstallComplete += (s, e) => { result = e; done.Set(); };
            vcam.Install();
            Assert.True(done.WaitOne(10000));
            Assert.Equal(InstallStatus.Success, result.Status);
            Assert.True(vcam.IsInstalled);

            // Installed: Success at once, on the caller's thread, told to no one without a handler.
            done.Reset();
            // With the driver already installed, Install raises the event synchronously. The
            // handler overwrites thread with the caller's id before Install returns, and the event
            // is already set under a zero wait.
            vsc.Install();
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
            Assert.True(done.WaitOne(0));
            // New instances with no handler attached must not throw when they complete at once.
            new VscDriveSetup().Install();
            new VCamDriveSetup().Install();
        }

        [Fact]
        public void DriverInstallFailsWithTheOutputWhenDevconFails()
        {
            string devcon = Path.Combine(Ui.Dir, "vsc", "x86", "devcon.exe");
            // Moving devcon.exe aside makes the install fail. The finally moves it back so later
            // tests still find it.
            File.Move(devcon, devcon + ".off");
            try
            {
                InstallEventArgs result = null;
                ManualResetEvent done = new ManualResetEvent(false);
                VscDriveSetup vsc = new VscDriveSetup();
                vsc.OnVscInstallComplete += (s, e) => { result = e; done.Set(); };
                vsc.Install();
                Assert.True(done.WaitOne(10000));
                Assert.Equal(InstallStatus.Failed, result.Status);
                // A failed install still carries non-null output in Data.
                Assert.NotNull(result.Data);
                Assert.False(vsc.IsInstalled);
            }
            finally
            {
                File.Move(devcon + ".off", devcon);
            }
        }

        [Fact]
        public void MicrophoneIsRoutedIntoTheVirtualSoundCardAndStopped()
        {
            InstallBothDrivers();
            MediaControl media = new MediaControl();
            Assert.True(media.OpenMicToVCard("Microphone (USB Audio)"));
            Assert.True(media.IsMicOpen);
            // Opening again tears the first route down before the second.
            Assert.True(media.OpenMicToVCard("Microphone (USB Audio)"));
            // StopMicToVCard is passed as the action, so only the lines it appends are searched
            // for the disconnect message.
            Assert.Contains("已断开Pin（虚拟声卡扬声器）", Ui.LogOf(media.StopMicToVCard));
            Assert.False(media.IsMicOpen);
        }

        [Fact]
        public void MicrophoneRouteFailsWithoutTheVirtualCardOrAnUnknownMicrophoneAndUsesTheConfiguredName()
        {
            MediaControl media = new MediaControl();
            // Before any install, opening returns false and logs the missing virtual card message.
            Assert.Contains("未安装虚拟声卡。", Ui.LogOf(() => Assert.False(media.OpenMicToVCard("Microphone (USB Audio)"))));
            Assert.False(media.IsMicOpen);

            InstallBothDrivers();
            Assert.Contains("没有找到麦克风", Ui.LogOf(() => Assert.False(media.OpenMicToVCard("没有的麦克风"))));

            // The name passed is unknown, yet the open succeeds in the domain whose config sets
            // AudioName to the USB microphone. The configured name is therefore used in place of
            // the argument.
            Assert.True(OpenMicWithConfiguredName("没有的麦克风"));
        }

        [Fact]
        public void PrintDevicesWritesEachNameIntoTheLog()
        {
            MediaControl media = new MediaControl();
            // Both print calls run inside one LogOf, so the three names may come from either list.
            string log = Ui.LogOf(() => { media.PrintAudioDevices(); media.PrintVideoDevices(); });
            Assert.Contains("Microphone (USB Audio)", log);
            Assert.Contains("Speakers (USB Audio)", log);
            Assert.Contains("USB Camera", log);
        }

        [Fact]
        public void WriteLogAppendsTimedLinesInGb2312AndFailsWithoutTheLogFolder()
        {
            // The appended text must be a single line: a bracketed stamp, then the message, then
            // CRLF, decoded from GB2312 by LogOf.
            Assert.Matches(@"^\[[^\]]+\]日志测试\r\n$", Ui.LogOf(() => FileHelper.WriteLog("日志测试")));

            string dir = FileHelper.CURRENT_DIR;
            // A new folder named by a random GUID under the temp path has no log subfolder, so
            // WriteLog throws. The finally restores CURRENT_DIR for later tests.
            FileHelper.CURRENT_DIR = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            try
            {
                Exception ex = Assert.Throws<Exception>(() => FileHelper.WriteLog("x"));
                Assert.StartsWith("写日志文件失败", ex.Message);
            }
            finally
            {
                FileHelper.CURRENT_DIR = dir;
            }
        }

        [Fact]
        public void SoundFilePlayerWithoutAGraphResumesNothingStopsSilentlyAndRefusesToSeek()
        {
            // With IntPtr.Zero as the handle and no graph built, Resume and Stop do nothing, the
            // completion event never fires, and seeking throws a plain Exception.
            AudioControl2 audio = new AudioControl2(IntPtr.Zero);
            bool completed = false;
            audio.OnAudioComplete += (s, e) => completed = true;
            audio.Resume();
            audio.Stop();
            Assert.False(completed);
            Assert.False(audio.IsPlay);
            Assert.Equal("播放未开始", Assert.Throws<Exception>(() => audio.PlayTo(2.5)).Message);
        }

        [Fact]
        public void SoundFilePlayerStopsTheGraphThatAFailedPlayLeft()
        {
            AudioControl2 audio = new AudioControl2(IntPtr.Zero);
            // Playing with no virtual sound card installed throws. Stop afterwards must still
            // leave IsPlay false.
            Assert.Equal("未安装虚拟声卡。", Assert.Throws<Exception>(() => audio.Play(Path.Combine(Ui.Dir, "microphone.wav"))).Message);
            audio.Stop();
            Assert.False(audio.IsPlay);
        }

        [Fact]
        public void ResizeGivesTheAskedSize()
        {
            // Going from 64×48 to 32×20 changes the aspect ratio, so the result must take the
            // asked size rather than keep the source proportions.
            using (Bitmap source = new Bitmap(64, 48))
            using (Bitmap resized = VideoControlEx.KiResizeImage(source, 32, 20))
                Assert.Equal(new Size(32, 20), resized.Size);
        }
    }
}
