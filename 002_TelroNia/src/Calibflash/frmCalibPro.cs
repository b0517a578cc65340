using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Flash75Core;
using TelroNia;

namespace Calibflash
{
    /// <summary>
    /// Main window of the maintenance tool: connects to the controller, reads and writes its
    /// setting memory through machine-setting files, and sends command files, logging the replies.
    /// Each menu handler shows its dialog or question and then calls the internal method doing
    /// the work, so the work itself runs without any modal window.
    /// </summary>
    internal partial class frmCalibPro : Form
    {
        /// <summary>
        /// Files are read and written as UTF-8 without a byte order mark.
        /// </summary>
        private static readonly Encoding FileEncoding = new UTF8Encoding(false);

        private readonly ProcDevice _ProcDevice = new ProcDevice();

        public frmCalibPro()
        {
            InitializeComponent();
            this.Icon = TerminalPro.Properties.Resources.Calibflash;
        }

        private void frmCalibPro_Load(object sender, EventArgs e)
        {
            // 設定ファイルの読み込み (Flash75API.InitializeSystem と同じ)
            qsbase.QSinit();
            ShowConnectStatus();
        }

        private void frmCalibPro_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 接続中なら切断し、設定ファイルを書き戻す (Flash75API.FinalizeSystem と同じ)
            if (_ProcDevice.machin_open_check())
            {
                _ProcDevice.machin_close();
            }
            qsbase.QSend();
        }

        #region Menu
        private void mnuConnect_Click(object sender, EventArgs e)
        {
            Connect();
        }

        private void mnuDisconnect_Click(object sender, EventArgs e)
        {
            Disconnect();
        }

        private void mnuRead_Click(object sender, EventArgs e)
        {
            ReadMachineSetting();
        }

        private void mnuSaveAs_Click(object sender, EventArgs e)
        {
            dlgSave.Title = Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_SAVEAS_MACHINESETTING);
            if (dlgSave.ShowDialog(this) == DialogResult.OK)
            {
                SaveMachineSetting(dlgSave.FileName);
            }
        }

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            dlgOpen.Title = Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_OPEN_MACHINESETTING);
            if (dlgOpen.ShowDialog(this) == DialogResult.OK)
            {
                OpenMachineSetting(dlgOpen.FileName);
            }
        }

        private void mnuWrite_Click(object sender, EventArgs e)
        {
            if (!CheckConnect())
            {
                return;
            }
            if (MessageBox.Show(this, Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_WRITE_INFO), this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            if (WriteMachineSetting())
            {
                MessageBox.Show(this, Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_COMPLETE), this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void mnuRunCommandFile_Click(object sender, EventArgs e)
        {
            if (!CheckConnect())
            {
                return;
            }
            dlgOpen.Title = Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_OPEN_COMMANDFILE);
            if (dlgOpen.ShowDialog(this) == DialogResult.OK)
            {
                RunCommandFile(dlgOpen.FileName);
            }
        }

        private void mnuSaveLog_Click(object sender, EventArgs e)
        {
            dlgSave.Title = Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_SAVEAS_LOGFILE);
            if (dlgSave.ShowDialog(this) == DialogResult.OK)
            {
                SaveLog(dlgSave.FileName);
            }
        }
        #endregion

        #region Work
        /// <summary>
        /// Opens the controller unless it is open already, then shows the connection state.
        /// </summary>
        internal void Connect()
        {
            if (!_ProcDevice.machin_open_check())
            {
                _ProcDevice.machin_open();
            }
            ShowConnectStatus();
        }

        /// <summary>
        /// Closes the controller if it is open, then shows the connection state.
        /// </summary>
        internal void Disconnect()
        {
            if (_ProcDevice.machin_open_check())
            {
                _ProcDevice.machin_close();
            }
            ShowConnectStatus();
        }

        /// <summary>
        /// Reads the controller's setting memory (up to and including the EOF line) into the
        /// setting text box, one line per memory line.
        /// </summary>
        internal bool ReadMachineSetting()
        {
            if (!CheckConnect())
            {
                return false;
            }
            List<string> lines = new List<string>();
            if (_ProcDevice.initial_read(ref lines) != enCommStatus.COMM_OK)
            {
                return false;
            }
            txtSetting.Text = string.Join("\r\n", lines);
            return true;
        }

        /// <summary>
        /// Saves the non-empty lines of the setting text box as a machine-setting file.
        /// </summary>
        internal void SaveMachineSetting(string path)
        {
            File.WriteAllLines(path, SettingLines(), FileEncoding);
        }

        /// <summary>
        /// Loads a machine-setting file into the setting text box.
        /// </summary>
        internal void OpenMachineSetting(string path)
        {
            txtSetting.Text = string.Join("\r\n", File.ReadAllLines(path, FileEncoding));
        }

        /// <summary>
        /// Writes the non-empty lines of the setting text box into the controller's memory
        /// (it is cleared first). No question is asked here; the menu handler asks.
        /// </summary>
        internal bool WriteMachineSetting()
        {
            if (!CheckConnect())
            {
                return false;
            }
            List<string> lines = SettingLines();
            return _ProcDevice.initial_write(ref lines) == enCommStatus.COMM_OK;
        }

        /// <summary>
        /// Sends each non-empty line of a command file to the controller, logging the command
        /// ("> ") and its reply ("< "). Stops at the first failed command and logs its status.
        /// </summary>
        internal bool RunCommandFile(string path)
        {
            if (!CheckConnect())
            {
                return false;
            }
            foreach (string line in File.ReadAllLines(path, FileEncoding))
            {
                string command = line.Trim();
                if (command.Length == 0)
                {
                    continue;
                }
                AppendLog("> " + command);
                string reply;
                // execute_command は末尾の CR 込みでコマンドを判定する
                enCommStatus status = _ProcDevice.execute_command(command + "\r", out reply);
                if (status != enCommStatus.COMM_OK)
                {
                    AppendLog("< " + status);
                    return false;
                }
                AppendLog("< " + reply.Replace("\r", ""));
            }
            return true;
        }

        /// <summary>
        /// Saves the log text box as it is.
        /// </summary>
        internal void SaveLog(string path)
        {
            File.WriteAllText(path, txtLog.Text, FileEncoding);
        }
        #endregion

        private void ShowConnectStatus()
        {
            lblStatus.Text = Flash75msg.Message(_ProcDevice.machin_open_check()
                ? Flash75msg.enMsg.CALIC_MSG_CONNECT : Flash75msg.enMsg.CALIC_MSG_DISCONNECT);
        }

        /// <summary>
        /// True when connected; otherwise shows "not connected" in the status label.
        /// </summary>
        private bool CheckConnect()
        {
            if (_ProcDevice.machin_open_check())
            {
                return true;
            }
            lblStatus.Text = Flash75msg.Message(Flash75msg.enMsg.CALIC_MSG_NOT_CONNECT);
            return false;
        }

        private List<string> SettingLines()
        {
            return txtSetting.Lines.Where(l => l.Length > 0).ToList();
        }

        private void AppendLog(string text)
        {
            txtLog.AppendText(text + "\r\n");
        }
    }
}
