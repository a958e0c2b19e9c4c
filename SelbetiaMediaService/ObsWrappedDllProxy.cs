/*
 * Binds a native library chosen at runtime to ordinary C# methods. LoadDll loads the module
 * through kernel32, looks up each export by its exact name, and turns every address it finds into
 * a typed delegate. Each public wrapper calls its delegate only when the module handle is non-zero
 * and that delegate was bound; otherwise it returns a neutral value (0, 0.0, "error" or a null
 * list), so a missing export never throws. The shared state is just the handle and the delegate
 * fields, so LoadDll must run before any wrapper does real work, and UnloadDll, which the
 * finalizer also runs, frees the module. Strings cross either through default delegate marshalling
 * or as null-ended UTF-16 byte arrays, and the two device-list getters decode a fixed buffer that
 * is split on "###".
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;


namespace Selbetia.MediaService
{
    public class ObsWrappedDllProxy
    {
        /// <summary>
        /// Sequential layout with an inline fixed-size field, so the struct's native size comes
        /// from SizeConst rather than from whatever array is assigned at runtime.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct AudioList
        {
            /// <summary>
            /// SizeConst is 100*52 = 5200, a count of characters for ByValTStr.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=(100*52))]
            public byte[] audiolist;
        };

        // Declare PInvoke signatures for the Win32 functions used to load the library.
        [DllImport("kernel32.dll", SetLastError = false)]
        public static extern int GetLastError();

        /// <summary>
        /// Export names are matched exactly and with case, so "OBSWrappedGetFPS" below must keep
        /// its spelling even though its delegate is named differently.
        /// </summary>
        [DllImport("Kernel32")]
        public static extern IntPtr GetProcAddress(IntPtr handle, String funcname);

        /// <summary>
        /// The handle is widened to a long by LoadDll, and a zero result is treated as a failed
        /// load.
        /// </summary>
        [DllImport("Kernel32")]
        public static extern IntPtr LoadLibrary(String funcname);

        /// <summary>
        /// Called only from UnloadDll, and only while the stored handle is non-zero, so a module is
        /// freed at most once per load.
        /// </summary>
        [DllImport("Kernel32")]
        public static extern int FreeLibrary(IntPtr handle);
        
        /// <summary>
        /// A value of 0 means no module is loaded. Every wrapper checks it together with its own
        /// delegate before calling native code. Held as a long, so a 64-bit handle stays whole.
        /// </summary>
        private long _mHModule;

        /// <summary>
        /// None of these delegate types carries an UnmanagedFunctionPointer attribute, so the
        /// defaults of GetDelegateForFunctionPointer apply: ANSI for string parameters and a
        /// four-byte Win32 BOOL for each bool.
        /// </summary>
        private delegate uint DllObsWrappedInit();

        /// <summary>
        /// Each delegate field is null until LoadDll finds its export, and it stays null if the
        /// export is missing, which sends its wrapper to the fallback value.
        /// </summary>
        private DllObsWrappedInit _dllObsWrappedInit;

        private delegate uint DllObsWrappedSetParameterFile();
        private DllObsWrappedSetParameterFile _dllObsWrappedSetParameterFile;

        
        private delegate uint DllObsWrappedUpdateParameterFile();
        private DllObsWrappedUpdateParameterFile _dllObsWrappedUpdateParameterFile;

        private delegate uint DllObsWrappedStart(bool bPriview);
        private DllObsWrappedStart _dllObsWrappedStart;

        private delegate uint DllObsWrappedStop();
        private DllObsWrappedStop _dllObsWrappedStop;

        private delegate string DllObsWrappedTest();
        private DllObsWrappedTest _dllObsWrappedTest;

        private delegate double DllObsWrappedGetDroppedFrames();
        private DllObsWrappedGetDroppedFrames _dllObsWrappedGetDroppedFrames;

        private delegate double DllObsWrappedGetFps();
        private DllObsWrappedGetFps _dllObsWrappedGetFps;

        private delegate double DllObsWrappedGetSendRate();
        private DllObsWrappedGetSendRate _dllObsWrappedGetSendRate;

        private delegate uint DllObsWrappedDestroy();
        private DllObsWrappedDestroy _dllObsWrappedDestroy;

        private delegate uint DllObsWrappedSetSourceRender(string wParam, bool render);
        private DllObsWrappedSetSourceRender _dllObsWrappedSetSourceRender;

        private delegate uint DllObsWrappedGetNetStatus();
        private DllObsWrappedGetNetStatus _dllObsWrappedGetNetStatus;

        private delegate uint DllObsWrappedChangeScene(
            int sceneID,
            int x, int y,
            int cx, int cy
        );
        private DllObsWrappedChangeScene _dllObsWrappedChangeScene;

        private delegate uint DllObsWrappedFitToScreen(int sceneID);
        private DllObsWrappedFitToScreen _dllObsWrappedFitToScreen;

        private delegate uint DllObsWrappedCenterScreen(int sceneID, bool horizontal, bool vertical);
        private DllObsWrappedCenterScreen _dllObsWrappedCenterScreen;

        private delegate uint DllObsWrappedSaveScreenSetting(int w, int h);
        private DllObsWrappedSaveScreenSetting _dllObsWrappedSaveScreenSetting;

        private delegate uint DllObsWrappedSetPublishString(string key, string value);
        private DllObsWrappedSetPublishString _dllObsWrappedSetPublishString;

        private delegate uint DllObsWrappedSetString(string section, string key, string value);
        private DllObsWrappedSetString _dllObsWrappedSetString;

        private delegate uint DllObsWrappedSetInt(string section, string key, int number);
        private DllObsWrappedSetInt _dllObsWrappedSetInt;

        private delegate uint DllObsWrappedSetFloat(string section, string key, float number);
        private DllObsWrappedSetFloat _dllObsWrappedSetFloat;

        /// <summary>
        /// Takes byte arrays instead of strings, so the caller's own encoding reaches native code
        /// unchanged; the wrapper fills them with UTF-16 and a trailing null.
        /// </summary>
        private delegate uint DllObsWrappedCameraSetString(byte[] key, byte[] value);
        private DllObsWrappedCameraSetString _dllObsWrappedCameraSetString;

        private delegate uint DllObsWrappedCameraSetInt(string key, int number);
        private DllObsWrappedCameraSetInt _dllObsWrappedCameraSetInt;

        private delegate uint DllObsWrappedCameraSetFloat(string key, float number);
        private DllObsWrappedCameraSetFloat _dllObsWrappedCameraSetFloat;

        /// <summary>
        /// Same byte-array form as the camera string setter, so the device name crosses as UTF-16
        /// and not ANSI.
        /// </summary>
        private delegate uint DllObsWrappedSetAudioDevice(byte[] deviceName);
        private DllObsWrappedSetAudioDevice _dllObsWrappedSetAudioDevice;


        private delegate uint DllObsWrappedXconfigSetString(int itemID, string key, string value);
        private DllObsWrappedXconfigSetString _dllObsWrappedXconfigSetString;

        private delegate uint DllObsWrappedXconfigAddString(int itemID, string key, string value);
        private DllObsWrappedXconfigAddString _dllObsWrappedXconfigAddString;

        private delegate uint DllObsWrappedXconfigRemoveString(int itemID, string key);
        private DllObsWrappedXconfigRemoveString _dllObsWrappedXconfigRemoveString;

        private delegate uint DllObsWrappedXconfigSetInt(int itemID, string key, int value);
        private DllObsWrappedXconfigSetInt _dllObsWrappedXconfigSetInt;

        private delegate uint DllObsWrappedGetMicPeak();
        private DllObsWrappedGetMicPeak _dllObsWrappedGetMicPeak;

        private delegate uint DllObsWrappedGetMicMax();
        private DllObsWrappedGetMicMax _dllObsWrappedGetMicMax;

        private delegate uint DllObsWrappedGetMicMag();
        private DllObsWrappedGetMicMag _dllObsWrappedGetMicMag;

        private delegate uint DllObsWrappedSetPlayerPause();
        private DllObsWrappedSetPlayerPause _dllObsWrappedSetPlayerPause;

        /// <summary>
        /// The window handle is passed through as a raw IntPtr, and its lifetime stays with the
        /// caller.
        /// </summary>
        private delegate uint DllObsWrappedSetOutPutWindow(IntPtr hOutPutWnd, int Widht, int Height);
        private DllObsWrappedSetOutPutWindow _dllObsWrappedSetOutPutWindow;

        private delegate float DllObsWrappedMidiaPlayerGetPosition();
        private DllObsWrappedMidiaPlayerGetPosition _dllObsWrappedMidiaPlayerGetPosition;

        /// <summary>
        /// Native code returns an int here, and the public wrapper widens it to float.
        /// </summary>
        private delegate int DllObsWrappedMidiaPlayerSetPosition(float f_pos);
        private DllObsWrappedMidiaPlayerSetPosition _dllObsWrappedMidiaPlayerSetPosition;

        /// <summary>
        /// Returns a 64-bit value, unlike the uint returned by most other exports.
        /// </summary>
        private delegate long DllObsWrappedMidiaPlayerGetLength();
        private DllObsWrappedMidiaPlayerGetLength _dllObsWrappedMidiaPlayerGetLength;

        private delegate int DllObsWrappedDataSectionGetInt(int itemID, string pKey);
        private DllObsWrappedDataSectionGetInt _dllObsWrappedDataSectionGetInt;

        /// <summary>
        /// Native code writes into the array the wrapper supplies, so the array size set in the
        /// wrapper bounds what can come back.
        /// </summary>
        private delegate int DllObsWrappedGetAudioDevices(byte[] audioDevices);
        private DllObsWrappedGetAudioDevices _dllObsWrappedGetAudioDevices;

        private delegate int DllObsWrappedSetAudioDeviceByID(int audioDeviceID);
        private DllObsWrappedSetAudioDeviceByID _dllObsWrappedSetAudioDeviceByID;

        private delegate int DllObsWrappedGetInnerAudioDevices(byte[] audioDevices);
        private DllObsWrappedGetInnerAudioDevices _dllObsWrappedGetInnerAudioDevices;


        /// <summary>
        /// Resolves one export and wraps it as a delegate of type t. It returns null instead of
        /// throwing when the export is missing, and LoadDll stores that null in the field so the
        /// wrapper can check it.
        /// </summary>
        private static Delegate GetAddress(long dllModule, string functionname, Type t)
        {
            // Rebuilds an IntPtr from the stored long, because the handle is kept as a long across
            // the class.
            IntPtr address = GetProcAddress(new IntPtr(dllModule), functionname);

            // A zero address means the module has no export by this name.
            if (address == IntPtr.Zero)
            {
                return null;
            }

            // The returned delegate calls straight into the module, so it is only valid while the
            // module stays loaded; every wrapper therefore checks the handle as well.
            return Marshal.GetDelegateForFunctionPointer(address, t);
        }




        /// <summary>
        /// Starts with no module and no bound delegates, so every wrapper returns its fallback
        /// until LoadDll succeeds.
        /// </summary>
        public ObsWrappedDllProxy()
        {
            _mHModule = 0;


            _dllObsWrappedInit = null;
            _dllObsWrappedSetParameterFile = null;
            _dllObsWrappedUpdateParameterFile = null;
            _dllObsWrappedStart = null;
            _dllObsWrappedStop = null;
            _dllObsWrappedTest = null;
            _dllObsWrappedDestroy = null;
            _dllObsWrappedGetDroppedFrames = null;
            _dllObsWrappedGetFps = null;
            _dllObsWrappedGetSendRate = null;
            _dllObsWrappedSetSourceRender = null;
            _dllObsWrappedGetNetStatus = null;
            _dllObsWrappedChangeScene = null;
            _dllObsWrappedFitToScreen = null;
            _dllObsWrappedSaveScreenSetting = null;
            _dllObsWrappedSetPublishString = null;
            _dllObsWrappedSetInt = null;
            _dllObsWrappedSetFloat = null;
            _dllObsWrappedSetString = null;
            _dllObsWrappedCameraSetString = null;
            _dllObsWrappedCameraSetInt = null;
            _dllObsWrappedCameraSetFloat = null;
            _dllObsWrappedSetAudioDevice = null;
            _dllObsWrappedXconfigSetString = null;
            _dllObsWrappedXconfigAddString = null;
            _dllObsWrappedXconfigRemoveString = null;
            _dllObsWrappedCenterScreen = null;
            _dllObsWrappedXconfigSetInt = null;
            _dllObsWrappedGetMicPeak = null;
            _dllObsWrappedGetMicMax = null;
            _dllObsWrappedGetMicMag = null;
            _dllObsWrappedSetPlayerPause = null;
            _dllObsWrappedSetOutPutWindow = null;
            _dllObsWrappedMidiaPlayerGetPosition = null;
            _dllObsWrappedMidiaPlayerSetPosition = null;
            _dllObsWrappedMidiaPlayerGetLength = null;
            _dllObsWrappedDataSectionGetInt = null;
            _dllObsWrappedGetAudioDevices = null;
            _dllObsWrappedSetAudioDeviceByID = null;
            _dllObsWrappedGetInnerAudioDevices = null;
        }

        /// <summary>
        /// Frees the module when the object is collected. This only releases the library; it does
        /// not call the native destroy export, so any native shutdown has to be requested by the
        /// caller first.
        /// </summary>
        ~ObsWrappedDllProxy()
        {
            this.UnloadDll();
        }

        /// <summary>
        /// Returns false only when the module itself cannot be loaded, and in that case no export
        /// is bound. A second call frees the module loaded before and rebinds every export from
        /// the new one.
        /// </summary>
        public bool LoadDll(string strdllname)
        {
            // Releases any module from an earlier call before loading, so the handle never refers
            // to two libraries at once.
            UnloadDll();
            // Load the library
            _mHModule = LoadLibrary(strdllname).ToInt64();

            // On failure the delegates from an earlier load stay assigned, but the zero handle
            // still keeps every wrapper on its fallback path.
            if (0 == _mHModule)
            {
                return false;
            }


            // Each export is looked up on its own, so a module that lacks some exports still
            // loads, and only the wrappers for those exports fall back to their neutral values.
            _dllObsWrappedInit = (DllObsWrappedInit)GetAddress(_mHModule, "OBSWrappedInit", typeof(DllObsWrappedInit));

            _dllObsWrappedSetParameterFile = (DllObsWrappedSetParameterFile)GetAddress(_mHModule, "OBSWrappedSetParameterFile", typeof(DllObsWrappedSetParameterFile));

            _dllObsWrappedUpdateParameterFile = (DllObsWrappedUpdateParameterFile)GetAddress(_mHModule, "OBSWrappedUpdateParameterFile", typeof(DllObsWrappedUpdateParameterFile));

            _dllObsWrappedStart = (DllObsWrappedStart)GetAddress(_mHModule, "OBSWrappedStart", typeof(DllObsWrappedStart));

            _dllObsWrappedStop = (DllObsWrappedStop)GetAddress(_mHModule, "OBSWrappedStop", typeof(DllObsWrappedStop));

            _dllObsWrappedTest = (DllObsWrappedTest)GetAddress(_mHModule, "OBSWrappedTest", typeof(DllObsWrappedTest));

            _dllObsWrappedDestroy = (DllObsWrappedDestroy)GetAddress(_mHModule, "OBSWrappedDestroy", typeof(DllObsWrappedDestroy));

            _dllObsWrappedGetDroppedFrames = (DllObsWrappedGetDroppedFrames)GetAddress(_mHModule, "OBSWrappedGetDroppedFrames", typeof(DllObsWrappedGetDroppedFrames));

            // The export name uses "FPS" in capitals while the delegate type is named "Fps"; the
            // string must match the module's export exactly.
            _dllObsWrappedGetFps = (DllObsWrappedGetFps)GetAddress(_mHModule, "OBSWrappedGetFPS", typeof(DllObsWrappedGetFps));

            _dllObsWrappedGetSendRate = (DllObsWrappedGetSendRate)GetAddress(_mHModule, "OBSWrappedGetSendRate", typeof(DllObsWrappedGetSendRate));

            _dllObsWrappedGetNetStatus = (DllObsWrappedGetNetStatus)GetAddress(_mHModule, "OBSWrappedGetNetStatus", typeof(DllObsWrappedGetNetStatus));

            

            _dllObsWrappedSetSourceRender = (DllObsWrappedSetSourceRender)GetAddress(_mHModule, "OBSWrappedSetSourceRender", typeof(DllObsWrappedSetSourceRender));

            _dllObsWrappedChangeScene = (DllObsWrappedChangeScene)GetAddress(_mHModule, "OBSWrappedChangeScene", typeof(DllObsWrappedChangeScene));
            _dllObsWrappedFitToScreen = (DllObsWrappedFitToScreen)GetAddress(_mHModule, "OBSWrappedFitToScreen", typeof(DllObsWrappedFitToScreen));
            _dllObsWrappedSaveScreenSetting = (DllObsWrappedSaveScreenSetting)GetAddress(_mHModule, "OBSWrappedSaveScreenSetting", typeof(DllObsWrappedSaveScreenSetting));
            _dllObsWrappedSetPublishString = (DllObsWrappedSetPublishString)GetAddress(_mHModule, "OBSWrappedSetPublishString", typeof(DllObsWrappedSetPublishString));
            _dllObsWrappedSetString = (DllObsWrappedSetString)GetAddress(_mHModule, "OBSWrappedSetString", typeof(DllObsWrappedSetString));
            _dllObsWrappedSetInt = (DllObsWrappedSetInt)GetAddress(_mHModule, "OBSWrappedSetInt", typeof(DllObsWrappedSetInt));
            _dllObsWrappedSetFloat = (DllObsWrappedSetFloat)GetAddress(_mHModule, "OBSWrappedSetFloat", typeof(DllObsWrappedSetFloat));
            _dllObsWrappedCameraSetString = (DllObsWrappedCameraSetString)GetAddress(_mHModule, "OBSWrappedCameraSetString", typeof(DllObsWrappedCameraSetString));

            _dllObsWrappedCameraSetInt = (DllObsWrappedCameraSetInt)GetAddress(_mHModule, "OBSWrappedCameraSetInt", typeof(DllObsWrappedCameraSetInt));
            _dllObsWrappedCameraSetFloat = (DllObsWrappedCameraSetFloat)GetAddress(_mHModule, "OBSWrappedCameraSetFloat", typeof(DllObsWrappedCameraSetFloat));
            _dllObsWrappedSetAudioDevice = (DllObsWrappedSetAudioDevice)GetAddress(_mHModule, "OBSWrappedSetAudioDevice", typeof(DllObsWrappedSetAudioDevice));
            _dllObsWrappedXconfigSetString = (DllObsWrappedXconfigSetString)GetAddress(_mHModule, "OBSWrappedXconfigSetString", typeof(DllObsWrappedXconfigSetString));
            _dllObsWrappedXconfigAddString = (DllObsWrappedXconfigAddString)GetAddress(_mHModule, "OBSWrappedXconfigAddString", typeof(DllObsWrappedXconfigAddString));
            _dllObsWrappedXconfigRemoveString = (DllObsWrappedXconfigRemoveString)GetAddress(_mHModule, "OBSWrappedXconfigRemoveString", typeof(DllObsWrappedXconfigRemoveString));
            _dllObsWrappedCenterScreen = (DllObsWrappedCenterScreen)GetAddress(_mHModule, "OBSWrappedCenterScreen", typeof(DllObsWrappedCenterScreen));
            _dllObsWrappedXconfigSetInt = (DllObsWrappedXconfigSetInt)GetAddress(_mHModule, "OBSWrappedXconfigSetInt", typeof(DllObsWrappedXconfigSetInt));
            _dllObsWrappedGetMicPeak = (DllObsWrappedGetMicPeak)GetAddress(_mHModule, "OBSWrappedGetMicPeak", typeof(DllObsWrappedGetMicPeak));
            _dllObsWrappedGetMicMax = (DllObsWrappedGetMicMax)GetAddress(_mHModule, "OBSWrappedGetMicMax", typeof(DllObsWrappedGetMicMax));
            _dllObsWrappedGetMicMag = (DllObsWrappedGetMicMag)GetAddress(_mHModule, "OBSWrappedGetMicMag", typeof(DllObsWrappedGetMicMag));
            _dllObsWrappedSetPlayerPause = (DllObsWrappedSetPlayerPause)GetAddress(_mHModule, "OBSWrappedSetPlayerPause", typeof(DllObsWrappedSetPlayerPause));
            _dllObsWrappedSetOutPutWindow = (DllObsWrappedSetOutPutWindow)GetAddress(_mHModule, "OBSWrappedSetOutPutWindow", typeof(DllObsWrappedSetOutPutWindow));
            _dllObsWrappedMidiaPlayerGetPosition = (DllObsWrappedMidiaPlayerGetPosition)GetAddress(_mHModule, "OBSWrappedMidiaPlayerGetPosition", typeof(DllObsWrappedMidiaPlayerGetPosition));
            _dllObsWrappedMidiaPlayerSetPosition = (DllObsWrappedMidiaPlayerSetPosition)GetAddress(_mHModule, "OBSWrappedMidiaPlayerSetPosition", typeof(DllObsWrappedMidiaPlayerSetPosition));
            _dllObsWrappedMidiaPlayerGetLength = (DllObsWrappedMidiaPlayerGetLength)GetAddress(_mHModule, "OBSWrappedMidiaPlayerGetLength", typeof(DllObsWrappedMidiaPlayerGetLength));
            _dllObsWrappedDataSectionGetInt = (DllObsWrappedDataSectionGetInt)GetAddress(_mHModule, "OBSWrappedDataSectionGetInt", typeof(DllObsWrappedDataSectionGetInt));
            _dllObsWrappedGetAudioDevices = (DllObsWrappedGetAudioDevices)GetAddress(_mHModule, "OBSWrappedGetAudioDevices", typeof(DllObsWrappedGetAudioDevices));
            _dllObsWrappedSetAudioDeviceByID = (DllObsWrappedSetAudioDeviceByID)GetAddress(_mHModule, "OBSWrappedSetAudioDeviceByID", typeof(DllObsWrappedSetAudioDeviceByID));
            _dllObsWrappedGetInnerAudioDevices = (DllObsWrappedGetInnerAudioDevices)GetAddress(_mHModule, "OBSWrappedGetInnerAudioDevices", typeof(DllObsWrappedGetInnerAudioDevices));


            // True means only that the module loaded; individual exports may still be unbound.
            return true;
        }

        /// <summary>
        /// Frees the module and resets the handle to 0. From then on, every wrapper takes its
        /// fallback path, even though the delegates stay assigned.
        /// </summary>
        public void UnloadDll()
        {
            // The zero check lets UnloadDll run repeatedly, for example from the finalizer after
            // an explicit call, without freeing the module twice.
            if (0 != _mHModule)
            {
                FreeLibrary(new IntPtr(_mHModule));
                // Resetting to zero turns every wrapper off at once, without clearing the delegate
                // fields one by one.
                _mHModule = 0;
            }

            
        }

        /// <summary>
        /// The string result is produced by delegate return marshalling of the native value.
        /// </summary>
        public string ObsWrappedTest()
        {
            if (0 != _mHModule && null != _dllObsWrappedTest)
            {
                return (_dllObsWrappedTest());
            }

            // "error" is the fallback whenever the module or this export is unavailable, so a
            // caller cannot tell that case from a native result with the same text.
            return ("error");
        }

        /// <summary>
        /// Returns the native uint unchanged, or 0 when there is no module or export; 0 is
        /// therefore ambiguous and may also be a genuine native result.
        /// </summary>
        public uint ObsWrappedInit()
        {
            if (0 != _mHModule && null != _dllObsWrappedInit)
            {
                return (_dllObsWrappedInit());
            }

            return (0);
        }

        public uint ObsWrappedSetParameterFile()
        {
            if (0 != _mHModule && null != _dllObsWrappedSetParameterFile)
            {
                return (_dllObsWrappedSetParameterFile());
            }

            return (0);
        }

        public uint ObsWrappedUpdateParameterFile()
        {
            if (0 != _mHModule && null != _dllObsWrappedUpdateParameterFile)
            {
                return (_dllObsWrappedUpdateParameterFile());
            }

            
            return (0);
        }


        /// <summary>
        /// bPriview defaults to true, and it reaches native code as a four-byte BOOL.
        /// </summary>
        public uint ObsWrappedStart( bool bPriview = true)
        {
            if (0 != _mHModule && null != _dllObsWrappedStart)
            {
                return (_dllObsWrappedStart(bPriview));
            }

            return (0);
        }

        public uint ObsWrappedStop()
        {
            if (0 != _mHModule && null != _dllObsWrappedStop)
            {
                return (_dllObsWrappedStop());
            }

            return (0);
        }

        public uint ObsWrappedDestroy()
        {
            if (0 != _mHModule && null != _dllObsWrappedDestroy)
            {
                return (_dllObsWrappedDestroy());
            }

            return (0);
        }

        /// <summary>
        /// The three statistics getters fall back to 0.0, so a value of 0.0 can also mean that
        /// nothing is loaded.
        /// </summary>
        public double ObsWrappedGetDroppedFrames()
        {
            if (0 != _mHModule && null != _dllObsWrappedGetDroppedFrames)
            {
                return (_dllObsWrappedGetDroppedFrames());
            }

            return (0.0);
        }


        public double ObsWrappedGetFPS()
        {
            if (0 != _mHModule && null != _dllObsWrappedGetFps)
            {
                return (_dllObsWrappedGetFps());
            }

            return (0.0);
        }

        public double ObsWrappedGetSendRate()
        {
            if (0 != _mHModule && null != _dllObsWrappedGetSendRate)
            {
                return (_dllObsWrappedGetSendRate());
            }

            return (0.0);
        }

        public uint ObsWrappedGetNetStatus()
        {
            if (0 != _mHModule && null != _dllObsWrappedGetNetStatus)
            {
                return (_dllObsWrappedGetNetStatus());
            }
            return (0);
        }

        /// <summary>
        /// wParam is marshalled as an ANSI string by default, so characters outside the system code
        /// page may not arrive intact.
        /// </summary>
        public uint ObsWrappedSetSourceRender(string wParam, bool render)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetSourceRender)
            {
                return (_dllObsWrappedSetSourceRender(wParam, render));
            }
            return (0);
        }


        /// <summary>
        /// Forwards the scene id and four integers in the same order; no range check is done on
        /// this side.
        /// </summary>
        public uint ObsWrappedChangeScene(int sceneID, 
            int x, int y,
            int cx, int cy)
        {
            if (0 != _mHModule && null != _dllObsWrappedChangeScene)
            {
                return (_dllObsWrappedChangeScene(sceneID, x, y, cx, cy) );
            }
			return (0);
        }

        public uint ObsWrappedFitToScreen(int sceneID)
        {
            if (0 != _mHModule && null != _dllObsWrappedFitToScreen)
            {
                return (_dllObsWrappedFitToScreen(sceneID));
            }
            return (0);
        }

        public uint ObsWrappedSaveScreenSetting(int w, int h)
        {
            if (0 != _mHModule && null != _dllObsWrappedSaveScreenSetting)
            {
                return (_dllObsWrappedSaveScreenSetting(w,h));
            }
            return (0);
        }

        public uint ObsWrappedSetPublishString(string key, string value)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetPublishString)
            {
                return (_dllObsWrappedSetPublishString(key, value));
            }
            return (0);
        }



        public uint ObsWrappedSetString(string section,string key, string value)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetString)
            {
                return (_dllObsWrappedSetString(section, key, value));
            }
            return (0);
        }

        public uint ObsWrappedSetInt(string section, string key, int value)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetInt)
            {
                return (_dllObsWrappedSetInt(section, key, value));
            }
            return (0);
        }

        public uint ObsWrappedSetFloat(string section, string key,  float value)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetFloat)
            {
                return (_dllObsWrappedSetFloat(section, key, value));
            }
            return (0);
        }


        /// <summary>
        /// Unlike the other string setters, which go through default delegate string marshalling
        /// (ANSI), key and value are encoded here as UTF-16 byte arrays, each ended by a null
        /// character; a null key or value is sent as an empty string.
        /// </summary>
        public uint ObsWrappedCameraSetString(string key, string value)
        {
            // Both strings are encoded only after the guard, so nothing is allocated when the call
            // is going to fall back.
            if (0 != _mHModule && null != _dllObsWrappedCameraSetString)
            {
                // Encoding.Unicode is little-endian UTF-16, two bytes per character for text in
                // the basic plane.
                System.Text.Encoding unicode = System.Text.Encoding.Unicode;

                // The appended "\0" becomes two zero bytes, which gives native code a terminator;
                // for example "ab" becomes 6 bytes: a, 0, b, 0, 0, 0.
                byte[] b_key = unicode.GetBytes(key + "\0");
                byte[] b_value = unicode.GetBytes(value + "\0");


                return (_dllObsWrappedCameraSetString(b_key, b_value));
            }
            return (0);
        }

        /// <summary>
        /// Unlike the camera string setter, key goes through default ANSI marshalling here.
        /// </summary>
        public uint ObsWrappedCameraSetInt(string key, int value)
        {
            if (0 != _mHModule && null != _dllObsWrappedCameraSetInt)
            {
                return (_dllObsWrappedCameraSetInt(key,  value));
            }
            return (0);
        }

        public uint ObsWrappedCameraSetFloat(string key, float value)
        {
            if (0 != _mHModule && null != _dllObsWrappedCameraSetFloat)
            {
                return (_dllObsWrappedCameraSetFloat(key,  value));
            }
            return (0);
        }
        /// <summary>
        /// The name is trimmed before sending: when splitting at '(' gives exactly two parts, only
        /// the second part is sent. Otherwise the whole name is sent. The trim happens after the
        /// guard, so a null deviceName throws only when the export is bound.
        /// </summary>
        public uint ObsWrappedSetAudioDevice(string deviceName)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetAudioDevice)
            {
                String outdevicesname = deviceName;
                // The split below works on the result of this Replace, not on deviceName itself.
                var correctString = deviceName.Replace('(', '(');
                string[] stringlist = correctString.Split('(');
                // Exactly one '(' gives two parts. For example, "Mic (USB)" splits into "Mic " and
                // "USB)", and "USB)" is what gets sent, closing bracket included; no '(' or two or
                // more keep the full name.
                if (stringlist.Length == 2)
	            {
                    // Only the text after the bracket is kept; the text before it, including its
                    // trailing space, is dropped.
                    outdevicesname = stringlist[1];
		        }
                else
                {
                    // Covers a name with no '(' and a name with several, and in both cases the
                    // name is sent unchanged.
                    outdevicesname = deviceName;
                }
                
                System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                // The bytes are passed without any marshalling conversion, so the native side
                // receives UTF-16 and not ANSI, ended by a null character.
                byte[] b_deviceName = unicode.GetBytes(outdevicesname + "\0");


                // Returns the native result unchanged; the trimmed name is not reported back to
                // the caller.
                return (_dllObsWrappedSetAudioDevice(b_deviceName));
            }
            return (0);
        }

        /// <summary>
        /// The three Xconfig string calls share the same form: an integer item id plus
        /// ANSI-marshalled strings, each forwarded unchanged.
        /// </summary>
        public uint ObsWrappedXconfigSetString(int itemID, string key, string value)
        {
            if (0 != _mHModule && null != _dllObsWrappedXconfigSetString)
            {
                return (_dllObsWrappedXconfigSetString(itemID, key, value));
            }
            return (0);
        }

        public uint ObsWrappedXconfigAddString(int itemID, string key, string value)
        {
            if (0 != _mHModule && null != _dllObsWrappedXconfigAddString)
            {
                return (_dllObsWrappedXconfigAddString(itemID, key, value));
            }
            return (0);
        }
        /// <summary>
        /// Removal takes only the item id and the key.
        /// </summary>
        public uint ObsWrappedXconfigRemoveString(int itemID, string key)
        {
            if (0 != _mHModule && null != _dllObsWrappedXconfigRemoveString)
            {
                return (_dllObsWrappedXconfigRemoveString(itemID, key));
            }
            return (0);
        }
        /// <summary>
        /// Both flags cross as four-byte BOOL values, and the wrapper does no check on the scene
        /// id.
        /// </summary>
        public uint ObsWrappedCenterScreen(int sceneID, bool horizontal, bool vertical)
        {
            if (0 != _mHModule && null != _dllObsWrappedCenterScreen)
            {
                return (_dllObsWrappedCenterScreen(sceneID, horizontal, vertical));
            }
            return (0);
        }
        public uint ObsWrappedXconfigSetInt(int itemID, string key, int value)
        {
            if (0 != _mHModule && null != _dllObsWrappedXconfigSetInt)
            {
                return (_dllObsWrappedXconfigSetInt(itemID, key, value));
            }
            return (0);
        }
        

        public uint ObsWrappedGetMicPeak()
        {
            if (0 != _mHModule && null != _dllObsWrappedGetMicPeak)
            {
                return (_dllObsWrappedGetMicPeak());
            }
            return (0);
        }

        public uint ObsWrappedGetMicMax()
        {
            if (0 != _mHModule && null != _dllObsWrappedGetMicMax)
            {
                return (_dllObsWrappedGetMicMax());
            }
            return (0);
        }
        public uint ObsWrappedGetMicMag()
        {
            if (0 != _mHModule && null != _dllObsWrappedGetMicMag)
            {
                return (_dllObsWrappedGetMicMag());
            }
            return (0);
        }

        public uint ObsWrappedSetPlayerPause()
        {
            if (0 != _mHModule && null != _dllObsWrappedSetPlayerPause)
            {
                return (_dllObsWrappedSetPlayerPause());
            }
            return (0);
        }

        /// <summary>
        /// Width and height are forwarded as given; the wrapper does not check them against the
        /// window.
        /// </summary>
        public uint ObsWrappedSetOutPutWindow(IntPtr hOutPutWnd, int Widht, int Height)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetOutPutWindow)
            {
                return (_dllObsWrappedSetOutPutWindow(hOutPutWnd,Widht,Height));
            }
            return (0);
        }
        /// <summary>
        /// Falls back to 0.0f, which cannot be told apart from a real position of zero.
        /// </summary>
        public float ObsWrappedMidiaPlayerGetPosition()
        {
            if (0 != _mHModule && null != _dllObsWrappedMidiaPlayerGetPosition)
            {
                return (_dllObsWrappedMidiaPlayerGetPosition());
            }
            return (0.0f);
        }

        /// <summary>
        /// The native int result is converted to float here, so a status such as 1 comes back as
        /// 1.0f.
        /// </summary>
        public float ObsWrappedMidiaPlayerSetPosition(float f_pos)
        {
            if (0 != _mHModule && null != _dllObsWrappedMidiaPlayerSetPosition)
            {
                return (_dllObsWrappedMidiaPlayerSetPosition(f_pos));
            }
            return (0.0f);
        }
        /// <summary>
        /// Passes the 64-bit length through unchanged and falls back to 0.
        /// </summary>
        public long ObsWrappedMidiaPlayerGetLength()
        {
            if (0 != _mHModule && null != _dllObsWrappedMidiaPlayerGetLength)
            {
                return (_dllObsWrappedMidiaPlayerGetLength());
            }
            return (0);
        }
        /// <summary>
        /// pKey is marshalled as ANSI; the fallback 0 is ambiguous with a stored value of 0.
        /// </summary>
        public int ObsWrappedDataSectionGetInt(int itemID, string pKey)
        {
            if (0 != _mHModule && null != _dllObsWrappedDataSectionGetInt)
            {
                return (_dllObsWrappedDataSectionGetInt(itemID, pKey));
            }
            return (0);
        }

        /// <summary>
        /// Fills audioDeviceList from a native list joined by "###". It returns 1 with the list
        /// when the export is bound, and 0 with a null list when it is not, so callers must check
        /// for null before using the list.
        /// </summary>
        public int ObsWrappedGetAudioDevices(out String[] audioDeviceList)
        {
            int i_result = 0;

            
            if (0 != _mHModule && null != _dllObsWrappedGetAudioDevices)
            {
                 // 1000 bytes hold 500 UTF-16 characters, and this is the upper limit on what
                 // native code can return for the whole list.
                 byte[] devices = new byte[1000];
                 // The native return value is held only briefly, because it is overwritten by the
                 // length check below.
                 i_result = (_dllObsWrappedGetAudioDevices(devices));
                 // The whole buffer is decoded, including its unused zero tail, which the next
                 // step removes.
                 String  str = System.Text.Encoding.Unicode.GetString(devices);
                 
                 // Only trailing nulls are removed, so the list ends at the last non-null
                 // character and not at the first terminator.
                 String str_temp1 = str.TrimEnd('\0');
                 // "###" holds no regex metacharacters here, so this is a plain literal split; for
                 // example "A###B" gives ["A", "B"], and an empty buffer gives [""].
                 audioDeviceList = Regex.Split(str_temp1, "###", RegexOptions.None);
                 
                 // Regex.Split always returns at least one element, so this path sets 1 even when
                 // native code wrote nothing.
                 if (audioDeviceList.Length == 0)
                 {
                     i_result = 0;
                 }
                 else
                 {
                     i_result = 1;
                 }
            }
            else
            {
                // An out parameter must be assigned on every path; null here means that nothing
                // was queried.
                audioDeviceList = null;
            }

            return (i_result);

        }


        /// <summary>
        /// Returns the native int unchanged, or 0 when there is no module or export.
        /// </summary>
        public int ObsWrappedSetAudioDeviceByID(int audioDeviceID)
        {
            if (0 != _mHModule && null != _dllObsWrappedSetAudioDeviceByID)
            {

                return (_dllObsWrappedSetAudioDeviceByID(audioDeviceID));
            }
            return (0);

        }

        /// <summary>
        /// Follows the same steps as ObsWrappedGetAudioDevices, but calls a separate export: a
        /// 1000-byte UTF-16 buffer, trailing nulls trimmed, a split on "###", and a null list when
        /// nothing is bound.
        /// </summary>
        public int ObsWrappedGetInnerAudioDevices(out String[] audioDeviceList)
        {
            int i_result = 0;


            if (0 != _mHModule && null != _dllObsWrappedGetInnerAudioDevices)
            {
                // The same 500-character limit applies to this list.
                byte[] devices = new byte[1000];
                i_result = (_dllObsWrappedGetInnerAudioDevices(devices));
                
                String str = System.Text.Encoding.Unicode.GetString(devices);

                String str_temp1 = str.TrimEnd('\0');
                // An empty result still gives a one-element array holding "", so the result below
                // is 1 whenever the export is bound.
                audioDeviceList = Regex.Split(str_temp1, "###", RegexOptions.None);

                if (audioDeviceList.Length == 0)
                {
                    i_result = 0;
                }
                else
                {
                    i_result = 1;
                }
            }
            else
            {
                audioDeviceList = null;
            }

            return (i_result);

        }
    }
}
