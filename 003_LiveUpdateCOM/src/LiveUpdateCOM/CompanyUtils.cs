/*
 * Keeps process-wide license state in the static CompanyData, together with the install paths and
 * the key type codes. It also checks license expiry before updates are installed. The static
 * constructor fixes the two-part program version and the OEM contact details once, when the type
 * is first used. DownloadUtils reads this state to build download addresses and file names, and it
 * replaces CompanyData after fetching a new license.
 */
using CyvaNix;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace LiveUpdateCOM
{
    public class CompanyUtils
    {
        /// <summary>
        /// Shared and mutable. DownloadUtils.DownloadLicenseFile assigns a new instance here, so
        /// code that kept a reference to the old object will not see the reloaded license.
        /// </summary>
        public static CompanyDataType CompanyData = new CompanyDataType();
        public static double SYSTEM_VERSION { get; private set; }
        private static Version VERSION = typeof(CompanyUtils).Assembly.GetName().Version;

        public const string SYSTEM_NAME = "VelveVel",
                            vbQuote = "\"",
                            vbComma = ",",
                            vbSingleQuote = "'",
                            OEMHomePage = "www.belsano.example",
                            OEMStatsURL = "support.belsano.example",
                            OEMLiveUpdateURL = "support2.belsano.example",
                            OEMLicenseFileURL = "http://support2.belsano.example/license/";
        public const short VelveVelCompanyCode = 1;

        /// <summary>
        /// Static initializers run in textual order, so currentDirectory is already set when
        /// iniFilePath combines it with program.ini.
        /// </summary>
        public static string currentDirectory = AppDomain.CurrentDomain.BaseDirectory,
                             iniFilePath = Path.Combine(currentDirectory, "program.ini");

        public const short KEYTYPE_NOTFOUND = -1,
                           KEYTYPE_CLIENT = 1,
                           KEYTYPE_NETINEL = 3,
                           KEYTYPE_TEMPORARY = 4,
                           KEYTYPE_CLOUD = 5,
                           KEYTYPE_SUPERPRO = 100,
                           KEYTYPE_SUPERPRONET = 102,
                           KEYTYPE_ACTIVATOR = 104;
        static bool DoneFlag = false;

        static CompanyUtils()
        {
            SYSTEM_VERSION = Double.Parse(VERSION.Major + "." + VERSION.Minor, CultureInfo.InvariantCulture);
            InitializeOEMCompanyInfo();
        }

        internal static void InitializeOEMCompanyInfo()
        {
            CompanyData.OEMCompanyName = "VelveVel Systems, Inc.";
            CompanyData.OEMPhone = "555-0100";
            CompanyData.OEMFax = "555-0101";
            CompanyData.OEMSupportEmail = "support@belsano.example";
            CompanyData.OEMSalesEmail = "sales@belsano.example";
        }

        public static bool VelveVelExists()
        {
            return File.Exists(Path.Combine(currentDirectory, "belsano.exe"));
        }

        internal static bool ExpirationWarning()
        {
            string errorMsg = "";

            // Maintenance expiry is checked first. The system expiration string is parsed only
            // while maintenance is still valid, and text that DateTime.TryParse rejects counts as
            // not expired.
            if (DateTime.Now >= CompanyData.MaintenanceExpirationDate)
            {
                errorMsg = "Your VelveVel licensing has expired.";
            }
            else
            {
                if (DateTime.TryParse(CompanyData.SystemExpirationDate, out DateTime temp))
                {
                    if (DateTime.Now >= temp)
                    {
                        errorMsg = "Your VelveVel license has expired.";
                    }
                }
            }

            if (!String.IsNullOrWhiteSpace(errorMsg))
            {
                FileUtils.DeleteFile(Path.Combine(currentDirectory, "*.PGM"));
                errorMsg += Environment.NewLine + "Updates cannot be installed.";
                errorMsg += Environment.NewLine + "Contact VelveVel to renew your license.";
                errorMsg += Environment.NewLine + "Company code=" + CompanyData.Code;
                errorMsg += Environment.NewLine + "Company name=" + CompanyData.RegisteredName;
                MessageBox.Show(errorMsg);

                // True means an expiry was found and the message has already been shown.
                return true;
            }

            return false;
        }

        //Always return true.  We'll always download the files.
        internal static bool CheckForDownloadPassword()
        {
            if (CompanyData.Code != 1) { return true; }

            if (DoneFlag) { return true; }

            DoneFlag = true;
            return DoneFlag;
        }
    }
}
