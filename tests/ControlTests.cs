using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class ControlTests
    {
        [Fact]
        public void CreatingTheControlEmptiesTmpAndListsTheDrives()
        {
            string stale = Path.Combine(Host.Folder, "tmp", "stale.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(stale));
            File.WriteAllText(stale, "left from an earlier archive");
            using (Host host = new Host())
            {
                Assert.False(File.Exists(stale));
                Assert.True(Directory.Exists(Path.Combine(Host.Folder, "tmp")));
                Assert.Contains("get the list of drive connected to the host", host.Log);
            }
        }

        [Fact]
        public void HelpLogsTheSteps()
        {
            using (Host host = new Host())
            {
                host.Press("helpBtn");
                Assert.Contains("Display the help file", host.Log);
                Assert.Contains("Once these actions are performed the application can be written", host.Log);
            }
        }

        [Fact]
        public void CleanLogEmptiesTheLog()
        {
            using (Host host = new Host())
            {
                host.Press("helpBtn");
                host.Press("cleanBtn");
                Assert.Equal("", host.Log);
            }
        }

        [Fact]
        public void ScanClearsTheListAndShowsTheNoCardPicture()
        {
            using (Host host = new Host())
            {
                host.Select("E:");
                host.Press("scanBtn");
                Assert.Empty(((ListBox)host.Control.Controls["driveLstBx"]).Items);
                Image shown = ((PictureBox)host.Control.Controls["pictureBox1"]).Image;
                Assert.Equal(ImageFormat.Jpeg, shown.RawFormat);
            }
        }
    }
}
