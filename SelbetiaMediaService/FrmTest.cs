/*
 * Creates the test form and gives it a cursor built from the Pencil resource bytes, read through a
 * short-lived memory stream.
 */
using System.Windows.Forms;
using Selbetia.MediaService.Properties;
using System.IO;

namespace Selbetia.MediaService
{
    public partial class FrmTest : Form
    {
        public FrmTest()
        {
            InitializeComponent();
            using (MemoryStream stream = new MemoryStream(Resources.Pencil))
            {
                this.Cursor = new Cursor(stream);
            }
        }
    }
}
