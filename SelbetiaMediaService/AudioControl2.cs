/*
 * Plays one audio file through a DirectShow graph that splits the decoded stream with a tee filter
 * into two renderers: the first audio renderer the system enumerates, and a virtual sound card
 * renderer found by name. Play builds and runs the graph. Pause and Resume stop and rerun it,
 * PlayTo seeks, and Stop tears it down and raises OnAudioComplete. The graph reports events by
 * posting WM_GRAPHNOTIFY to the window handle given to the constructor, and OnGraphNotify drains
 * those events and calls Stop when the stream completes. All graph interfaces and pins live in
 * fields that Play fills and Stop clears, and the isPlaying and isInitPlay flags decide which
 * calls are allowed.
 */
using DirectShowLib;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selbetia.MediaService {
        /// <summary>
        /// Signature of OnAudioComplete. The event args carry no data, so a handler only learns
        /// that the current graph has ended, whether by completion, by Stop, or by a new Play.
        /// </summary>
        public delegate void AudioComplete(object sender, EventArgs e);

    public class AudioControl2
    {
        /// <summary>
        /// Posted to m_Hwnd by the graph whenever events are queued. The value is WM_APP + 1,
        /// inside the message range Windows leaves to applications.
        /// </summary>
        private const int WM_GRAPHNOTIFY = 0x8001;

        /// <summary>
        /// These interfaces are cast from the same m_FilterGraph object: events, run/stop control,
        /// and seeking. m_pMC is assigned only after Play has built the whole graph, so a non-null
        /// m_pMC also marks a graph that was run.
        /// </summary>
        private IMediaEventEx m_pMEvent = null;
        private IMediaControl m_pMC = null;
        private IMediaSeeking m_pMS = null;

        private IBaseFilter defFilter = null;
        private IBaseFilter vscFilter = null;
        private IBaseFilter m_InputFilter = null;
        private IFilterGraph2 m_FilterGraph = null;

        /// <summary>
        /// Pins of the chain: source to tee input, first tee output to the default renderer, and
        /// second tee output to the virtual renderer. Stop disconnects pPinVSC by reference, so
        /// these fields must belong to the current graph.
        /// </summary>
        private IPin pPinInput = null;
        private IPin pPinVSC = null;
        private IPin pPinDef = null;
        private IPin pPinTeeIn = null;
        private IPin pPinTeeOut = null;
        private IPin pPinTeeOut2 = null;

        private ICaptureGraphBuilder2 m_InputGraph = null;
        private IBaseFilter infTeeFilter = null;

        private DsDevice audioRendererVsc = null;
        private DsDevice audioRendererDef = null;

        /// <summary>
        /// isPlaying is what IsPlay reports and what PlayTo requires. isInitPlay marks a graph that
        /// Play finished building, and Resume and Pause check it before using m_pMC. Stop clears
        /// both. isPause is set by Pause and cleared by Play, and isPlayProcess is true only while
        /// Play's body runs.
        /// </summary>
        private bool isPlaying = false;
        private bool isInitPlay = false;
        private bool isPlayProcess = false;
        private bool isPause = false;
        private long m_Current = 0;
        private string m_SoundPath;
        private IntPtr m_Hwnd;

        /// <summary>
        /// 音频播放完成
        /// </summary>
        public event AudioComplete OnAudioComplete;

        /// <summary>
        /// The handle is passed to SetNotifyWindow on every Play, so it receives WM_GRAPHNOTIFY for
        /// every graph this instance builds.
        /// </summary>
        public AudioControl2(IntPtr hwnd)
        {
            m_Hwnd = hwnd;
        }

        /// <summary>
        /// 恢复播放
        /// </summary>
        public void Resume()
        {
            // Without m_pMC (nothing built yet, or after Stop) this does nothing. With a graph
            // from a finished Play it reruns the graph and sets isPlaying again. Any failure,
            // including the not-started case, is rethrown as a new Exception that carries only the
            // message.
            try
            {
                if (m_pMC != null)
                {
                    if (isInitPlay)
                    {
                        m_pMC.Run();
                        isPlaying = true;
                    }
                    else
                    {
                        throw new Exception("音频未播放，无法恢复");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //获取虚拟声卡扬声器
        private DsDevice GetAudioRendererVsc()
        {
            // Major version 6 and above is Vista and later. On those systems a renderer name must
            // contain the fragment in vscName and also start with "Speaker"; older systems take
            // the first name that contains the fragment.
            int os = System.Environment.OSVersion.Version.Major;
            string vscName = "e2eSoft";
            DsDevice device = null;
            DsDevice[] AudioRendererDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioRendererCategory);
            foreach (DsDevice _Device in AudioRendererDevices)
            {
                string name = _Device.Name;
                if (name.IndexOf(vscName) >= 0)
                {
                    if (os < 6)
                    {
                        device = _Device;
                        break;
                    }
                    else if (name.StartsWith("Speaker"))
                    {
                        device = _Device;
                        break;
                    }
                }
            }
            // When no renderer matches, this throws, so Play fails before any source filter is
            // added.
            if (device == null)
            {
                throw new Exception("未安装虚拟声卡。");
            }
            return device;
        }

        //获取默认扬声器
        private DsDevice GetAudioRendererDefault()
        {
            DsDevice[] AudioRendererDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioRendererCategory);
            // Returns whichever renderer the category enumerates first. An empty list makes the
            // index throw.
            return AudioRendererDevices[0];
        }

        /// <summary>
        /// 播放音频，同时输出到默认扬声器和虚拟声卡
        /// </summary>
        public void Play(string soundPath)
        {
            // Stop raises OnAudioComplete, so starting a new file while another plays fires the
            // completion event for the old one. A graph that a failed Play left is torn down too.
            if (m_FilterGraph != null)
            {
                Stop();
            }
            isPause = false;
            isPlayProcess = true;
            try
            {
                // A fresh graph is built on every call. The capture graph builder is attached only
                // so that its FindPin helper can be used on the filters below.
                m_FilterGraph = new FilterGraph() as IFilterGraph2;
                m_InputGraph = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
                int hr = m_InputGraph.SetFiltergraph(m_FilterGraph);
                DsError.ThrowExceptionForHR(hr);

                // Both renderers are resolved before any filter is added, so a missing virtual
                // sound card throws while the new graph is still empty.
                audioRendererVsc = GetAudioRendererVsc();
                audioRendererDef = GetAudioRendererDefault();

                // The graph chooses a source filter for the path. FindPin with unconnected = true
                // and index 0 then returns that filter's first free output pin.
                hr = m_FilterGraph.AddSourceFilter(soundPath, "Source File", out m_InputFilter);
                DsError.ThrowExceptionForHR(hr);
                hr = m_InputGraph.FindPin(m_InputFilter, PinDirection.Output, null, null, true, 0, out pPinInput);
                DsError.ThrowExceptionForHR(hr);

                // AddSourceFilterForMoniker creates the renderer filter from the device moniker
                // and adds it to the graph, even though its name suggests a source.
                hr = m_FilterGraph.AddSourceFilterForMoniker(audioRendererDef.Mon, null, audioRendererDef.Name, out defFilter);
                DsError.ThrowExceptionForHR(hr);
                hr = m_InputGraph.FindPin(defFilter, PinDirection.Input, null, null, true, 0, out pPinDef);
                DsError.ThrowExceptionForHR(hr);

                hr = m_FilterGraph.AddSourceFilterForMoniker(audioRendererVsc.Mon, null, audioRendererVsc.Name, out vscFilter);
                DsError.ThrowExceptionForHR(hr);
                hr = m_InputGraph.FindPin(vscFilter, PinDirection.Input, null, null, true, 0, out pPinVSC);
                DsError.ThrowExceptionForHR(hr);

                //Infinite Pin Tee
                Guid teeClsid = new Guid("F8388A40-D5BB-11D0-BE5A-0080C706568E");
                // The tee copies its single input stream to each output that is connected.
                infTeeFilter = (IBaseFilter)Activator.CreateInstance(Type.GetTypeFromCLSID(teeClsid));
                hr = m_FilterGraph.AddFilter(infTeeFilter, "Infinite Pin Tee Filter");
                hr = m_InputGraph.FindPin(infTeeFilter, PinDirection.Input, null, null, true, 0, out pPinTeeIn);
                DsError.ThrowExceptionForHR(hr);
                // Connect may insert parser or decoder filters between the file source and the
                // tee, so the graph can end up holding more filters than the four added here.
                hr = m_FilterGraph.Connect(pPinInput, pPinTeeIn);
                DsError.ThrowExceptionForHR(hr);

                // Once the first output is connected, the tee offers a new free output. The
                // identical FindPin call below with index 0 therefore returns a different pin.
                hr = m_InputGraph.FindPin(infTeeFilter, PinDirection.Output, null, null, true, 0, out pPinTeeOut);
                DsError.ThrowExceptionForHR(hr);
                hr = m_FilterGraph.Connect(pPinTeeOut, pPinDef);
                DsError.ThrowExceptionForHR(hr);

                hr = m_InputGraph.FindPin(infTeeFilter, PinDirection.Output, null, null, true, 0, out pPinTeeOut2);
                DsError.ThrowExceptionForHR(hr);
                hr = m_FilterGraph.Connect(pPinTeeOut2, pPinVSC);
                DsError.ThrowExceptionForHR(hr);

                m_pMEvent = (IMediaEventEx)m_FilterGraph;
                // From this point the graph posts WM_GRAPHNOTIFY to m_Hwnd whenever events queue
                // up.
                m_pMEvent.SetNotifyWindow(m_Hwnd, WM_GRAPHNOTIFY, IntPtr.Zero);

                m_pMC = (IMediaControl)m_FilterGraph;
                if (m_pMC != null)
                {
                    // Running the graph starts both renderers from the tee together. The flags
                    // below are set only if nothing above threw.
                    m_pMC.Run();
                }
                m_SoundPath = soundPath;
                isInitPlay = true;
                isPlaying = true;
            }
            catch (Exception ex)
            {
                // The exception is rethrown with only its message, so the inner type and stack
                // trace are dropped.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Cleared on success and on failure alike. A graph that failed mid-build is kept
                // until the next Stop or Play.
                isPlayProcess = false;
            }
        }

        /// <summary>
        /// 处理Graph通知消息
        /// </summary>
        public void OnGraphNotify(Message msg)
        {
            try
            {
                EventCode code;
                IntPtr param1, param2;
                // GetEvent with a timeout of 0 returns 0 while an event is waiting, so the loop
                // drains every queued event without blocking. The parameters are freed at once
                // because only the event code is used.
                while (m_pMEvent.GetEvent(out code, out param1, out param2, 0) == 0)
                {
                    m_pMEvent.FreeEventParams(code, param1, param2);
                    switch (code)
                    {
                        // Stop raises OnAudioComplete, so this is how a natural end of the stream
                        // reaches subscribers.
                        case EventCode.Complete:
                            Stop();
                            break;
                        case EventCode.ErrorAbort:
                            // On ErrorAbort, any later events stay in the queue until the next
                            // notification.
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                // This runs on the message path, so failures are logged and not rethrown. Before
                // the first Play, m_pMEvent is null and the call ends up here.
                FileHelper.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 跳转到指定位置（秒）
        /// </summary>
        public void PlayTo(double pos)
        {
            // Requires isPlaying, so seeking while paused throws as well.
            if (!isPlaying)
            {
                throw new Exception("播放未开始");
            }
            int hr;
            long duration = 0;
            long position = 0;
            m_pMS = (IMediaSeeking)m_FilterGraph;
            try
            {
                hr = m_pMS.SetTimeFormat(TimeFormat.MediaTime);
                DsError.ThrowExceptionForHR(hr);
                hr = m_pMS.GetDuration(out duration);
                DsError.ThrowExceptionForHR(hr);
                // MediaTime counts in 100-nanosecond units, so pos = 2.5 seconds gives 25,000,000.
                // The stop position is set to the full duration, so playback runs from the new
                // point to the end.
                position = Convert.ToInt64(pos * 10000000);
                hr = m_pMS.SetPositions(new DsLong(position), AMSeekingSeekingFlags.AbsolutePositioning, new DsLong(duration), AMSeekingSeekingFlags.AbsolutePositioning);
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool IsPlay
        {
            get
            {
                return isPlaying;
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
                // Skip returns 0 while a filter was skipped, so this loop counts the filters. They
                // are then fetched one at a time and removed only afterwards, because removing
                // filters while enumerating would change the graph under the enumerator.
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
                    // Releases this wrapper's own reference after RemoveFilter has dropped the
                    // graph's reference.
                    Marshal.ReleaseComObject(FilterList[j]);
                }
                Marshal.ReleaseComObject(pEnum);
                FileHelper.WriteLog(string.Format("AudioControl移除Filter({0})个", filterCount));
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so Stop still clears its fields and raises
                // the event.
                FileHelper.WriteLog("AudioControl移除Filter失败");
                FileHelper.WriteLog(ex.Message);
            }
        }

        //停止播放并销毁资源
        public void Stop()
        {
            if (m_FilterGraph != null)
            {
                // m_pMC is set only on success; a graph that Play left midway was never run.
                if (m_pMC != null)
                {
                    m_pMC.Stop();
                }
                // Only the virtual card's pin is disconnected explicitly; RemoveAllFilters removes
                // the rest. A nonzero result is only logged.
                int hr = m_FilterGraph.Disconnect(pPinVSC);
                if (hr != 0)
                {
                    FileHelper.WriteLog("未断开Pin（虚拟声卡扬声器）");
                }
                else
                {
                    FileHelper.WriteLog("已断开Pin（虚拟声卡扬声器）");
                }
                RemoveAllFilters();
                m_pMC = null;
                m_pMS = null;
                defFilter = null;
                vscFilter = null;
                m_InputFilter = null;
                m_FilterGraph = null;
                pPinInput = null;
                pPinVSC = null;
                pPinDef = null;
                pPinTeeIn = null;
                pPinTeeOut = null;
                pPinTeeOut2 = null;
                m_InputGraph = null;
                // The fields are nulled first, so the wrappers they held are unreachable when the
                // collector runs.
                GC.Collect();
                // The event fires only when a graph existed, so calling Stop twice notifies
                // subscribers once.
                AudioComplete handler = OnAudioComplete;
                if (handler != null)
                {
                    handler(this, new EventArgs());
                }
            }
            // The flags are cleared even when there was no graph. This makes Resume throw and
            // Pause skip its graph call.
            isPlaying = false;
            isInitPlay = false;
        }

        //暂停播放
        public void Pause()
        {
            // Uses IMediaControl.Stop rather than Pause, and Resume restarts the graph with Run.
            // Before a finished Play, only the flags change.
            isPause = true;
            isPlaying = false;
            if (isInitPlay)
            {
                m_pMC.Stop();
            }
        }

        //获取当前播放位置（秒）
        private long GetAudioCurrent()
        {
            int hr;
            long current = 0;
            long stop = 0;
            m_pMS = (IMediaSeeking)m_FilterGraph;
            hr = m_pMS.SetTimeFormat(TimeFormat.MediaTime);
            DsError.ThrowExceptionForHR(hr);
            hr = m_pMS.GetPositions(out current, out stop);
            DsError.ThrowExceptionForHR(hr);
            // Integer division truncates, so a position of 35,000,000 units (3.5 s) returns 3. A
            // zero or negative position returns 0.
            if (current <= 0)
            {
                return 0;
            }
            return current / 10000000;
        }
    }
}
