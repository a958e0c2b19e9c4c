/*
 * Bundles one value of each settings group into a single internal aggregate.
 */
namespace Selbetia.MediaService
{
    internal struct UntitledStruct
    {
        public Audio Audio;
        public Video Video;
        public VideoEncoding VideoEncoding;
        public AudioEncoding AudioEncoding;
        public Publish Publish;
        public General General;
    }
}
