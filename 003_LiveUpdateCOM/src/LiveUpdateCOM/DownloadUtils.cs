/*
 * Fetches files over HTTP into a VelveVel folder under the user's temp path and checks that PGM
 * and ZIP files are zip archives. It then moves each file into the application directory,
 * replacing any older copy. Proxy host, port, timeout and credentials come from the Internet
 * section of program.ini. The license download builds on DownloadFile. It names the file after the
 * four-digit company code, renames the result to program.lic, and reloads CompanyUtils.CompanyData
 * from it.
 */
using Ionic.Zip;
using CyvaNix;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace LiveUpdateCOM
{
    public class DownloadUtils
    {
        public short UpdateCount { get; internal set; }
        public string CurrentFileName { get; internal set; }
        public float TotalSize { get; internal set; }
        public float DownloadedSize { get; internal set; }
        public bool DownloadInProgressFlag;

        private LicenseReader LicenseReader = new LicenseReader();
        private string tempDir = "";

        public DownloadUtils()
        {
            // Runs on every construction. CreateDirectory returns the existing folder when it is
            // already present, so all instances share one temp folder.
            tempDir = CreateLocalTempDirectory();
        }

        public string CreateLocalTempDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath() ?? "", "VelveVel")).FullName;
        }

        /// <summary>
        /// Returns true only when the file arrived, passed the zip test where one applies, and now
        /// sits in the application directory. SilentFlag suppresses the message boxes but does not
        /// change the result.
        /// </summary>
        public bool DownloadFile(string FileName, bool GetChunkFlag = false, bool SilentFlag = false, string SourceAddress = "")
        {
            Cursor.Current = Cursors.WaitCursor;

            // With no source given, the address is the live-update host followed by the two-part
            // version, so SYSTEM_VERSION 4.2 yields the folder "/4.2/".
            if (String.IsNullOrEmpty(SourceAddress))
                SourceAddress = @"http://" + CompanyUtils.OEMLiveUpdateURL + @"/" + CompanyUtils.SYSTEM_VERSION.ToString("#0.0", CultureInfo.InvariantCulture) + @"/";

            // Only the web address uses the lower-cased name. The local files keep FileName as
            // given, so UPDATE.PGM is requested as update.pgm but saved as UPDATE.PGM.
            var webAddress = SourceAddress + FileName.ToLower();

            const string section = "Internet";
            IniUtils.GetINIValue(CompanyUtils.iniFilePath, section, "webaccess", 0);

            var proxyname = IniUtils.GetINIString(CompanyUtils.iniFilePath, section, "proxyname");

            var proxyport = IniUtils.GetINIValue(CompanyUtils.iniFilePath, section, "proxyport", 80);

            // The INI value is in seconds and is multiplied by 1000 below, so the default 300
            // becomes 300000.
            var timeout = IniUtils.GetINIValue(CompanyUtils.iniFilePath, section, "timeout", 300);

            var username = IniUtils.GetINIString(CompanyUtils.iniFilePath, section, "username");
            var password = UnScramble(IniUtils.GetINIString(CompanyUtils.iniFilePath, section, "password"));

            // Downloading into the temp folder first means a failed download never touches the
            // copy already in the application directory.
            var tempFile = Path.Combine(tempDir, FileName);

            try
            {
                using var Client = new TimeoutWebClient { Timeout = (int)(timeout * 1000) };

                if (!String.IsNullOrEmpty(proxyname))
                {
                    // The second argument bypasses the proxy for local addresses. The credentials
                    // come from the same INI section.
                    var proxy = new WebProxy(proxyname, true);
                    if (proxy.Address.IsDefaultPort) proxy.Address = new UriBuilder(proxy.Address) { Port = (int)proxyport }.Uri; //a proxy name without a port of its own takes proxyport
                    proxy.Credentials = new NetworkCredential(username, password);
                    Client.Proxy = proxy;
                }

                Client.DownloadFile(webAddress, tempFile);
            }
            catch (Exception)
            {
                // Any network, timeout or write exception ends here as false, and the exception
                // itself is not reported.
                if (!SilentFlag) MessageBox.Show(@"Download of file " + FileName + @" failed.");

                return false;
            }

            //make sure downloaded file is there
            if (File.Exists(tempFile) == false)
            {
                if (!SilentFlag) MessageBox.Show(@"Download of file " + FileName + @" failed!");

                return false;
            }

            //If PGM or zip file, check for being good
            if (Path.GetExtension(FileName).ToUpper().Equals(".PGM") | Path.GetExtension(FileName).ToUpper().Equals(".ZIP"))
                if (!ZipFile.IsZipFile(tempFile))
                {
                    // .PGM files go through the same zip test as .ZIP files, so an update package
                    // must be a zip archive. A file that fails is removed from the temp folder.
                    if (!SilentFlag) MessageBox.Show(@"Download of file " + FileName + @" failed, the file is corrupted.");
                    FileUtils.DeleteFile(tempFile);
                    return false;
                }

            //all ok, move downloaded file to source directory
            FileUtils.DeleteFile(Path.Combine(CompanyUtils.currentDirectory, FileName));
            // MoveFile also clears the destination and shows its own message on failure. The
            // existence check that follows decides the return value.
            FileUtils.MoveFile(tempFile, Path.Combine(CompanyUtils.currentDirectory, FileName));

            if (File.Exists(Path.Combine(CompanyUtils.currentDirectory, FileName)) == false)
            {
                if (!SilentFlag)
                    MessageBox.Show(@"Temp file " + tempFile + @" can not be moved to the " + CompanyUtils.currentDirectory + @" folder, the download has failed.");
                return false;
            }

            Cursor.Current = Cursors.Default;
            return true;
        }

        #region License Download *******************************************************

        /// <summary>
        /// Downloads the LiveUpdate utility and moves it to the temp directory.
        /// </summary>
        /// <param name="silent"></param>
        /// <returns>The temp file path for the LiveUpdate file</returns>
        /// <remarks></remarks>
        public string DownloadLiveUpdater(bool silent = true)
        {
            //Download the Update.pgm
            const string updateFileName = @"UPDATE.PGM";

            // Passes an empty source so the default versioned address is used. The white-list
            // message below appears even when silent is true.
            if (!DownloadFile(updateFileName, false, silent, ""))
            {
                MessageBox.Show("Unable to download the current Live Update utility. \r\n" +
                    "Please have your System Administrator 'White List' www.belsano.example and support2.belsano.example");
                return "";
            }

            // If the file is not found in the application directory, that path is returned as is.
            // Otherwise the method returns the copy moved into the temp folder.
            var currentPath = Path.Combine(CompanyUtils.currentDirectory, updateFileName); //file should be downloaded to the VelveVel Directory 
            if (File.Exists(Path.Combine(CompanyUtils.currentDirectory, updateFileName)))
            {
                FileUtils.MoveFile(currentPath, Path.Combine(tempDir, updateFileName));
                currentPath = Path.Combine(tempDir, updateFileName);
            }

            return currentPath;
        }

        /// <summary>
        /// Downloads the license file and renames it to "program.lic"
        /// </summary>
        /// <param name="SilentFlag"></param>
        /// <param name="VBRunFlag"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool DownloadLicenseFile(bool SilentFlag = false, bool VBRunFlag = false)
        {
            try
            {
                try
                {
                    // Code 0 means no license has been loaded yet, so the license is read before
                    // its code is needed for the file name.
                    if (CompanyUtils.CompanyData.Code == 0)
                    {
                        CompanyUtils.CompanyData = LicenseReader.LoadLicenseFile("");
                    }
                }
                catch (Exception ex)
                {
                    var programLicPath = Path.Combine(CompanyUtils.currentDirectory, "program.lic");
                    MessageBox.Show(String.Format("Could not read License File from {0}", programLicPath));
                    CompanyUtils.CompanyData.Code = 0;

                    // The rethrow reaches the outer catch, which returns false without a message
                    // because Code was just reset to 0.
                    throw ex;
                }

                // The code is padded to four digits, so 1 gives 0001.lic and 3269 gives 3269.lic.
                // DownloadFile saves that file into the application directory, which is why this
                // path is checked afterwards.
                var companyCode = CompanyUtils.CompanyData.Code.ToString("0000");
                var downloadedLicensePath = Path.Combine(CompanyUtils.currentDirectory, companyCode + ".lic");
                var programLicensePath = Path.Combine(CompanyUtils.currentDirectory, "program.lic");

                // Removing any earlier copy means the existence and size checks below can only
                // pass for the new download.
                FileUtils.DeleteFile(downloadedLicensePath);
                // Called with SilentFlag true, so DownloadFile stays quiet and only the messages
                // here appear. They show when this method is not silent, or whenever VBRunFlag is
                // set.
                if (DownloadFile(Path.GetFileName(downloadedLicensePath), false, true, CompanyUtils.OEMLicenseFileURL) == false)
                {
                    if (!SilentFlag | VBRunFlag)
                        MessageBox.Show(@"Unable to download license file for company code " + companyCode + @" from " + CompanyUtils.OEMLiveUpdateURL + Environment.NewLine + @"Have your system administrator make sure that " + CompanyUtils.OEMHomePage + @" and " + CompanyUtils.OEMLiveUpdateURL + @" is not blocked.");
                    return false;
                }

                if (File.Exists(downloadedLicensePath) == false)
                {
                    if (!SilentFlag | VBRunFlag)
                        MessageBox.Show(@"Unable to download license file for company code " + companyCode + @" to " + tempDir);
                    return false;
                }

                if (FileUtils.FileSize(downloadedLicensePath) == 0)
                {
                    if (!SilentFlag | VBRunFlag)
                        MessageBox.Show(@"File size error downloading license file for company code " + companyCode + @" to " + tempDir);
                    FileUtils.DeleteFile(downloadedLicensePath);
                    return false;
                }

                // File.Move fails when the target exists, so program.lic is deleted first. Because
                // FileUtils.DeleteFile swallows errors, the file's presence is checked again.
                FileUtils.DeleteFile(programLicensePath);
                if (File.Exists(programLicensePath))
                {
                    MessageBox.Show(@"Unable to delete file " + programLicensePath);
                    return false;
                }

                File.Move(downloadedLicensePath, programLicensePath);
                if (File.Exists(programLicensePath) == false)
                {
                    MessageBox.Show(@"Unable to rename file " + downloadedLicensePath + @" to " + programLicensePath);
                    return false;
                }

                const string section = "settings";
                // The INI records are written only after program.lic is in place, and then
                // CompanyData is reloaded from the new file.
                IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, section, @"last license download", DateTime.Now);
                IniUtils.TrySetINIString(CompanyUtils.iniFilePath, section, @"last license file",
                    Path.GetFileName(downloadedLicensePath));
                CompanyUtils.CompanyData = LicenseReader.LoadLicenseFile("");
                return true;
            }
            catch (Exception)
            {
                if (CompanyUtils.CompanyData.Code == 0)
                {
                    return false;
                }
                else
                {
                    MessageBox.Show(@"Error Downloading License File.");
                    return false;
                }
            }
        }

        #endregion License Download *******************************************************

        #region Update Functions

        private string UnScramble(string Text, string PasswordName = "")
        {
            if (!String.IsNullOrWhiteSpace(Text))
                for (var i = 1; i < Text.Length; i++)
                {
                    var tValue = (int)Text[i] / 2;
                    var tValue2 = (Char)tValue;
                    var array = Text.ToCharArray();
                    array[i] = tValue2;
                }

            return Text;
        }

        #endregion Update Functions
    }
}
