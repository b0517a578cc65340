using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Flash75Core
{
    /// <summary>
    /// The window that shows a layer on the projector, the second screen.
    /// </summary>
    internal partial class frmProjector : Form
    {
        public frmProjector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the window borderless and black over the whole second screen.
        /// </summary>
        public void InitialSystem()
        {
            Screen projector = Screen.AllScreens.FirstOrDefault(s => !s.Primary) ?? Screen.PrimaryScreen;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = projector.Bounds;
            this.DispOff();
        }

        /// <summary>
        /// Shows the image at its own pixels; false when it cannot be read.
        /// </summary>
        public bool DispImage(string path)
        {
            try
            {
                Image image;
                using (FileStream stream = File.OpenRead(path))
                using (Image read = Image.FromStream(stream))
                {
                    image = new Bitmap(read);
                }
                this.DispOff();
                this.picLayer.Image = image;
                this.picLayer.Refresh();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Blanks the window.
        /// </summary>
        public void DispOff()
        {
            Image image = this.picLayer.Image;
            this.picLayer.Image = null;
            if (image != null) image.Dispose();
            this.picLayer.Refresh();
        }
    }
}
