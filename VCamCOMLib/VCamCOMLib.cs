/*
 * Declares the managed interop surface for a COM virtual-camera component: IVCamSDK is a dual
 * interface whose methods feed video from files, devices, screen regions or raw buffers and add
 * overlays, and VCamSDKClass is the coclass whose extern members the runtime forwards to the COM
 * object created from its CLSID. The event provider wraps that object's IConnectionPointContainer;
 * its constructor only stores the container, so Init must run afterwards before the connection
 * point or sink list is used.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace VCamCOMLib
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IVCamSDKEvents_SinkHelper : _IVCamSDKEvents
    {
        /// <summary>
        /// Connection cookie for this sink, starting at zero until a value is assigned.
        /// </summary>
        public int m_dwCookie;

        internal _IVCamSDKEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }

    internal sealed partial class _IVCamSDKEvents_EventProvider : _IVCamSDKEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Asks the container for the connection point matching the event interface's IID and keeps
        /// it, then starts an empty sink-helper list; it depends on the constructor having already
        /// set m_ConnectionPointContainer.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP;
            Guid iid = new Guid(new byte[] { 0xf2, 0x23, 0xfe, 0x8c, 0x63, 0xe8, 0x74, 0x46,
                                0x8a, 0xe8, 0x0b, 0x20, 0x51, 0x13, 0x00, 0x11 });
            // FindConnectionPoint takes the IID by ref and returns the point through pCP, so the
            // field is assigned only after the call returns.
            m_ConnectionPointContainer.FindConnectionPoint(ref iid, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// The cast performs a QueryInterface on a COM object and throws InvalidCastException if
        /// the object does not expose IConnectionPointContainer.
        /// </summary>
        public _IVCamSDKEvents_EventProvider(Object pContainer)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
        }
        
        /// <summary>
        /// Runs the same cleanup as the finalizer, then suppresses finalization so that cleanup is
        /// not repeated when the object is collected.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
   }


    /// <summary>
    /// Member order in a ComImport interface fixes the vtable slots and the DispIds fix the
    /// IDispatch member ids, so reordering members or changing ids breaks calls into the component.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("7DA47CCB-2362-48AA-9896-520CBE44EFF7")]
    public interface IVCamSDK
    {
        [DispId(1)]
        void SetLicenseCode([In, MarshalAs(UnmanagedType.BStr)] string pRegStr);
        [DispId(2)]
        void PlayVideoFile([In, MarshalAs(UnmanagedType.BStr)] string fileName);
        [DispId(5)]
        void PlayVideoDevice([In] int idx);
        [DispId(7)]
        void StopPlay();
        /// <summary>
        /// The buffer is passed by reference to its first byte, so callers pass a ref to element
        /// zero of an array holding the full width-by-height RGB24 image.
        /// </summary>
        [DispId(8)]
        void PlayBuffer([In] ref byte rgb24Buffer, [In] uint width, [In] uint height);
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT, which lets a whole
        /// array be handed over instead of a single byte reference.
        /// </summary>
        [DispId(9)]
        void PlayBufferEx([In, MarshalAs(UnmanagedType.Struct)] object rgb24Buffer, [In] uint width, [In] uint height);
        [DispId(10)]
        void CaptureScreen([In] int x, [In] int y, [In] uint width, [In] uint height);
        [DispId(11)]
        void StopCaptureScreen();
        [DispId(12)]
        void ChangeDefaultFPS([In] uint fps);
        [DispId(13)]
        void ChangeDefaultVideoSize([In] byte sizeType);
        [DispId(14)]
        void SetVCamDeviceName([In, MarshalAs(UnmanagedType.BStr)] string pDevName);
        [DispId(15)]
        void AddOverlay([In, MarshalAs(UnmanagedType.Struct)] object pRgb32Buffer, [In] uint width, [In] uint height, [In] int px, [In] int py, [In] uint whichOne);
        [DispId(16)]
        void AddText([MarshalAs(UnmanagedType.BStr)] string olText, [MarshalAs(UnmanagedType.BStr)] string ftName, [In] int ftSize, [In] int ftStyle, [In] int ftColor, [In] int bkColor, [In] int px, [In] int py, [In] int bkType, [In] int whichOne);
        [DispId(17)]
        void SetCustomSize([In] bool useCustomSize, [In] uint width, [In] uint height);
        [DispId(18)]
        void SetResizeParam([In] uint interlaced, [In] uint keep_aspect);
    }

    /// <summary>
    /// The ComSourceInterfaces string is double-null terminated and names the event interface that
    /// clients subscribe to through _IVCamSDKEvents_Event.
    /// </summary>
    [ComImport, ComSourceInterfaces("VCamCOMLib._IVCamSDKEvents\0\0"), ClassInterface(ClassInterfaceType.None), Guid("61E348C4-CEA8-48B6-A7AE-87B6D04590AE"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class VCamSDKClass : IVCamSDK, VCamSDK, _IVCamSDKEvents_Event
    {
        /// <summary>
        /// Extern members carry no body; each call is routed to the COM object behind this
        /// instance, and the DispIds here must match those in IVCamSDK.
        /// </summary>
        [DispId(1)]
        public virtual extern void SetLicenseCode([In, MarshalAs(UnmanagedType.BStr)] string pRegStr);
        [DispId(2)]
        public virtual extern void PlayVideoFile([In, MarshalAs(UnmanagedType.BStr)] string fileName);
        [DispId(5)]
        public virtual extern void PlayVideoDevice([In] int idx);
        [DispId(7)]
        public virtual extern void StopPlay();
        [DispId(8)]
        public virtual extern void PlayBuffer([In] ref byte rgb24Buffer, [In] uint width, [In] uint height);
        [DispId(9)]
        public virtual extern void PlayBufferEx([In, MarshalAs(UnmanagedType.Struct)] object rgb24Buffer, [In] uint width, [In] uint height);
        [DispId(10)]
        public virtual extern void CaptureScreen([In] int x, [In] int y, [In] uint width, [In] uint height);
        [DispId(11)]
        public virtual extern void StopCaptureScreen();
        [DispId(12)]
        public virtual extern void ChangeDefaultFPS([In] uint fps);
        [DispId(13)]
        public virtual extern void ChangeDefaultVideoSize([In] byte sizeType);
        [DispId(14)]
        public virtual extern void SetVCamDeviceName([In, MarshalAs(UnmanagedType.BStr)] string pDevName);
        [DispId(15)]
        public virtual extern void AddOverlay([In, MarshalAs(UnmanagedType.Struct)] object pRgb32Buffer, [In] uint width, [In] uint height,[In] int px,[In] int py,[In] uint whichOne);
        [DispId(16)]
        public virtual extern void AddText([MarshalAs(UnmanagedType.BStr)] string olText, [MarshalAs(UnmanagedType.BStr)] string ftName, [In] int ftSize, [In] int ftStyle, [In] int ftColor, [In] int bkColor, [In] int px, [In] int py, [In] int bkType, [In] int whichOne);
        [DispId(17)]
        public virtual extern void SetCustomSize([In] bool useCustomSize, [In] uint width, [In] uint height);
        [DispId(18)]
        public virtual extern void SetResizeParam([In] uint interlaced, [In] uint keep_aspect);
    }
}
