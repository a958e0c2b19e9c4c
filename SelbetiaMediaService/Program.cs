using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selbetia.MediaService
{
    static class Program
    {
        /// <summary>
        /// Shows the drawing toolbox at the stored position, as FrmCanvas.ShowToolBox does, until it
        /// closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FrmToolBox toolBox = new FrmToolBox();
            toolBox.Location = new Point(ToolBoxConfig.PosX, ToolBoxConfig.PosY);
            toolBox.StartPosition = FormStartPosition.Manual;
            Application.Run(toolBox);
        }
    }
}
