using System;
using System.Windows.Forms;

namespace LiveUpdateEXE;
internal static class Program
{
    /// <summary>
    /// Starts the Live Update window. The VelveVel main program starts it with an argument (a runtime run);
    /// started by hand it has none.
    /// </summary>
    /// <param name="args">The command line arguments.</param>
    [STAThread]
    private static void Main(string[] args)
    {
        var cmdLineRun = args.Length > 0;
        Application.EnableVisualStyles();
        Application.Run(new LiveUpdateForm(cmdLineRun));
    }
}
