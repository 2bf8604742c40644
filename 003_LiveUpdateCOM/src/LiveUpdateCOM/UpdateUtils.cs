/*
 * Fetches an update list XML, parses it into special files and updates, decides which updates are
 * installed, and builds a text summary of the pending ones. CheckForLiveUpdates drives
 * DownloadUpdateXML, then LoadUpdateArray and SetUpdateInstallStatus, then CreateUpdateListText,
 * which fills the shared downloadUtils counters. Registration and statistics are sent by
 * navigating a hidden WebBrowser to a query-string URL. They then pump messages until
 * DocumentCompleted sets CompleteFlag or a timeout passes, so these calls need a UI thread and
 * must not overlap, because they share the same flags. InstallUpdateFile unzips a downloaded
 * package into the current directory and records its date in the INI file. A size-based selection
 * criterion for file names or zip entries sits in the Ionic namespace at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Net;
using MadMilkman.Ini;
using Ionic.Zip;
using Ionic;
using System.Text.RegularExpressions;
using System.Xml.XPath;

namespace LiveUpdateCOM
{
	public class UpdateUtils
	{
		/// <summary>
		/// Shared by RegisterUpdate, UpdateStatistics and RegisterSoftware. Each call resets them
		/// before navigating, and the DocumentCompleted handler sets CompleteFlag.
		/// </summary>
		private bool	CompleteFlag = false;
		private bool	SuccessFlag = false;
		private DateTime StartTime;

		/// <summary>
		/// Full path of the host process's executable; its last-write date is sent as
		/// UpdateVersion.
		/// </summary>
		string	strFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName);
		string	strFileName = System.IO.Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName).ToLower();

		public DownloadUtils downloadUtils = new DownloadUtils();

		WebBrowser		webBrowser = new WebBrowser();
		
		/// <summary>
		/// Updates keeps every parsed entry, duplicates and installed ones included.
		/// AvailableUpdates keeps only entries that are neither, and SpecialFiles keeps the
		/// file-list entries. All start empty, so calls made before a load see no entries.
		/// </summary>
		UpdateType[]	Updates = { };
		public UpdateType[]	SpecialFiles = { };
		public UpdateType[] AvailableUpdates = { };
		
		public UpdateUtils()
		{
			webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);
		}
		
		public bool DownloadUpdateXML()
		{
			// On failure any partial update.xml is deleted and nothing is parsed.
			if (!downloadUtils.DownloadFile("update.xml", false, true))
			{
				MessageBox.Show(	
					"Your computer is unable to download the update list for BidSmith."
					+ Environment.NewLine
				   + "Please have your System Administrator 'White List' www.vendor-updates.example and support2.vendor-updates.example");
				FileUtils.DeleteFile(Path.Combine(CompanyUtils.currentDirectory, "update.xml"));
				return false;
			}

			// Called without StartupCheck, so a version mismatch shows a message and ends the
			// process.
			LoadUpdateArray();

			return true;
		}
		
		public bool CheckForLiveUpdates(ref string UpdateList)
		{
			// Any exception, including XML or number parse errors, turns into a false result with
			// UpdateList left unchanged.
			try
			{
				if (DownloadUpdateXML())
				{
					UpdateList = UpdateList + CreateUpdateListText();
					// UpdateCount was just reset and recounted by CreateUpdateListText.
					return downloadUtils.UpdateCount > 0;
				}
			}
			catch (Exception )
			{
			}

			return false;
		}
		
		private void LoadUpdateArray(bool StartupCheck = false)
		{

			DateTime	now = DateTime.Now;
			// Without the executable, the install reference date falls back to 360 days before
			// now.
			DateTime	systemCreationDate = now.AddDays(-360);
			XmlDocument	updateXmlDocument = new XmlDocument();
			List<UpdateType>	updates = new List<UpdateType>();
			List<UpdateType>	specialFiles = new List<UpdateType>();
			string	belsanoExePath = Path.Combine(CompanyUtils.currentDirectory, "belsano.exe");



			if (File.Exists(belsanoExePath))
			{
				// The executable's last write time stands in for when the system was installed,
				// which SetUpdateInstallStatus uses to treat older updates as installed.
				systemCreationDate = File.GetLastWriteTime(belsanoExePath);
			}

			
			updateXmlDocument.Load(Path.Combine(CompanyUtils.currentDirectory, "update.xml"));
			string updateXMLVersion = updateXmlDocument.SelectSingleNode("MSEXML/UpdateInfo/Version").InnerText;
			// The version is compared as text, so any formatting difference, such as a trailing
			// zero, counts as a mismatch.
			if (updateXMLVersion != CompanyUtils.SYSTEM_VERSION.ToString(CultureInfo.InvariantCulture))
			{
				if (StartupCheck)
				{
					return;
				}

				MessageBox.Show("There is a version mismatch between your system and " + Path.Combine(CompanyUtils.currentDirectory, "update.xml") + Environment.NewLine + updateXmlDocument.SelectSingleNode("MSEXML/UpdateInfo/Version").InnerText + "<>" + CompanyUtils.SYSTEM_VERSION.ToString());
				// Environment.Exit ends the whole host process, not just this component.
				Environment.Exit(0);
			}

			// Get Special File List
			foreach (XmlNode fileNode in updateXmlDocument.SelectSingleNode("MSEXML/FileList").ChildNodes)
			{
				UpdateType specialFile = new	UpdateType();
				// A missing attribute makes GetNamedItem return null and throws. Size uses
				// double.Parse with the current culture. An unparsable FILEDATE leaves the default
				// date.
				specialFile.Name = fileNode.Attributes.GetNamedItem("NAME").InnerText;
				specialFile.Size = double.Parse(fileNode.Attributes.GetNamedItem("SIZE").InnerText);
				if (DateTime.TryParse(fileNode.Attributes.GetNamedItem("FILEDATE").InnerText, out DateTime fileDate)) {
					specialFile.FileDate = fileDate;
				}

				specialFiles.Add(specialFile);
			}

			// Get List of Available Updates
			foreach (XmlNode node in updateXmlDocument.SelectSingleNode("MSEXML/UpdateList").ChildNodes)
			{
				UpdateType	upd = new UpdateType();

				// Unparsable dates leave defaults. A default CreateDate is older than any
				// reference date, so that update is marked installed by the last check in
				// SetUpdateInstallStatus.
				if (DateTime.TryParse(node.Attributes.GetNamedItem("DATE").InnerText, out DateTime createDate)) {
					upd.CreateDate = createDate;
				}

				if (DateTime.TryParse(node.Attributes.GetNamedItem("FILEDATE").InnerText, out DateTime fileDate)) {
					upd.FileDate = fileDate;
				}

				upd.Name = node.Attributes.GetNamedItem("NAME").InnerText;
				upd.Description = node.Attributes.GetNamedItem("DESCRIPTION").InnerText;
				// Lowercasing makes the duplicate check below ignore case.
				upd.FileName = node.Attributes.GetNamedItem("FILENAME").InnerText.ToLower();
				// These Parse calls throw on bad or missing values, which aborts the whole load.
				upd.UpdateNumber = Int32.Parse(node.Attributes.GetNamedItem("UPDATENUM").InnerText);
				upd.WCID = short.Parse(node.Attributes.GetNamedItem("WCID").InnerText);
				upd.Size = double.Parse(node.Attributes.GetNamedItem("SIZE").InnerText);
				upd.Notify = Boolean.TryParse(node.Attributes.GetNamedItem("NOTIFY").InnerText, out var notify);
				// Notify ends as the parsed value, or false when the text is not a boolean.
				upd.Notify = notify;
				upd = SetUpdateInstallStatus(systemCreationDate, ref upd);


				updates.Add(upd);
			}
			
			// Mark any duplicate updates
			for (int index = 0; index < updates.Count; index++)
			{
				if (updates[index].Duplicate) continue;
				
				for (int i = index + 1; i < updates.Count; i++)
				{
					UpdateType upd = updates[i];
					
					if (upd.FileName == updates[index].FileName)
					{
						upd.Duplicate = true;
						// The changed copy is stored back into the list so the flag sticks.
						updates[i] = upd;
					}
				}
			}

			List<UpdateType> availUpdates = new List<UpdateType>();
			
			foreach (UpdateType update in updates)
			{
				// A duplicate stays out even when its first occurrence is already installed.
				if (update.Duplicate == false && update.Installed == false)
				{
					availUpdates.Add(update);
				}
			}

			AvailableUpdates = availUpdates.ToArray();

			Updates = updates.ToArray();
			SpecialFiles = specialFiles.ToArray();
			
		}

		
		/// <summary>
		/// Checks run in order and the first match wins: an empty file name, then a true boolean
		/// under [updates] keyed by the update number, then a recorded date under the file name
		/// that is at least FileDate, then a CreateDate more than a day before the system date. For
		/// example, if the executable was written 10 days ago, an update created 12 days ago counts
		/// as installed, but one created 10 days ago does not.
		/// </summary>
		static private UpdateType SetUpdateInstallStatus(DateTime SystemCreationDate, ref UpdateType update)
		{
		
			if (string.IsNullOrEmpty(update.FileName))
			{
				update.Installed = true;
				return update;
			}

			// Has a manual install been done?
			if (IniUtils.GetINIBoolean(CompanyUtils.iniFilePath, "updates", 
				update.UpdateNumber.ToString(), false))
			{
				update.Installed = true;
			}
			else if (IniUtils.GetINIDate(CompanyUtils.iniFilePath, "updates", update.FileName, new DateTime()) >= update.FileDate)
			{
				update.Installed = true;
			}
			else if (update.CreateDate < SystemCreationDate.AddDays(-1))
			{
				update.Installed = true;
			}
			else
			{
				update.Installed = false;
			}

			return update;
		}
		
		
		
		
		
		
		/// <summary>
		/// Matches Name ignoring case. With no match, a new UpdateType is returned, so its size and
		/// date are the defaults.
		/// </summary>
		private UpdateType GetSpecialFile(string FileName)
		{
			for (int index = 0; index < SpecialFiles.Length; index++)
			{
				if (SpecialFiles[index].Name.ToLower() == FileName.ToLower())
				{
					return SpecialFiles[index];
				}
			}

			return new UpdateType();
		}



		public float GetSpecialFileSize(string FileName)
		{
			return (float)GetSpecialFile(FileName).Size;
		}

		public DateTime GetSpecialFileDate(string FileName)
		{
			return GetSpecialFile(FileName).FileDate;
		}

		public bool DownloadSpecialFile(string FileName, bool SystemEscapeFlag = false)
		{
			
			// Progress fields on downloadUtils are set before the download starts.
			downloadUtils.TotalSize = GetSpecialFileSize(FileName);
			GetSpecialFileDate(FileName);
			downloadUtils.DownloadedSize = 0;
			downloadUtils.CurrentFileName = FileName;
			downloadUtils.DownloadInProgressFlag = true;
			// A set SystemEscapeFlag gives false even after a successful download.
			if (!downloadUtils.DownloadFile(FileName, true) || SystemEscapeFlag)
				return false;

			for (int index = 0; index < Updates.Length; index++)
			{
				UpdateType update = Updates[index];
				if (update.Name == FileName)
				{
					update.Installed = true;
				}
			}

			return true;
		}

		
		public string CreateUpdateListText()
		{
			string text = string.Empty;
			// The counters are reset on every call, so they always reflect the latest text built.
			downloadUtils.UpdateCount = 0;
			downloadUtils.TotalSize = 0;
			foreach (UpdateType update in AvailableUpdates)
			{
				if (!update.Installed)
				{
					// Descriptions are separated by one blank line.
					if (!string.IsNullOrWhiteSpace(text)) 
						text = text + Environment.NewLine + Environment.NewLine;
					
					text = text + update.Description;
					downloadUtils.UpdateCount += 1;
					downloadUtils.TotalSize += (float)update.Size;	
				}
			}

			// Whether there is anything pending is decided by the summed size, not by UpdateCount.
			if (downloadUtils.TotalSize == 0)
			{
				text = "There are no pending updates, use the Special File tool to download special updates." ;
			}

			return text;
		}
		
		public string GetFileVersion(string FileName)
		{
			if (!File.Exists (FileName)) return "";

			// The "version" is the file's last-write date as yyMMdd; a missing file gives an empty
			// string.
			return File.GetLastWriteTime(FileName).ToString("yyMMdd");
		}
		
		public bool RegisterUpdate(string UpdatedFiles)
		{
			// A non-blank development environment variable skips reporting and reports success.
			if (!string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("MESDevelopment"))) return true;
			
			string registrationString = "http://support2.vendor-updates.example/update.asp?";
			registrationString = registrationString + GetRegistrationInfo();
			registrationString = registrationString + "&PreviousBelsanoVersion=" 
				+ GetFileVersion(Path.Combine(CompanyUtils.currentDirectory, "belsano.exe"));
			registrationString = registrationString + "&UpdateVersion="
				+ GetFileVersion(strFilePath);
			// UpdatedFiles is appended without encoding, so the caller must supply URL-safe text.
			registrationString = registrationString + "&UpdatedFiles=" + UpdatedFiles;

			registrationString = registrationString + GetStatistics();

			CompleteFlag = false;
			SuccessFlag = true;
			StartTime = DateTime.Now;
			webBrowser.Navigate(new Uri(registrationString));

			// Messages are pumped for up to 3 seconds so DocumentCompleted can fire. The result is
			// SuccessFlag whether or not the page finished.
			Application.DoEvents();
			while (!CompleteFlag && DateTime.Now <= StartTime.AddSeconds(3)) Application.DoEvents();
			
			return SuccessFlag;
		}
		
		public bool UpdateStatistics()
		{
			// Falls back to the registered name so the CompanyName parameter is not empty.
			if (string.IsNullOrEmpty(CompanyUtils.CompanyData.Name))
				CompanyUtils.CompanyData.Name = CompanyUtils.CompanyData.RegisteredName;
			// The attempt time is recorded before sending, and any INI write error is ignored.
			IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, "settings", "statistics update", DateTime.Now, true);
			string registrationString = "http://support.vendor-updates.example/statistics.asp?";
			registrationString = registrationString + GetRegistrationInfo();

			registrationString = registrationString + GetStatistics();

			CompleteFlag = false;
			SuccessFlag = true;
			StartTime = DateTime.Now;
			webBrowser.Navigate(new Uri(registrationString));

			Application.DoEvents();
			while (!CompleteFlag && DateTime.Now <= StartTime.AddSeconds(3)) Application.DoEvents();

			return SuccessFlag;
		}
		
		/// <summary>
		/// Returns only the opt-out marker when Log Statistics is false; that setting defaults to
		/// true. Otherwise every non-blank raw line of the [statistics] section is appended as
		/// "&amp;" plus the line. For example, the lines "runs=5" and "" give
		/// "&amp;LogStatistics=TRUE&amp;runs=5". The lines are not URL-encoded.
		/// </summary>
		private string GetStatistics()
		{
			string tmpInfo = "";
			string retInfo = "";
			string section = "settings";
			string sKeyName = "Log Statistics";

			if (!IniUtils.GetINIBoolean(CompanyUtils.iniFilePath, section, sKeyName, true))
			{
				return "&LogStatistics=FALSE";
			}

			retInfo = "&LogStatistics=TRUE";

			try 
			{
				tmpInfo = File.ReadAllText(CompanyUtils.iniFilePath);
			}
			catch(Exception)
			{
				return retInfo;
			}

			
			if (tmpInfo.IndexOf("[statistics]") < 0)
			{
				return retInfo;
			}

			// 12 is the length of "[statistics]", so the text starts just after the header.
			tmpInfo = tmpInfo.Substring(tmpInfo.IndexOf("[statistics]")+12);

			if (tmpInfo.IndexOf("[") > -1)
			{
				// Cuts one character before the next header, dropping the newline that precedes
				// it; Trim removes the rest.
				tmpInfo = tmpInfo.Substring(0, tmpInfo.IndexOf("[") - 1);
			}

			tmpInfo = tmpInfo.Trim();

			List<String> lines = new List<String>();
			string[] strParts = tmpInfo.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
			lines.AddRange(strParts);

			for(int index = 0; index < lines.Count;)
			{
				if (string.IsNullOrWhiteSpace(lines[index]))
				{
					index += 1;
					continue;
				}
				retInfo = retInfo + "&" + lines[index];
				index += 1;
			}

			return retInfo;
		}
		
		public bool RegisterSoftware(string MessageString)
		{
			if (!string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("MESDevelopment"))) return true;

			if (string.IsNullOrEmpty(CompanyUtils.CompanyData.Name)) 
				CompanyUtils.CompanyData.Name = CompanyUtils.CompanyData.RegisteredName;

			// Guarantees a separator between the registration info and the caller's message.
			if (!MessageString.StartsWith("&")) MessageString = "&" + MessageString;

			string registrationString = "http://support.vendor-updates.example/register.asp?";
			registrationString = registrationString + GetRegistrationInfo();
			registrationString = registrationString + MessageString;

			CompleteFlag = false;
			SuccessFlag = true;
			StartTime = DateTime.Now;
			webBrowser.Navigate(new Uri(registrationString));

			// This call waits up to 5 seconds, longer than the other two reporting methods.
			Application.DoEvents();
			while (!CompleteFlag && DateTime.Now <= StartTime.AddSeconds(5)) Application.DoEvents();
			
			return SuccessFlag;
		}
		
		private void WebBrowser_DocumentCompleted(object eventSender, WebBrowserDocumentCompletedEventArgs eventArgs)
		{
			CompleteFlag = true;
		}
		
		private string GetRegistrationInfo()
		{
			// Text fields are URL-encoded but the company code is not. The address parts are
			// joined with two literal backslashes, because the verbatim string @"\\" is two
			// characters.
			string registrationString = "CompanyCode=" + CompanyUtils.CompanyData.Code.ToString() + "&RegisteredCompanyName=" + EncodeParameterData(CompanyUtils.CompanyData.RegisteredName) + "&CompanyName=" + EncodeParameterData(CompanyUtils.CompanyData.Name) + "&CompanyAddress=" + EncodeParameterData(CompanyUtils.CompanyData.Address1 + @"\\" + CompanyUtils.CompanyData.City + ", " + CompanyUtils.CompanyData.State + " " + CompanyUtils.CompanyData.Zip);
			// "##.00" always gives two decimals: 12.5 becomes "12.50" and 9 becomes "9.00".
			registrationString = registrationString + "&CurrentDate=" + DateTime.Now.ToString("MM-dd-yyyy") + "&Version=" + CompanyUtils.SYSTEM_VERSION.ToString("##.00", CultureInfo.InvariantCulture) + "&CurrentVersion=" + CompanyUtils.SYSTEM_VERSION.ToString("##.00", CultureInfo.InvariantCulture);
			registrationString = registrationString + "&ComputerName=" + EncodeParameterData(Environment.GetEnvironmentVariable("COMPUTERNAME")) + "&UserDomain=" + EncodeParameterData(Environment.GetEnvironmentVariable("USERDOMAIN")) + "&UserName=" + EncodeParameterData(Environment.GetEnvironmentVariable("USERNAME"));
			registrationString = registrationString + "&BelsanoVersion=" + GetFileVersion(Path.Combine(CompanyUtils.currentDirectory, "belsano.exe"));
			return registrationString;
		}
		
		private string EncodeParameterData(string Value)
		{
			// A null input, such as an unset environment variable, gives null, which string
			// concatenation treats as empty.
			return WebUtility.UrlEncode(Value);
		}

		/// <summary>
		/// Each pattern's dots match any character and the match can fall anywhere in the path,
		/// ignoring case. A matching package has its target folder removed recursively before
		/// extraction, so no old files remain. If unzipping fails, a message is shown and the
		/// package and INI are left as they are. On success, the package's last write time is
		/// recorded under [updates] by file name, and then the package is deleted.
		/// </summary>
		public static void InstallUpdateFile(string FileName)
		{

			if (Regex.Match(FileName, @".*SAMPLES.PGM", RegexOptions.IgnoreCase).Success)
			{
				if (Directory.Exists(Path.Combine(CompanyUtils.currentDirectory, "samples")))
				{
					System.IO.Directory.Delete(Path.Combine(CompanyUtils.currentDirectory, "samples"), true);
				}
			}

			if (Regex.Match(FileName, @".*DRIVERS.PGM", RegexOptions.IgnoreCase).Success)
			{
				if (Directory.Exists(Path.Combine(CompanyUtils.currentDirectory, "drivers")))
				{
					System.IO.Directory.Delete(Path.Combine(CompanyUtils.currentDirectory, "drivers"), true);
				}
			}

			if (Regex.Match(FileName, @".*CLIENT.PGM", RegexOptions.IgnoreCase).Success)
			{
				if (Directory.Exists(Path.Combine(CompanyUtils.currentDirectory, "client")))
				{
					System.IO.Directory.Delete(Path.Combine(CompanyUtils.currentDirectory, "client"), true);
				}
			}


			if (!UnZipFiles(FileName, CompanyUtils.currentDirectory))
			{
				MessageBox.Show("The installation of file " + FileName + " failed.");
				return;
			}

			IniUtils.TrySetINIString(CompanyUtils.iniFilePath, "updates", Path.GetFileName(FileName), File.GetLastWriteTime(FileName).ToString(), true);

			FileUtils.DeleteFile(FileName);
		}

		private static bool UnZipFiles(string ZipFilePath, string Path)
		{			
			try
			{
				using (ZipFile zip = ZipFile.Read(ZipFilePath))
				{
					// Files already present are overwritten without prompting. Any exception while
					// reading or extracting becomes a false result.
					zip.ExtractAll(Path, ExtractExistingFileAction.OverwriteSilently);
				}
			}
			catch (Exception )
			{
				return false;
			}

			return true;
		}
	}
}

namespace Ionic
{
	/// <summary>
	/// Base for a test applied either to a file path or to a zip entry.
	/// </summary>
	internal abstract class SelectionCriterion
	{
		/// <summary>
		/// The Conditional attribute removes calls to this method unless the SelectorTrace symbol
		/// is defined.
		/// </summary>
		[System.Diagnostics.Conditional("SelectorTrace")]
		protected static void CriterionTrace(string format, params object[] args)
		{
		}

		internal abstract bool Evaluate(String filename);

		internal abstract bool Evaluate(Ionic.Zip.ZipEntry entry);
		internal virtual bool Verbose
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Compares a length with Size using Operator. A file path uses FileInfo.Length, which throws
	/// if the file is missing, and a zip entry uses its uncompressed size.
	/// </summary>
	internal class SizeCriterion : SelectionCriterion
	{
		internal ComparisonOperator Operator;
		internal Int64 Size;
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("size ").Append(EnumUtil.GetDescription(Operator)).Append(" ").Append(Size.ToString());
			return sb.ToString();
		}

		internal override bool Evaluate(string filename)
		{
			System.IO.FileInfo fi = new System.IO.FileInfo(filename);
			return _Evaluate(fi.Length);
		}

		private bool _Evaluate(Int64 Length)
		{
			bool result = false;
			switch (Operator)
			{
				case ComparisonOperator.GreaterThan:
					result = (Length > Size); break;
				case ComparisonOperator.GreaterThanOrEqualTo:
					result = (Length >= Size); break;
				case ComparisonOperator.LesserThan:
					result = (Length < Size); break;
				case ComparisonOperator.LesserThanOrEqualTo:
					result = (Length <= Size); break;
				case ComparisonOperator.EqualTo:
					result = (Length == Size); break;
				case ComparisonOperator.NotEqualTo:
					result = (Length != Size); break;
				default:
					// Any operator value outside the six comparisons throws.
					throw new ArgumentException("Operator");
			}
			return result;
		}

		internal override bool Evaluate(Ionic.Zip.ZipEntry entry)
		{
			return _Evaluate(entry.UncompressedSize);
		}
	}
}
