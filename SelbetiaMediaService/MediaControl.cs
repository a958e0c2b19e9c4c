/*
 * Routes a microphone into a virtual sound card renderer through a DirectShow graph, and reports
 * or logs which audio and video devices are installed. OpenMicToVCard picks the capture device by
 * name (an app setting can override it), finds the virtual card renderer, connects the capture pin
 * to the renderer input and runs the graph. StopMicToVCard stops the graph, removes every filter
 * and drops all references. The graph, filters and pins live in fields that OpenMicToVCard fills
 * and StopMicToVCard clears, and opening again first tears down any graph still held. GetDevices
 * returns a JSON summary, and the two Print methods write device names to the log.
 */
using DirectShowLib;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;

namespace Selbetia.MediaService
{
    public class MediaControl
    {
        private IMediaControl m_pMC = null;

        private IGraphBuilder m_pGraph;
        private IBaseFilter capFilter = null;
        private IBaseFilter vscFilter = null;
        private IFilterGraph2 m_FilterGraph = null;

        private IPin pPinMac = null;
        private IPin pPinVSC = null;

        private DsDevice audioInputDevice = null;
        private DsDevice audioRendererVsc = null;

        private ICaptureGraphBuilder2 capGraph = null;

        /// <summary>
        /// True only after Run has succeeded. StopMicToVCard uses it to decide whether to stop the
        /// filter and the graph before disconnecting.
        /// </summary>
        private bool isMicOpen = false;

        /// <summary>
        /// 获取视频、音频设备情况
        /// </summary>
        /// <returns></returns>
        public string GetDevices()
        {
            string vscName = "e2eSoft";
            string micName = "e2eSoft VAudio";
            bool audio = false;
            bool video = false;
            // Audio counts as present when an audio input name contains micName, which is vscName
            // plus more text. Video counts as present when a video input name contains only the
            // shorter vscName, so the video test is the looser of the two.
            DsDevice[] _SystemAudios = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
            foreach (DsDevice _Device in _SystemAudios)
            {
                if (_Device.Name.IndexOf(micName) > -1)
                {
                    audio = true;
                    break;
                }
            }
            DsDevice[] _SystemVideos = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            foreach (DsDevice _Device in _SystemVideos)
            {
                if (_Device.Name.IndexOf(vscName) > -1)
                {
                    video = true;
                    break;
                }
            }
            // The JSON is written by hand with JsonTextWriter and no formatting. With a matching
            // microphone and no matching camera, the result is
            // {"response":"status","auido":true,"video":false}, with the keys exactly as written
            // here.
            StringWriter sw = new StringWriter();
            JsonWriter writer = new JsonTextWriter(sw);
            writer.WriteStartObject();
            writer.WritePropertyName("response");
            writer.WriteValue("status");
            writer.WritePropertyName("auido");
            writer.WriteValue(audio);
            writer.WritePropertyName("video");
            writer.WriteValue(video);
            writer.WriteEndObject();
            writer.Flush();
            string jsonText = sw.GetStringBuilder().ToString();
            return jsonText;
        }

        /// <summary>
        ///是否开启麦克风
        /// </summary>
        public bool IsMicOpen
        {
            get
            {
                return isMicOpen;
            }
        }

        /// <summary>
        /// 开启麦克风
        /// micName:麦克风名称
        /// </summary>
        public bool OpenMicToVCard(string micName)
        {
            // When IsUseAudio is "1" and AudioName is not empty, the configured name replaces the
            // caller's micName; otherwise the argument is used.
            string IsUseAudio = ConfigurationManager.AppSettings["IsUseAudio"];
            string AudioName = ConfigurationManager.AppSettings["AudioName"];
            if (IsUseAudio.Equals("1") && !AudioName.Equals(""))
            {
                micName = AudioName;
            }
            FileHelper.WriteLog("micName = "+ micName);
            // Any graph still held from an earlier call is torn down first, so each instance keeps
            // at most one capture graph.
            if (m_FilterGraph != null)
            {
                StopMicToVCard();
            }
            isMicOpen = false;
            int os = System.Environment.OSVersion.Version.Major;
            int hr;
            string vscName = "e2eSoft";
            #region Capture Graph  以及 Device枚举
            // The graph is created before the try block. If building fails below, the catch hands
            // this partial graph to StopMicToVCard, which removes whatever filters were added.
            m_FilterGraph = new FilterGraph() as IFilterGraph2;
            try
            {
                capGraph = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
                hr = this.capGraph.SetFiltergraph(m_FilterGraph);
                DsError.ThrowExceptionForHR(hr);

                //音频设备输入源选择
                DsDevice[] SystemAudios = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
                foreach (DsDevice _Device in SystemAudios)
                {
                    // The requested name must begin with the device name, not equal it. For
                    // example, a request of "Mic (2)" matches a device named "Mic". The first
                    // device in enumeration order that passes this test wins.
                    if (micName.StartsWith(_Device.Name))
                    {
                        audioInputDevice = _Device;
                        break;
                    }
                }
                if (audioInputDevice == null)
                {
                    throw new Exception("没有找到麦克风");
                }

                // Same rule as the virtual renderer search in AudioControl2: on Vista and later
                // the name must also start with "Speaker".
                DsDevice[] AudioRendererDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioRendererCategory);
                foreach (DsDevice _Device in AudioRendererDevices)
                {
                    string name = _Device.Name;
                    if (name.IndexOf(vscName) >= 0)
                    {
                        if (os < 6)
                        {
                            audioRendererVsc = _Device;
                            break;
                        }
                        else if (name.StartsWith("Speaker"))
                        {
                            audioRendererVsc = _Device;
                            break;
                        }
                    }
                }
                if (audioRendererVsc == null)
                {
                    throw new Exception("未安装虚拟声卡。");
                }

                hr = m_FilterGraph.AddSourceFilterForMoniker(audioInputDevice.Mon, null, audioInputDevice.Name, out capFilter);
                DsError.ThrowExceptionForHR(hr);

                //获取输出引脚
                pPinMac = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
                // Only the first output pin in the capture category is used; a device without one
                // fails here.
                if (pPinMac == null)
                {
                    throw new Exception("查找系统麦克风输出Pin失败！");
                }

                //音频设备画布
                hr = m_FilterGraph.AddSourceFilterForMoniker(audioRendererVsc.Mon, null, audioRendererVsc.Name, out vscFilter);
                DsError.ThrowExceptionForHR(hr);
                hr = capGraph.FindPin(vscFilter, PinDirection.Input, null, null, true, 0, out pPinVSC);
                DsError.ThrowExceptionForHR(hr);

                //连接音频Mac输出引脚 与 虚拟声卡输入引脚
                hr = m_FilterGraph.Connect(pPinMac, pPinVSC);
                // Connect joins the capture pin to the renderer with no tee between them, and may
                // insert converters if the media types differ. If no connection is possible, the
                // error is thrown here.
                DsError.ThrowExceptionForHR(hr);
                #endregion

                #region 运行Graph
                m_pMC = m_FilterGraph as IMediaControl;
                if (m_pMC != null)
                {
                    hr = m_pMC.Run();
                    // Run returns S_OK (0) when the graph is running and S_FALSE (1) while it is
                    // still changing state; both mean success, and only an error is negative.
                    if (hr >= 0)
                    {
                        isMicOpen = true;
                    }
                }
                #endregion

                return isMicOpen;
            }
            catch (Exception ex)
            {
                // Any failure tears down the partial graph, logs the full exception and returns
                // false rather than throwing.
                StopMicToVCard();
                FileHelper.WriteLog(ex.ToString());
                return false;
            }
        }

        //销毁资源
        public void StopMicToVCard()
        {
            try
            {
                if (m_FilterGraph != null)
                {
                    if (isMicOpen)
                    {
                        // The renderer filter is stopped on its own before the graph, and only
                        // when Run had succeeded.
                        vscFilter.Stop();
                        m_pMC.Stop();
                    }
                    int hr = m_FilterGraph.Disconnect(pPinVSC);
                    if (hr != 0)
                    {
                        FileHelper.WriteLog("未断开Pin（虚拟声卡扬声器）");
                    }
                    else
                    {
                        FileHelper.WriteLog("已断开Pin（虚拟声卡扬声器）");
                    }
                    // The result of this second disconnect is not checked. RemoveAllFilters runs
                    // whether or not it succeeded.
                    hr = m_FilterGraph.Disconnect(pPinMac);
                    RemoveAllFilters();
                    m_FilterGraph = null;
                    m_pMC = null;
                    capFilter = null;
                    vscFilter = null;
                    pPinMac = null;
                    pPinVSC = null;
                    audioInputDevice = null;
                    audioRendererVsc = null;
                    capGraph = null;
                    isMicOpen = false;
                    // Forces the runtime wrappers of the dropped COM objects to be collected, and
                    // waits for their finalizers, so the audio devices are released before this
                    // returns.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed teardown never reaches the caller
                // of OpenMicToVCard.
                FileHelper.WriteLog(ex.ToString());
            }
        }

        //移除所有Filter
        private void RemoveAllFilters()
        {
            try
            {
                int hr;
                IEnumFilters pEnum = null;
                hr = m_FilterGraph.EnumFilters(out pEnum);
                int filterCount = 0;
                // The filters are counted with Skip, collected into an array after Reset, and
                // removed only once the enumeration is finished, so the graph does not change
                // while the enumerator is walking it.
                while (pEnum.Skip(1) == 0)
                {
                    filterCount++;
                }
                pEnum.Reset();
                int j = 0;
                IBaseFilter[] FilterList = new IBaseFilter[filterCount];
                for (; j < filterCount; j++)
                {
                    int fetched = 1;
                    IBaseFilter[] filters = new IBaseFilter[fetched];
                    IntPtr p = IntPtr.Zero;
                    hr = pEnum.Next(1, filters, p);
                    DsError.ThrowExceptionForHR(hr);
                    FilterList[j] = filters[0];
                }
                j = 0;
                for (; j < filterCount; j++)
                {
                    m_FilterGraph.RemoveFilter(FilterList[j]);
                    Marshal.ReleaseComObject(FilterList[j]);
                }
                Marshal.ReleaseComObject(pEnum);
                FileHelper.WriteLog(string.Format("MediaControl移除Filter({0})个", filterCount));
            }
            catch (Exception ex)
            {
                FileHelper.WriteLog("MediaControl移除Filter失败");
                FileHelper.WriteLog(ex.Message);
            }
        }

        //枚举并打印所有音频输入设备
        public void PrintAudioDevices()
        {
            // Names are written in enumeration order, which is also the order OpenMicToVCard scans
            // when it picks the first matching device.
            DsDevice[] AudioInputDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
            FileHelper.WriteLog("");
            FileHelper.WriteLog("所有音频输入设备：");
            FileHelper.WriteLog("");
            foreach (DsDevice _Device in AudioInputDevices)
            {
                FileHelper.WriteLog(_Device.Name);
            }
            FileHelper.WriteLog("==========================================");
            DsDevice[] AudioRendererDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioRendererCategory);
            FileHelper.WriteLog("");
            FileHelper.WriteLog("所有音频展示设备：");
            FileHelper.WriteLog("");
            foreach (DsDevice _Device in AudioRendererDevices)
            {
                FileHelper.WriteLog(_Device.Name);
            }
            FileHelper.WriteLog("==========================================");
        }

        //枚举并打印所有视频输入设备
        public void PrintVideoDevices()
        {
            // GetDevices tests these same names for the fragment in vscName.
            DsDevice[] VideoInputDevices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            FileHelper.WriteLog("");
            FileHelper.WriteLog("所有视频输入设备：");
            FileHelper.WriteLog("");
            foreach (DsDevice _Device in VideoInputDevices)
            {
                FileHelper.WriteLog(_Device.Name);
            }
            FileHelper.WriteLog("==========================================");
        }
    }

}
