// Stand-in for psdread.exe, the raw SD card reader, written from the control's calls:
//   psdread X: -p                 prints the card's size, ending in "Mbyte"
//   psdread X: OFFSET LENGTH      prints a hex dump of those bytes of the card
// When the card or the range can't be read it prints a line break, then ERROR and a reason.
using System;
using System.IO;
using System.Text;

static class Program
{
    static int Main(string[] args)
    {
        try
        {
            using (FileStream card = Card.Open(args[0], FileAccess.Read))
            {
                if (args[1] == "-p")
                {
                    Console.WriteLine("Drive " + args[0]);
                    Console.WriteLine("Size " + card.Length / 1000000 + " Mbyte");
                    return 0;
                }
                long offset = Card.ParseNumber(args[1]);
                int length = (int)Card.ParseNumber(args[2]);
                if (offset + length > card.Length)
                    throw new IOException("range past the end of the card");
                byte[] bytes = new byte[length];
                card.Seek(offset, SeekOrigin.Begin);
                card.Read(bytes, 0, length);

                Console.WriteLine("HexdumpSDCardToStdout(local," + args[1] + "," + args[2] + ")");
                for (int row = 0; row < length; row += 16)
                {
                    StringBuilder line = new StringBuilder((offset + row).ToString("X8") + ":");
                    for (int i = row; i < row + 16 && i < length; i++)
                        line.Append(" " + bytes[i].ToString("X2"));
                    Console.WriteLine(line);
                }
                return 0;
            }
        }
        catch (Exception e)
        {
            Console.Write("Drive " + args[0] + "\r\nERROR " + e.Message + "\r\n");
            return 1;
        }
    }
}
