using System.Drawing;

namespace LiveUpdateEXE.My.Resources;
/// <summary>
/// The images of the toolbar and the Special Files menu. The art is missing: each is a blank 16x16 placeholder.
/// </summary>
internal static class Resources
{
    private static readonly Bitmap Blank = new Bitmap(16, 16);

    internal static Bitmap download => Blank;
    internal static Bitmap specialFile => Blank;
    internal static Bitmap cancel => Blank;
    internal static Bitmap logins => Blank;
    internal static Bitmap mes => Blank;
    internal static Bitmap AFR => Blank;
    internal static Bitmap question => Blank;
    internal static Bitmap clientSetup => Blank;
    internal static Bitmap driver => Blank;
    internal static Bitmap folder => Blank;
    internal static Bitmap license => Blank;
    internal static Bitmap disk => Blank;
}
