namespace Selbetia.MediaService
{
    public class FrmSetting
    {
        /// <summary>
        /// The scenes file beside the program, whose source sections the scene-source dialogs read
        /// and write.
        /// </summary>
        public static string _scenesXConfigFileName = FileHelper.CURRENT_DIR + "scenes.xconfig";
    }
}
