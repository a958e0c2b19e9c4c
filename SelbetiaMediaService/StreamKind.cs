/*
 * Stream categories whose underlying values run from General = 0 to Image = 5.
 */
namespace Selbetia.MediaService
{
    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Chapters,
        Image,
    };
}
