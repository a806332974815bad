using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using UserControlSdcardWriterReader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Hosts the real control on a shown form, in the test folder (which holds the pictures, the
    /// stand-in tools and the cards), and presses its buttons as a user would.
    /// </summary>
    public class Host : IDisposable
    {
        public const long MiB = 1024 * 1024;
        public static readonly string Folder = Path.GetDirectoryName(typeof(Host).Assembly.Location);

        public readonly UserControl1 Control;
        readonly Form form = new Form();

        public Host()
        {
            Directory.SetCurrentDirectory(Folder);
            File.Delete(Path.Combine(Folder, "E.img"));
            Control = new UserControl1();
            form.Controls.Add(Control);
            form.Show();
        }

        public string Log { get { return Control.Controls["logTextBox"].Text; } }

        public string Text(string name) { return Control.Controls[name].Text; }

        public System.Drawing.Color Back(string name) { return Control.Controls[name].BackColor; }

        public void Press(string button) { ((Button)Control.Controls[button]).PerformClick(); }

        /// <summary>Windows would list a removable drive; here the test adds it and selects it.</summary>
        public void Select(string drive)
        {
            ListBox list = (ListBox)Control.Controls["driveLstBx"];
            list.Items.Add(drive);
            list.SelectedItem = drive;
        }

        /// <summary>The card in E: is a sparse image file, E.img.</summary>
        public static void Card(long size)
        {
            using (FileStream f = File.Create(Path.Combine(Folder, "E.img")))
                f.SetLength(size);
        }

        public static void Poke(long offset, byte[] bytes)
        {
            using (FileStream f = File.OpenWrite(Path.Combine(Folder, "E.img")))
            {
                f.Seek(offset, SeekOrigin.Begin);
                f.Write(bytes, 0, bytes.Length);
            }
        }

        public static byte[] Peek(long offset, int length)
        {
            byte[] bytes = new byte[length];
            using (FileStream f = File.OpenRead(Path.Combine(Folder, "E.img")))
            {
                f.Seek(offset, SeekOrigin.Begin);
                f.Read(bytes, 0, length);
            }
            return bytes;
        }

        /// <summary>Types the archive's path and presses Choose File; the file dialog is closed unanswered.</summary>
        public void Choose(string stu)
        {
            Control.Controls["fileNameTxtBx"].Text = stu;
            Timer closer = new Timer { Interval = 200 };
            closer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                    if (open != form) { open.Close(); break; }
            };
            closer.Start();
            Press("chooseFileBtn");
            closer.Dispose();
        }

        /// <summary>A .stu archive holding flags.ctx, station.ctx and BinAppli/Station.apx (left out when apx is null).</summary>
        public static string Stu(byte[] flags, byte[] station, byte[] apx)
        {
            string path = Path.Combine(Folder, "test.stu");
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Add(zip, "flags.ctx", flags);
                Add(zip, "station.ctx", station);
                if (apx != null)
                    Add(zip, "BinAppli/Station.apx", apx);
            }
            return path;
        }

        static void Add(ZipArchive zip, string name, byte[] bytes)
        {
            using (Stream s = zip.CreateEntry(name).Open())
                s.Write(bytes, 0, bytes.Length);
        }

        /// <summary>flags.ctx records: lead byte, token 0xFFFE, length byte, UTF-16 text, 4-byte value.</summary>
        public static byte[] Flags(params string[] names)
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            foreach (string name in names)
            {
                w.Write((byte)0);
                w.Write((UInt16)0xFFFE);
                w.Write((byte)name.Length);
                w.Write(Encoding.Unicode.GetBytes(name));
                w.Write(0);
            }
            return m.ToArray();
        }

        /// <summary>station.ctx records: token 0xFEFF, the length in the high byte of a word (or
        /// 0xFFFF then a 16-bit length for a long record), then UTF-16 text.</summary>
        public static byte[] Station(bool longRecords, params string[] names)
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            foreach (string name in names)
            {
                w.Write((UInt16)0xFEFF);
                if (longRecords)
                {
                    w.Write((UInt16)0xFFFF);
                    w.Write((UInt16)name.Length);
                }
                else
                {
                    w.Write((UInt16)(name.Length << 8));
                }
                w.Write(Encoding.Unicode.GetBytes(name));
            }
            return m.ToArray();
        }

        public static readonly byte[] Apx = Encoding.ASCII.GetBytes("apx image: signatures 0123456789abcdef, then the rest of the application");

        public static string GoodStu()
        {
            return Stu(Flags("FLAG_OTHER", "FLAG_APPLI_BUILT"), Station(false, "STATION", "PROCESSOR", "BMX P34 2020"), Apx);
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(Path.Combine(Folder, "E.img"));
        }
    }
}
