using System;
using System.IO;
using System.Linq;
using System.Text;

namespace LiveUpdate.Tests
{
    // Builds licence files in the layout LicenseReader reads: 500 character codes, where a flag is on when its code is
    // even. Every licence made here is expired: its maintenance and system expiration dates lie in the past.
    internal sealed class Licence
    {
        public static readonly DateTime Expired = new DateTime(2025, 6, 30);
        public readonly int[] Codes = Enumerable.Repeat(33, 500).ToArray();

        public Licence()
        {
            Codes[0] = 66;               // licence file version set ...
            Codes[1] = 3;                // ... to 3
            Codes[499] = 48;
            Date(19, new DateTime(2025, 1, 15));
            Date(39, Expired);
            Codes[45] = 91;              // version 9.1
            Date(46, Expired);
            Code(1234);
            Codes[79] = 66;              // client key
            Text(200, 80, "Test Co");
            Text(300, 9, "000000000");  // maintenance value and amount
            Text(310, 9, "000000000");
        }

        public Licence Date(int at, DateTime date)
        {
            Codes[at] = date.Month;
            Codes[at + 1] = date.Day;
            Codes[at + 2] = date.Year - 2000;
            return this;
        }

        public Licence Code(int code)
        {
            for (var i = 0; i < 4; i++)
                Codes[49 + i] = code.ToString("0000")[i] == '0' ? 32 : code.ToString("0000")[i] - '0';
            return this;
        }

        // Each character is stored 64 above its code, padded with spaces.
        public Licence Text(int at, int length, string text)
        {
            for (var i = 0; i < length; i++)
                Codes[at + i] = (i < text.Length ? text[i] : ' ') + 64;
            return this;
        }

        public Licence Set(int at, int code)
        {
            Codes[at] = code;
            return this;
        }

        // Code page 1252's characters of the codes, written as UTF-8 (Mono's Encoding.Default).
        public string Write(string path)
        {
            File.WriteAllText(path, Encoding.GetEncoding(1252).GetString(Codes.Select(c => (byte)c).ToArray()), new UTF8Encoding(false));
            return path;
        }
    }
}
