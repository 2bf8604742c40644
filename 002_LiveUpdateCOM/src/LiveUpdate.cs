using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LiveUpdateCOM
{
  /// <summary>
  /// No class interface is generated, so COM clients bind only through ILiveUpdate. Changing the
  /// Guid changes the registered CLSID that existing clients use.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [Guid("78AB4493-F3F3-40E3-BBA6-1B0D0C4B794F")]
  
  public class LiveUpdate : ILiveUpdate
  {
    private UpdateUtils updateUtils = new UpdateUtils();
		
    /// <summary>
    /// Constructing DownloadUtils creates the temp folder, so creating this object touches the file
    /// system.
    /// </summary>
    private DownloadUtils downloadUtils = new DownloadUtils();

    //Download and refresh the License file.
    public bool DownloadLicenseFile(bool SilentFlag = false, bool VBRunFlag = false)
    {
      return downloadUtils.DownloadLicenseFile(SilentFlag, VBRunFlag);
    }

    // It will simply check if there are live updates.
    public bool CheckForLiveUpdates(ref string UpdateList)
    {
      return updateUtils.CheckForLiveUpdates(ref UpdateList);
    }
    // It will check the stats to see if it needs to update the stats...
    public bool UpdateStatistics()
    {
      return updateUtils.UpdateStatistics();
    }
    //Download Live Update Utility or the UPDATE.PGM file
    public string DownloadLiveUpdater(bool silent = true)
    {
      return downloadUtils.DownloadLiveUpdater(silent);
    }
    public bool RegisterSoftware(Form CallingForm, string MessageString)
    {
      return updateUtils.RegisterSoftware(MessageString);
    }
  }
}
