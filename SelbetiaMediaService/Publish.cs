/*
 * Carries sixteen publishing settings as a plain struct with no logic. Every value is held as
 * text, including flags and numbers such as Delay.
 */
namespace Selbetia.MediaService
{
    /// <summary>
    /// Being a value type, assigning it copies all sixteen fields.
    /// </summary>
    public struct Publish
    {
        public string LowLatencyMethod;
        public string LatencyFactor;
        public string BindToIP;
        public string StartStreamHotkey;
        public string StopStreamHotkey;
        public string SavePath;
        public string SaveToFile;
        public string Delay;
        public string KeepRecording;
        public string AutoReconnectTimeout;
        public string AutoReconnect;
        public string LowLatencyMode;
        public string URL;
        public string PlayPath;
        public string Mode;
        public string Service;
    }
}
