using System;
using System.Diagnostics;
using System.IO;

namespace UserControlSdcardWriterReader
{
    /// <summary>
    /// Info_t structure used in the header structure.
    /// </summary>
    public class info_t
    {
        /// <summary>
        /// Array lengths fix the record layout. Status, Size, AreaSize and LastError take 16 bytes,
        /// Signatures 32, KindOfBackup 1, Date 8 and Free 7, for 64 bytes when written in order.
        /// </summary>
        public info_t()
        {
            Signatures = new uint[8];
            Date = new byte[8];
            Free = new byte[7];

            for (int i = 0; i < 7; i++)
                Free[i] = 0;
            for (int i = 0; i < 8; i++)
            {
                Signatures[i] = 0;
            }

            Status = 0;
            Size = 0;
            AreaSize = 0;
            LastError = 0;
            KindOfBackup = 0;
        }
        public UInt32 Status { get; set; }
        public UInt32 Size { get; set; }
        public UInt32 AreaSize { get; set; }
        public UInt32 LastError { get; set; }
        public UInt32[] Signatures { get; set; }
        public byte KindOfBackup { get; set; }
        public byte[] Date { get; set; }
        public byte[] Free { get; set; }

    }

    /// <summary>
    /// Info1_t structure used in the header structure.
    /// </summary>
    public class info1_t
    {
        /// <summary>
        /// Five UInt16 fields take 10 bytes and Free takes 22, so the written block is exactly 32
        /// bytes.
        /// </summary>
        public info1_t()
        {
            Free = new byte[22];
            for (int i = 0; i < 22; i++)
                Free[i] = 0;
            Range = 0;
            Ident = 0;
            ComVersion = 0;
            ComPatch = 0;
            IntVersion = 0;
        }
        public UInt16 Range { get; set; }
        public UInt16 Ident { get; set; }
        public UInt16 ComVersion { get; set; }
        public UInt16 ComPatch { get; set; }
        public UInt16 IntVersion { get; set; }
        /// <summary>
        /// This initializer runs first, and the constructor then assigns a new 22-byte array over
        /// it.
        /// </summary>
        public byte[] Free = new byte[22];
    }

    /// <summary>
    /// Class represents the header of binary used to write NorleTro firmware onto an SD card.
    /// The structure is filled with some retrieved apx file information in order to generate
    /// the header located in the header binary file.
    /// </summary>
    public class Header
    {
        /// <summary>
        /// Construct a Header object with the directory where the apx file and the
        /// program used to write the file onto the sd card are located.
        /// </summary>
        /// <param name="directory">Full path name of the directory where the files are located.</param>
        /// <param name="filename">Name of the apx file.</param>
        public Header(string directory, string filename)
        {
            workingDirectory = directory;
            fileName = filename;

            // Must run before the fields below are filled, because it sets fileSize, Signatures
            // and the apx date parts. If it throws, it catches the exception and those values stay
            // zero, the size included, so WriteHeaderOntoSDcard writes nothing.
            retrieveDataFromApx();

            // The int constant is stored in a UInt32 field, so it is written as 4 bytes.
            MagicNumber = Constants.sdc_MAGIC_NUMBER;

            Status1 = 1;
            Status2 = 0x00;
            WriteCounter = 0;
            Appli_A = new info_t();
            Appli_A_1 = new info1_t();
            Appli_B = new info_t();
            Appli_B_1 = new info1_t();

            Appli_A.Status = 1;
            Appli_A.Size = fileSize;
            Appli_A.AreaSize = Constants.sdc_APPLI_A_AREA_SIZE;
            // Date byte order is weekday, sec, min, hour, day, month, then the year as two bytes
            // with the low byte first.
            Appli_A.Date[0] = apxWeekday;
            Appli_A.Date[1] = apxSec;
            Appli_A.Date[2] = apxMin;
            Appli_A.Date[3] = apxHour;
            Appli_A.Date[4] = apxDay;
            Appli_A.Date[5] = apxMonth;
            // The year is split low byte first. For example, 0x1234 gives Date[6] = 0x34 and
            // Date[7] = 0x12.
            Appli_A.Date[6] = (byte)(apxYear & 0xFF);
            Appli_A.Date[7] = (byte)((apxYear & 0xFF00) >> 8);

            for (int i = 0; i < 8; i++)
            {
                Appli_A.Signatures[i] = Signatures[i];
            }

            Appli_A.KindOfBackup = Constants.SDC_DOWNLOAD;
            Appli_A.LastError = 0;

            Appli_A_1.ComPatch = ComPatch;
            Appli_A_1.ComVersion = ComVersion;
            Appli_A_1.Ident = Ident;
            Appli_A_1.IntVersion = IntVersion;
            Appli_A_1.Range = Range;

            Appli_B.Size = 0;
            for (int i = 0; i < 7; i++)
                Appli_B.Date[i] = 0;
            Appli_B.KindOfBackup = 0;
            Appli_B.LastError = 0;
            Appli_B_1.ComPatch = 0;
            Appli_B_1.ComVersion = 0;
            Appli_B_1.Ident = 0;
            Appli_B_1.IntVersion = 0;
            Appli_B_1.Range = 0;
        }

        #region apx extern functions
        [System.Runtime.InteropServices.DllImport("sapx10.dll")]
        public static extern IntPtr CSApxApx_New();

        [System.Runtime.InteropServices.DllImport("sapx10.dll")]
        public static extern void CSApxApx_Delete(IntPtr apx);

        [System.Runtime.InteropServices.DllImport("sapx10.dll")]
        public static extern void CSApxApx_Open(
             IntPtr apx     // pointer to C++ object
           , string fileName// name of the apx file
           , string pathName
           , byte[] test
        );

        [System.Runtime.InteropServices.DllImport("sapx10.dll")]
        public static extern void CSApxApx_Close(
             IntPtr apx   // pointer to C++ object
        );

        [System.Runtime.InteropServices.DllImport("sapx10.dll")]
        public static extern void CSApxApx_GetApxProperties(
             IntPtr apx    // pointer to C++ object
           , byte[] data
           , byte[] date
        );
        #endregion
        /// <summary>
        /// Writes the generated header onto the SdCard by using the programm psdwrite.exe in write mode.
        /// By specifying the correct driveletter of the SdCard, the header of the NorleTro firmware will
        /// be written to the the specified sector of 512 Bytes.
        /// </summary>
        /// <param name="driveSdcard">Driveletter of the selected SdCard by the user.</param>
        /// <returns>Returns true once the header file has been written and the write program reported no
        /// ERROR; false when the apx could not be read or the program could not be run or failed.</returns>
        public bool WriteHeaderOntoSDcard(string driveSdcard, uint physAddress)
        {
            // A size of 0 means the apx was not read, and a header of zeros must not reach the card.
            if (fileSize == 0)
                return false;

            // The file name is fixed, so each call writes the same file that psdwrite.exe then
            // reads.
            string filePath = workingDirectory + @"/tmp/BinAppli/HeaderBinFile.dat";

            FileInfo file = new FileInfo(filePath);
            // BinaryWriter writes every multi-byte value little-endian. The field order below is
            // the on-card layout.
            BinaryWriter writer = new BinaryWriter(file.OpenWrite());
            writer.Write(MagicNumber);
            writer.Write(Status1);
            writer.Write(Status2);
            writer.Write(WriteCounter);

            // Up to here: 4 UInt32 header words plus 4 Free words make 32 bytes.
            for (int i = 0; i < 4; i++)
                writer.Write(Free[i]);

            // appli_A
            writer.Write(Appli_A.Status);
            writer.Write(Appli_A.Size);
            writer.Write(Appli_A.AreaSize);
            writer.Write(Appli_A.LastError);

            for (int i = 0; i < 8; i++)
            {
                writer.Write(Appli_A.Signatures[i]);
            }

            // At this point 80 bytes are written. Signatures are eight UInt32 values starting at
            // offset 48.
            writer.Write(Appli_A.KindOfBackup);

            for (int i = 0; i < 8; i++)
            {
                writer.Write(Appli_A.Date[i]);
            }

            for (int i = 0; i < 7; i++)
            {
                writer.Write(Appli_A.Free[i]);
            }

            // This writes 16 zero words, 64 bytes, ending at offset 160.
            for (int i = 0; i < 16; i++)
            {
                writer.Write(0u);
            }

            // The info1_t block runs from offset 160 to 192.
            writer.Write(Appli_A_1.Range);
            writer.Write(Appli_A_1.Ident);
            writer.Write(Appli_A_1.ComVersion);
            writer.Write(Appli_A_1.ComPatch);
            writer.Write(Appli_A_1.IntVersion);

            for (int i = 0; i < 22; i++)
            {
                writer.Write(Appli_A_1.Free[i]);
            }

            // some free area for additional informations
            for (int i = 0; i < 18; i++)
            {
                writer.Write(0u);
            }

            // The file must be closed before psdwrite.exe opens it.
            writer.Close();

            // now write the header binary result file on the sd card with help of the external program
            try
            {
                // uint.ToString gives plain decimal digits, which is the address form passed to
                // the tool.
                string stringAddress = physAddress.ToString();
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = workingDirectory + @"/psdwrite.exe";
                // Argument order is drive, then the quoted header file path, then the address.
                // Only the path is quoted, so it may contain spaces.
                startInfo.Arguments = driveSdcard + " \"" + filePath + "\" " + stringAddress;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                Process p = Process.Start(startInfo);
                // The output is read to the end before the wait, so the tool never blocks on a
                // full pipe. As for the other calls, its failure is an "ERROR" in that output.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
                return !output.Contains("ERROR");
            }
            catch (Exception e)
            {
                // A failure to start the tool is logged here and reported to the caller.
                Console.WriteLine("{0} Exception caught.", e);
                return false;
            }
        }

        /// <summary>
        /// Retrieves data from the apx binary to extract some informations about the current norletro firmware.
        /// This retrieved data will be written into the header structure of the NorleTro firmware.
        /// </summary>
        private void retrieveDataFromApx()
        {
            try
            {
                string dir = workingDirectory + @"\tmp\BinAppli";
                // The apx path is fixed under workingDirectory; the fileName field is not used to
                // build it.
                string apxFile = workingDirectory + @"\tmp\BinAppli" + @"\Station.apx";

                // The buffer is 64 bytes, but only the first 32 are read below, as eight UInt32
                // signatures.
                byte[] data = new byte[8 * 8];
                byte[] date = new byte[8];
                FileInfo apxInfo = new FileInfo(apxFile);
                // This is the length of the file on disk, stored as Appli_A.Size. A missing file
                // throws here, before the native calls.
                fileSize = (UInt32)apxInfo.Length;

                // call unmanaged dll APX to get special informations out of the apx (signatures, date)
                m_pNativeObject = CSApxApx_New();
                // The same buffer is passed to Open and then to GetApxProperties, which fills it.
                CSApxApx_Open(m_pNativeObject, apxFile, dir, data);
                CSApxApx_GetApxProperties(m_pNativeObject, data, date);

                // write informations into a list 
                Signatures[0] = BitConverter.ToUInt32(data, 0 * 4);
                Signatures[1] = BitConverter.ToUInt32(data, 1 * 4);
                Signatures[2] = BitConverter.ToUInt32(data, 2 * 4);
                Signatures[3] = BitConverter.ToUInt32(data, 3 * 4);
                Signatures[4] = BitConverter.ToUInt32(data, 4 * 4);
                Signatures[5] = BitConverter.ToUInt32(data, 5 * 4);
                Signatures[6] = BitConverter.ToUInt32(data, 6 * 4);
                Signatures[7] = BitConverter.ToUInt32(data, 7 * 4);
                apxWeekday = date[0];
                apxSec = date[1];
                apxMin = date[2];
                apxHour = date[3];
                apxDay = date[4];
                apxMonth = date[5];
                // Low byte first, the inverse of the split in the constructor. For example, 0x34
                // and 0x12 give 0x1234.
                apxYear = (UInt16)(date[6] + (date[7] << 8));

                // Close must come before Delete, while the native object still exists.
                CSApxApx_Close(m_pNativeObject);
                CSApxApx_Delete(m_pNativeObject);
                // Zeroing the pointer marks that no native object is held.
                m_pNativeObject = IntPtr.Zero;
            }
            catch (Exception e)
            {
                // The size marks the apx as not read, even when the native call failed after it
                // was set.
                fileSize = 0;
                Console.WriteLine("{0} Exception caught.", e);
            }
        }

        IntPtr m_pNativeObject;

        #region attributes nedded for header
        private UInt32 MagicNumber;                  // Contains unique number 0x43219876
        private UInt32 Status1;
        private UInt32 Status2;
        private UInt32 WriteCounter;
        private UInt32[] Free = new UInt32[4];
        private info_t Appli_A;
        private info_t Appli_B;
        private info1_t Appli_A_1;
        private info1_t Appli_B_1;
        private UInt32[] Openness = new UInt32[8 + 8 + 8 + 48];

        private UInt32[] Signatures = new UInt32[8];

        byte apxWeekday;
        byte apxSec;
        byte apxMin;
        byte apxHour;
        byte apxDay;
        byte apxMonth;
        UInt16 apxYear;

        private string workingDirectory;
        private string fileName;
        private UInt32 fileSize;   //Size of the apx file

        private UInt16 ComPatch;
        private UInt16 ComVersion;
        private UInt16 Ident;
        private UInt16 IntVersion;
        private UInt16 Range;
        private byte PlcFamily;
        #endregion

    }

    /// <summary>
    /// holds constants for sd card areas, header and location on harddisk
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// 0x4000 bytes is 16384, that is 16 KiB.
        /// </summary>
        public const Int32 sdc_SE_CTL_AREA_SIZE = 0x4000;          // 16kB
        public const Int32 sdc_SE_FR_AREA_SIZE = 0x4000;           // 16kB
        public const Int32 sdc_APPLI_HEADER_AREA_SIZE = 0x4000;    // 16kB
        /// <summary>
        /// 0x00400000 bytes is 4194304, that is 4 MiB. This value becomes Appli_A.AreaSize.
        /// </summary>
        public const Int32 sdc_APPLI_A_AREA_SIZE = 0x00400000;     // 4MByte  
        public const Int32 sdc_APPLI_B_AREA_SIZE = 0x00400000;     // 4MByte  
        public const Int32 sdc_MAGIC_NUMBER = 0x43219876;
        /// <summary>
        /// 0x80000000 is 2 GiB, the largest value here. The others scale down, with 0x01000000
        /// being 16 MiB.
        /// </summary>
        public const uint SDC_HC_OFFSET = 0x80000000;  // High Capacity or SDXC < 2TByte
        public const uint SDC_1G_OFFSET = 0x32000000;  //    1 GByte
        public const uint SDC_512_OFFSET = 0x19000000; //  512 MByte
        public const uint SDC_256_OFFSET = 0x0C800000; //  256 MByte
        public const uint SDC_128_OFFSET = 0x06400000; //  128 MByte
        public const uint SDC_64_OFFSET = 0x02800000;  //   64 MByte
        public const uint SDC_32_OFFSET = 0x01000000;  //   32 MByte
        /// <summary>
        /// This value is written into Appli_A.KindOfBackup.
        /// </summary>
        public const byte SDC_DOWNLOAD = 0x30;
    };

    /// <summary>
    /// Structure to retrieve the physical drive information of the computer
    /// </summary>
    struct DISK_GEOMETRY
    {
        public long Cylinders;
        public int MediaType;
        public int TracksPerCylinder;
        public int SectorsPerTrack;
        public int BytesPerSector;
    }
};
