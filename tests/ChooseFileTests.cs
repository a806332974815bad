using System.Drawing;
using System.IO;
using Xunit;

namespace Tests
{
    public class ChooseFileTests
    {
        [Fact]
        public void ABuiltApplicationForTheRightProcessorShowsBothStatusesGreen()
        {
            using (Host host = new Host())
            {
                host.Choose(Host.GoodStu());
                Assert.Equal("Appli Built", host.Text("statusAppliTxtBx"));
                Assert.Equal(Color.Green, host.Back("statusAppliTxtBx"));
                Assert.Equal("BMX P34 2020", host.Text("statusPlcTxtBx"));
                Assert.Equal(Color.Green, host.Back("statusPlcTxtBx"));
                Assert.Equal(Host.Apx, File.ReadAllBytes(Path.Combine(Host.Folder, "tmp", "BinAppli", "Station.apx")));
            }
        }

        [Fact]
        public void AnArchiveWithoutTheBuiltFlagStaysNotBuilt()
        {
            using (Host host = new Host())
            {
                host.Choose(Host.Stu(Host.Flags("FLAG_OTHER"), Host.Station(false, "PROCESSOR", "BMX P34 2020"), Host.Apx));
                Assert.Equal("Appli Not built", host.Text("statusAppliTxtBx"));
                Assert.Equal(Color.Red, host.Back("statusAppliTxtBx"));
                Assert.Equal(Color.Green, host.Back("statusPlcTxtBx"));
            }
        }

        [Fact]
        public void AProcessorNameBeforeTheProcessorRecordDoesNotCount()
        {
            using (Host host = new Host())
            {
                host.Choose(Host.Stu(Host.Flags("FLAG_APPLI_BUILT"), Host.Station(false, "BMX P34 2020", "PROCESSOR"), Host.Apx));
                Assert.Equal("Not M340", host.Text("statusPlcTxtBx"));
                Assert.Equal(Color.Red, host.Back("statusPlcTxtBx"));
            }
        }

        [Fact]
        public void LongStationRecordsAreRead()
        {
            using (Host host = new Host())
            {
                host.Choose(Host.Stu(Host.Flags("FLAG_APPLI_BUILT"), Host.Station(true, "PROCESSOR", "BMX P34 2020"), Host.Apx));
                Assert.Equal("BMX P34 2020", host.Text("statusPlcTxtBx"));
            }
        }

        [Fact]
        public void WriteAfterAFailedCheckWritesNothing()
        {
            using (Host host = new Host())
            {
                Host.Card(64 * Host.MiB);
                host.Select("E:");
                host.Choose(Host.Stu(Host.Flags("FLAG_OTHER"), Host.Station(false, "PROCESSOR", "BMX P34 2020"), Host.Apx));
                host.Press("writeSdBtn");
                Assert.Contains("Please verify the stu choosed", host.Log);
                Assert.Equal(new byte[0x4200], Host.Peek(0x02808000, 0x4200));
            }
        }
    }
}
