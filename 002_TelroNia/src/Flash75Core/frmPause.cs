using System.Windows.Forms;

namespace Flash75Core
{
    /// <summary>
    /// The small window shown while a run pauses.
    /// </summary>
    internal partial class frmPause : Form
    {
        public frmPause()
        {
            InitializeComponent();
            this.Text = Flash75msg.Message(Flash75msg.enMsg.F75_MSG_MODEL);
        }
    }
}
