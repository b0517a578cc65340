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
            qsbase.stp_resolution.x = 0.004;
            qsbase.stp_resolution.y = 0.004;
            PointInt pulse;
            qsbase.cord_to_pulse(new PointDbl(1.002, -1.002), out pulse);
            Assert.Equal(251, pulse.x);
            Assert.Equal(-251, pulse.y);

            PointDbl back;
            qsbase.pulse_to_cord(new PointInt(250, -250), out back);
            Assert.Equal(1.0, back.x, 9);
            Assert.Equal(-1.0, back.y, 9);

            PointDbl read = new PointDbl();
            Assert.True(read.set(new PointDbl(25.5, -10.25).ToValueString()));
            Assert.Equal(new PointDbl(25.5, -10.25), read);
            Assert.False(read.set("7"));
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
                Assert.Equal(0.1, read.Thick, 9);
                Assert.Equal(2.5, read.PeelTime, 9);
                Assert.Equal(3.0, read.MoveRange, 9);

                Assert.Equal(7, Ini.GetIniFile(folder + "F75Base.sys", "BASE", "NO_SUCH_KEY", 7));
                Assert.Equal(30.0, Ini.GetIniFile(folder + "NoSuchFile.sys", "BASE", "MV_HIGHT", 30.0));
            }
            finally
            {
                File.WriteAllBytes(folder + "F75Base.sys", saved);
            }
        }
    }
}
