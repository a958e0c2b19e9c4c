namespace Selbetia.MediaService.Properties
{
    /// <summary>
    /// The images and the pen cursor of Resources.resx, strongly typed.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("Selbetia.MediaService.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static byte[] Pencil
        {
            get { return (byte[])ResourceManager.GetObject("Pencil", resourceCulture); }
        }

        internal static System.Drawing.Bitmap camera
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("camera", resourceCulture); }
        }

        internal static System.Drawing.Bitmap camera_hui
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("camera_hui", resourceCulture); }
        }

        internal static System.Drawing.Bitmap dummy
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dummy", resourceCulture); }
        }

        internal static System.Drawing.Bitmap normal
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("normal", resourceCulture); }
        }

        internal static System.Drawing.Bitmap text
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("text", resourceCulture); }
        }

        internal static System.Drawing.Bitmap tool_huabi
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("tool_huabi", resourceCulture); }
        }

        internal static System.Drawing.Bitmap tool_huabi2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("tool_huabi2", resourceCulture); }
        }

        internal static System.Drawing.Bitmap tool_jiantou
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("tool_jiantou", resourceCulture); }
        }

        internal static System.Drawing.Bitmap tool_jiantou2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("tool_jiantou2", resourceCulture); }
        }

        internal static System.Drawing.Bitmap yuan
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("yuan", resourceCulture); }
        }

        internal static System.Drawing.Bitmap yuan2
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("yuan2", resourceCulture); }
        }
    }
}
