/*
 * Checks a downloaded update list against local records, reports and installs pending updates, and
 * sends registration and usage data to a web endpoint. DownloadUpdateXML fetches update.xml, and
 * LoadUpdateArray parses it into three arrays: Updates, AvailableUpdates (with repeats of the same
 * file dropped) and SpecialFiles. CreateUpdateListText and the special-file methods read those
 * arrays, so the list must be loaded first. InstallUpdateFile unzips a package with Ionic.Zip and
 * records its date in the INI file, and the next load compares against that date to mark updates
 * installed. UpdateStatistics and RegisterSoftware share a hidden WebBrowser and three fields used
 * by a DocumentCompleted handler and a bounded wait loop. The Ionic namespace adds criteria that
 * test a file path or zip entry by size, by file-or-directory type, or by combining two criteria.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
namespace LiveUpdateCOM
{
	public class UpdateUtils
	{
		private string strFilePath;

		private string strFileName;

		/// <summary>
		/// Set to false before each navigation and to true by WebBrowser_DocumentCompleted; the
		/// wait loops stop when it becomes true.
		/// </summary>
		private bool CompleteFlag;

		private bool SuccessFlag;

		/// <summary>
		/// Start of the current navigation wait; each wait loop measures its time limit from this
		/// value.
		/// </summary>
		private DateTime StartTime;

		private DownloadUtils downloadUtils;

		private WebBrowser webBrowser;

		/// <summary>
		/// Every parsed update, repeats included. UpdateType is a value type, so writing to an
		/// element here does not change the copies held in AvailableUpdates.
		/// </summary>
		private UpdateType[] Updates;

		public UpdateType[] SpecialFiles;

		/// <summary>
		/// The parsed updates minus any whose FileName repeats an earlier entry, in file order.
		/// CreateUpdateListText reads this array.
		/// </summary>
		public UpdateType[] AvailableUpdates;

		public UpdateUtils()
		{
			strFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName);
			strFileName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName).ToLower();
			downloadUtils = new DownloadUtils();
			webBrowser = new WebBrowser();
			Updates = new UpdateType[0];
			SpecialFiles = new UpdateType[0];
			AvailableUpdates = new UpdateType[0];
			// The two navigation methods wait for this handler to set CompleteFlag; without this
			// subscription they would always run until their time limit.
			webBrowser.DocumentCompleted += this.WebBrowser_DocumentCompleted;
		}

		public bool DownloadUpdateXML()
		{
			// On failure the partial update.xml is deleted, so a later LoadUpdateArray cannot read
			// a stale or broken list.
			if (!downloadUtils.DownloadFile("update.xml", false, true, ""))
			{
				MessageBox.Show("Your computer is unable to download the update list for Contoso Quote." + Environment.NewLine + "Please have your System Administrator 'White List' www.belsano.example and support2.belsano.example");
				FileUtils.DeleteFile(Path.Combine(CompanyUtils.currentDirectory, "update.xml"));
				return false;
			}
			LoadUpdateArray();
			return true;
		}

		/// <summary>
		/// Appends the pending-update text to UpdateList rather than replacing it. Any exception
		/// from the download or the XML parsing is caught and reported only as false.
		/// </summary>
		public bool CheckForLiveUpdates(ref string UpdateList)
		{
			try
			{
				if (DownloadUpdateXML())
				{
					UpdateList += CreateUpdateListText();
					return true;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Rebuilds all three arrays from update.xml in the current directory. An update counts as
		/// installed if it has no file name, or if its number is flagged in the INI "updates"
		/// section, or if the INI holds a date for its file name that is not earlier than its
		/// FILEDATE, or if it was created more than a day before the local executable was last
		/// written.
		/// </summary>
		private void LoadUpdateArray(bool StartupCheck = false)
		{
			DateTime now = DateTime.Now;
			// Fallback reference date used when the executable is absent, so only updates created
			// within roughly the last year can still be pending.
			DateTime systemCreationDate = now.AddDays(-360.0);
			XmlDocument xmlDocument = new XmlDocument();
			List<UpdateType> updates = new List<UpdateType>();
			List<UpdateType> specialFiles = new List<UpdateType>();
			string belsanoExePath = Path.Combine(CompanyUtils.currentDirectory, "belsano.exe");
			if (File.Exists(belsanoExePath))
			{
				systemCreationDate = File.GetLastWriteTime(belsanoExePath);
			}
			string updateXmlPath = Path.Combine(CompanyUtils.currentDirectory, "update.xml");
			xmlDocument.Load(updateXmlPath);
			string updateXmlVersion = xmlDocument.SelectSingleNode("MSEXML/UpdateInfo/Version").InnerText;
			// On a version mismatch a normal call shows a message and ends the whole process. A
			// startup check returns quietly instead, and the three arrays keep their earlier
			// contents.
			if (updateXmlVersion != CompanyUtils.SYSTEM_VERSION.ToString(CultureInfo.InvariantCulture))
			{
				if (!StartupCheck)
				{
					MessageBox.Show("There is a version mismatch between your system and " + updateXmlPath + Environment.NewLine + xmlDocument.SelectSingleNode("MSEXML/UpdateInfo/Version").InnerText + "<>" + CompanyUtils.SYSTEM_VERSION.ToString());
					Environment.Exit(0);
				}
				return;
			}
			foreach (XmlNode fileNode in xmlDocument.SelectSingleNode("MSEXML/FileList").ChildNodes)
			{
				UpdateType specialFile = default(UpdateType);
				specialFile.Name = fileNode.Attributes.GetNamedItem("NAME").InnerText;
				specialFile.Size = double.Parse(fileNode.Attributes.GetNamedItem("SIZE").InnerText);
				// An unparsable FILEDATE leaves the default DateTime value. SIZE and the other
				// numeric attributes use Parse, so a bad value throws.
				if (DateTime.TryParse(fileNode.Attributes.GetNamedItem("FILEDATE").InnerText, out DateTime fileDate))
				{
					specialFile.FileDate = fileDate;
				}
				specialFiles.Add(specialFile);
			}
			foreach (XmlNode updateNode in xmlDocument.SelectSingleNode("MSEXML/UpdateList").ChildNodes)
			{
				UpdateType updateType = default(UpdateType);
				if (DateTime.TryParse(updateNode.Attributes.GetNamedItem("DATE").InnerText, out DateTime createDate))
				{
					updateType.CreateDate = createDate;
				}
				if (DateTime.TryParse(updateNode.Attributes.GetNamedItem("FILEDATE").InnerText, out DateTime fileDate))
				{
					updateType.FileDate = fileDate;
				}
				updateType.Name = updateNode.Attributes.GetNamedItem("NAME").InnerText;
				updateType.Description = updateNode.Attributes.GetNamedItem("DESCRIPTION").InnerText;
				// Lower-cased so the repeat check below and the INI date lookup compare file names
				// case-insensitively.
				updateType.FileName = updateNode.Attributes.GetNamedItem("FILENAME").InnerText.ToLower();
				updateType.UpdateNumber = int.Parse(updateNode.Attributes.GetNamedItem("UPDATENUM").InnerText);
				updateType.WCID = short.Parse(updateNode.Attributes.GetNamedItem("WCID").InnerText);
				updateType.Size = double.Parse(updateNode.Attributes.GetNamedItem("SIZE").InnerText);
				// A missing or unparsable NOTIFY value becomes false instead of throwing.
				updateType.Notify = (bool.TryParse(updateNode.Attributes.GetNamedItem("NOTIFY").InnerText, out bool notify) ? notify : false);
				updates.Add(updateType);
			}
			for (int k = 0; k < updates.Count; k++)
			{
				UpdateType update = updates[k];
				if (string.IsNullOrEmpty(update.FileName))
				{
					update.Installed = true;
				}
				else if (IniUtils.GetINIBoolean(CompanyUtils.iniFilePath, "updates", update.UpdateNumber.ToString()))
				{
					update.Installed = true;
				}
				else if (IniUtils.GetINIDate(CompanyUtils.iniFilePath, "updates", update.FileName) >= update.FileDate)
				{
					update.Installed = true;
				}
				else if (update.CreateDate < systemCreationDate.AddDays(-1.0))
				{
					update.Installed = true;
				}
				else
				{
					update.Installed = false;
				}
				updates[k] = update;
			}
			// Only the first entry for each FileName stays non-duplicate. For file names a, b, a,
			// the third entry is marked Duplicate and only the first two reach AvailableUpdates.
			for (int i = 0; i < updates.Count; i++)
			{
				if (!updates[i].Duplicate)
				{
					for (int j = i + 1; j < updates.Count; j++)
					{
						UpdateType laterUpdate = updates[j];
						if (laterUpdate.FileName == updates[i].FileName)
						{
							laterUpdate.Duplicate = true;
							updates[j] = laterUpdate;
						}
					}
				}
			}
			List<UpdateType> availableUpdates = new List<UpdateType>();
			foreach (UpdateType update in updates)
			{
				if (!update.Duplicate)
				{
					availableUpdates.Add(update);
				}
			}
			AvailableUpdates = availableUpdates.ToArray();
			Updates = updates.ToArray();
			SpecialFiles = specialFiles.ToArray();
		}

		/// <summary>
		/// File names are compared case-insensitively. If none matches, default(UpdateType) is
		/// returned, so the size is 0 and the date is DateTime.MinValue.
		/// </summary>
		private UpdateType GetSpecialFile(string FileName)
		{
			for (int i = 0; i < SpecialFiles.Length; i++)
			{
				if (SpecialFiles[i].Name.ToLower() == FileName.ToLower())
				{
					return SpecialFiles[i];
				}
			}
			return default(UpdateType);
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
			// These progress fields are reset before the transfer so DownloadUtils measures only
			// this file against its listed size.
			downloadUtils.TotalSize = GetSpecialFileSize(FileName);
			GetSpecialFileDate(FileName);
			downloadUtils.DownloadedSize = 0f;
			downloadUtils.CurrentFileName = FileName;
			downloadUtils.DownloadInProgressFlag = true;
			// If SystemEscapeFlag is set, the method reports false even after a successful
			// download and marks nothing installed.
			if (!downloadUtils.DownloadFile(FileName, true, false, "") || SystemEscapeFlag)
			{
				return false;
			}
			// Matches on Name, not FileName, and updates only the Updates array, not
			// AvailableUpdates.
			for (int i = 0; i < Updates.Length; i++)
			{
				UpdateType updateType = Updates[i];
				if (updateType.Name == FileName)
				{
					updateType.Installed = true;
					Updates[i] = updateType;
				}
			}
			return true;
		}

		/// <summary>
		/// Joins the descriptions of uninstalled available updates with a blank line between them,
		/// and sets DownloadUtils' count and total size. Example: two pending updates of sizes 1.5
		/// and 2 give UpdateCount 2 and TotalSize 3.5. If the total is 0, the text is replaced by
		/// the no-updates message, even when some listed updates have size 0.
		/// </summary>
		public string CreateUpdateListText()
		{
			string updateListText = "";
			downloadUtils.UpdateCount = 0;
			downloadUtils.TotalSize = 0f;
			for (int i = 0; i < AvailableUpdates.Length; i++)
			{
				if (!AvailableUpdates[i].Installed)
				{
					if (!string.IsNullOrWhiteSpace(updateListText))
					{
						updateListText = updateListText + Environment.NewLine + Environment.NewLine;
					}
					updateListText += AvailableUpdates[i].Description;
					downloadUtils.UpdateCount++;
					downloadUtils.TotalSize += (float)AvailableUpdates[i].Size;
				}
			}
			if (downloadUtils.TotalSize == 0f)
			{
				updateListText = "There are no pending updates, use the Special File tool to download special updates.";
			}
			return updateListText;
		}

		/// <summary>
		/// Returns the file's last write time as six digits: two-digit year, month, day. A missing
		/// file gives an empty string.
		/// </summary>
		public string GetFileVersion(string FileName)
		{
			if (!File.Exists(FileName))
			{
				return "";
			}
			return File.GetLastWriteTime(FileName).ToString("yyMMdd");
		}

		/// <summary>
		/// The attempt time is written to the INI before the request is sent, so it is recorded
		/// even if the request never completes.
		/// </summary>
		public bool UpdateStatistics()
		{
			if (string.IsNullOrEmpty(CompanyUtils.CompanyData.Name))
			{
				CompanyUtils.CompanyData.Name = CompanyUtils.CompanyData.RegisteredName;
			}
			string sectionName = "settings";
			string keyName = "statistics update";
			IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, sectionName, keyName, DateTime.Now, true);
			string statisticsUrl = "http://support.belsano.example/statistics.asp?";
			statisticsUrl += GetRegistrationInfo();
			statisticsUrl += GetStatistics();
			CompleteFlag = false;
			SuccessFlag = true;
			StartTime = DateTime.Now;
			webBrowser.Navigate(new Uri(statisticsUrl));
			// Pumps Windows messages so the WebBrowser can load on this thread. The loop ends on
			// DocumentCompleted or after three seconds.
			Application.DoEvents();
			while (!CompleteFlag && !(DateTime.Now > StartTime.AddSeconds(3.0)))
			{
				Application.DoEvents();
			}
			return SuccessFlag;
		}

		/// <summary>
		/// Turns the INI "[statistics]" section into query text, one "&amp;line" for each non-blank
		/// line. Example: "[statistics]", "Runs=5", "Saves=2", "[other]" gives
		/// "&amp;LogStatistics=TRUE&amp;Runs=5&amp;Saves=2". The section lines are appended as they
		/// are, without URL encoding.
		/// </summary>
		private string GetStatistics()
		{
			string iniText = "";
			string statistics = "";
			string sectionName = "settings";
			string keyName = "Log Statistics";
			// Logging defaults to on when the INI key is absent.
			if (!IniUtils.GetINIBoolean(CompanyUtils.iniFilePath, sectionName, keyName, true))
			{
				return "&LogStatistics=FALSE";
			}
			statistics = "&LogStatistics=TRUE";
			try
			{
				iniText = File.ReadAllText(CompanyUtils.iniFilePath);
			}
			catch (Exception)
			{
				// An unreadable INI file still sends the TRUE flag, with no section lines.
				return statistics;
			}
			if (iniText.IndexOf("[statistics]") >= 0)
			{
				// The 12 skipped characters are the length of "[statistics]", so the text starts
				// right after the header.
				iniText = iniText.Substring(iniText.IndexOf("[statistics]") + 12);
				if (iniText.IndexOf("[") > -1)
				{
					// Cuts the text at the next section header, dropping one character before the
					// bracket. Trim then removes any remaining line break.
					iniText = iniText.Substring(0, iniText.IndexOf("[") - 1);
				}
				iniText = iniText.Trim();
				List<string> lines = new List<string>();
				string[] splitLines = iniText.Split(new string[3]
				{
					"\r\n",
					"\r",
					"\n"
				}, StringSplitOptions.None);
				lines.AddRange(splitLines);
				for (int i = 0; i < lines.Count; i++)
				{
					if (!string.IsNullOrWhiteSpace(lines[i]))
					{
						statistics = statistics + "&" + lines[i];
					}
				}
				return statistics;
			}
			return statistics;
		}

		/// <summary>
		/// A non-blank MESDevelopment environment variable skips registration and reports success
		/// without any request.
		/// </summary>
		public bool RegisterSoftware(string MessageString)
		{
			if (!string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("MESDevelopment")))
			{
				return true;
			}
			if (string.IsNullOrEmpty(CompanyUtils.CompanyData.Name))
			{
				CompanyUtils.CompanyData.Name = CompanyUtils.CompanyData.RegisteredName;
			}
			// A leading '&' is added if missing, so the message joins the query string as a
			// separate parameter.
			if (!MessageString.StartsWith("&"))
			{
				MessageString = "&" + MessageString;
			}
			string registrationUrl = "http://support.belsano.example/register.asp?";
			registrationUrl += GetRegistrationInfo();
			registrationUrl += MessageString;
			CompleteFlag = false;
			SuccessFlag = true;
			StartTime = DateTime.Now;
			webBrowser.Navigate(new Uri(registrationUrl));
			Application.DoEvents();
			// Same message-pumping wait as UpdateStatistics, with a five-second limit.
			while (!CompleteFlag && !(DateTime.Now > StartTime.AddSeconds(5.0)))
			{
				Application.DoEvents();
			}
			return SuccessFlag;
		}

		private void WebBrowser_DocumentCompleted(object eventSender, WebBrowserDocumentCompletedEventArgs eventArgs)
		{
			CompleteFlag = true;
		}

		/// <summary>
		/// Builds the query parameters shared by both requests. Free-text values are URL-encoded.
		/// The date and the version pass unencoded, and the version uses the "##.00" format, so 7.5
		/// becomes "7.50".
		/// </summary>
		private string GetRegistrationInfo()
		{
			string registrationInfo = "CompanyCode=" + CompanyUtils.CompanyData.Code.ToString();
			return registrationInfo + "&RegisteredCompanyName=" + EncodeParameterData(CompanyUtils.CompanyData.RegisteredName)
				+ "&CompanyName=" + EncodeParameterData(CompanyUtils.CompanyData.Name)
				+ "&CompanyAddress=" + EncodeParameterData(CompanyUtils.CompanyData.Address1 + "\\\\" + CompanyUtils.CompanyData.City + ", " + CompanyUtils.CompanyData.State + " " + CompanyUtils.CompanyData.Zip)
				+ "&CurrentDate=" + DateTime.Now.ToString("MM-dd-yyyy")
				+ "&Version=" + CompanyUtils.SYSTEM_VERSION.ToString("##.00", CultureInfo.InvariantCulture)
				+ "&CurrentVersion=" + CompanyUtils.SYSTEM_VERSION.ToString("##.00", CultureInfo.InvariantCulture)
				+ "&ComputerName=" + EncodeParameterData(Environment.GetEnvironmentVariable("COMPUTERNAME"))
				+ "&UserDomain=" + EncodeParameterData(Environment.GetEnvironmentVariable("USERDOMAIN"))
				+ "&UserName=" + EncodeParameterData(Environment.GetEnvironmentVariable("USERNAME"))
				+ "&BelsanoVersion=" + GetFileVersion(Path.Combine(CompanyUtils.currentDirectory, "belsano.exe"));
		}

		private string EncodeParameterData(string Value)
		{
			return WebUtility.UrlEncode(Value);
		}

		/// <summary>
		/// Before extraction, a package whose name matches SAMPLES, DRIVERS or CLIENT followed by
		/// ".PGM" (any character may stand in for the dot) removes the matching folder completely,
		/// so files absent from the new package do not remain.
		/// </summary>
		public static void InstallUpdateFile(string FileName)
		{
			if (Regex.Match(FileName, ".*SAMPLES.PGM", RegexOptions.IgnoreCase).Success && Directory.Exists(Path.Combine(CompanyUtils.currentDirectory, "samples")))
			{
				Directory.Delete(Path.Combine(CompanyUtils.currentDirectory, "samples"), true);
			}
			if (Regex.Match(FileName, ".*DRIVERS.PGM", RegexOptions.IgnoreCase).Success && Directory.Exists(Path.Combine(CompanyUtils.currentDirectory, "drivers")))
			{
				Directory.Delete(Path.Combine(CompanyUtils.currentDirectory, "drivers"), true);
			}
			if (Regex.Match(FileName, ".*CLIENT.PGM", RegexOptions.IgnoreCase).Success && Directory.Exists(Path.Combine(CompanyUtils.currentDirectory, "client")))
			{
				Directory.Delete(Path.Combine(CompanyUtils.currentDirectory, "client"), true);
			}
			if (!UnZipFiles(FileName, CompanyUtils.currentDirectory))
			{
				MessageBox.Show("The installation of file " + FileName + " failed.");
				return;
			}
			// Stores the package's write time under its file name in the INI "updates" section.
			// LoadUpdateArray compares this value with FILEDATE to treat the update as installed.
			// The package file is deleted only after extraction succeeds.
			IniUtils.TrySetINIString(CompanyUtils.iniFilePath, "updates", Path.GetFileName(FileName), File.GetLastWriteTime(FileName).ToString(), true);
			FileUtils.DeleteFile(FileName);
		}

		private static bool UnZipFiles(string ZipFilePath, string Path)
		{
			try
			{
				using (ZipFile zipFile = ZipFile.Read(ZipFilePath))
				{
					// Existing files are overwritten without prompting. Any read or extract error
					// is turned into a false result.
					zipFile.ExtractAll(Path, ExtractExistingFileAction.OverwriteSilently);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
namespace Ionic
{
	/// <summary>
	/// Base type for file-selection tests. Each subclass answers the same question for a path on
	/// disk and for an Ionic.Zip entry.
	/// </summary>
	internal abstract class SelectionCriterion
	{
		internal virtual bool Verbose
		{
			get;
			set;
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to this method are compiled away unless
		/// SelectorTrace is defined.
		/// </summary>
		[Conditional("SelectorTrace")]
		protected static void CriterionTrace(string format, params object[] args)
		{
		}

		internal abstract bool Evaluate(string filename);

		internal abstract bool Evaluate(Ionic.Zip.ZipEntry entry);

		protected SelectionCriterion()
		{
		}
	}
	internal class SizeCriterion : SelectionCriterion
	{
		internal ComparisonOperator Operator;

		internal long Size;

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("size ").Append(EnumUtil.GetDescription(Operator)).Append(" ")
				.Append(Size.ToString());
			return stringBuilder.ToString();
		}

		internal override bool Evaluate(string filename)
		{
			FileInfo fileInfo = new FileInfo(filename);
			// FileInfo.Length throws FileNotFoundException if the path does not exist, so a
			// missing file raises instead of failing the test.
			return _Evaluate(fileInfo.Length);
		}

		/// <summary>
		/// Compares the actual length (left) with the configured Size (right). Example: GreaterThan
		/// with Size 100 accepts 101 but not 100. An operator outside the six cases throws
		/// ArgumentException.
		/// </summary>
		private bool _Evaluate(long Length)
		{
			bool result = false;
			switch (Operator)
			{
			case ComparisonOperator.GreaterThanOrEqualTo:
				result = (Length >= Size);
				break;
			case ComparisonOperator.GreaterThan:
				result = (Length > Size);
				break;
			case ComparisonOperator.LesserThanOrEqualTo:
				result = (Length <= Size);
				break;
			case ComparisonOperator.LesserThan:
				result = (Length < Size);
				break;
			case ComparisonOperator.EqualTo:
				result = (Length == Size);
				break;
			case ComparisonOperator.NotEqualTo:
				result = (Length != Size);
				break;
			default:
				throw new ArgumentException("Operator");
			}
			return result;
		}

		internal override bool Evaluate(Ionic.Zip.ZipEntry entry)
		{
			// For zip entries the uncompressed size is tested, not the stored compressed size.
			return _Evaluate(entry.UncompressedSize);
		}
	}
	internal class TypeCriterion : SelectionCriterion
	{
		private char ObjectType;

		internal ComparisonOperator Operator;

		internal string AttributeString
		{
			get
			{
				return ObjectType.ToString();
			}
			set
			{
				// Only "D" (directory) or "F" (file) is accepted, in upper case.
				if (value.Length != 1 || (value[0] != 'D' && value[0] != 'F'))
				{
					throw new ArgumentException("Specify a single character: either D or F");
				}
				ObjectType = value[0];
			}
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("type ").Append(EnumUtil.GetDescription(Operator)).Append(" ")
				.Append(AttributeString);
			return stringBuilder.ToString();
		}

		internal override bool Evaluate(string filename)
		{
			// Any operator other than EqualTo inverts the result. For a path that does not exist,
			// both the D and F tests are false before that inversion.
			bool flag = (ObjectType == 'D') ? Directory.Exists(filename) : File.Exists(filename);
			if (Operator != ComparisonOperator.EqualTo)
			{
				flag = !flag;
			}
			return flag;
		}

		internal override bool Evaluate(Ionic.Zip.ZipEntry entry)
		{
			// In a zip, any entry that is not a directory counts as a file.
			bool flag = (ObjectType == 'D') ? entry.IsDirectory : (!entry.IsDirectory);
			if (Operator != ComparisonOperator.EqualTo)
			{
				flag = !flag;
			}
			return flag;
		}
	}
	internal class CompoundCriterion : SelectionCriterion
	{
		internal LogicalConjunction Conjunction;

		internal SelectionCriterion Left;

		private SelectionCriterion _Right;

		/// <summary>
		/// Setting null resets Conjunction to NONE. Setting a criterion while Conjunction is NONE
		/// defaults it to AND. A conjunction already chosen, such as OR, is kept, so it may be set
		/// before or after Right.
		/// </summary>
		internal SelectionCriterion Right
		{
			get
			{
				return _Right;
			}
			set
			{
				_Right = value;
				if (value == null)
				{
					Conjunction = LogicalConjunction.NONE;
				}
				else if (Conjunction == LogicalConjunction.NONE)
				{
					Conjunction = LogicalConjunction.AND;
				}
			}
		}

		internal override bool Evaluate(string filename)
		{
			// Left is always evaluated. AND and OR evaluate Right only when it can change the
			// result, and XOR always evaluates both. A NONE conjunction throws here.
			bool flag = Left.Evaluate(filename);
			switch (Conjunction)
			{
			case LogicalConjunction.AND:
				if (flag)
				{
					flag = Right.Evaluate(filename);
				}
				break;
			case LogicalConjunction.OR:
				if (!flag)
				{
					flag = Right.Evaluate(filename);
				}
				break;
			case LogicalConjunction.XOR:
				flag ^= Right.Evaluate(filename);
				break;
			default:
				throw new ArgumentException("Conjunction");
			}
			return flag;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("(").Append((Left != null) ? Left.ToString() : "null").Append(" ")
				.Append(Conjunction.ToString())
				.Append(" ")
				.Append((Right != null) ? Right.ToString() : "null")
				.Append(")");
			return stringBuilder.ToString();
		}

		internal override bool Evaluate(Ionic.Zip.ZipEntry entry)
		{
			// The same short-circuit rules as the path overload. A NONE conjunction returns Left's
			// result instead of throwing.
			bool flag = Left.Evaluate(entry);
			switch (Conjunction)
			{
			case LogicalConjunction.AND:
				if (flag)
				{
					flag = Right.Evaluate(entry);
				}
				break;
			case LogicalConjunction.OR:
				if (!flag)
				{
					flag = Right.Evaluate(entry);
				}
				break;
			case LogicalConjunction.XOR:
				flag ^= Right.Evaluate(entry);
				break;
			}
			return flag;
		}
	}
}
