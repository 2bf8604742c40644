/*
 * Provides static helpers for random parity-constrained characters, digit-only parity tests,
 * DBNull-tolerant conversions of database values, and quiet file deletion. ControlCharacter draws
 * through GetRandomNumber, which uses IsEven to test each draw, and IsEven in turn uses
 * vbUpdates.Val.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace CyvaNix
{
    [ComVisible(true)]
    [Guid("9430E69D-9248-47D5-AC76-AC60A5AF35C8")]
    [ClassInterface(ClassInterfaceType.None)]
    public static class Utils
    {
        // One generator for every call: new ones made within the same clock tick repeat the same sequence.
        private static readonly Random SharedRandom = new Random();

        /// <summary>
        /// Returns one character with a code from 32 to 126: an even code when Check is true, an
        /// odd one when false. For example, true can yield 'B' (66) but never 'A' (65).
        /// </summary>
        public static string ControlCharacter(bool Check)
        {
            short low;
            short high;
            string EvenOdd;
            char RandomNumber;
            if (Check)
            {
                low = 32;
                high = 127;
                EvenOdd = "even";
                RandomNumber = (char)GetRandomNumber(ref low, ref high, ref EvenOdd);
                return RandomNumber.ToString();
            }
            else
            {
                low = 32;
                high = 127;
                EvenOdd = "odd";
                RandomNumber = (char)GetRandomNumber(ref low, ref high, ref EvenOdd);
                return RandomNumber.ToString();
            }
        }

        /// <summary>
        /// Rejection sampling: it keeps drawing from [low, high) until the parity of the draw
        /// matches EvenOdd. An empty or null EvenOdd accepts the first draw.
        /// </summary>
        public static short GetRandomNumber(ref short low, ref short high, [Optional, DefaultParameterValue("")] ref string EvenOdd)
        {

            string drawnParity = "";
            short RN;
            do
            {
                // Random.Next excludes its upper bound, so the range 32 to 127 gives 32 to 126.
                RN = (short)SharedRandom.Next(low, high);
                if (string.IsNullOrEmpty(EvenOdd))
                {
                    drawnParity = "";
                }
                else if (Utils.IsEven(RN))
                {
                    drawnParity = "even";
                }
                else
                {
                    drawnParity = "odd";
                }
            }
            while (drawnParity != (EvenOdd ?? ""));
            return RN;
        }

        /// <summary>
        /// With vbUpdate, every non-digit is stripped before parsing, so "-3.5" becomes "35" and
        /// counts as odd. Text with no digits leaves an empty string, which float.Parse rejects
        /// with a FormatException.
        /// </summary>
        public static bool IsEven(object x, bool vbUpdate = true)
        {
            if (vbUpdate)
            {
                return ((float.Parse(vbUpdates.Val(x)) % 2) == 0);
            }
            else
            {
                return (float.Parse(x.ToString()) % 2 == 0);
            }
        }

        public static bool IsOdd(object x)
        {
            // Uses the default digit-stripping path of IsEven.
            return !IsEven(x);
        }

        public static void DeleteFile(string filename)
        {
            try
            {
                // File.Delete does not throw when the file is absent; other failures are only
                // written to the console.
                File.Delete(filename);
            }
            catch (Exception exp)
            {
                Console.WriteLine("Failed to delete file: {0}", exp);
            }
        }

        /// <summary>
        /// Both DBNull and unparsable text give 0, because TryParse sets its out value to 0 on
        /// failure.
        /// </summary>
        public static int NulInteger(object x)
        {
            if (System.DBNull.Value.Equals(x))
            {
                return 0;
            }
            else
            {
                int result = 0;
                int.TryParse(x.ToString(), out result);
                return result;
            }
        }

        public static float NulFloat(object x)
        {
            if (System.DBNull.Value.Equals(x))
            {
                return 0;
            }
            else
            {
                float result = 0;
                float.TryParse(x.ToString(), out result);
                return result;
            }
        }

        /// <summary>
        /// Only "True" or "False" text, in any case, parses; "1" or "yes" gives false.
        /// </summary>
        public static bool NulBoolean(object x)
        {
            if (System.DBNull.Value.Equals(x))
            {
                return false;
            }
            else
            {
                bool result;
                bool.TryParse(x.ToString(), out result);
                return result;
            }
        }

        //replaces output from db to zero length string when nothing is in table
        public static string NulText(object x)
        {
            if (System.DBNull.Value.Equals(x))
            {
                return string.Empty;
            }
            else
            {
                return x.ToString();
            }
        }

        /// <summary>
        /// DBNull turns into empty text, which fails to parse, so null, DBNull and bad text all
        /// give DateTime with 0 ticks (1 January 0001).
        /// </summary>
        public static DateTime NulDate(object x)
        {
            DateTime result;
            if (x != null && DateTime.TryParse(x.ToString(), out result))
            {
                return result;
            }
            return new DateTime(0L);
        }

        /// <summary>
        /// Decodes the first two bytes from BitConverter as one UTF-16 unit. On little-endian
        /// machines that is the low 16 bits, so 65 gives 'A'.
        /// </summary>
        public static char Int32ToUnicode(int value)
        {
            return Encoding.Unicode.GetString(BitConverter.GetBytes(value))[0];

        }
    }
    internal static class vbUpdates
    {
        /// <summary>
        /// Keeps only digit characters: "a1b2" becomes "12".
        /// </summary>
        public static string Val(object input)
        {
            string pattern = @"[^\d]+";
            RegexOptions options = RegexOptions.None;
            Regex regex = new Regex(pattern, options);
            return regex.Replace(input.ToString(), string.Empty);
        }
    }
}
