using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LiveUpdateCOM
{
  // The COM interface the main program calls LiveUpdate through; part 3's LiveUpdateCOM compiles this file too.
  [ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  [Guid("4F0C2B8E-1D7A-4E6B-9A35-C8D2E61F7B40")]
  public interface ILiveUpdate
  {
    bool DownloadLicenseFile(bool SilentFlag = false, bool VBRunFlag = false);
    bool CheckForLiveUpdates(ref string UpdateList);
    bool UpdateStatistics();
    string DownloadLiveUpdater(bool silent = true);
    bool RegisterSoftware(Form CallingForm, string MessageString);
  }
}
