/*
 * A Windows Forms control that captures 16-bit stereo PCM audio from a DirectSound capture device
 * and shows its level on a gradient progress bar. The static constructor lists the capture devices
 * once for all instances. Selecting a device through SelectedDeviceIndex or SelectedDeviceName
 * stops any running capture, and restarts it when AutoStart is set. Start builds a tiny looping
 * capture buffer and a lowest-priority worker thread that keeps reading it and animating the bar
 * toward the louder channel's level, paced by FrameDelay and SampleDelay. Stop aborts that thread
 * and releases the buffer and device, and Dispose calls Stop.
 */
namespace User.DirectX.DirectSound {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Windows.Forms;
	using User.Windows.Forms;
    using Microsoft.DirectX.DirectSound;
    using System.Threading;
    /// <summary>
    /// Summary description for VolumeMeter.
    /// </summary>
    public class VolumeMeter:UserControl {
        #region Delegates
        public delegate void VolumeChangedEventHandler(VolumeChangedEventArgs vcea);
        #endregion

        #region Events
        public event VolumeChangedEventHandler VolumeChanged;
        #endregion

        /// <summary>
        /// Number of stereo frames the capture buffer holds and the worker reads on each pass; with
        /// 4-byte frames the buffer is 8 × 4 = 32 bytes.
        /// </summary>
        private const int SAMPLES = 8;	// gives a smoother response while still being 
        // responsive enough to prevent cut-off
        private static int[] SAMPLE_FORMAT_ARRAY = { 8, 2, 1 };

        /// <summary>
        /// Static, so every VolumeMeter shares one device list, filled by the static constructor.
        /// </summary>
        private static CaptureDevicesCollection audioDevices;	// all audio input devices usable
        /// <summary>
        /// Parallel to audioDevices by index, so an index found here also selects the DriverGuid
        /// used in Start.
        /// </summary>
        private static StringCollection deviceNames;

        private string deviceName = "(none)";
        /// <summary>
        /// Kept in step with deviceName by the SelectedDeviceIndex setter; -1 with "(none)" means
        /// no device is selected.
        /// </summary>
        private int deviceIndex = -1;
        /// <summary>
        /// In milliseconds; it is the idle sleep when the level is unchanged and the divisor of the
        /// animation step.
        /// </summary>
        private int sampleDelay = 100;	// how long to keep a sample before discarding
        /// <summary>
        /// In milliseconds; the setters keep it between 0 and sampleDelay.
        /// </summary>
        private int frameDelay = 10;		// how long to show each graphic frame
        private bool autoStart = true;

        /// <summary>
        /// Start creates these three together and Stop releases them thread first, since the thread
        /// reads the buffer on every pass.
        /// </summary>
        private Capture capture;	// the device the buffer captures from
        private CaptureBuffer buffer;	// points to all the sampled data
        private Thread liveVolumeThread;	// reads in data to play, and animates

        private User.Windows.Forms.ProgressBarGradient progressBar1;
        private System.ComponentModel.Container components = null;

        static VolumeMeter() {
            audioDevices = new CaptureDevicesCollection();
            deviceNames = new StringCollection();
            for (int i = 0; i < audioDevices.Count; i++)
                deviceNames.Add(audioDevices[i].Description);
        }

        /// <summary>
        /// A maximum of Int16.MaxValue + 1 = 32768 lets the largest magnitude of a 16-bit average,
        /// the absolute value of -32768, fit on the bar.
        /// </summary>
        public VolumeMeter() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Add any constructor code after InitializeComponent call			
            progressBar1.MaximumValue = Int16.MaxValue + 1;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if (disposing && components != null) 
                components.Dispose();
            // Stop runs on both dispose paths, so the worker thread and DirectSound objects are
            // released before the base control is disposed.
            Stop();

            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.progressBar1 = new User.Windows.Forms.ProgressBarGradient();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar1.Location = new System.Drawing.Point(0, 0);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(0);
            this.progressBar1.MaximumColor = System.Drawing.Color.Crimson;
            this.progressBar1.MaximumValue = 128;
            this.progressBar1.MidColor = System.Drawing.Color.Gold;
            this.progressBar1.MidColorPosition = 0.4F;
            this.progressBar1.MinimumColor = System.Drawing.Color.Lime;
            this.progressBar1.MinimumValue = 0;
            this.progressBar1.MouseInteractive = false;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.progressBar1.ShowMidColor = true;
            this.progressBar1.Size = new System.Drawing.Size(409, 306);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Value = 128;
            // 
            // VolumeMeter
            // 
            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Controls.Add(this.progressBar1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "VolumeMeter";
            this.Size = new System.Drawing.Size(409, 306);
            this.ResumeLayout(false);
        }
        #endregion

        #region Auto Start
        public bool AutoStart {
            get { return autoStart; }
            set { autoStart = value; }
        }
        #endregion
        #region Borders
        public BorderStyle BorderStyle {
            get { return progressBar1.BorderStyle; }
            set { progressBar1.BorderStyle = value; }
        }
        #endregion
        #region Devices
        public IList DeviceNames {
            get { return deviceNames; }
        }

        public string SelectedDeviceName {
            get { return deviceName; }
            // An unknown name gives IndexOf -1, which the index setter treats as clearing the
            // selection.
            set { SelectedDeviceIndex = deviceNames.IndexOf(value); }
        }

        public int SelectedDeviceIndex {
            get { return deviceNames.IndexOf(deviceName); }
            set {
                // Assigning the current index does nothing, so capture is not restarted; an
                // out-of-range value stops capture and resets the selection.
                if (deviceIndex != value) {
                    Stop();
                    if (value >= 0 && value < deviceNames.Count) {
                        deviceIndex = value;
                        deviceName = (string)deviceNames[deviceIndex];
                        // With AutoStart off, capture stays stopped until Start is called or
                        // VisualizerOn is set to true.
                        if (autoStart)
                            Start();
                    } else {
                        deviceIndex = -1;
                        deviceName = "(none)";
                    }
                }
            }
        }
        #endregion
        #region Orientation
        public Orientation Orientation {
            get { return progressBar1.Orientation; }
            set {
                this.SuspendLayout();
                progressBar1.Orientation = value;
                this.ResumeLayout();
                OnResize(null);
            }
        }
        #endregion

        public bool VisualizerOn {
            // Running is judged by whether a worker thread exists, so Start without a selected
            // device leaves this false.
            get { return liveVolumeThread != null; }
            set {
                if (VisualizerOn != value) {
                    if (value)
                        Start();
                    else
                        Stop();
                }
            }
        }
        public void Start() {
            // Ensures at most one capture device, buffer and worker thread exist at a time.
            Stop();
            // With no device selected, Start does no more than the Stop above.
            if (deviceIndex != -1) {
                capture = new Capture(audioDevices[deviceIndex].DriverGuid);

                CaptureBufferDescription captureBufferDescription =
                    new CaptureBufferDescription();
                WaveFormat format = new WaveFormat();

                format.BitsPerSample = 16;
                format.SamplesPerSecond = 44100;
                format.Channels = 2;
                // 2 channels × 16 bits / 8 = 4 bytes per frame, and 4 × 44100 gives 176400 bytes
                // per second.
                format.BlockAlign = (short)(format.Channels * format.BitsPerSample / 8);
                format.AverageBytesPerSecond = format.BlockAlign * format.SamplesPerSecond;
                format.FormatTag = WaveFormatTag.Pcm;
                captureBufferDescription.Format = format;
                captureBufferDescription.BufferBytes = SAMPLES * format.BlockAlign;

                buffer = new CaptureBuffer(captureBufferDescription, capture);
                // Looping capture keeps overwriting the small buffer, so each read sees recent
                // audio.
                buffer.Start(true);

                liveVolumeThread = new Thread(new ThreadStart(updateProgress));
                liveVolumeThread.Priority = ThreadPriority.Lowest;
                liveVolumeThread.Start();
            }
        }
        public void Stop() {
            if (liveVolumeThread != null) {
                // Join waits for the aborted thread to end before the buffer it reads is disposed
                // below.
                liveVolumeThread.Abort();
                liveVolumeThread.Join();
                liveVolumeThread = null;
            }
            if (buffer != null) {
                if (buffer.Capturing)
                    buffer.Stop();
                buffer.Dispose();
                buffer = null;
            }
            if (capture != null) {
                capture.Dispose();
                capture = null;
            }
        }
        #region Sample and Frame delay
        public int SampleDelay {
            get { return sampleDelay; }
            set {
                // Lowering SampleDelay below FrameDelay also lowers FrameDelay; for example, a
                // FrameDelay of 10 becomes 5 when SampleDelay is set to 5.
                sampleDelay = Math.Max(0, value);
                if (frameDelay > sampleDelay)
                    frameDelay = sampleDelay;
            }
        }
        public int FrameDelay {
            get { return frameDelay; }
            set { frameDelay = Math.Max(0, Math.Min(sampleDelay, value)); }
        }
        #endregion

        private void updateProgress() {
            while (true) {
                // Local copies give one pass consistent values even if the properties change while
                // it runs.
                int frameDelay = this.frameDelay;
                int sampleDelay = this.sampleDelay;

                // The rank array {8, 2, 1} shapes the result as frame × channel × 1, indexed below
                // as [i, channel, 0], read starting at the write cursor.
                Array sample = buffer.Read(
                    0, typeof(short), LockFlag.FromWriteCursor, SAMPLE_FORMAT_ARRAY);

                int leftAverage = 0;
                int rightAverage = 0;

                for (int i = 0; i < SAMPLES; i++) {
                    leftAverage += (short)sample.GetValue(i, 0, 0);
                    rightAverage += (short)sample.GetValue(i, 1, 0);
                }
                // The signed average is taken before the absolute value, so positive and negative
                // samples partly cancel; a sum of -800 over 8 frames gives -100, then 100.
                leftAverage = Math.Abs(leftAverage / SAMPLES);
                rightAverage = Math.Abs(rightAverage / SAMPLES);
                // The louder channel becomes the target level.
                if (leftAverage < rightAverage)
                    leftAverage = rightAverage;

                double gap = leftAverage - progressBar1.Value;
                double oldPos = progressBar1.Value;
                // The step is the gap times frameDelay over sampleDelay, so the bar covers the gap
                // in about sampleDelay / frameDelay frames; a gap of 1000 with delays 100 and 10
                // moves 100 per frame over 10 frames.
                double newVelocity = (gap / sampleDelay * frameDelay);

                // A floor of 0.01, signed like the gap, keeps tiny gaps moving.
                if (Math.Abs(newVelocity) < 0.01)
                    newVelocity = Math.Sign(gap) * 0.01;

                double absVelocity = Math.Abs(newVelocity);

                // At the target, the thread sleeps a whole sample delay and reads again without
                // raising VolumeChanged.
                if (progressBar1.Value == leftAverage) {
                    Thread.Sleep(sampleDelay);
                    continue;
                }

                // Raised on the worker thread before the animation starts; both old values get the
                // bar's current value, and NewLeft gets the louder level because leftAverage was
                // overwritten above.
                if (VolumeChanged != null)
                    VolumeChanged(new VolumeChangedEventArgs(progressBar1.Value, progressBar1.Value, leftAverage, rightAverage));

                // oldPos accumulates fractional steps that are rounded onto the bar; once the
                // remaining distance is no larger than one step the bar snaps to the target, which
                // ends the loop.
                while (true) {
                    if (progressBar1.Value != leftAverage) {
                        if (absVelocity < Math.Abs(leftAverage - progressBar1.Value)) {
                            oldPos += newVelocity;
                            progressBar1.Value = (int)Math.Round(oldPos);
                        } else {
                            progressBar1.Value = leftAverage;
                        }
                    }
                    Thread.Sleep(frameDelay);
                    if (progressBar1.Value == leftAverage)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Immutable snapshot of old and new levels; each Delta is new minus old, so old 200 and new
    /// 500 give 300.
    /// </summary>
    public class VolumeChangedEventArgs:EventArgs {
        private int oldLeft;
        private int oldRight;
        private int newLeft;
        private int newRight;
        public VolumeChangedEventArgs(int oldLeft, int oldRight, int newLeft, int newRight) {
            this.oldLeft = oldLeft;
            this.oldRight = oldRight;
            this.newLeft = newLeft;
            this.newRight = newRight;
        }
        public int OldLeft { get { return oldLeft; } }
        public int OldRight { get { return oldRight; } }
        public int NewLeft { get { return newLeft; } }
        public int NewRight { get { return newRight; } }
        public int DeltaLeft { get { return newLeft - oldLeft; } }
        public int DeltaRight { get { return newRight - oldRight; } }
    }
}
