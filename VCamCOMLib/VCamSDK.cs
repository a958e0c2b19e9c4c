using System.Runtime.InteropServices;

namespace VCamCOMLib
{
    /// <summary>
    /// The coclass interface of VCamSDKClass: new VCamSDK() makes the COM object, which is seen
    /// through IVCamSDK's methods and the events of _IVCamSDKEvents.
    /// </summary>
    [ComImport, Guid("7DA47CCB-2362-48AA-9896-520CBE44EFF7"), CoClass(typeof(VCamSDKClass))]
    public interface VCamSDK : IVCamSDK, _IVCamSDKEvents_Event
    {
    }

    /// <summary>
    /// The component's outgoing (event) interface; its IID is the one Init looks up.
    /// </summary>
    [ComImport, Guid("8CFE23F2-E863-4674-8AE8-0B2051130011"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IVCamSDKEvents
    {
    }

    /// <summary>
    /// The managed event view of _IVCamSDKEvents; its provider connects sinks to the component.
    /// </summary>
    [ComVisible(false), ComEventInterface(typeof(_IVCamSDKEvents), typeof(_IVCamSDKEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IVCamSDKEvents_Event
    {
    }

    internal sealed partial class _IVCamSDKEvents_EventProvider
    {
        /// <summary>
        /// Unadvises every sink that the connection point still holds, then releases the point.
        /// Before Init nothing is connected, and nothing is done.
        /// </summary>
        public void Finalize()
        {
            if (m_ConnectionPoint == null)
            {
                return;
            }
            foreach (_IVCamSDKEvents_SinkHelper sink in m_aEventSinkHelpers)
            {
                m_ConnectionPoint.Unadvise(sink.m_dwCookie);
            }
            Marshal.ReleaseComObject(m_ConnectionPoint);
            m_ConnectionPoint = null;
        }
    }
}
