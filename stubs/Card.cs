// Stand-in for the SD card device, shared by psdread.exe and psdwrite.exe: the card in drive X: is
// the image file X.img in the working directory (a sparse file is fine). kernel32.c keeps the same rule.
using System;
using System.IO;

static class Card
{
    public static FileStream Open(string drive, FileAccess access)
    {
        return new FileStream(drive.TrimEnd(':') + ".img", FileMode.Open, access);
    }

    // Offsets come as 0x hex or as decimal.
    public static long ParseNumber(string text)
    {
        return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
            ? Convert.ToInt64(text.Substring(2), 16) : long.Parse(text);
    }
}
