/*
 * Parses a fixed-layout license file into a CompanyDataType by reading single characters at fixed
 * zero-based offsets and turning their character codes into numbers, flags, dates and text. A flag
 * computed once from the character at offset 499 is passed, negated, as the second argument to
 * Utils.IsEven for most feature flags, and it also chooses how the maintenance numbers are parsed.
 * Text fields are stored with each character code raised by 64. Counts are stored as raw character
 * codes. The method throws on a missing, empty or too-short file, and on a maintenance date more
 * than 13 months ahead.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static CyvaNix.SharedEnums;
using Strings = Microsoft.VisualBasic.Strings;

namespace CyvaNix
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("C04C4D7A-EA1A-4254-90F3-E162A9D1BAE5")]
    public class LicenseReader : ILicenseReader
    {
        /// <summary>
        /// Default file name, appended to the application's base directory when the caller passes
        /// no path.
        /// </summary>
        private static readonly string licenseFileName = "PROGRAM.LIC";

        public LicenseReader()
        {
        }

        //
        // Reads a License file (.LIC file) from the VelveVel application directory and returns
        // a CompanyDataType class that contains the details of the License file.
        //
        public CompanyDataType LoadLicenseFile(string licenseFilePath = "")
        {
            var licenseFileContents = "";

            // The file name is joined by plain concatenation, so the resulting path relies on
            // BaseDirectory ending with its own separator.
            var appDomain = AppDomain.CurrentDomain.BaseDirectory;

            Console.WriteLine("");
            // A null, empty or whitespace-only argument falls back to the default file in the base
            // directory.
            if (string.IsNullOrWhiteSpace(licenseFilePath))
                licenseFilePath = appDomain + licenseFileName;
            if (!File.Exists(licenseFilePath))
                throw new FileNotFoundException("Cannot find file: " + licenseFilePath);
            // A zero-length file is rejected here. A file that is non-empty but shorter than 500
            // characters still fails, at the first read of offset 499 below, with
            // ArgumentOutOfRangeException from Substring.
            if (new FileInfo(licenseFilePath).Length == 0)
                throw new FormatException("File is empty: " + licenseFilePath);
            Console.WriteLine("LoadLicenseFile " + licenseFilePath);
            // The file is decoded with Encoding.Default, so the character codes that Strings.Asc
            // returns depend on the platform's default encoding.
            licenseFileContents = File.ReadAllText(licenseFilePath, Encoding.Default);

            var companyData = new CompanyDataType();
            // Initialize must run before the indexed writes to Interfaces and WC further down, or
            // those writes would throw NullReferenceException on the null arrays.
            companyData.Initialize();
            // This is the one flag read with a fixed true argument. Its negation is the second
            // argument in nearly every later Utils.IsEven call, so changing this offset changes
            // how the whole file is read.
            bool licenseFileBitStart = Utils.IsEven(Strings.Asc((licenseFileContents.Substring(499, 1))), true);
            // The version number at offset 1 is used only when the flag at offset 0 is set;
            // otherwise the file is treated as format version 1.
            companyData.LicenseFileVersionSet = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(0, 1)), !licenseFileBitStart);
            if (companyData.LicenseFileVersionSet)
                companyData.LicenseFileVersion = (short)Strings.Asc(licenseFileContents.Substring(1, 1));
            else
                companyData.LicenseFileVersion = 1;
            // Only files of version 3 or later carry maintenance numbers. Each number is nine
            // characters long, at offsets 300 to 308. Each character code is lowered by 64 to give
            // the actual character, so a code of 113 becomes 49, the digit '1'.
            if (companyData.LicenseFileVersion >= 3)
            {
                var sMaintenanceValue = "";
                for (var i = 1; i <= 9; i++)
                {
                    var iCharValue = Strings.Asc(licenseFileContents.Substring(299 + i, 1));
                    sMaintenanceValue = sMaintenanceValue + ((char)(iCharValue - 64)).ToString();
                }

                // When the offset 499 flag is set, Conversions.ToLong parses the nine characters
                // directly and throws if they are not numeric. Otherwise the string first passes
                // through vbUpdates.Val. Nine digits top out at 999,999,999, which fits in the int
                // cast.
                companyData.MaintenanceValue = (int)(licenseFileBitStart ? Conversions.ToLong(sMaintenanceValue) : Conversions.ToLong(vbUpdates.Val(sMaintenanceValue)));
                sMaintenanceValue = "";
                // Decodes the second number the same way, from offsets 310 to 318.
                for (var i = 1; i <= 9; i++)
                    sMaintenanceValue = sMaintenanceValue + (char)(Strings.Asc(licenseFileContents.Substring(309 + i, 1)) - 64);
                companyData.MaintenanceAmount = (int)(licenseFileBitStart ? Conversions.ToLong(sMaintenanceValue) : Conversions.ToLong(vbUpdates.Val(sMaintenanceValue)));
            }
            else
            {
                companyData.MaintenanceValue = 0;
                companyData.MaintenanceAmount = 0;
            }

            // Month, day and year-since-2000 are raw character codes at offsets 19 to 21. For
            // example, codes 3, 15 and 24 give 2024-03-15. DateSerial rolls out-of-range months
            // and days over into later dates instead of throwing.
            if (companyData.LicenseFileVersion >= 2)
            {
                var iLicensefileMonth = Strings.Asc(licenseFileContents.Substring(19, 1));
                var iLicensefileDay = Strings.Asc(licenseFileContents.Substring(20, 1));
                var iLicensefileYear = 2000 + Strings.Asc(licenseFileContents.Substring(21, 1));
                companyData.LicenseFileDate = DateAndTime.DateSerial(iLicensefileYear, iLicensefileMonth, iLicensefileDay);
            }
            else
                companyData.LicenseFileDate = DateAndTime.DateSerial(1900, 1, 1);

            // Reads an 80-character name from offsets 200 to 279. A failure on any single
            // character is caught and logged with the name built so far, and the loop goes on to
            // the next position.
            companyData.RegisteredName = "";
            for (var i = 1; i <= 80; i++)
                try
                {
                    companyData.RegisteredName = companyData.RegisteredName + ((char)(Strings.Asc(licenseFileContents.Substring(199 + i, 1)) - 64)).ToString();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("name: " + companyData.RegisteredName);
                }

            // Trimming removes the padding around names shorter than the 80-character field.
            companyData.RegisteredName = Strings.Trim(companyData.RegisteredName);
            Console.WriteLine("    CompanyData.RegisteredName=" + companyData.RegisteredName);

            // The code at offset 45 is read as tenths, so a code of 35 gives version 3.5.
            companyData.LicensedVersion = (float)(Strings.Asc(licenseFileContents.Substring(45, 1)) / 10.0);
            Console.WriteLine("    CompanyData.LicensedVersion=" + companyData.LicensedVersion);

            // Offsets 49 to 52 form a four-place number. A space (code 32) counts as 0; any other
            // character adds its raw code, not a digit value. Codes 1, 2, 0 and 5 give 1205, while
            // a '1' character (code 49) would count as 49.
            var digitFromLicense = Strings.Asc(licenseFileContents.Substring(49, 1));
            var d1 = digitFromLicense == 32 ? 0 : digitFromLicense;

            digitFromLicense = Strings.Asc(licenseFileContents.Substring(50, 1));
            var d2 = digitFromLicense == 32 ? 0 : digitFromLicense;

            digitFromLicense = Strings.Asc(licenseFileContents.Substring(51, 1));
            var d3 = digitFromLicense == 32 ? 0 : digitFromLicense;

            digitFromLicense = Strings.Asc(licenseFileContents.Substring(52, 1));
            var d4 = digitFromLicense == 32 ? 0 : digitFromLicense;
            companyData.Code = (short)(d1 * 1000 + d2 * 100 + d3 * 10 + d4);

            // Kept as the single raw character rather than being decoded.
            companyData.SystemType = licenseFileContents.Substring(73, 1);

            // The key type is the first match in the order offset 79, 80, 81, 3, 82. If several
            // flags qualify, the earlier offset wins, and if none does, the license is treated as
            // temporary.
            if (Utils.IsEven(Strings.Asc(licenseFileContents.Substring(79, 1)), !licenseFileBitStart))
            {
                companyData.KeyType = KEYTYPE_CLIENT;
                companyData.KeyName = "Client";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_CLIENT");
            }
            else if (Utils.IsEven(Strings.Asc(licenseFileContents.Substring(80, 1)), !licenseFileBitStart))
            {
                companyData.KeyType = KEYTYPE_SUPERPRONET;
                companyData.KeyName = "SuperProNet";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_SUPERPRONET");
            }
            else if (Utils.IsEven(Strings.Asc(licenseFileContents.Substring(81, 1)), !licenseFileBitStart))
            {
                companyData.KeyType = KEYTYPE_NETINEL;
                companyData.KeyName = "NetSentinel";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_NETINEL");
            }
            else if (Utils.IsEven(Strings.Asc(licenseFileContents.Substring(3, 1)), !licenseFileBitStart))
            {
                companyData.KeyType = KEYTYPE_CLOUD;
                companyData.KeyName = "Cloud";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_CLOUD");
            }
            else if (Utils.IsEven(Strings.Asc(licenseFileContents.Substring(82, 1)), !licenseFileBitStart))
            {
                companyData.KeyType = KEYTYPE_TEMPORARY;
                companyData.KeyName = "Temporary";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_TEMPORARY");
            }
            else
            {
                companyData.KeyType = KEYTYPE_TEMPORARY;
                companyData.KeyName = "Temporary";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_TEMPORARY");
            }

            switch (companyData.KeyType)
            {
                case KEYTYPE_CLIENT:
                    companyData.KeyName = "Client";
                    break;
                case KEYTYPE_SUPERPRONET:
                    companyData.KeyName = "SuperProNet";
                    break;
                case KEYTYPE_NETINEL:
                    companyData.KeyName = "NetSentinel";
                    break;
                case KEYTYPE_CLOUD:
                    companyData.KeyName = "Cloud";
                    break;
                case KEYTYPE_TEMPORARY:
                    companyData.KeyName = "Temporary";
                    break;
            }

            Console.WriteLine("    CompanyData.KeyName=" + companyData.KeyName);

            // User counts are raw character codes, one character per count.
            companyData.EngineeringUsers = (short)Strings.Asc(licenseFileContents.Substring(60, 1));
            companyData.AdministrativeUsers = (short)Strings.Asc(licenseFileContents.Substring(61, 1));
            companyData.AFRUsers = (short)Strings.Asc(licenseFileContents.Substring(62, 1));
            // Export, ToolLibrary, AFR2d and EstimateAnalysis are set to true without reading the
            // file.
            companyData.Export = true;
            companyData.ReportWriter = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(67, 1)), !licenseFileBitStart);
            companyData.BOM = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(69, 1)), !licenseFileBitStart);
            companyData.ToolLibrary = true;
            companyData.AFR3d = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(70, 1)), !licenseFileBitStart);
            companyData.AFR2d = true;
            companyData.EstimateAnalysis = true;
            companyData.ACTInterface = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(91, 1)), !licenseFileBitStart);
            companyData.Dashboard = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(92, 1)), !licenseFileBitStart);
            companyData.SQLServer = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(93, 1)), !licenseFileBitStart);
            companyData.FloatingLicense = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(94, 1)), !licenseFileBitStart);
            companyData.API = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(95, 1)), !licenseFileBitStart);

            // The DataInterface slot is set on unconditionally. Every other interface slot comes
            // from one file offset between 75 and 97.
            companyData.Interfaces[(int)E_Interface.DataInterface] = true;
            companyData.Interfaces[(int)E_Interface.TargetSystems] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(75, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.Microsoft] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(76, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.ExcelLink] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(77, 1)), !licenseFileBitStart);
            {
                // This slot is on if either offset 78 or offset 64 qualifies. The
                // non-short-circuit | evaluates both reads.
                companyData.Interfaces[(int)E_Interface.Oracle] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(78, 1)), !licenseFileBitStart)
                                                                     | Utils.IsEven(Strings.Asc(licenseFileContents.Substring(64, 1)), !licenseFileBitStart);
            }
            companyData.Interfaces[(int)E_Interface.Macola] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(83, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.Oracle811i] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(84, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.GeoDecisionSystem] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(85, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.MyWizard] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(86, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.MolearedTooling] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(88, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.Promis] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(89, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.CRM] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(96, 1)), !licenseFileBitStart);
            companyData.Interfaces[(int)E_Interface.ShouldCost] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(97, 1)), !licenseFileBitStart);

            // Slot 0 is set before the loop, which starts at 1, so the loop never overwrites it.
            // The loop then maps offsets 100 to 199 onto slots 1 to 100.
            companyData.WC[(int)WorkcenterID.WorkcenteridNONE] = true; // turn 'none' always on.

            // Workcenters
            for (var i = 1; i <= 100; i++)
                companyData.WC[i] = Utils.IsEven(Strings.Asc(licenseFileContents.Substring(99 + i, 1)), !licenseFileBitStart);

            // This runs after the loop so that slot 55 ends up false whatever the file says.
            // Moving it above the loop would let the file's value win.
            companyData.WC[(int)WorkcenterID.WorkcenteridTIMEANDMATERIALS] = false;

            companyData.SystemExpirationDate = "";
            // The expiration month, day and year come from offsets 39 to 41 and must all be
            // positive. A year code above 80 means 19xx and any other means 20xx, so 12, 31 and 25
            // give 2025-12-31. The date is stored as "medium date" text, whose wording depends on
            // the current culture.
            var expMonth = Strings.Asc(licenseFileContents.Substring(39, 1));
            var expDay = Strings.Asc(licenseFileContents.Substring(40, 1));
            var expYear = Strings.Asc(licenseFileContents.Substring(41, 1));
            if ((expMonth > 0) & (expDay > 0) & (expYear > 0))
                companyData.SystemExpirationDate =
                    Strings.Format(
                        DateAndTime.DateSerial(
                            Conversions.ToInteger(Interaction.IIf(expYear > 80, 1900 + expYear, 2000 + expYear)),
                            expMonth, expDay), "medium date");

            // For temporary keys, an expiration that is not a valid date, or that lies more than
            // 13 months ahead, is replaced by today's date. DateDiff with "m" counts
            // calendar-month boundaries crossed, not whole months.
            if (companyData.KeyType == KEYTYPE_TEMPORARY)
            {
                Console.WriteLine("    Temporary License");
                if (!Information.IsDate(companyData.SystemExpirationDate))
                {
                    Console.WriteLine("    CompanyData.SystemExpirationDate '" + companyData.SystemExpirationDate + "' is not a valid date");
                    companyData.SystemExpirationDate = Strings.Format(DateAndTime.Now, "medium date");
                }
                else if (DateAndTime.DateDiff("m", DateAndTime.Now,
                             Conversions.ToDate(companyData.SystemExpirationDate)) > 13)
                {
                    Console.WriteLine("    CompanyData.SystemExpirationDate '" + companyData.SystemExpirationDate + "' is too far out");
                    companyData.SystemExpirationDate = Strings.Format(DateAndTime.Now, "medium date");
                }
            }

            // Offsets 46 to 48 use the same month, day and year rules as the system expiration;
            // the 1983 default stands when any of the three is zero.
            companyData.MaintenanceExpirationDate = new DateTime(1983, 1, 1);
            expMonth = Strings.Asc(licenseFileContents.Substring(46, 1));
            expDay = Strings.Asc(licenseFileContents.Substring(47, 1));
            expYear = Strings.Asc(licenseFileContents.Substring(48, 1));
            if ((expMonth > 0) & (expDay > 0) & (expYear > 0))
                companyData.MaintenanceExpirationDate =
                    DateAndTime.DateSerial(
                        Conversions.ToInteger(Interaction.IIf(expYear > 80, 1900 + expYear, 2000 + expYear)),
                        expMonth, expDay);

            // Unlike the temporary-key check above, this uses an exact AddMonths(13) limit and
            // rejects the whole file by throwing instead of clamping the date.
            if (companyData.MaintenanceExpirationDate > DateTime.Now.AddMonths(13))
            {
                throw new ArgumentOutOfRangeException("Your VelveVel maintenance agreement date is invalid at " + companyData.MaintenanceExpirationDate.ToString("yyyy-MM-dd") + ".");
            }
            Console.WriteLine("    CompanyData.MaintenanceExpirationDate=" + companyData.MaintenanceExpirationDate);

            companyData.PerpetualLicense = false;
            if (companyData.Code == (short)CompanyCodeEnum.VelveVelCompanyCode) // VelveVel
                companyData.PerpetualLicense = false;

            if (companyData.KeyType == KEYTYPE_TEMPORARY) // Temporary License
                companyData.PerpetualLicense = false;

            // The flag at offset 399 uses a fixed true argument instead of the file-wide flag.
            // When it qualifies, 24 characters at offsets 401 to 424 are read, each lowered by 64.
            companyData.ScCompanyId = "";
            if (Utils.IsEven(Strings.Asc(licenseFileContents.Substring(399, 1)), true))
            {
                for (var i = 1; i <= 24; i++)
                    try
                    {
                        companyData.ScCompanyId += ((char)(Strings.Asc(licenseFileContents.Substring(400 + i, 1)) - 64)).ToString();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("ShouldCost CompanyId: " + companyData.ScCompanyId);
                    }

                companyData.ScCompanyId = Strings.Trim(companyData.ScCompanyId);
            }

            // Mirrors the block above: the flag at offset 463, then characters at offsets 465 to
            // 488. Otherwise the value stays empty.
            companyData.ScUserId = "";
            if (Utils.IsEven(Strings.Asc(licenseFileContents.Substring(463, 1)), true))
            {
                for (var i = 1; i <= 24; i++)
                    try
                    {
                        companyData.ScUserId += ((char)(Strings.Asc(licenseFileContents.Substring(464 + i, 1)) - 64)).ToString();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("ShouldCost CompanyId: " + companyData.ScUserId);
                    }

                companyData.ScUserId = Strings.Trim(companyData.ScUserId);
            }

            // The caller owns the returned instance. Nothing is cached, so each call rereads and
            // reparses the file.
            return companyData;
        }
    }
}
