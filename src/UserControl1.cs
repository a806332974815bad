/*
 * Lets a user pick an STU archive, extract it with 7-Zip into a tmp folder under the working
 * directory, check the extracted context files, and then write the application image to a
 * removable SD card or read the image and its header back. The card work is done by running
 * psdread.exe and psdwrite.exe with redirected output, and any reply containing "ERROR" counts as
 * a failure. The shared state works like this: driveSdcard is set when a drive is selected in the
 * list, getSdcardOffset recomputes SdcardOffset before each card operation, and applicationBuilt
 * and isM340 are set after extraction. The expected order is a drive scan (constructor or Scan
 * Drive), then drive selection, then Choose File, then Write SD.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

namespace UserControlSdcardWriterReader
{
    public partial class UserControl1 : UserControl
    {
        // Attribut
        private string driveSdcard;
        /// <summary>
        /// Directory the process was in when the control was built; the tmp folder, the helper
        /// executables and the pictures are all looked up under its short form.
        /// </summary>
        private string workingDirectory;
        /// <summary>
        /// Short form of workingDirectory, and every path the code builds starts from it; the 7-Zip
        /// and psdwrite command lines append it without quotes.
        /// </summary>
        private string shortPathWorkingDirectory;
        /// <summary>
        /// Card size in whole megabytes, refreshed by each getSdcardOffset call.
        /// </summary>
        private int SdcardSize;
        /// <summary>
        /// Byte offset where the application image starts on the selected card. A value of 0 means
        /// the card came out under one megabyte, and the header block sits
        /// sdc_APPLI_HEADER_AREA_SIZE bytes below this offset.
        /// </summary>
        private UInt32 SdcardOffset;
        /// <summary>
        /// Holds the result of the drive scan run by the constructor.
        /// </summary>
        private bool SdcardOk ;
        /// <summary>
        /// Set after each extraction from flags.ctx; writeSdBtn_Click writes nothing unless this
        /// and isM340 are both true.
        /// </summary>
        private bool applicationBuilt;
        /// <summary>
        /// Set after each extraction from station.ctx; see applicationBuilt.
        /// </summary>
        private bool isM340;

        /// <summary>
        /// Win32 call that fills shortPath with the 8.3 form of path; with CharSet.Auto the strings
        /// are marshalled as Unicode on NT-based Windows.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Auto)]
        public static extern UInt32
        GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string path,
        [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath,
                 UInt32 shortPathLength);

        /// <summary>
        /// Deletes the tmp extraction folder with all its contents and creates it again empty, so
        /// files from an earlier STU cannot be read as if they came from the new one. It runs in
        /// the constructor and before every extraction.
        /// </summary>
        private void tmpCleaner()
        {
            // Windows accepts '/' as well as '\' as a separator, so the mixed path still resolves.
            string tmpDir = shortPathWorkingDirectory + "/tmp";

            try
            {
                if (System.IO.Directory.Exists(tmpDir))
                {
                   System.IO.Directory.Delete(tmpDir, true);
                }

                // Create the subdirectory.
                System.IO.Directory.CreateDirectory(tmpDir);

            }
            catch (Exception e)
            {
                // A failure is only logged; callers carry on as if the folder had been reset.
                logTextBox.AppendText("The process failed: {0}");
                logTextBox.AppendText(e.ToString());
            }
        }
        
        /// <summary>
        /// Returns 64 unless PROCESSOR_ARCHITECTURE is empty or starts with "x86", comparing only
        /// the first three characters and ignoring case. For example, "AMD64" gives 64, while "x86"
        /// or an unset variable gives 32.
        /// </summary>
        private int getOSArchitecture()
        {
            string pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            return ((!String.IsNullOrEmpty(pa) && String.Compare(pa, 0, "x86", 0, 3, true) != 0) ? 64 : 32);
        }

        /// <summary>
        /// Maps the platform and version numbers to a Windows name, then appends the service pack
        /// and bit width. Any version not matched below leaves the result empty, and then nothing
        /// is appended.
        /// </summary>
        private string getOSInfo()
        {
            //Get Operating system information.
            OperatingSystem os = Environment.OSVersion;
            //Get version information about the os.
            Version vs = os.Version;

            //Variable to hold our return value
            string operatingSystem = "";
 
            // The 9x line is told apart by its minor number: 0, 10 or 90.
            if (os.Platform == PlatformID.Win32Windows)
            {
                //This is a pre-NT version of Windows
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        if (vs.Revision.ToString() == "2222A")
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:
                        operatingSystem = "Me";
                        break;
                    default:
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                // On NT the major number decides. 5.0 gives "2000" and any other 5.x gives "XP";
                // 6.0 gives "Vista" and any other 6.x gives "7". A major such as 10 hits default
                // and the result stays empty.
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:
                        if (vs.Minor == 0)
                            operatingSystem = "2000";
                        else
                            operatingSystem = "XP";
                        break;
                    case 6:
                        if (vs.Minor == 0)
                            operatingSystem = "Vista";
                        else
                            operatingSystem = "7";
                        break;
                    default:
                        break;
                }
            }
            //Make sure we actually got something in our OS check
            //We don't want to just return " Service Pack 2" or " 32-bit"
            //That information is useless without the OS version.
            if (operatingSystem != "")
            {
                //Got something.  Let's prepend "Windows" and get more info.
                operatingSystem = "Windows " + operatingSystem;
                //See if there's a service pack installed.
                if (os.ServicePack != "")
                {
                    //Append it to the OS name.  i.e. "Windows XP Service Pack 3"
                    operatingSystem += " " + os.ServicePack;
                }
                //Append the OS architecture.  i.e. "Windows XP Service Pack 3 32-bit"
                operatingSystem += " " + getOSArchitecture().ToString() + "-bit";
            }
            //Return the information we've gathered.
 
            return operatingSystem;
        }


        /// <summary>
        /// Returns whatever GetShortPathName wrote into a 256-character buffer for longName.
        /// </summary>
        public static string ToShortPathName(string longName)
        {
            UInt32 bufferSize = 256;
            StringBuilder shortNameBuffer = new StringBuilder((int)bufferSize);
            GetShortPathName(longName, shortNameBuffer, bufferSize);
            return shortNameBuffer.ToString();
        }

        #region Constructeur

        /// <summary>
        /// InitializeComponent must run first, because tmpCleaner and the drive scan write to
        /// logTextBox and fill driveLstBx. After that the working directory is captured, tmp is
        /// reset and removable drives are listed.
        /// </summary>
        public UserControl1()
        {
            InitializeComponent();
            this.workingDirectory = System.IO.Directory.GetCurrentDirectory();
            this.shortPathWorkingDirectory = ToShortPathName(this.workingDirectory);

            tmpCleaner();

            SdcardOk = getSdcardProperty(driveSdcard, SdcardSize);
        }
        #endregion

        #region Methodes
        //reading Operation.
        private void readSdBtn_Click(object sender, EventArgs e)
        {
            try
            {
                logTextBox.AppendText("read the apx binary from the sdcard to a file\r\n");
                // Device path of the form \\.\E:, which getSdcardOffset hands to DiskInfo.DiskSize
                // to size the card.
                String drive = (@"\\.\" + driveSdcard);
                SdcardOffset = getSdcardOffset(drive);

                // getSdcardOffset returns 0 when the size comes out under one megabyte, and then
                // nothing is read.
                if (SdcardOffset != 0)
                {
                    // Eight uppercase hex digits with a 0x prefix, so 1,228,800 becomes
                    // "0x0012C000".
                    string off = "0x" + SdcardOffset.ToString("X8");
                    ProcessStartInfo info = new ProcessStartInfo();
                    
                    // The list box text is the selected entry, which is also what the selection
                    // handler stored, so the offset and the tool both name the same drive.
                    driveSdcard = driveLstBx.Text;
                    info.FileName = shortPathWorkingDirectory + "/psdread.exe";
                   // Arguments are the drive, the start offset and 0x200, for example "E:
                   // 0x0012C000 0x200 ".
                   info.Arguments = driveSdcard + " " + off + " 0x200 ";
                    info.UseShellExecute = false;
                    // Turning off UseShellExecute is required for output redirection, which lets
                    // the reply be read below.
                    info.RedirectStandardOutput = true;


                    logTextBox.AppendText("Read command is being processed\r\n");

                    Process process = Process.Start(info);
                    string output;
                    // All output is read before WaitForExit, so the tool cannot stall on a full
                    // output pipe while this thread waits for it to exit.
                    using (StreamReader reader = process.StandardOutput)
                    {
                        output = reader.ReadToEnd();
                    }

                    // psdread signals failure by printing ERROR; any other reply counts as
                    // success.
                    if (output.Contains("ERROR"))
                    {
                        logTextBox.AppendText("Error reading SD Card.\r\nPlease check that the tool is having administrator rights\r\n");
                    }
                    else
                    {
                        logTextBox.AppendText("Done");
                    }

                    process.WaitForExit();
                    process.Close();
                }
                else
                {
                    logTextBox.AppendText("Seems to have a problem with this sdcard\r\n");
                }


            }
            catch (Exception E)
            {
                // Exceptions, for example when psdread.exe is missing, go only to the console and
                // not to the log.
                Console.WriteLine("{0} Exception caught.", E);
            }



        }

        // write the stu on the sdcard.
        private void writeSdBtn_Click(object sender, EventArgs e)
        {
            // The Header object takes the working directory and the Station.apx name and is used
            // only for the header write below.
            Header header = new Header(shortPathWorkingDirectory, "Station.apx");
            // Both flags are set only by chooseFileBtn_Click, after 7-Zip has run.
            if (applicationBuilt && isM340)
            {
                String drive = (@"\\.\" + driveSdcard);
                // Recomputing here sizes the card as it is now, so a card swapped since selection
                // gets its own offset.
                SdcardOffset = getSdcardOffset(drive);

                if (SdcardOffset != 0)
                {
                    logTextBox.AppendText("write the header block\r\n");

                    // The header goes into the 16 KB block that ends exactly where the image
                    // starts; see the last addition in getSdcardOffset. Without it, the image is
                    // not written either.
                    if (!header.WriteHeaderOntoSDcard(this.driveSdcard, SdcardOffset - Constants.sdc_APPLI_HEADER_AREA_SIZE))
                    {
                        logTextBox.AppendText("Error writing the header block on SD Card\r\n");
                        return;
                    }

                    logTextBox.AppendText("write the apx file\r\n");
                    //write the embedded File onto the sdcard.
                    //first create a file with the right header.


                    try
                    {
                        // Image file that psdwrite.exe receives. If the extraction did not create
                        // tmp/BinAppli, opening these files throws and the catch logs the message.
                        string embeddedFile = shortPathWorkingDirectory + "/tmp/BinAppli/BinFile.dat";

                        FileInfo binfi = new FileInfo(embeddedFile);


                        // BinFile.dat is the image that is written to the card: a 16-byte prefix
                        // followed by the raw bytes of Station.apx.
                        BinaryWriter bw = new BinaryWriter(binfi.OpenWrite());
                        // write the header of the writing 
                        bw.Write((UInt32)0x10);
                        // BinaryWriter writes little-endian, so the prefix bytes on disk are 10 00
                        // 00 00 followed by twelve zero bytes.
                        bw.Write((UInt32)0);
                        bw.Write((UInt32)0);
                        bw.Write((UInt32)0);

                        string sfile = shortPathWorkingDirectory + "/tmp/BinAppli/Station.apx";

                        FileInfo sourceFile = new FileInfo(sfile);

                        BinaryReader br = new BinaryReader(sourceFile.OpenRead());

                        byte b;
                        // Copies exactly sourceFile.Length bytes, one at a time; an empty
                        // Station.apx gives a 16-byte image.
                        for (int i = (int)sourceFile.Length; i > 0; i--)
                        {
                            b = br.ReadByte();
                            bw.Write(b);
                        }

                        // Closing the writer flushes BinFile.dat to disk before psdwrite.exe opens
                        // it.
                        bw.Close();
                        br.Close();


                        // Image start in the same hex form used for reading; the header block was
                        // written just below this offset.
                        string off = "0x" + SdcardOffset.ToString("X8");

                        ProcessStartInfo infoWrite = new ProcessStartInfo();
                        infoWrite.FileName = shortPathWorkingDirectory + "/psdwrite.exe";
                        // psdwrite takes the drive, then the file, then the offset; psdread
                        // instead takes the drive, the offset and 0x200.
                        infoWrite.Arguments = driveSdcard + " " + embeddedFile + " " + off;

                        infoWrite.RedirectStandardOutput = true;
                        infoWrite.UseShellExecute = false;

                        logTextBox.AppendText("Write command is being processed\r\n");
                        Process process = Process.Start(infoWrite);


                        string output;
                        using (StreamReader reader = process.StandardOutput)
                        {
                            output = reader.ReadToEnd();
                        }

                        if (output.Contains("ERROR"))
                        {
                            logTextBox.AppendText("Error writing on SD Card.\r\nPlease check that the tool is having administrator rights\r\n");
                        }
                        else
                        {
                            logTextBox.AppendText("Done");
                        }

                        process.WaitForExit();
                        process.Close();

                    }
                    catch (Exception E)
                    {
                        // On this path the exception message also reaches the log, not only the
                        // console.
                        logTextBox.AppendText("Error writing on SD Card: " + E.Message + "\r\n");
                        Console.WriteLine("{0} Exception caught.", E);
                    }
                }
                else
                {
                    logTextBox.AppendText("Seems to have a problem with this sdcard\r\n");
                    return;
                }



            }
            else
            {
                // Shown whenever applicationBuilt or isM340 is false, before the card is touched.
                logTextBox.AppendText("Please verify the stu choosed\r\n");
            }
        }


        /// <summary>
        /// Scans tmp/flags.ctx record by record for text equal to FLAG_APPLI_BUILT, and on a match
        /// turns the status box green and returns true. A missing file, or a read past the end of
        /// the stream, throws, and the catch turns that into false.
        /// </summary>
        private bool isApplicationBuild()
        {
            try
            {
                string flagsPath = shortPathWorkingDirectory + "\\tmp\\flags.ctx";
                using (BinaryReader b = new BinaryReader(new FileStream(flagsPath, FileMode.Open, FileAccess.Read)))
                {
                    int pos = 0;
                    byte[] tabChar = null;
                    string macro = "";
                    StringBuilder strBuilder = new StringBuilder();
                    int length = 0;

                    while (pos < b.BaseStream.Length)
                    {
                        // Each record starts with one byte and a little-endian UInt16 token. Only
                        // token 0xfffe is followed by a fresh one-byte length; for any other token
                        // the previous length is reused.
                        byte isNotMacro = b.ReadByte();

                        UInt16 Token = b.ReadUInt16();
                        if (Token == 0xfffe)
                        {
                            length = b.ReadByte();
                        }
                        pos = 4; //Offset(1) + Token(2) + Length(1)
                        // The text is length UTF-16 code units (2 * length bytes), followed by
                        // four bytes that are read and not used.
                        tabChar = b.ReadBytes(2 * length);
                        pos += length * 2;
                        Int32 unknown = b.ReadInt32();
                        pos += 4;

                        for (Int32 i = 0; i < length; i++)
                        {
                            // Rebuilds each little-endian code unit: bytes 0x46, 0x00 give 256 * 0
                            // + 0x46, which is 'F'.
                            int c = 256 * tabChar[(i * 2) + 1] + tabChar[(i * 2)];
                            strBuilder.Append((char)c);
                        }

                        macro = strBuilder.ToString();
                        // The builder held exactly length characters, so this empties it for the
                        // next record.
                        strBuilder.Remove(0, length);

                        if (macro == "FLAG_APPLI_BUILT")
                        {
                            statusAppliTxtBx.BackColor = System.Drawing.Color.Green;
                            statusAppliTxtBx.Text = "Appli Built";
                               return true;
                        }

                    }
                }

            }
            catch (Exception E)
            {
                Console.WriteLine("{0} Exception caught.", E);
            }
            return false;
        }

        /// <summary>
        /// Walks tmp/station.ctx and returns true once a record containing "BMX" follows a record
        /// equal to "PROCESSOR", showing the BMX text in the status box. Any token other than
        /// 0xFEFF ends the scan with false, and so do reaching the end of the file and any
        /// exception.
        /// </summary>
        private bool isM340Application()
        {
            try
            {
                string stationPath = shortPathWorkingDirectory + "\\tmp\\station.ctx";
                using (BinaryReader b = new BinaryReader(new FileStream(stationPath, FileMode.Open, FileAccess.Read)))
                {
                    Int32 pos = 0;
                    byte[] tabChar = null;
                    string macro = "";
                    StringBuilder strBuilder = new StringBuilder();

                    UInt16 Token = 0;
                    UInt16 length = 0;
                    Boolean found = false;

                    while (pos < b.BaseStream.Length)
                    {
                        // read the next Token
                        Token = b.ReadUInt16();
                        pos += 2;
                        // we just test two kind of Token
                        if (Token == 0xFEFF)
                        {
                            // The length word is read little-endian: bytes 05 09 read as 0x0905
                            // and the shift keeps 9. A value of 0xFFFF instead means the real
                            // length is in the next UInt16.
                            length = b.ReadUInt16();
                            pos += 2;

                            if (length == 0xFFFF)
                            {
                                length = b.ReadUInt16();
                                pos += 2;
                            }
                            else
                            {
                                length >>= 8;
                            }
                        }
                        else
                        {
                            return false;
                        }


                        // extract the macro string
                        tabChar = b.ReadBytes(2 * length);
                        // pos counts every byte consumed, so the loop stops at the end of the
                        // stream without reading past it.
                        pos += 2 * length;
                        for (int i = 0; i < length; i++)
                        {
                            int c = 256 * tabChar[(i * 2) + 1] + tabChar[(i * 2)];
                            strBuilder.Append((char)c);
                        }

                        // Decode the macro we just found
                        macro = strBuilder.ToString();
                        strBuilder.Remove(0, length);

                        // found stays set across later records, so the BMX record need not
                        // directly follow PROCESSOR; a BMX record seen before PROCESSOR is
                        // ignored.
                        if (macro == "PROCESSOR")
                        {
                            found = true;
                        }

                        // This is a substring test, so any processor name containing BMX matches,
                        // and it is shown as written.
                        if (macro.Contains("BMX"))
                        {
                            if (found == true)
                            {
                                statusPlcTxtBx.BackColor = System.Drawing.Color.Green;
                                statusPlcTxtBx.Text = macro;
                                found = false;
                                return true;
                            }
                        }

                    }
                }

            }
            catch (Exception E)
            {
                Console.WriteLine("{0} Exception caught.", E);
            }
            return false;

        }



        /// <summary>
        /// Adds every removable drive to driveLstBx, logs volume details for ready drives, and
        /// queries psdread.exe with "-p" for each one. Entries read "E:" or "E: NotReady". Items
        /// are appended, which is why scanBtn_Click clears the list first. It returns true on every
        /// path, including after an exception.
        /// </summary>
        private bool getSdcardProperty(String drive, int size)
        {
            String reply;
            int retVal;
            String print;

            try
            {
                logTextBox.AppendText("get the list of drive connected to the host\r\n");
                DriveInfo[] allDrives = DriveInfo.GetDrives();

                foreach (DriveInfo d in allDrives)
                {
                    // Compares the enum name, so only drives of type DriveType.Removable are
                    // listed.
                    if (d.DriveType.ToString() == "Removable")
                    {
                        // Label, format and size can only be read from a ready drive; the psdread
                        // query below runs either way.
                        if (d.IsReady == true)
                        {
                            logTextBox.AppendText("\tVolume label                    : " + d.VolumeLabel + "\r\n");
                            logTextBox.AppendText("\tFile system                     : " + d.DriveFormat + "\r\n");
                            logTextBox.AppendText("\tTotal size of drive             : " + d.TotalSize + "bytes\r\n");
                        }

                        // A drive name such as "E:\" is cut at the backslash, giving "E:".
                        retVal = d.Name.IndexOf('\\');
                        String drv = d.Name.Remove(retVal);

                        ProcessStartInfo info = new ProcessStartInfo();
                        info.FileName = shortPathWorkingDirectory + "/psdread.exe";
                        info.Arguments = drv + " -p";

                        info.UseShellExecute = false;
                        info.RedirectStandardOutput = true;

                        Process process = Process.Start(info);
                        using (StreamReader reader = process.StandardOutput)
                        {
                            Boolean driveReady = false;
                            reply = reader.ReadToEnd();

                            if (reply.Contains("ERROR"))
                            {
                                retVal = reply.IndexOf("ERROR");
                                // Logs the reply up to, but not including, the two characters just
                                // before ERROR.
                                print = reply.Remove(retVal - 2);
                                logTextBox.AppendText(print);
                                logTextBox.AppendText("Not Ready\r\n");
                            }
                            else
                            {
                                retVal = reply.IndexOf("Mbyte");
                                // Keeps the reply through the word Mbyte and turns line breaks
                                // into spaces, so a multi-line size report is logged as one line.
                                print = reply.Remove(retVal + 5);
                                logTextBox.AppendText(print.Replace('\r', ' ').Replace('\n', ' '));
                                logTextBox.AppendText("\r\n");
                                driveReady = true;
                            }

                            // The " NotReady" suffix is what the selection handler later detects
                            // through "Not".
                            if (driveReady == true)
                            { print = drv; }
                            else
                            { print = drv + " NotReady"; }
                            driveLstBx.Items.Add(print);

                        }
                        // As in the read path, the output is drained before waiting for the
                        // process to exit.
                        process.WaitForExit();
                        process.Close();
                    }
                }
            }
            catch (Exception E)
            {
                Console.WriteLine("{0} Exception caught.", E);
            }

            return true;
        }

        //Clic sur bouton scanBtn
        private void scanBtn_Click(object sender, EventArgs e)
        {
            string drive = "ab:";
            int size = 0;

            driveLstBx.Items.Clear();
            // The no-card picture stays until a ready drive is selected.
            pictureBox1.Image = System.Drawing.Image.FromFile(shortPathWorkingDirectory + "/Nosdcard.jpg");

            getSdcardProperty(drive, size);

        }

        //Clic sur disk lors du scan
        private void driveLstBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // When nothing is selected, SelectedItem is null and this call throws; the catch
                // below then shows the no-card picture.
                driveSdcard = driveLstBx.SelectedItem.ToString();
                if (driveSdcard.Contains("Not") == true)
                {
                    logTextBox.AppendText("Wrong Drive selection no ready Sdcard\r\n");
                }
                else
                {
                    String drive = (@"\\.\" + driveSdcard);
                    // Sizes the card as soon as it is selected, then shows the card picture. A
                    // missing picture file throws into the catch.
                    SdcardOffset = getSdcardOffset(drive);
                    pictureBox1.Image = System.Drawing.Image.FromFile(shortPathWorkingDirectory + "/sdcard.jpg");
                }
            }
            catch (Exception E)
            {
                pictureBox1.Image = System.Drawing.Image.FromFile(shortPathWorkingDirectory + "/Nosdcard.jpg");
                Console.WriteLine("{0} Exception caught.", E);
            }
        }

        //Clic sur bouton choose file
        private void chooseFileBtn_Click(object sender, EventArgs e)
        {
            // The dialog accepts only existing *.stu files.
            OpenFileDialog sdDialog = new OpenFileDialog();
            sdDialog.Title = "Open STU File";
            sdDialog.Filter = "STU Files|*.stu";
            sdDialog.InitialDirectory = @"C:\";
            sdDialog.AddExtension = true;
            sdDialog.CheckFileExists = true;
            sdDialog.CheckPathExists = true;

            // Both status boxes go back to red before checking, so they turn green only if the new
            // extraction passes.
            statusAppliTxtBx.BackColor = System.Drawing.Color.Red;
            statusAppliTxtBx.Text = "Appli Not built";

            statusPlcTxtBx.BackColor = System.Drawing.Color.Red;
            statusPlcTxtBx.Text = "Not M340";

            // On Cancel the text box keeps its previous path, and the extraction below still runs
            // with it.
            if (sdDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileNameTxtBx.Text = sdDialog.FileName;
            }

            logTextBox.AppendText("extract the stu file to retreive the apx binary\r\n");

            // Wipes earlier results so that flags.ctx and station.ctx can come only from this STU.
            tmpCleaner();

            try
            {
                ProcessStartInfo info = new ProcessStartInfo();

                /* Get the LocalMachine\7-zip\Path reg key */
                RegistryKey lmkey = Registry.LocalMachine;
                // The 7-Zip folder comes from the "Path" value under HKLM\SOFTWARE\7-Zip; without
                // that key a fixed default folder is tried. A key with no Path value makes
                // ToString throw, and the catch logs that as 7-Zip not found.
                RegistryKey subKey = lmkey.OpenSubKey("SOFTWARE");
                subKey = subKey.OpenSubKey("7-Zip");
                if (subKey != null)
                {
                    info.FileName = subKey.GetValue("Path").ToString() + "\\7z.exe";
                }
                else
                {
                    info.FileName = "C:\\Program Files\\7-Zip\\7z.exe";
                }

                if (System.IO.File.Exists(info.FileName) == true)
                {
                    // "x" extracts with the folder structure kept, "-y" answers yes to every
                    // prompt so nothing waits for input, and -o must be followed directly by the
                    // output folder, here tmp.
                    info.Arguments = " x \"" + ToShortPathName(fileNameTxtBx.Text).Replace("\"", "") + "\" -y -o" + shortPathWorkingDirectory + "/tmp";
                    info.UseShellExecute = false;
                    info.RedirectStandardOutput = true;

                    Process process = Process.Start(info);
                    using (StreamReader reader = process.StandardOutput)
                    {
                        reader.ReadToEnd();
                        logTextBox.AppendText("Done\r\n");
                    }
                    // Waits at most one second after the output stream has closed; the context
                    // files are read right after.
                    process.WaitForExit(1000);
                    process.Close();

                    // These two checks set the flags that gate Write SD and colour the status
                    // boxes.
                    applicationBuilt = isApplicationBuild();
                    isM340 = isM340Application();
                }
                else
                {
                    logTextBox.AppendText("Executable 7-Zip not found\r\n");
                }
            }
            catch(Exception E)
            {
                logTextBox.AppendText("Executable 7-Zip not found\r\n");
                Console.WriteLine("{0} Exception caught.", E);
            }


        }

        /// <summary>
        /// Reads the block just below the image start with psdread.exe, logs the hex dump, and
        /// parses the dump's values into buffer.
        /// </summary>
        private void headerBtn_Click(object sender, EventArgs e)
        {
            try
            {
                logTextBox.AppendText("read and analyze the header\r\n");
                
                String drive = (@"\\.\" + driveSdcard);
                SdcardOffset = getSdcardOffset(drive);

                if (SdcardOffset != 0)
                {
                    string off = "0x" + SdcardOffset.ToString("X8");
                    ProcessStartInfo info = new ProcessStartInfo();

                    driveSdcard = driveLstBx.Text;
                    info.FileName = shortPathWorkingDirectory + "/psdread.exe";
                    // SdcardOffset is lowered only to format the argument and is restored on the
                    // next line, so the field still holds the image start afterwards.
                    SdcardOffset -= Constants.sdc_APPLI_HEADER_AREA_SIZE;
                    info.Arguments = driveSdcard + " 0x" + SdcardOffset.ToString("X8") + " 0x200 ";
                    SdcardOffset += Constants.sdc_APPLI_HEADER_AREA_SIZE;
                    info.UseShellExecute = false;
                    info.RedirectStandardOutput = true;

                    Process process = Process.Start(info);
                    using (StreamReader reader = process.StandardOutput)
                    {
                        //result contains the list oh hexa values
                        string result = reader.ReadToEnd();

                        logTextBox.AppendText(result);
                        // split the result depending on CR or space as separator
                        // Split() with no arguments breaks on any whitespace, so line breaks and
                        // spaces both separate tokens.
                        string[] hexPattern = result.Split();
                        Boolean headerPossible = false;
                        Boolean firstValue = false;

                        int i = 0;
                        // Room for 1024 parsed words, which is 64 rows of 16.
                        UInt32[] buffer = new UInt32[1024];
                        int tabCpt = 0;

                        foreach (string item in hexPattern)
                        {
                            // Parsing starts at this token; any tool messages before it are
                            // skipped.
                            if (item.Contains("HexdumpSDCardToStdout(local,") == true)
                            {
                                headerPossible = true;
                                i = 0;
                            }

                            if (headerPossible == true)
                            {
                                // A token containing "0:" starts a row and resets the column
                                // count, and the following 16 tokens are parsed as hex. For
                                // example, "0: 00000010 00000000" stores 0x10, then 0.
                                if (item.Contains("0:") == true)
                                {
                                    i = 0;
                                    firstValue = true;
                                }
                                else if (i < 16)
                                {
                                    if (firstValue == true)
                                    {
                                        // convert the hexa to value
                                        buffer[tabCpt++] = UInt32.Parse(item, NumberStyles.HexNumber);
                                        i++;
                                        if (i == 16)
                                        {
                                            firstValue = false;
                                            i = 0;
                                        }
                                    }
                                }
                            }
                        }
                        
                    }

                    process.WaitForExit();
                    process.Close();

                }
                else
                {
                    logTextBox.AppendText("Seems to have a problem with this sdcard\r\n");
                }


            }
            catch (Exception E)
            {
                Console.WriteLine("{0} Exception caught.", E);
            }

        }




        /// <summary>
        /// Writes the usage steps into the log; no file is opened.
        /// </summary>
        private void helpBtn_Click(object sender, EventArgs e)
        {
            this.logTextBox.AppendText("Display the help file\r\n");
            this.logTextBox.AppendText("Choose the stu file which contains the application to be written\r\n");
            this.logTextBox.AppendText("Verify the state of the file : Application built or not\r\n");
            this.logTextBox.AppendText("Select a Valid SDcard verify the logo no more redline across the icon\r\n");
            this.logTextBox.AppendText("Once these actions are performed the application can be written\r\n");

        }

        /// <summary>
        /// Only the log box is cleared; the drive list, the flags and the offset are kept.
        /// </summary>
        private void cleanBtn_Click(object sender, EventArgs e)
        {
            logTextBox.Clear();

        }

        #endregion
        /// <summary>
        /// Maps the card size to a base offset, then adds the reserved areas and the header area.
        /// The result is where the image starts, and the result minus sdc_APPLI_HEADER_AREA_SIZE is
        /// the header block. It also refreshes SdcardSize.
        /// </summary>
        private uint getSdcardOffset(String drive)
        {
            UInt32 offset = 0;
            DiskInfo di = new DiskInfo();

            // Whole megabytes, truncated: 1,973,000,000 bytes gives 1973. The division comes
            // before the cast, so a card over 2 GB still fits in an int.
            SdcardSize = (int)(di.DiskSize(drive) / 1000000);
            // A card that could not be queried has no offset; the callers report it.
            if (SdcardSize == 0)
                return 0;

            // Limits are tested from the largest down and the first match wins. The int size is
            // compared with the fractional limits as a double, so 1000 picks SDC_1G_OFFSET, 461
            // picks SDC_512_OFFSET and 460 falls to SDC_256_OFFSET. Sizes from 1 to 28 match no
            // limit and keep a base of 0, leaving only the reserved areas.
            if (SdcardSize > 1800)
            {
                offset = Constants.SDC_HC_OFFSET;
            }
            else if (SdcardSize > 900)
            {
                offset = Constants.SDC_1G_OFFSET;
            }
            else if (SdcardSize > 460.8)
            {
                offset = Constants.SDC_512_OFFSET;
            }
            else if (SdcardSize > 230.4)
            {
                offset = Constants.SDC_256_OFFSET;
            }
            else if (SdcardSize > 115.2)
            {
                offset = Constants.SDC_128_OFFSET;
            }
            else if (SdcardSize > 57.6)
            {
                offset = Constants.SDC_64_OFFSET;
            }
            else if (SdcardSize > 28.8)
            {
                offset = Constants.SDC_32_OFFSET;
            }
            offset += Constants.sdc_SE_CTL_AREA_SIZE + Constants.sdc_SE_FR_AREA_SIZE; //32k reserved at the beginning
            offset += Constants.sdc_APPLI_HEADER_AREA_SIZE;     // 16k for header
            return offset;
        }
    }
}
