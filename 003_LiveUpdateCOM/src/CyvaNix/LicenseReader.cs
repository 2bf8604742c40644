/*
 * Reads a license file into a new CompanyDataType, treating the text as a fixed layout where each
 * field sits at a known character index. LoadLicenseFile resolves the path and rejects a missing
 * or empty file. It then takes the parity of the character at index 499 as a flag that steers the
 * later Utils.IsEven tests and how maintenance digits are parsed. Next come the versioned fields,
 * the registered name, counts, key type, feature and work center flags, and the expiration dates;
 * these dates are clamped or rejected against a 13-month limit. Progress and decoded values are
 * written to the console along the way.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace CyvaNix
{
    [Guid("C04C4D7A-EA1A-4254-90F3-E162A9D1BAE5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class LicenseReader : ILicenseReader
    {
        /// <summary>
        /// Joined to the application base directory when no path is passed; the field is static, so
        /// every instance shares it.
        /// </summary>
        private static string licenseFileName = "PROGRAM.LIC";

        public LicenseReader()
        {
            // Empty constructor
        }

        /// <summary>
        /// Returns a fully populated CompanyDataType or throws. The contents must be at least 500
        /// characters long, because index 499 is read before any other field, and a shorter file
        /// makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public CompanyDataType LoadLicenseFile(string licenseFilePath = "")
        {
            string compilePath = AppDomain.CurrentDomain.BaseDirectory;
            Console.WriteLine("");

            if (string.IsNullOrWhiteSpace(licenseFilePath))
            {
                // This is plain concatenation, so the resulting path depends on BaseDirectory
                // ending with a separator.
                licenseFilePath = compilePath + licenseFileName;
            }
            if (!File.Exists(licenseFilePath))
            {
                throw new FileNotFoundException($"Cannot find file: {licenseFilePath}");
            }
            // Checked before reading so that an empty file gives a FormatException instead of
            // failing at the first Substring.
            if (new FileInfo(licenseFilePath).Length == 0)
            {
                throw new FormatException($"File is empty: {licenseFilePath}");
            }

            Console.WriteLine($"LoadLicenseFile {licenseFilePath}");
            // Encoding.Default decides how bytes become characters, and therefore which codes
            // Strings.Asc returns for every position read below.
            string fileContents = File.ReadAllText(licenseFilePath, Encoding.Default);
            var companyData = new CompanyDataType();
            companyData.Initialize();
            // Parity flag from index 499. Its negation is the second argument to the feature tests
            // below, and the flag itself picks whether maintenance digits go straight to
            // Conversions.ToLong or pass through vbUpdates.Val first.
            bool evenNumber = Utils.IsEven(Strings.Asc(fileContents.Substring(499, 1)), true);
            companyData.LicenseFileVersionSet = Utils.IsEven(Strings.Asc(fileContents.Substring(0, 1)), !evenNumber);

            if (companyData.LicenseFileVersionSet)
            {
                // The raw character code is the version: a character with code 3 gives version 3,
                // which enables both the maintenance fields and the file date.
                companyData.LicenseFileVersion = (short)Strings.Asc(fileContents.Substring(1, 1));
            }
            else
            {
                companyData.LicenseFileVersion = 1;
            }

            // Decode up to 9 digit value for maintenance value
            string s1;
            int j;
            // Each of the nine characters at indexes 300 to 308 has 64 subtracted from its code to
            // give one character of the number; for example, a stored 'q' (113) becomes '1' (49).
            // Nine digits reach at most 999,999,999, which fits in an int.
            if (companyData.LicenseFileVersion >= 3)
            {
                s1 = "";
                for (j = 1; j <= 9; j++)
                    s1 += ((char)(Strings.Asc(fileContents.Substring(299 + j, 1)) - 64)).ToString();
                // With the flag set, any non-digit in s1 makes Conversions.ToLong throw.
                companyData.MaintenanceValue = evenNumber ? (int)Conversions.ToLong(s1) : (int)Conversions.ToLong(vbUpdates.Val(s1));

                // MaintenanceAmount uses the same scheme at indexes 310 to 318; index 309 is not
                // read.
                s1 = "";
                for (j = 1; j <= 9; j++)
                    s1 += ((char)(Strings.Asc(fileContents.Substring(309 + j, 1)) - 64));
                companyData.MaintenanceAmount = evenNumber ? (int)Conversions.ToLong(s1) : (int)Conversions.ToLong(vbUpdates.Val(s1));
            }
            else
            {
                companyData.MaintenanceValue = 0;
                companyData.MaintenanceAmount = 0;
            }


            // Decode license file date
            int day, month, year;
            // Version 2 and later store the date as raw codes at indexes 19, 20 and 21, with the
            // year as an offset from 2000. DateSerial receives the index 19 code as its second
            // argument and the index 20 code as its third, so codes 3, 15 and 24 give 15 March
            // 2024. Out-of-range values roll over into later months or years.
            if (companyData.LicenseFileVersion >= 2)
            {
                day = Strings.Asc(fileContents.Substring(19, 1));
                month = Strings.Asc(fileContents.Substring(20, 1));
                year = 2000 + Strings.Asc(fileContents.Substring(21, 1));
                companyData.LicenseFileDate = DateAndTime.DateSerial(year, day, month);
            }
            else
            {
                companyData.LicenseFileDate = DateAndTime.DateSerial(1900, 1, 1);
            }


            companyData.RegisteredName = "";
            // Reads eighty characters at indexes 200 to 279, each shifted down by 64. If one
            // character throws, it is logged and skipped, and the loop carries on to the end.
            for (j = 1; j <= 80; j++)
            {
                try
                {
                    companyData.RegisteredName +=( (char)(Strings.Asc(fileContents.Substring(199 + j, 1)) - 64)).ToString();
                }
                catch (Exception)
                {
                    Console.WriteLine("name: " + companyData.RegisteredName);
                }
            }

            // Trim removes leading and trailing spaces, which correspond to stored codes of 96.
            companyData.RegisteredName = Strings.Trim(companyData.RegisteredName);
            Console.WriteLine("    CompanyData.RegisteredName=" + companyData.RegisteredName);

            // The code at index 45 holds ten times the version; for example, 52 gives 5.2.
            companyData.LicensedVersion = (float)(Strings.Asc(fileContents.Substring(45, 1)) / 10.0);
            Console.WriteLine("    CompanyData.LicensedVersion=" + companyData.LicensedVersion);

            // Indexes 49 to 52 hold the thousands, hundreds, tens and units of Code as raw codes,
            // with a space (32) counting as zero.
            int n1 = Strings.Asc(fileContents.Substring(49, 1));
            if (n1 == 32)
                n1 = 0;

            int n2 = Strings.Asc(fileContents.Substring(50, 1));
            if (n2 == 32)
                n2 = 0;

            int n3 = Strings.Asc(fileContents.Substring(51, 1));
            if (n3 == 32)
                n3 = 0;

            int n4 = Strings.Asc(fileContents.Substring(52, 1));
            if (n4 == 32)
                n4 = 0;

            // For example, codes 0, 1, 2 and 3 give 123. The sum is cast to short, so totals above
            // 32767 wrap.
            companyData.Code = (short)(n1 * 1000 + n2 * 100 + n3 * 10 + n4);
            // Kept as the single raw character at index 73, with no shift applied.
            companyData.SystemType = fileContents.Substring(73, 1);

            // Detect key type
            if (Utils.IsEven(Strings.Asc(fileContents.Substring(79, 1)), !evenNumber))
            {
                // The first passing test among indexes 79, 80, 81, 3 and 82, checked in that
                // order, decides the key type; when none passes, the key is also treated as
                // temporary.
                companyData.KeyType = (short)E_KeyType.KEYTYPE_CLIENT;
                companyData.KeyName = "Client";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_CLIENT");
            }
            else if (Utils.IsEven(Strings.Asc(fileContents.Substring(80, 1)), !evenNumber))
            {   // Order matters! This check has to come before the Sentinel check.
                companyData.KeyType = (short)E_KeyType.KEYTYPE_SUPERPRONET;
                companyData.KeyName = "SuperProNet";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_SUPERPRONET");
            }
            else if (Utils.IsEven(Strings.Asc(fileContents.Substring(81, 1)), !evenNumber))
            {
                companyData.KeyType = (short)E_KeyType.KEYTYPE_NETINEL;
                companyData.KeyName = "NetSentinel";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_NETINEL");
            }
            else if (Utils.IsEven(Strings.Asc(fileContents.Substring(3, 1)), !evenNumber))
            {
                companyData.KeyType = (short)E_KeyType.KEYTYPE_CLOUD;
                companyData.KeyName = "Cloud";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_CLOUD");
            }
            else if (Utils.IsEven(Strings.Asc(fileContents.Substring(82, 1)), !evenNumber)) // Temporary License
            {
                companyData.KeyType = (short)E_KeyType.KEYTYPE_TEMPORARY;
                companyData.KeyName = "Temporary";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_TEMPORARY");
            }
            else
            {   //Fallback if not detected
                companyData.KeyType = (short)E_KeyType.KEYTYPE_TEMPORARY;
                companyData.KeyName = "Temporary";
                Console.WriteLine("CompanyData.KeyType = KEYTYPE_TEMPORARY");
            }

            // Sets KeyName again from KeyType, using the same names as the branches above; a
            // KeyType with no matching case keeps the name already set.
            switch (companyData.KeyType)
            {
                case (short)E_KeyType.KEYTYPE_CLIENT:
                    companyData.KeyName = "Client";
                    break;
                case (short)E_KeyType.KEYTYPE_TEMPORARY:
                    companyData.KeyName = "Temporary";
                    break;
                case (short)E_KeyType.KEYTYPE_NETINEL:
                    companyData.KeyName = "NetSentinel";
                    break;
                case (short)E_KeyType.KEYTYPE_CLOUD:
                    companyData.KeyName = "Cloud";
                    break;
                case (short)E_KeyType.KEYTYPE_SUPERPRONET:
                    companyData.KeyName = "SuperProNet";
                    break;
            }
            Console.WriteLine($"    CompanyData.KeyName={companyData.KeyName}");


            // User counts are the raw character codes at indexes 60, 61 and 62, so code 5 means
            // five users.
            companyData.EngineeringUsers = (short)Strings.Asc(fileContents.Substring(60, 1));
            companyData.AdministrativeUsers = (short)Strings.Asc(fileContents.Substring(61, 1));
            companyData.AFRUsers = (short)Strings.Asc(fileContents.Substring(62, 1));
            // Export, ToolLibrary, AFR2d and EstimateAnalysis are set to true whatever the file
            // holds; every other flag comes from one character's parity test.
            companyData.Export = true;
            companyData.ReportWriter = Utils.IsEven(Strings.Asc(fileContents.Substring(67, 1)), !evenNumber);
            companyData.BOM = Utils.IsEven(Strings.Asc(fileContents.Substring(69, 1)), !evenNumber);
            companyData.ToolLibrary = true;
            companyData.AFR3d = Utils.IsEven(Strings.Asc(fileContents.Substring(70, 1)), !evenNumber);
            companyData.AFR2d = true;
            companyData.EstimateAnalysis = true;
            companyData.ACTInterface = Utils.IsEven(Strings.Asc(fileContents.Substring(91, 1)), !evenNumber);
            companyData.Dashboard = Utils.IsEven(Strings.Asc(fileContents.Substring(92, 1)), !evenNumber);
            companyData.SQLServer = Utils.IsEven(Strings.Asc(fileContents.Substring(93, 1)), !evenNumber);
            companyData.FloatingLicense = Utils.IsEven(Strings.Asc(fileContents.Substring(94, 1)), !evenNumber);
            companyData.API = Utils.IsEven(Strings.Asc(fileContents.Substring(95, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_PLASTIC_TOOL_DETAILED] = true;
            companyData.Interfaces[(int)E_Interface.IF_ROTATIONAL_MOLD] = Utils.IsEven(Strings.Asc(fileContents.Substring(75, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_TUBE_HYDROFORM] = Utils.IsEven(Strings.Asc(fileContents.Substring(76, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_METAL_STAMPING] = Utils.IsEven(Strings.Asc(fileContents.Substring(77, 1)), !evenNumber);
            // Metal casting is granted when either index 78 or index 64 passes; the
            // non-short-circuit | evaluates both tests.
            companyData.Interfaces[(int)E_Interface.IF_METAL_CASTING] = Utils.IsEven(Strings.Asc(fileContents.Substring(78, 1)), !evenNumber) | Utils.IsEven(Strings.Asc(fileContents.Substring(64, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_PLASTIC_TOOL_SIMPLE] = Utils.IsEven(Strings.Asc(fileContents.Substring(83, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_HYDRAULIC_PRESS] = Utils.IsEven(Strings.Asc(fileContents.Substring(84, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_PLASTIC_INJECTION] = Utils.IsEven(Strings.Asc(fileContents.Substring(85, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_GAS_ASSIT_INJ] = Utils.IsEven(Strings.Asc(fileContents.Substring(86, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_PLASTIC_TOOL_ADVANCED] = Utils.IsEven(Strings.Asc(fileContents.Substring(88, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_ADVANCED_TOOLING] = Utils.IsEven(Strings.Asc(fileContents.Substring(89, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_PROG_STAMPING] = Utils.IsEven(Strings.Asc(fileContents.Substring(96, 1)), !evenNumber);
            companyData.Interfaces[(int)E_Interface.IF_ECONOCAST] = Utils.IsEven(Strings.Asc(fileContents.Substring(97, 1)), !evenNumber);

            // WorkCenters licensing
            companyData.WC[0] = true;   // Primary WC always available

            // Work center j comes from index 99 + j, so indexes 100 to 199 fill WC[1] to WC[100].
            for (j = 1; j <= 100; j++)
            {
                companyData.WC[j] = Utils.IsEven(Strings.Asc(fileContents.Substring(99 + j, 1)), !evenNumber);
            }
            // Set after the loop so it overrides whatever index 154 held.
            companyData.WC[55] = false; // No longer supported

            companyData.SystemExpirationDate = "";
            // These are raw codes, and the year has two digits: values above 80 become 19xx and
            // the rest become 20xx, so 25 gives 2025 and 95 gives 1995.
            day = Strings.Asc(fileContents.Substring(39, 1));
            month = Strings.Asc(fileContents.Substring(40, 1));
            year = Strings.Asc(fileContents.Substring(41, 1));

            // A zero in any part leaves the string empty; otherwise the date is stored as text in
            // the "medium date" named format.
            if ((day > 0) & (month > 0) & (year > 0))
            {
                companyData.SystemExpirationDate = Strings.Format(DateAndTime.DateSerial(Conversions.ToInteger(Interaction.IIf((year > 80), 1900 + year, 2000 + year)), day, month), "medium date");
            }

            // Temporary Key - Expiration date is mandatory and no more than 13 months in the future
            if (companyData.KeyType == (short)E_KeyType.KEYTYPE_TEMPORARY)
            {
                Console.WriteLine("    Temporary License");

                // For a temporary key, a date that is empty, unparsable, or more than 13 month
                // boundaries ahead by DateDiff is replaced with today's date.
                if (!Information.IsDate(companyData.SystemExpirationDate))
                {
                    Console.WriteLine("    CompanyData.SystemExpirationDate '" + companyData.SystemExpirationDate + "' is not a valid date");
                    companyData.SystemExpirationDate = Strings.Format(DateAndTime.Now, "medium date");
                }
                else if (DateAndTime.DateDiff("m", DateAndTime.Now, Conversions.ToDate(companyData.SystemExpirationDate), FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1) > 13)
                {
                    Console.WriteLine("    CompanyData.SystemExpirationDate '" + companyData.SystemExpirationDate + "' is too far out");
                    companyData.SystemExpirationDate = Strings.Format(DateAndTime.Now, "medium date");
                }
            }

            // 1983-01-01 remains when any of the codes at indexes 46, 47 and 48 is zero; otherwise
            // the same two-digit year rule applies.
            companyData.MaintenanceExpirationDate = new DateTime(1983, 1, 1);
            day = Strings.Asc(fileContents.Substring(46, 1));
            month = Strings.Asc(fileContents.Substring(47, 1));
            year = Strings.Asc(fileContents.Substring(48, 1));

            if ((day > 0) & (month > 0) & (year > 0))
            {
                companyData.MaintenanceExpirationDate = DateAndTime.DateSerial(Conversions.ToInteger(Interaction.IIf((year > 80), 1900 + year, 2000 + year)), day, month);
            }

            // Unlike the temporary-key date, an out-of-range maintenance date is not clamped: a
            // date more than 13 months ahead aborts loading.
            if (companyData.MaintenanceExpirationDate > DateTime.Now.AddMonths(13))
            {
                throw new ArgumentOutOfRangeException($"Your Brightline Costing maintenance agreement date is invalid at {companyData.MaintenanceExpirationDate:yyyy-MM-dd}.");
            }
            Console.WriteLine($"    CompanyData.MaintenanceExpirationDate={companyData.MaintenanceExpirationDate}");


            companyData.PerpetualLicense = false;
            if (companyData.Code == 1)
            {
                companyData.PerpetualLicense = false;
            }
            if (companyData.KeyType == (short)E_KeyType.KEYTYPE_TEMPORARY)
            {
                companyData.PerpetualLicense = false;
            }

            companyData.ScCompanyId = "";
            // The ID gates pass true directly instead of using the file's flag. The company ID
            // reads 24 characters at indexes 401 to 424, skipping 400, shifts each down by 64, and
            // is then trimmed.
            if (Utils.IsEven(Strings.Asc(fileContents.Substring(399, 1)), true))
            {
                for (j = 1; j <= 24; j++)
                {
                    try
                    {
                        companyData.ScCompanyId += ((char)(Strings.Asc(fileContents.Substring(400 + j, 1)) - 64)).ToString();
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("ShouldCost CompanyId: " + companyData.ScCompanyId);
                    }
                }

                companyData.ScCompanyId = Strings.Trim(companyData.ScCompanyId);
            }
            companyData.ScUserId = "";
            // The user ID uses the gate at index 463 and the 24 characters at indexes 465 to 488;
            // when a gate fails, its ID stays empty.
            if (Utils.IsEven(Strings.Asc(fileContents.Substring(463, 1)), true))
            {
                for (j = 1; j <= 24; j++)
                {
                    try
                    {
                        companyData.ScUserId += ((char)(Strings.Asc(fileContents.Substring(464 + j, 1)) - 64)).ToString();
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("ShouldCost CompanyId: " + companyData.ScUserId);
                    }
                }

                companyData.ScUserId = Strings.Trim(companyData.ScUserId);
            }

            return companyData;
        }
    }
}
