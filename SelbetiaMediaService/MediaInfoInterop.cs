/*
 * Declares the P/Invoke entry points into the native MediaInfo library, all using stdcall, UTF-16
 * strings and exact export names. A caller creates a handle with MediaInfo_New, opens a file on
 * it, reads metadata through Get, GetI, Inform or Count_Get, and then closes and deletes it. Every
 * later call takes that handle as its first argument. Counts, indices and string results all cross
 * the boundary as IntPtr, so they match the native pointer width in both 32- and 64-bit processes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Selbetia.MediaService
{
    internal static class MediaInfoInterop
    {
        /// <summary>
        /// Returns the handle that every other call here needs. Nothing in this class frees it, so
        /// each handle must eventually reach MediaInfo_Delete.
        /// </summary>
        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_New();

        /// <summary>
        /// Once a handle has been deleted it must not be passed to any other call.
        /// </summary>
        [DllImport("MediaInfo.dll", SetLastError=false, CharSet=CharSet.Unicode, ExactSpelling=true, PreserveSig=true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern void MediaInfo_Delete(IntPtr Handle);

        /// <summary>
        /// The result is a native size value, not a bool; in MediaInfo it counts the files opened,
        /// and zero means the open failed.
        /// </summary>
        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_Open(IntPtr Handle, [MarshalAs(UnmanagedType.LPWStr)] string FileName);

        [DllImport("MediaInfo.dll", SetLastError=false, CharSet=CharSet.Unicode, ExactSpelling=true, PreserveSig=true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern void MediaInfo_Close(IntPtr Handle);

        /// <summary>
        /// The report comes back as a raw pointer, so the marshaller neither converts nor frees it;
        /// the caller reads it, for example with Marshal.PtrToStringUni.
        /// </summary>
        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_Inform(IntPtr Handle, IntPtr Reserved);

        /// <summary>
        /// Selects the field by numeric Parameter index, whereas Get selects it by name. Both
        /// identify the stream by kind and by number.
        /// </summary>
        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_GetI(IntPtr Handle, IntPtr StreamKind, IntPtr StreamNumber, IntPtr Parameter, IntPtr KindOfInfo);

        /// <summary>
        /// Like Inform, this returns an unmarshalled pointer to UTF-16 text rather than a managed
        /// string.
        /// </summary>
        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_Get(IntPtr Handle, IntPtr StreamKind, IntPtr StreamNumber, [MarshalAs(UnmanagedType.LPWStr)] string Parameter, IntPtr KindOfInfo, IntPtr KindOfSearch);

        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_Option(IntPtr Handle, [MarshalAs(UnmanagedType.LPWStr)] string Option, [MarshalAs(UnmanagedType.LPWStr)] string Value);

        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_State_Get(IntPtr Handle);

        [DllImport("MediaInfo.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = true, CallingConvention = CallingConvention.StdCall), SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MediaInfo_Count_Get(IntPtr Handle, IntPtr StreamKind, IntPtr StreamNumber);
    }
}
