/*
 * Holds nine video capture settings, all as strings, even numeric ones such as FPS.
 */
namespace Selbetia.MediaService
{
    public struct Video
    {
        public string UnlockFPS;
        public string Gamma;
        public string Filter;
        public string BaseHeight;
        public string BaseWidth;
        public string DisableAero;
        public string Downscale;
        public string FPS;
        public string Monitor;
    }
}
