/*
 * Holds sixteen video encoder settings as plain string fields with no defaults or validation.
 */
namespace Selbetia.MediaService
{
    public struct VideoEncoding
    {
        /// <summary>
        /// Flags such as UseBufferSize and UseCBR are strings too, so callers must parse them
        /// before use.
        /// </summary>
        public string UseBufferSize;
        public string PadCBR;
        public string UseCBR;
        public string UseNVENC;
        public string QSVUseVideoEncoderSettings;
        public string UseQSV;
        public string CustomSettings;
        public string UseCustomSettings;
        public string UseCFR;
        public string KeyframeInterval;
        public string NVENCPreset;
        public string X264Profile;
        public string Quality;
        public string Preset;
        public string MaxBitrate;
        public string BufferSize;
    }
}
