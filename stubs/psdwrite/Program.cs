// Stand-in for psdwrite.exe, the raw SD card writer, written from the control's calls:
//   psdwrite X: FILE OFFSET       writes FILE's bytes into the card at OFFSET (decimal or 0x hex)
// When the card or the file can't be opened it prints ERROR and a reason.
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        try
        {
            byte[] bytes = File.ReadAllBytes(args[1]);
            using (FileStream card = Card.Open(args[0], FileAccess.Write))
            {
                card.Seek(Card.ParseNumber(args[2]), SeekOrigin.Begin);
                card.Write(bytes, 0, bytes.Length);
            }
            Console.WriteLine("Drive " + args[0] + ": " + bytes.Length + " bytes written at " + args[2]);
            return 0;
        }
        catch (Exception e)
        {
            Console.Write("Drive " + args[0] + "\r\nERROR " + e.Message + "\r\n");
            return 1;
        }
    }
}
