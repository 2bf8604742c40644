/*
 * Exposes the ILiveUpdate operations to COM clients by forwarding each call to a single
 * UpdateUtils or DownloadUtils instance that lives as long as this object.
 */
using System;
using System.Windows.Forms;

namespace LiveUpdateCOM
{
	/// <summary>
	/// The fixed GUID identifies the class to COM, and ClassInterfaceType.None makes clients reach
	/// it only through ILiveUpdate.
	/// </summary>
	[System.Runtime.InteropServices.Guid("78AB4493-F3F3-40E3-BBA6-1B0D0C4B794F")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LiveUpdate : ILiveUpdate
	{
		private UpdateUtils updateUtils = new UpdateUtils();
		private DownloadUtils downloadUtils = new DownloadUtils();

		/// <summary>
		/// COM activation needs this public parameterless constructor.
		/// </summary>
		public LiveUpdate() {}

		public bool DownloadLicenseFile(
			bool SilentFlag = false
			, bool VBRunFlag = false
			)
		{
			return downloadUtils.DownloadLicenseFile(SilentFlag, VBRunFlag);
		}

		/// <summary>
		/// The ref string lets the caller pass text in and get it back with the update descriptions
		/// appended.
		/// </summary>
		public bool CheckForLiveUpdates(ref string UpdateList)
		{
			return updateUtils.CheckForLiveUpdates(ref UpdateList);
		}

		public bool UpdateStatistics()
		{
			return updateUtils.UpdateStatistics();
		}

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
