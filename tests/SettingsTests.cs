/*
 * Covers qsbase's unit conversions and value parsing, loading PROC.SYS with QSinit, saving serial
 * settings, reading machine memory, and the F75Base.sys round trip through ModelingInfo. Tests
 * that change settings files save their bytes first and write them back in finally. They then call
 * QSinit again where the static settings must be reloaded. The "controller" collection keeps this
 * class from running beside Flash75Tests, which uses the same statics and files.
 */
using System.IO;
using Flash75Core;
using TelroNia;
using Xunit;

namespace Tests
{
    [Collection("controller")]
    public class SettingsTests
    {
        [Fact]
        public void PositionsConvertToPulsesAndBack()
        {
            // At 0.004 mm a pulse, 1.002 mm is 250.5 pulses; the test expects 251 for the positive
            // value and -251 for the negative one.
            qsbase.stp_resolution.x = 0.004;
            qsbase.stp_resolution.y = 0.004;
            PointInt pulse;
            qsbase.cord_to_pulse(new PointDbl(1.002, -1.002), out pulse);
            Assert.Equal(251, pulse.x);
            Assert.Equal(-251, pulse.y);

            PointDbl back;
            // 250 pulses × 0.004 mm = 1.0 mm, with the sign kept.
            qsbase.pulse_to_cord(new PointInt(250, -250), out back);
            Assert.Equal(1.0, back.x, 9);
            Assert.Equal(-1.0, back.y, 9);

            PointDbl read = new PointDbl();
            // ToValueString output read back through set must give an equal point.
            Assert.True(read.set(new PointDbl(25.5, -10.25).ToValueString()));
            Assert.Equal(new PointDbl(25.5, -10.25), read);
            // A single number is not a point, so set returns false.
            Assert.False(read.set("7"));

            Point3DDbl read3 = new Point3DDbl();
            Assert.True(read3.set(new Point3DDbl(1.5, -2, 0).ToValueString()));
            Assert.Equal(new Point3DDbl(1.5, -2, 0), read3);
            // Subtraction works per axis: 4-3, 5-3, 6-3.
            Assert.Equal(new Point3DDbl(1, 2, 3), new Point3DDbl(4, 5, 6) - new Point3DDbl(3, 3, 3));
            MinMaxPoint range = new MinMaxPoint();
            Assert.True(range.set(new MinMaxPoint(0, -1, 100, -150).ToValueString()));
            Assert.Equal(new MinMaxPoint(0, -1, 100, -150), range);
        }

        [Fact]
        public void QSinitLoadsTheShippedSettingsAndQSendWritesThemBack()
        {
            Assert.True(qsbase.QSinit());
            Assert.Equal(Proc.enMachinType.FPTB, qsbase.MachinType);
            Assert.Equal("COM1", qsbase._ProcSetting.COMNoName);
            Assert.Equal(0.005, qsbase.stp_resolution.x, 9);
            Assert.Equal(new PointDbl(25, -10), qsbase._HomePosition.home0_ABS);
            Assert.Equal(new PointDbl(25, -100), qsbase._HomePosition.home_Org_ABS);
            Assert.True(qsbase.QSend());

            string folder, pc = Path.GetTempFileName(), memory = Path.GetTempFileName();
            Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out folder);
            byte[] proc = File.ReadAllBytes(folder + "PROC.SYS");
            // Kept so finally can put the static parity back.
            ushort parity = qsbase._ProcSetting.RsSetting.nParity;
            try
            {
                // A changed serial setting is what PC.ini is saved with.
                qsbase._ProcSetting.RsSetting.nParity = 2;
                qsbase.QSWriteFlag |= enQSFlag.PCNATIV;
                Proc.qsSetPCInfo(pc);
                Assert.Equal(2, Ini.GetIniFile(pc, "PCSection", "Parity", 0));

                // A machine memory without XYResolt keeps the XY resolution.
                File.WriteAllText(memory, "[ProcSection]\r\nType=16\r\n");
                Proc.qsGetMachinInfo(memory, ref qsbase.machincnd);
                Assert.Equal(0.005, qsbase.stp_resolution.x, 9);

                // An empty POSTNAME does not stop the rest of PROC.SYS from loading.
                Ini.WriteIniFile(folder + "PROC.SYS", "ProcSection", "POSTNAME", "");
                // Zeroed first, so the 90 read afterwards can only come from this QSinit.
                qsbase.OriginCross = 0;
                Assert.True(qsbase.QSinit());
                Assert.Equal(90, qsbase.OriginCross);
            }
            finally
            {
                qsbase._ProcSetting.RsSetting.nParity = parity;
                File.WriteAllBytes(folder + "PROC.SYS", proc);
                File.Delete(pc);
                File.Delete(memory);
                // Reloads the restored PROC.SYS so later tests see the settings as they were.
                qsbase.QSinit();
            }
        }

        [Fact]
        public void F75BaseValuesAreReadBackAndMissingKeysGiveTheDefault()
        {
            string folder;
            Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out folder);
            byte[] saved = File.ReadAllBytes(folder + "F75Base.sys");
            try
            {
                qsbase.QSinit();
                ModelingInfo info = new ModelingInfo();
                info.Thick = 0.1;
                info.PeelTime = 2.5;
                info.MoveRange = 3.0;
                Assert.True(info.WriteF75BaseFile());

                ModelingInfo read = new ModelingInfo();
                // A fresh ModelingInfo carries the written values with no further call, so they
                // are read back from F75Base.sys when it is made.
                Assert.Equal(0.1, read.Thick, 9);
                Assert.Equal(2.5, read.PeelTime, 9);
                Assert.Equal(3.0, read.MoveRange, 9);

                // A missing key gives the default passed in, here 7.
                Assert.Equal(7, Ini.GetIniFile(folder + "F75Base.sys", "BASE", "NO_SUCH_KEY", 7));
                // A missing file likewise gives the default, 30.0.
                Assert.Equal(30.0, Ini.GetIniFile(folder + "NoSuchFile.sys", "BASE", "MV_HIGHT", 30.0));
            }
            finally
            {
                File.WriteAllBytes(folder + "F75Base.sys", saved);
            }
        }
    }
}
