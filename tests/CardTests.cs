using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class CardTests
    {
        [Fact]
        public void SelectingAReadyDriveShowsTheCardPicture()
        {
            using (Host host = new Host())
            {
                Host.Card(64 * Host.MiB);
                host.Select("E:");
                Bitmap shown = (Bitmap)((PictureBox)host.Control.Controls["pictureBox1"]).Image;
                using (Bitmap card = new Bitmap("sdcard.jpg"))
                    Assert.Equal(card.GetPixel(0, 0), shown.GetPixel(0, 0));
            }
        }

        [Fact]
        public void SelectingANotReadyDriveIsRefused()
        {
            using (Host host = new Host())
            {
                host.Select("E: NotReady");
                Assert.Contains("Wrong Drive selection no ready Sdcard", host.Log);
            }
        }

        [Fact]
        public void ReadSdReadsTheCard()
        {
            using (Host host = new Host())
            {
                Host.Card(64 * Host.MiB);
                host.Select("E:");
                host.Press("readSdBtn");
                Assert.EndsWith("Done", host.Log);
            }
        }

        [Fact]
        public void ReadSdWithoutACardIsRefused()
        {
            using (Host host = new Host())
            {
                host.Select("E:");
                host.Press("readSdBtn");
                Assert.Contains("Seems to have a problem with this sdcard", host.Log);
            }
        }

        // The header block sits 0x4000 below the image, whose offset depends on the card's size class.
        [Theory]
        [InlineData(64 * Host.MiB, "02808000")]
        [InlineData(32 * Host.MiB, "01008000")]
        [InlineData(8192 * Host.MiB, "80008000")]
        public void HeaderDumpsTheHeaderBlock(long size, string headerOffset)
        {
            using (Host host = new Host())
            {
                Host.Card(size);
                Host.Poke(System.Convert.ToInt64(headerOffset, 16), new byte[] { 0x76, 0x98, 0x21, 0x43, 0xAB });
                host.Select("E:");
                host.Press("headerBtn");
                Assert.Contains(headerOffset + ": 76 98 21 43 AB 00", host.Log);
            }
        }
    }
}
