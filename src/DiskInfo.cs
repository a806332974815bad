/*
 * Reports a drive's capacity in bytes. It opens the given volume or device path through kernel32,
 * asks the driver for the drive geometry with DeviceIoControl, and multiplies the geometry fields.
 * DiskSize is the only entry point, and it holds the handle and the unmanaged buffer for one call
 * only. Failures are printed to the console and reported as a size of 0.
 */
using System;
using System.Runtime.InteropServices;

namespace UserControlSdcardWriterReader
{
    class DiskInfo
    {
        #region Windows Api
        private const int FILE_SHARE_READ = 0x00000001;
        private const int OPEN_ALWAYS = 4;
        private const int IOCTL_DISK_GET_MEDIA_TYPES = 0x00070c00;
        /// <summary>
        /// Control code that makes the driver fill a DISK_GEOMETRY structure in the output buffer.
        /// </summary>
        private const int IOCTL_DISK_GET_DRIVE_GEOMETRY = 0x00070000;
        private const int INVALID_HANDLE_VALUE = -1;

        [DllImport("kernel32.dll")]
        public static extern IntPtr CreateFile(string lpFileName, int dwDesiredAccess, int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        internal static extern bool DeviceIoControl(
               IntPtr hDevice,
               int dwIoControlCode,
               IntPtr lpInBuffer,
               int nInBufferSize,
               IntPtr lpOutBuffer,
               int nOutBufferSize,
               ref int lpBytesReturned,
               IntPtr lpOverlapped);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);
        #endregion
        /// <summary>
        /// Returns the capacity of vol in bytes, or 0 when the handle cannot be opened or the
        /// geometry query fails, so a 0 result cannot be told apart from a failure.
        /// </summary>
        public long DiskSize(string vol)
        {
            // 変数宣言
            IntPtr handle;
            bool flag;
            int ret = 0;
            IntPtr lp = IntPtr.Zero;
            Type geoType = typeof(DISK_GEOMETRY);
            int len = Marshal.SizeOf(geoType);

            // ハンドル取得
            handle = DiskInfo.CreateFile(vol, 0, FILE_SHARE_READ, IntPtr.Zero, OPEN_ALWAYS, 0, IntPtr.Zero);
            // もしハンドルが無効だったら(ここでは単純なエラー処理)
            if (handle == (IntPtr)INVALID_HANDLE_VALUE)
            {
                Console.WriteLine("CreateFile failed");
                return 0;
            }
            // Room for twenty geometry structures; only the first one, at the start of the buffer,
            // is read.
            int length = (len * 20);
            // 引数領域取得
            lp = Marshal.AllocHGlobal(length);
            try
            {
                // 0初期化
                ret = 0;
                // ドライブジオメトリ情報取得
                flag = DiskInfo.DeviceIoControl(handle, IOCTL_DISK_GET_DRIVE_GEOMETRY, IntPtr.Zero, 0, lp, length, ref ret, IntPtr.Zero);
                // もしドライブジオメトリ情報取得に失敗してたら
                if (!flag)
                {
                    Console.WriteLine("DeviceIoControl failed");
                    return 0;
                }
                // 情報取得成功時
                // 引数領域のアドレス取得
                IntPtr ptr = lp;
                // ドライブジオメトリ情報取得
                DISK_GEOMETRY geo = (DISK_GEOMETRY)Marshal.PtrToStructure(ptr, geoType);
                // Capacity is bytes per sector × cylinders × sectors per track × tracks per
                // cylinder, e.g. 512 × 10 × 63 × 255 = 82,252,800. The 64-bit cylinder count keeps
                // the product in 64 bits, so cards over 4 GB are not wrapped.
                long totalSize = geo.BytesPerSector * geo.Cylinders * geo.SectorsPerTrack * geo.TracksPerCylinder;

                return totalSize;
            }
            finally
            {
                // Runs on every exit from the try block, including the failed-query return, so the
                // buffer and handle are both released; the CreateFile failure path returns before
                // the buffer is allocated.
                Marshal.FreeHGlobal(lp);
                DiskInfo.CloseHandle(handle);
            }
        }
    }
}
