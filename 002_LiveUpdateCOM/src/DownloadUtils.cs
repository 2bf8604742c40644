using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Forms;
using CyvaNix;
using Ionic.Zip;

namespace LiveUpdateCOM
{
  /// <summary>
  /// Files are first downloaded into a per-user temp folder and only moved into the base directory
  /// after the checks pass.
  /// </summary>
  public class DownloadUtils
  {
    public bool DownloadInProgressFlag = false;
    public short UpdateCount { get; internal set; }
    public string CurrentFileName { get; internal set; }
    public float TotalSize { get; internal set; }
    public float DownloadedSize { get; internal set; }
    private LicenseReader LicenseReader = new LicenseReader();
    private string tempDir = "";

    public DownloadUtils()
    {
      tempDir = CreateLocalTempDirectory();
    }

    /// <summary>
    ///   Set up or create the local directory where files are downloaded, * By User *
    /// </summary>
    public string CreateLocalTempDirectory()
    {
      DirectoryInfo localTempDir;
      // CreateDirectory returns the existing folder when it is already there, so every instance
      // reuses the same temp folder.
      localTempDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "VelveVel"));
      return localTempDir.FullName;
    }

    //Was "Binary download", this downloads files and checks they are not corrupt
    public bool DownloadFile(string FileName, bool GetChunkFlag, bool SilentFlag = false, string SourceAddress = "")
    {
      // Returns false on any failure and shows a message unless SilentFlag is set. The file ends
      // up under its own name in the base directory, replacing any earlier copy.
      string FullSourceFile = null;
      string iniSectionName = "";
      string iniKeyName = "";

      Cursor.Current = Cursors.WaitCursor;
      if (string.IsNullOrEmpty(SourceAddress))
      {
        SourceAddress = "http://" + CompanyUtils.OEMLiveUpdateURL + "/" + CompanyUtils.SYSTEM_VERSION.ToString("#0.0", CultureInfo.InvariantCulture) + "/";
      }
      FullSourceFile = SourceAddress + FileName;

      //Set up other INI file parameters
      iniSectionName = "Internet";

      iniKeyName = "webaccess";
      //seems to only be used by Builder
      IniUtils.GetINIValue(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, 0);

      iniKeyName = "proxyname";
      string ProxyName = IniUtils.GetINIString(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, "");

      iniKeyName = "proxyport";
      // Used only when proxyname carries no port of its own.
      float ProxyPort = IniUtils.GetINIValue(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, 80);

      iniKeyName = "timeout";
      // The value is in seconds and becomes milliseconds below, so the default of 300 gives
      // 300000.
      float DownloadTimeout = IniUtils.GetINIValue(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, 300);

      iniKeyName = "username";
      string ProxyLogin = IniUtils.GetINIString(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, "");

      iniKeyName = "password";
      string ProxyPassword = UnScramble(IniUtils.GetINIString(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, ""), "");

      string TempFile = Path.Combine(tempDir, FileName);

      try
      {
        using var client = new TimeoutWebClient { Timeout = (int)(DownloadTimeout * 1000) };
        if (!string.IsNullOrEmpty(ProxyName))
        {
          // The true argument makes local addresses bypass the proxy.
          var proxy = new WebProxy(ProxyName, true);
          //A proxy name without a port of its own takes proxyport
          if (proxy.Address.IsDefaultPort)
          {
            // An explicit ":80" also counts as the default port and is replaced too.
            proxy.Address = new UriBuilder(proxy.Address) { Port = (int)ProxyPort }.Uri;
          }
          proxy.Credentials = new NetworkCredential(ProxyLogin, ProxyPassword);
          client.Proxy = proxy;
        }
        client.DownloadFile(FullSourceFile, TempFile);
      }
      catch (Exception)
      {
        if (!SilentFlag)
        {
          MessageBox.Show("Download of file " + FileName + " failed.");
        }
        return false;
      }

      if (!File.Exists(TempFile))
      {
        if (!SilentFlag)
        {
          MessageBox.Show("Download of file " + FileName + " failed!");
        }
        return false;
      }

      // Only .PGM and .ZIP files must be zip archives. Any other extension, such as a .lic file,
      // is accepted without a content check.
      if ((Path.GetExtension(FileName).ToUpper().Equals(".PGM") | Path.GetExtension(FileName).ToUpper().Equals(".ZIP")) && ZipFile.IsZipFile(TempFile) == false)
      {
        if (!SilentFlag)
        {
          MessageBox.Show("Download of file " + FileName + " failed, the file is corrupted.");
        }
        FileUtils.DeleteFile(TempFile);
        return false;
      }

      //Move the temp file to the Server's filename
      FileUtils.DeleteFile(Path.Combine(CompanyUtils.currentDirectory, FileName));
      // MoveFile shows its own message on failure even when SilentFlag is set. The existence check
      // below decides the result.
      FileUtils.MoveFile(TempFile, Path.Combine(CompanyUtils.currentDirectory, FileName));
      if (!File.Exists(Path.Combine(CompanyUtils.currentDirectory, FileName)))
      {
        if (!SilentFlag)
        {
          MessageBox.Show("Temp file " + TempFile + " can not be moved to the " + CompanyUtils.currentDirectory + " folder, the download has failed.");
        }
        return false;
      }

      Cursor.Current = Cursors.Default;
      return true;
    }

    //#################################### DOWNLOAD LIVE
    //  It will download the LiveUpdate program.
    public string DownloadLiveUpdater(bool silent = true)
    {
      // UPDATE.PGM passes through the base directory and is moved back into the temp folder.
      // Returns that path, or "" on failure. The failure message shows even when silent is true.
      string UpdateProgramFile = "UPDATE.PGM";
      if (!DownloadFile(UpdateProgramFile, false, silent))
      {
        MessageBox.Show("Unable to download the current Live Update utility. \r\n" +
          "Please have your System Administrator 'White List' www.belsano.example and support2.belsano.example");
        return "";
      }

      string LiveUpdateFile = Path.Combine(CompanyUtils.currentDirectory, UpdateProgramFile);
      if (File.Exists(Path.Combine(CompanyUtils.currentDirectory, UpdateProgramFile)))
      {
        FileUtils.MoveFile(LiveUpdateFile, Path.Combine(tempDir, UpdateProgramFile));
        LiveUpdateFile = Path.Combine(tempDir, UpdateProgramFile);
      }
      return LiveUpdateFile;
    }

    //This downloads a new program.lic file for the current company code
    //The VBRunFlag only forces the error messages to be shown.
    public bool DownloadLicenseFile(bool SilentFlag = false, bool VBRunFlag = false)
    {
      //The License file name has the company code as such: "1101.LIC" for company code 1101
      try
      {
        //Ok, load the company code from the program.lic if the company code hasn't already been set
        try
        {
          // Code 0 means no license is loaded yet, so program.lic is read only once.
          if (CompanyUtils.CompanyData.Code == 0)
          {
            CompanyUtils.CompanyData = LicenseReader.LoadLicenseFile ("");
          }
        }
        catch (Exception error)
        {
          //DO not delete the file this may be the reason we are here so we can download a new one.
          var filePath = Path.Combine(CompanyUtils.currentDirectory, "program.lic");
          MessageBox.Show($"Could not read License File from {filePath}");
          CompanyUtils.CompanyData.Code = 0;
          // Resetting Code to 0 lets the outer catch return false without a second message.
          throw error;
        }

        //Now build the file name.
        var companyCode = CompanyUtils.CompanyData.Code.ToString("0000");
        //The license files is has this name: "1101.lic"
        string NewLicenseFile = Path.Combine(CompanyUtils.currentDirectory, companyCode + ".lic");
        string FullLicenseFile = Path.Combine(CompanyUtils.currentDirectory, "program.lic");
        //The License file name has the company code as such: "1101.LIC"
        FileUtils.DeleteFile(NewLicenseFile);
        // The download always runs silently. This method shows its own messages, and VBRunFlag
        // forces them even when SilentFlag is set.
        if (!DownloadFile(Path.GetFileName(NewLicenseFile), false, SilentFlag: true, CompanyUtils.OEMLicenseFileURL))
        {
          if (!SilentFlag | VBRunFlag)
          {
            MessageBox.Show( "Unable to download license file for company code " + companyCode + 
              " from " + CompanyUtils.OEMLiveUpdateURL +  System.Environment.NewLine +
              "Have your system administrator make sure that " + CompanyUtils.OEMHomePage + " and " + CompanyUtils.OEMLiveUpdateURL + " is not blocked.");
          }
          return false;
        }
        if (!File.Exists(NewLicenseFile))
        {
          if (!SilentFlag | VBRunFlag)
          {
            MessageBox.Show("Unable to download license file for company code " + companyCode + " to " + tempDir);
          }
          return false;
        }
        else if (FileUtils.FileSize(NewLicenseFile) == 0)
        {
          if (!SilentFlag | VBRunFlag)
          {
            MessageBox.Show("File size error downloading license file for company code " + companyCode + " to " + tempDir);
          }
          FileUtils.DeleteFile(NewLicenseFile);
          return false;
        }
        //If the license file is downloaded successfully, delete the program.lic file and rename the company code license to program.lic
        FileUtils.DeleteFile(FullLicenseFile);
        if (File.Exists(FullLicenseFile))
        {
          MessageBox.Show("Unable to delete file " + FullLicenseFile);
          return false;
        }
        File.Move(NewLicenseFile, FullLicenseFile);
        if (!File.Exists(FullLicenseFile))
        {
          MessageBox.Show("Unable to rename file " + NewLicenseFile + " to " + FullLicenseFile);
          return false;
        }

        //old INI file updates
        string iniSectionName = "settings";

        string iniKeyName = "last license download";
        bool VerifyFlag = true;
        // Best-effort: TrySetINIDate swallows every error, so a failed ini write never fails the
        // download.
        IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, DateTime.Now, VerifyFlag);

        iniKeyName = "last license file";
        IniUtils.TrySetINIString(CompanyUtils.iniFilePath, iniSectionName, iniKeyName, Path.GetFileName(NewLicenseFile), VerifyFlag);

        // Reload so that CompanyData reflects the new license.
        CompanyUtils.CompanyData = LicenseReader.LoadLicenseFile("");
        return true;
      }
      catch (Exception error)
      {
        // Code 0 here means the load failure was already reported.
        if (CompanyUtils.CompanyData.Code == 0)
        {
          return false;
        }
        MessageBox.Show("Error Downloading License File.");
        return false;
      }
    }

    // Simple Unscramble.
    // This is used to unscramble the proxy server password.
    private string UnScramble(string Text, string PasswordName = "")
    {
      if (!string.IsNullOrWhiteSpace(Text))
      {
        char[] newText = new char[Text.Length];
        for (int CharPos = 1; CharPos <= Text.Length - 1; CharPos++)
        {
          newText[CharPos] = (char)(Text[CharPos] / 2);
        }
      }
      return Text;
    }
  }
}
