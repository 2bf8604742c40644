namespace CyvaNix
{
    using Microsoft.VisualBasic;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    [ClassInterface(ClassInterfaceType.None), Guid("9430E69D-9248-47D5-AC76-AC60A5AF35C8"), ComVisible(true)]
    public static class Utils
    {
        // One generator for every call: new ones made within the same clock tick repeat the same sequence.
        private static readonly Random SharedRandom = new Random();

        /// <summary>
        /// Generates a random, even or odd, unicode character.
        /// </summary>
        /// <param name="Check">True returns an even character while False returns an odd character.</param>
        /// <returns></returns>
        public static string ControlCharacter(bool Check)
        {
            if (Check)
            {
                // Random.Next excludes the upper bound, so the result lies in 0x20 to 0x7E and
                // 0x7F is never returned.
                short low = 0x20,
                      high = 0x7f;
                string EvenOdd = "even";

                return ((char)(GetRandomNumber(ref low, ref high, ref EvenOdd))).ToString();
            }
            else
            {
                short low = 0x20,
                      high = 0x7f;
                string EvenOdd = "odd";

                return ((char)(GetRandomNumber(ref low, ref high, ref EvenOdd))).ToString();
            }
        }

        /// <summary>
        /// Gets a random number between the specified range.
        /// </summary>
        /// <param name="low">Minimum number that can be generated.</param>
        /// <param name="high">Maximum number that can be generated.</param>
        /// <param name="EvenOdd">'even' or 'odd'</param>
        /// <returns></returns>
        public static short GetRandomNumber(ref short low, ref short high, [Optional, DefaultParameterValue("")] ref string EvenOdd)
        {
            short rndNum;
            string EvenOddRnd,
                   EvenOddCheck;

            // The loop ends only when the parity matches. If EvenOdd is anything other than null,
            // "", "even" or "odd", or if the range holds no number of that parity, it never ends.
            // If low is greater than high, Next throws.
            do
            {
                rndNum = (short)SharedRandom.Next(low, high);
                EvenOddRnd = String.IsNullOrEmpty(EvenOdd) ? "" : IsEven(rndNum, true) ? "even" : "odd"; //if EvenOdd is empty dont bother checking even/odd.
                EvenOddCheck = EvenOdd ?? "";
            } while (EvenOddRnd != EvenOddCheck);

            return rndNum;
        }

        /// <summary>
        /// With vbUpdate, every non-digit is stripped before parsing: "-3" becomes "3", and "2.5"
        /// becomes "25", which is odd. Input with no digits leaves "", and float.Parse then throws
        /// FormatException.
        /// </summary>
        public static bool IsEven(object x, bool vbUpdate = true)
        {
            if (vbUpdate)
                return float.Parse(vbUpdates.Val(x)) % 2 == 0;

            return (float.Parse(x.ToString()) % 2 == 0);
        }

        public static bool IsOdd(object x)
        {
            // This uses the digit-stripping form of IsEven.
            return !IsEven(x);
        }

        /// <summary>
        /// A failure is only written to the console; unlike FileUtils.DeleteFile, nothing is shown
        /// to the user.
        /// </summary>
        public static void DeleteFile(string filename)
        {
            try
            {
                System.IO.File.Delete(filename);
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to delete file: {0}", e);
            }
        }

        public static int NulInteger(object x)
        {
            // DBNull and unparseable text both give 0. A null x throws at ToString.
            return System.DBNull.Value.Equals(x) ? 0 : int.TryParse(x.ToString(), out int output) ? output : 0;
        }

        public static float NulFloat(object x)
        {
            return System.DBNull.Value.Equals(x) ? 0 : float.TryParse(x.ToString(), out float output) ? output : 0;
        }

        public static bool NulBoolean(object x)
        {
            return System.DBNull.Value.Equals(x) ? false : bool.TryParse(x.ToString(), out bool output) ? output : false;
        }

        public static string NulText(object x)
        {
            return System.DBNull.Value.Equals(x) ? string.Empty : x.ToString();
        }

        /// <summary>
        /// Return a datetime date
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static DateTime NulDate(object x)
        {
            // Null or unparseable input gives DateTime.MinValue. Parsing follows the current
            // culture.
            return (x != null) && DateTime.TryParse(x.ToString(), out DateTime output) ? output : new DateTime(0);
        }

        /// <summary>
        /// Reinterprets the bytes of the int as a UTF-16 string and
        /// returns the first character of that string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static char Int32ToUnicode(int value)
        {
            // The 4 bytes become two UTF-16 characters. On a little-endian machine the first one
            // is the low 16 bits: 0x00410042 gives bytes 42 00 41 00, which read as "BA", so 'B'
            // is returned.
            string s = Encoding.Unicode.GetString(BitConverter.GetBytes(value));
            return s[0];
        }
    }

    internal static class vbUpdates
    {
        /// <summary>
        /// Returns only the number(s) from the text parameter
        /// </summary>
        /// <param name="input">object can accept any value that can be implicitly converted to a string</param>
        /// <returns></returns>
        /// Regex to strip everything except numbers.
        public static string Val(object input)
        {
            // The sign and the decimal point are dropped: "-12.5" becomes "125".
            return System.Text.RegularExpressions.Regex.Replace(input.ToString(), @"[^\d]+", string.Empty);
        }
    }
}
