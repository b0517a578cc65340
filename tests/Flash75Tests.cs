/*
 * Drives Flash75API through whole sessions against the controller and its settings folder. It
 * covers image discovery and layer order, per-layer irradiation times and pauses from prm.cfg and
 * Pause.xml, model volume, soft-limit refusals, and a run that pauses and is resumed. The
 * constructor snapshots the files the tests rewrite and Dispose writes those bytes back. xUnit
 * builds a fresh instance for each test, so each test starts from the same files with its own
 * image folder. The class shares the "controller" collection with SettingsTests, so xUnit never
 * runs the two in parallel while both change qsbase's static state and the same files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Flash75Core;
using TelroNia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs Flash75API against the controller stand-in; the settings files it changes are put
    /// back afterwards.
    /// </summary>
    [Collection("controller")]
    public class Flash75Tests : IDisposable
    {
        /// <summary>
        /// Files the tests rewrite; each is read whole before any change and written back byte for
        /// byte in Dispose.
        /// </summary>
        private static readonly string[] Changed = { "prm.cfg", "F75Base.sys", "Pause.xml", "PROC.SYS" };
        /// <summary>
        /// Settings folder from Cam.sysGetPathName; file names are appended to it directly, without
        /// Path.Combine.
        /// </summary>
        private readonly string _Folder;
        private readonly Dictionary<string, byte[]> _Saved = new Dictionary<string, byte[]>();
        /// <summary>
        /// A new GUID per instance gives each test its own image folder.
        /// </summary>
        private readonly string _Images = Path.Combine(Path.GetTempPath(), "f75layers" + Guid.NewGuid().ToString("N"));

        public Flash75Tests()
        {
            Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out _Folder);
            foreach (string name in Changed) _Saved[name] = File.ReadAllBytes(_Folder + name);
            // Runs after the snapshot, so Dispose also puts back the ModelingFolderPath cleared
            // here.
            Ini.WriteIniFile(_Folder + "prm.cfg", "Param", "ModelingFolderPath", "");
            Directory.CreateDirectory(_Images);
        }

        public void Dispose()
        {
            // Runs even when a test fails, since xUnit disposes the instance after every test.
            foreach (var file in _Saved) File.WriteAllBytes(_Folder + file.Key, file.Value);
            Directory.Delete(_Images, true);
        }

        /// <summary>
        /// Writes 8x8 PNG-encoded bitmaps; an extension in the name, such as .gif, does not change
        /// the data.
        /// </summary>
        private void Images(params string[] names)
        {
            foreach (string name in names)
                using (Bitmap bmp = new Bitmap(8, 8)) bmp.Save(Path.Combine(_Images, name), ImageFormat.Png);
        }

        [Fact]
        public void ImagePathBuildsTheLayerListAndTheErrorPathsThrow()
        {
            // Base layer 2 with interval 2: of the four layers, 2 and 4 pause, as the Pasuse check
            // below expects.
            File.WriteAllText(_Folder + "Pause.xml", "<dsFlash75><dtPause><BaseLayer>2</BaseLayer><Interval>2</Interval></dtPause></dsFlash75>");
            Images("10.png", "2.png", "1.png", "3.gif");
            // notes.txt is not an image and is left out of the count of 4.
            File.WriteAllText(Path.Combine(_Images, "notes.txt"), "");
            using (Flash75API api = new Flash75API())
            {
                api.InitializeSystem();
                // With no ImagePath set yet, Modeling throws the model error.
                Exception ex = Assert.Throws<Exception>(() => api.Modeling());
                Assert.Equal(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_MODEL), ex.Message);
                ex = Assert.Throws<Exception>(() => api.ImagePath = Path.GetTempPath() + "noimages" + Guid.NewGuid());
                Assert.Equal(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_FILE), ex.Message);

                api.ImagePath = _Images;
                List<LayerInfo> layers = api.ModelingInfo.LayerList;
                Assert.Equal(4, api.LayerCount);
                // Numeric order: a plain text sort would put 10.png before 2.png.
                Assert.Equal(new[] { "1.png", "2.png", "3.gif", "10.png" }, layers.Select(l => l.ImageFileName));
                // prm.cfg: group 1 (layers 1-2) 300 ms, the rest the base 200 ms.
                Assert.Equal(new[] { 0.3, 0.3, 0.2, 0.2 }, layers.Select(l => l.IrradiateTime));
                Assert.Equal(new[] { false, true, false, true }, layers.Select(l => l.Pasuse));
                Assert.Equal(0.05, api.SliceThickness, 9);
                // 4 layers of 64 lit dots of 0.05 mm, 0.05 mm thick: 0.032 mm³ = 0.000032 cm³.
                foreach (LayerInfo layer in layers) layer.Pixel = 64;
                Assert.Equal(0.000032, api.ModelingInfo.GetVolumeOfModel(), 9);

                // Settings read again over the kept list replace the earlier pauses and groups.
                File.WriteAllText(_Folder + "Pause.xml", "<dsFlash75></dsFlash75>");
                Ini.WriteIniFile(_Folder + "prm.cfg", "Param", "OperateUsed_1", "0");
                Assert.True(api.ModelingInfo.GetSettings(false));
                // With group 1 turned off, every layer falls back to the base 0.2 s.
                Assert.Equal(new[] { 0.2, 0.2, 0.2, 0.2 }, layers.Select(l => l.IrradiateTime));
                Assert.Equal(new[] { false, false, false, false }, layers.Select(l => l.Pasuse));

                // Home 0 beyond the manual soft limit of PROC.SYS (x up to 100) is refused.
                qsbase._HomePosition.home0_ABS.x = 500;
                ex = Assert.Throws<Exception>(() => api.MoveHome());
                Assert.Equal(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT), ex.Message);

                // A new origin whose P2 falls outside the soft limit is refused and leaves home 1.
                PointDbl home1 = qsbase._HomePosition.home1_ABS;
                qsbase._HomePosition.home3_ABS.x = 1000;
                qsbase._ProcStatus.cur_pos = new PointDbl(5, -5);
                ex = Assert.Throws<Exception>(() => api.SetZ0());
                Assert.Equal(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_SOFTLIMIT), ex.Message);
                // The refused SetZ0 must leave home 1 exactly as it was captured before the
                // attempt.
                Assert.Equal(home1, qsbase._HomePosition.home1_ABS);
                api.FinalizeSystem();
            }
        }

        [Fact]
        public void ModelingPausesResumesToTheEndAndMoveHomeEndsAtHome0()
        {
            Images("1.png", "2.png", "3.png");
            using (Flash75API api = new Flash75API())
            {
                api.InitializeSystem();
                api.ImagePath = _Images;
                // Modeling(1, 2) stops after layer 2 and returns false; ResumeModeling then runs
                // layer 3, the last, and returns true.
                Assert.False(api.Modeling(1, 2));
                Assert.Equal(2, api.CurrentLayer);
                Assert.True(api.ResumeModeling());
                Assert.Equal(3, api.CurrentLayer);

                Assert.True(api.MoveHome());
                // Home 1 (P1ABS, 25;-10) is where MoveHome1 goes, whatever home 0 is.
                qsbase._HomePosition.home0_ABS = new PointDbl(50, -20);
                Assert.True(api.MoveHome1());
                Assert.True(api.IsConnectCable());
                Assert.False(api.IsEmergencyStop());
                api.FinalizeSystem();
            }

            // The stand-in's position is home 1 = home 0 of PROC.SYS (25;-10 at 0.005 mm a pulse).
            ProcDevice device = new ProcDevice();
            // A second connection, opened after FinalizeSystem, reads where the axes were left.
            Assert.Equal(enCommStatus.COMM_OK, device.machin_open());
            string reply;
            Assert.Equal(enCommStatus.COMM_OK, device.execute_command("RP\r", out reply));
            device.machin_close();
            // 25 mm at 0.005 mm a pulse is 5000 pulses, the first value of the reply.
            Assert.StartsWith("5000,2000,", reply);
            // The last layer run, 3, is stored as CURRENTLAYER in F75Base.sys.
            Assert.Equal(3, Ini.GetIniFile(_Folder + "F75Base.sys", "BASE", "CURRENTLAYER", 0));
        }
    }
}
