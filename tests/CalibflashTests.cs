using System;
using System.IO;
using System.Linq;
using Calibflash;
using Flash75Core;
using TelroNia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs C1-C5 of Calibflash, through the main window's own methods, on the controller
    /// stand-in. The window is shown, so its Load runs QSinit as when the program starts, and
    /// closed, so FormClosing disconnects and runs QSend.
    /// </summary>
    [Collection("controller")]
    public class CalibflashTests
    {
        private static string Msg(Flash75msg.enMsg id)
        {
            return Flash75msg.Message(id);
        }

        /// <summary>
        /// Close in finally runs FormClosing even when an assertion throws, so the connection is
        /// dropped and QSend runs before the next test starts.
        /// </summary>
        private static void WithWindow(Action<frmCalibPro> job)
        {
            using (frmCalibPro form = new frmCalibPro())
            {
                form.Show();
                try
                {
                    job(form);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        /// <summary>
        /// GetTempFileName creates an empty file; File.WriteAllText writes UTF-8 without a byte
        /// order mark, the same encoding the window reads.
        /// </summary>
        private static string TempFile(string text = "")
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void C1_ConnectsAndDisconnectsAndShowsWhich()
        {
            WithWindow(form =>
            {
                // A separate ProcDevice is expected to follow the form's Connect and Disconnect,
                // so the test relies on the open state being shared between instances.
                ProcDevice device = new ProcDevice();
                Assert.Equal(Msg(Flash75msg.enMsg.CALIC_MSG_DISCONNECT), form.lblStatus.Text);

                form.Connect();
                Assert.True(device.machin_open_check());
                Assert.Equal(Msg(Flash75msg.enMsg.CALIC_MSG_CONNECT), form.lblStatus.Text);

                form.Disconnect();
                Assert.False(device.machin_open_check());
                Assert.Equal(Msg(Flash75msg.enMsg.CALIC_MSG_DISCONNECT), form.lblStatus.Text);
                // A new port reporting RS_ERR_NOT_OPEN on Close shows the link itself is closed,
                // not only the label.
                Assert.Equal(enStatus.RS_ERR_NOT_OPEN, new RS232CPort().Close());
            });
        }

        [Fact]
        public void C2_C3_ReadsSavesOpensAndWritesTheSettingMemory()
        {
            string original = TempFile(), changed = TempFile();
            try
            {
                WithWindow(form =>
                {
                    form.Connect();

                    // C2: read and save
                    Assert.True(form.ReadMachineSetting());
                    form.SaveMachineSetting(original);
                    string[] memory = File.ReadAllLines(original);
                    Assert.Equal("Type=16", memory[0]);
                    Assert.StartsWith("PRODUCTNO=", memory[1]);
                    Assert.Equal("EOF", memory.Last());
                    // The saved file equals the text box only because the read gave no empty
                    // lines, which SaveMachineSetting would drop.
                    Assert.Equal(memory, form.txtSetting.Lines);

                    // C3: open a changed file, write it, read it back
                    string[] lines = memory.Take(memory.Length - 1).Concat(new[] { "CALIBTEST=1", "EOF" }).ToArray();
                    // The changed memory is the original with CALIBTEST=1 put just before EOF,
                    // e.g. [Type=16, PRODUCTNO=…, …, EOF] becomes [Type=16, PRODUCTNO=…, …,
                    // CALIBTEST=1, EOF].
                    File.WriteAllLines(changed, lines);
                    form.OpenMachineSetting(changed);
                    Assert.True(form.WriteMachineSetting());
                    // Clearing the box proves the next read fills it from the controller and does
                    // not just leave the opened file in place.
                    form.txtSetting.Text = "";
                    Assert.True(form.ReadMachineSetting());
                    Assert.Equal(lines, form.txtSetting.Lines);

                    // the original memory goes back
                    form.OpenMachineSetting(original);
                    Assert.True(form.WriteMachineSetting());
                    Assert.True(form.ReadMachineSetting());
                    Assert.Equal(memory, form.txtSetting.Lines);
                });
            }
            finally
            {
                File.Delete(original);
                File.Delete(changed);
            }
        }

        [Fact]
        public void C4_C5_RunsACommandFileAndSavesTheLog()
        {
            // The empty line is skipped by RunCommandFile, so five commands give ten log lines.
            string commands = TempFile("VR\r\n\r\nMA 0,0\r\nRP\r\nM 10,20\r\nRP\r\n"), log = TempFile();
            try
            {
                WithWindow(form =>
                {
                    form.Connect();
                    Assert.True(form.RunCommandFile(commands));
                    form.SaveLog(log);
                    // RunCommandFile strips carriage returns from replies; the position read by RP
                    // moves from 0,0,0 to 10,20,0 after M 10,20.
                    Assert.Equal(new[]
                    {
                        "> VR", "< STANDIN CONTROLLER V1.00",
                        "> MA 0,0", "< R",
                        "> RP", "< 0,0,0",
                        "> M 10,20", "< R",
                        "> RP", "< 10,20,0",
                    }, File.ReadAllLines(log));
                });
            }
            finally
            {
                File.Delete(commands);
                File.Delete(log);
            }
        }

        [Fact]
        public void WithoutAConnectionNothingIsSent()
        {
            string file = TempFile("Type=16\r\nEOF\r\n"), commands = TempFile("VR\r\n");
            try
            {
                WithWindow(form =>
                {
                    // An unchanged SendCmdCnt at the end shows no command reached the controller.
                    long sent = qsbase.SendCmdCnt;
                    // Opening a file needs no connection, so the box holds lines that a failed
                    // read must not replace.
                    form.OpenMachineSetting(file);

                    Assert.False(form.ReadMachineSetting());
                    Assert.False(form.WriteMachineSetting());
                    Assert.False(form.RunCommandFile(commands));

                    Assert.Equal(Msg(Flash75msg.enMsg.CALIC_MSG_NOT_CONNECT), form.lblStatus.Text);
                    Assert.Equal(new[] { "Type=16", "EOF" }, form.txtSetting.Lines);
                    // RunCommandFile stops at CheckConnect before logging anything, so the log
                    // stays empty.
                    Assert.Equal("", form.txtLog.Text);
                    Assert.Equal(sent, qsbase.SendCmdCnt);
                });
            }
            finally
            {
                File.Delete(file);
                File.Delete(commands);
            }
        }
    }
}
