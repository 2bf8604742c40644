/*
 * Holds process-wide licensing state and fixed constants that the download and update code reads,
 * including the company record, program version, base directory and INI path. The static
 * constructor runs once on first use. It derives the version and fills the OEM contact fields
 * before CompanyData is read. ExpirationWarning checks the record's dates and, once they have
 * passed, removes downloaded program packages and alerts the user.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using CyvaNix;

namespace LiveUpdateCOM
{
  public class CompanyUtils
  {
    public static double SYSTEM_VERSION { get; private set; }

    public static CompanyDataType CompanyData = new CompanyDataType();

    private static Version VERSION = typeof(CompanyUtils).Assembly.GetName().Version;

    public const string SYSTEM_NAME = "Contoso";
    public const string vbQuote = "\"";
    public const string vbComma = ",";
    public const string vbSingleQuote = "'";
    public const string OEMHomePage = "www.belsano.example";
    public const string OEMStatsURL = "support.belsano.example";
    public const string OEMLiveUpdateURL = "support2.belsano.example";
    public const string OEMLicenseFileURL = "http://support2.belsano.example/license/";
    public const short VelveVelCompanyCode = 1;

    public static string currentDirectory = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// Computed once at type initialization from currentDirectory's starting value, so assigning
    /// currentDirectory later does not move the INI path.
    /// </summary>
    public static string iniFilePath = Path.Combine(currentDirectory, "program.ini");

    public const short KEYTYPE_NOTFOUND = -1;
    public const short KEYTYPE_CLIENT = 1;
    public const short KEYTYPE_NETINEL = 3;
    public const short KEYTYPE_TEMPORARY = 4;
    public const short KEYTYPE_CLOUD = 5;
    public const short KEYTYPE_SUPERPRO = 100;
		public const short KEYTYPE_SUPERPRONET = 102;
		public const short KEYTYPE_ACTIVATOR = 104;

		static bool DoneFlag = false;

    static CompanyUtils()
    {
      //Create a string similar to '9.1' from the assembly version
      SYSTEM_VERSION = double.Parse(VERSION.Major.ToString() + "." + VERSION.Minor.ToString(), CultureInfo.InvariantCulture);
      InitializeOEMCompanyInfo();
    }

    static internal void InitializeOEMCompanyInfo()
    {
      CompanyData.OEMCompanyName = "Contoso Software, Inc.";
      CompanyData.OEMPhone = "555-555-0100";
      CompanyData.OEMFax = "555-555-0101";
      CompanyData.OEMSupportEmail = "support@belsano.example";
      CompanyData.OEMSalesEmail = "sales@belsano.example";
    }

    public static bool VelveVelExists()
    {
      // This local shadows the static field, so the check always uses the application base
      // directory even if currentDirectory was reassigned.
      string currentDirectory = AppDomain.CurrentDomain.BaseDirectory;
      return File.Exists(Path.Combine(currentDirectory, "belsano.exe"));
    }

    static internal bool ExpirationWarning()
    {
      string licenseExpiredMessage = "";
      // - License and Maintenance End Date.
      if (DateTime.Now >= CompanyData.MaintenanceExpirationDate)
      {
        licenseExpiredMessage = "Your Contoso licensing has expired.";
      }
      else
      {
        // Checked only when the maintenance date has not passed; a system date string that fails
        // to parse counts as not expired.
        if (DateTime.TryParse(CompanyData.SystemExpirationDate, out DateTime systemExpirationDate) && (DateTime.Now >= systemExpirationDate))
        {
          licenseExpiredMessage = "Your Contoso license has expired.";
        }
      }

      if (!string.IsNullOrWhiteSpace(licenseExpiredMessage))
      {
        // Once expired, every *.PGM package in the base directory is deleted so none can be
        // installed.
        foreach (string programFile in Directory.GetFiles(CompanyUtils.currentDirectory, "*.PGM"))
        {
          FileUtils.DeleteFile(programFile);
        }
        licenseExpiredMessage += Environment.NewLine + "Updates cannot be installed.";
        licenseExpiredMessage += Environment.NewLine + "Contact Contoso to renew your license.";
        licenseExpiredMessage += Environment.NewLine + $"Company code={CompanyData.Code}";
        licenseExpiredMessage += Environment.NewLine + $"Company name={CompanyData.RegisteredName}";
        MessageBox.Show(licenseExpiredMessage);
        return true;
      }
      return false;
    }

    static internal bool CheckForDownloadPassword()
    {
      // Any other company code returns at once. For this code, the first call sets DoneFlag and
      // later calls take the early return.
      if (CompanyData.Code != VelveVelCompanyCode)
			{ // Customers can download anytime
				return true; 
			}
			// After one download, stop asking.
      if (DoneFlag) 
			{
				return true;
			}
			DoneFlag = true;
			return DoneFlag;
    }
  }
}
