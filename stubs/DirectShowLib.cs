// Stand-in for DirectShowLib, which no registry serves and which needs Windows' DirectShow. Only the
// members that MediaControl, AudioControl2 and the driver setups call. Devices come from
// devices.txt (DeviceList); a graph records its filters, their pins and the connections between them.
using System;
using System.Collections.Generic;
using System.IO;
using Stubs;

namespace DirectShowLib
{
    /// <summary>Device categories, named as the Category column of devices.txt.</summary>
    public static class FilterCategory
    {
        /// <summary>
        /// These categories are strings matched against devices.txt, whereas DirectShowLib's
        /// FilterCategory fields are Guids.
        /// </summary>
        public static readonly string AudioInputDevice = "AudioInputDevice";
        public static readonly string VideoInputDevice = "VideoInputDevice";
        public static readonly string AudioRendererCategory = "AudioRendererCategory";
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
    }

    public static class TimeFormat
    {
        public static readonly Guid MediaTime = new Guid("7b785574-8c82-11cf-bc0c-00aa00ac74f6");
    }

    public enum PinDirection { Input, Output }

    public enum EventCode { Complete = 1, ErrorAbort = 3 }

    [Flags]
    public enum AMSeekingSeekingFlags { AbsolutePositioning = 1 }

    public class DsLong
    {
        private readonly long value;
        public DsLong(long value) { this.value = value; }
        public long ToInt64() { return value; }
    }

    public static class DsError
    {
        /// <summary>
        /// Any negative HRESULT becomes a plain Exception carrying the hex code, whereas
        /// DirectShowLib throws a COMException or the exception that Marshal maps the HRESULT to.
        /// </summary>
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
                throw new Exception(string.Format("HRESULT 0x{0:X8}", hr));
        }
    }

    internal static class HR
    {
        public const int S_OK = 0, S_FALSE = 1;
        public const int E_POINTER = unchecked((int)0x80004003), E_FAIL = unchecked((int)0x80004005);
        public const int E_ABORT = unchecked((int)0x80004004), E_INVALIDARG = unchecked((int)0x80070057);
        public const int FILE_NOT_FOUND = unchecked((int)0x80070002), NOT_FOUND = unchecked((int)0x80040216);
        public const int ALREADY_CONNECTED = unchecked((int)0x80040204);
    }

    /// <summary>
    /// Mon here is the moniker's display string, whereas DirectShowLib's DsDevice.Mon is an
    /// IMoniker.
    /// </summary>
    public class DsDevice
    {
        public string Name { get; private set; }
        /// <summary>The device's moniker, the path a graph creates its filter from.</summary>
        public string Mon { get; private set; }

        public static DsDevice[] GetDevicesOfCat(string category)
        {
            return DeviceList.Read(category).ConvertAll(d => new DsDevice { Name = d.Name, Mon = d.Moniker }).ToArray();
        }
    }

    public interface IPin { }

    public interface IBaseFilter
    {
        int Stop();
    }

    public interface IEnumFilters
    {
        int Next(int cFilters, IBaseFilter[] ppFilter, IntPtr pcFetched);
        int Skip(int cFilters);
        int Reset();
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter filter, string name);
        int RemoveFilter(IBaseFilter filter);
        int EnumFilters(out IEnumFilters ppEnum);
        int Connect(IPin ppinOut, IPin ppinIn);
        int Disconnect(IPin ppin);
        int AddSourceFilter(string fileName, string filterName, out IBaseFilter ppFilter);
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(string moniker, object bindContext, string filterName, out IBaseFilter ppFilter);
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public interface IMediaEventEx
    {
        int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout);
        int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2);
        int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
    }

    public interface IMediaSeeking
    {
        int SetTimeFormat(Guid pFormat);
        int GetDuration(out long pDuration);
        int GetPositions(out long pCurrent, out long pStop);
        int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder pfg);
        int FindPin(object pSource, PinDirection pindir, Guid? category, Guid? mediaType, bool fUnconnected, int index, out IPin ppPin);
    }

    internal class Pin : IPin
    {
        public PinDirection Direction;
        public Guid Category;
        public Pin Peer;
    }

    internal class Filter : IBaseFilter
    {
        public readonly List<Pin> Pins = new List<Pin>();
        public long Duration;
        public bool FileSource;

        public Filter(PinDirection direction, Guid category)
        {
            Pins.Add(new Pin { Direction = direction, Category = category });
        }

        public int Stop() { return HR.S_OK; }
    }

    public static class DsFindPin
    {
        public static IPin ByCategory(IBaseFilter filter, Guid category, int index)
        {
            Filter f = filter as Filter;
            if (f == null)
                return null;
            List<Pin> pins = f.Pins.FindAll(p => p.Category == category);
            return index < pins.Count ? pins[index] : null;
        }
    }

    public class FilterGraph : IFilterGraph2, IMediaControl, IMediaEventEx, IMediaSeeking
    {
        private readonly List<IBaseFilter> filters = new List<IBaseFilter>();
        private long position;
        private long stopPosition;

        public int AddFilter(IBaseFilter filter, string name)
        {
            if (filter == null)
                return HR.E_POINTER;
            filters.Add(filter);
            return HR.S_OK;
        }

        /// <summary>
        /// A capture device gets a filter with one capture output pin, any other device one input
        /// pin; a moniker that the list lacks is not found.
        /// </summary>
        public int AddSourceFilterForMoniker(string moniker, object bindContext, string filterName, out IBaseFilter ppFilter)
        {
            ppFilter = null;
            DeviceEntry device = DeviceList.Find(d => d.Moniker == moniker);
            if (device == null)
                return HR.NOT_FOUND;
            bool capture = device.Category != FilterCategory.AudioRendererCategory;
            ppFilter = new Filter(capture ? PinDirection.Output : PinDirection.Input, capture ? PinCategory.Capture : Guid.Empty);
            return AddFilter(ppFilter, filterName);
        }

        /// <summary>A file source: one output pin, its duration read from a WAV header.</summary>
        public int AddSourceFilter(string fileName, string filterName, out IBaseFilter ppFilter)
        {
            ppFilter = null;
            if (!File.Exists(fileName))
                return HR.FILE_NOT_FOUND;
            Filter source = new Filter(PinDirection.Output, Guid.Empty) { FileSource = true };
            // Only a 16-bit PCM WAV gets a duration. Any other existing file is accepted with
            // duration zero, whereas DirectShow picks a source filter for the file's type or
            // fails.
            WavFile wav = WavFile.TryRead(fileName);
            if (wav != null)
                source.Duration = wav.Frames * 10000000L / wav.SampleRate;
            ppFilter = source;
            return AddFilter(ppFilter, filterName);
        }

        public int RemoveFilter(IBaseFilter filter)
        {
            Filter f = filter as Filter;
            if (f != null)
                f.Pins.ForEach(p => Disconnect(p));
            return filters.Remove(filter) ? HR.S_OK : HR.E_FAIL;
        }

        public int EnumFilters(out IEnumFilters ppEnum)
        {
            ppEnum = new FilterEnum(filters.ToArray());
            return HR.S_OK;
        }

        /// <summary>
        /// Pins are linked directly, with no media type negotiation and no intermediate filters,
        /// unlike IGraphBuilder.Connect, which may insert filters between them.
        /// </summary>
        public int Connect(IPin ppinOut, IPin ppinIn)
        {
            Pin output = ppinOut as Pin, input = ppinIn as Pin;
            if (output == null || input == null)
                return HR.E_POINTER;
            if (output.Peer != null || input.Peer != null)
                return HR.ALREADY_CONNECTED;
            if (output.Direction != PinDirection.Output || input.Direction != PinDirection.Input)
                return HR.E_INVALIDARG;
            output.Peer = input;
            input.Peer = output;
            return HR.S_OK;
        }

        public int Disconnect(IPin ppin)
        {
            Pin pin = ppin as Pin;
            if (pin == null)
                return HR.E_POINTER;
            if (pin.Peer == null)
                return HR.S_FALSE;
            pin.Peer.Peer = null;
            pin.Peer = null;
            return HR.S_OK;
        }

        /// <summary>
        /// S_FALSE, still changing to running, while a file source has its first data to cue; a
        /// graph fed only by live capture devices has nothing to cue and runs at once (S_OK).
        /// </summary>
        public int Run() { return filters.Exists(f => f is Filter && ((Filter)f).FileSource) ? HR.S_FALSE : HR.S_OK; }

        public int Stop() { return HR.S_OK; }

        /// <summary>Nothing here queues graph events, so none ever waits.</summary>
        public int GetEvent(out EventCode lEventCode, out IntPtr lParam1, out IntPtr lParam2, int msTimeout)
        {
            lEventCode = 0;
            lParam1 = lParam2 = IntPtr.Zero;
            return HR.E_ABORT;
        }

        public int FreeEventParams(EventCode lEvCode, IntPtr lParam1, IntPtr lParam2) { return HR.S_OK; }

        /// <summary>
        /// Ignored: no window message is ever posted, as nothing queues events.
        /// </summary>
        public int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData) { return HR.S_OK; }

        public int SetTimeFormat(Guid pFormat)
        {
            return pFormat == TimeFormat.MediaTime ? HR.S_OK : HR.E_INVALIDARG;
        }

        public int GetDuration(out long pDuration)
        {
            pDuration = 0;
            foreach (IBaseFilter f in filters)
                if (f is Filter)
                    pDuration = Math.Max(pDuration, ((Filter)f).Duration);
            return HR.S_OK;
        }

        public int GetPositions(out long pCurrent, out long pStop)
        {
            pCurrent = position;
            pStop = stopPosition;
            return HR.S_OK;
        }

        /// <summary>
        /// Both seeking flags are ignored and both positions are taken as absolute, whereas
        /// DirectShow also honours relative and no-positioning flags; pStop is stored without a
        /// check.
        /// </summary>
        public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
        {
            long duration;
            GetDuration(out duration);
            if (pCurrent.ToInt64() < 0 || pCurrent.ToInt64() > duration)
                return HR.E_INVALIDARG;
            position = pCurrent.ToInt64();
            stopPosition = pStop.ToInt64();
            return HR.S_OK;
        }
    }

    internal class FilterEnum : IEnumFilters
    {
        private readonly IBaseFilter[] items;
        private int next;

        public FilterEnum(IBaseFilter[] items) { this.items = items; }

        /// <summary>
        /// pcFetched is never written, whereas IEnumFilters::Next stores the count of filters
        /// fetched through it.
        /// </summary>
        public int Next(int cFilters, IBaseFilter[] ppFilter, IntPtr pcFetched)
        {
            int fetched = 0;
            while (fetched < cFilters && next < items.Length)
                ppFilter[fetched++] = items[next++];
            return fetched == cFilters ? HR.S_OK : HR.S_FALSE;
        }

        public int Skip(int cFilters)
        {
            next += cFilters;
            return next <= items.Length ? HR.S_OK : HR.S_FALSE;
        }

        public int Reset()
        {
            next = 0;
            return HR.S_OK;
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private IGraphBuilder graph;

        public int SetFiltergraph(IGraphBuilder pfg)
        {
            graph = pfg;
            return pfg == null ? HR.E_POINTER : HR.S_OK;
        }

        /// <summary>
        /// mediaType is ignored, whereas DirectShow's FindPin also requires a matching media type.
        /// </summary>
        public int FindPin(object pSource, PinDirection pindir, Guid? category, Guid? mediaType, bool fUnconnected, int index, out IPin ppPin)
        {
            ppPin = null;
            Filter filter = pSource as Filter;
            if (filter == null || graph == null)
                return HR.E_POINTER;
            List<Pin> pins = filter.Pins.FindAll(p => p.Direction == pindir && (category == null || p.Category == category) && (!fUnconnected || p.Peer == null));
            if (index >= pins.Count)
                return HR.NOT_FOUND;
            ppPin = pins[index];
            return HR.S_OK;
        }
    }
}
