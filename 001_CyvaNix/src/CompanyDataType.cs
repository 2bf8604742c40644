/*
 * Holds one company's license details as a COM-visible record. LicenseReader.LoadLicenseFile
 * creates an instance, calls Initialize to allocate the two flag arrays, then fills the properties
 * from characters of the license file. The properties are plain auto-properties with no checks, so
 * any value can be assigned. WC and Interfaces start out null and must be allocated by Initialize
 * before any indexed write.
 */
using System;
using System.Runtime.InteropServices;

namespace CyvaNix
{
    /// <summary>
    /// With ClassInterfaceType.None, no class interface is generated, so COM clients reach the
    /// members through the implemented ICompanyDataType. The Guid attribute fixes the class
    /// identifier instead of letting one be generated.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
   [Guid("F5DF4F16-0E9C-47B1-B897-C4836C54F665")]
    public class CompanyDataType : ICompanyDataType
    {
        public bool LicenseFileVersionSet { get; set; }
        public short LicenseFileVersion { get; set; }
        public bool PerpetualLicense { get; set; }
        public int MaintenanceValue { get; set; }
        public int MaintenanceAmount { get; set; }
        /// <summary>
        /// Set to 1900-01-01 when the license format version is below 2, because such files carry
        /// no issue date.
        /// </summary>
        public DateTime LicenseFileDate { get; set; }
        public short Code { get; set; }
        public string Name { get; set; }
        public string ScCompanyId { get; set; }
        public string ScUserId { get; set; }
        public string RegisteredName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public short SystemMode { get; set; }
        /// <summary>
        /// Defaults to 1983-01-01 when the file's three expiration characters are not all positive.
        /// </summary>
        public DateTime MaintenanceExpirationDate { get; set; }
        public float LicensedVersion { get; set; }
        /// <summary>
        /// Kept as formatted text rather than a DateTime, and left empty when the file carries no
        /// expiration date.
        /// </summary>
        public string SystemExpirationDate { get; set; }
        public bool KeylessRegistrationFlag { get; set; }
        public short EngineeringUsers { get; set; }
        public short AdministrativeUsers { get; set; }
        public short AFRUsers { get; set; }
        public bool AFR3d { get; set; }
        public bool AFR2d { get; set; }
        public bool EstimateAnalysis { get; set; }
        public string SystemType { get; set; }
        public short KeyType { get; set; }
        public string KeyName { get; set; }
        public short DetectedKeyType { get; set; }
        public string DetectedKeyName { get; set; }
        public string DetectedKeyAbbr { get; set; }
        public string DetectedKeyNumber { get; set; }
        public string SystemName { get; set; }
        public string SystemAbbr { get; set; }
        public bool Export { get; set; }
        public bool ReportWriter { get; set; }
        public bool BOM { get; set; }
        public bool ToolLibrary { get; set; }
        /// <summary>
        /// Holds 21 slots indexed by casting an E_Interface member to int.
        /// </summary>
        public bool[] Interfaces { get; set; }
        /// <summary>
        /// Holds 101 slots: slot 0 is the always-on entry and slots 1 through 100 are read one per
        /// file character.
        /// </summary>
        public bool[] WC { get; set; }
        public string OEMCompanyName { get; set; }
        public string OEMPhone { get; set; }
        public string OEMFax { get; set; }
        public string OEMSupportEmail { get; set; }
        public string OEMSalesEmail { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public string UserLocks { get; set; }
        public short UserFolderID { get; set; }
        public string UserPhone { get; set; }
        public string UserFax { get; set; }
        public string UserEMail { get; set; }
        public short CompanyCount { get; set; }
        public string LoginCompanyName { get; set; }
        public string DataFolder { get; set; }
        public string EstimateFolder { get; set; }
        public string CompanyGUID { get; set; }
        public short CompanyHidden { get; set; }
        public string CompanyCode { get; set; }
        public E_DatabaseType DataDatabaseType { get; set; }
        public string DataDatabaseConnection { get; set; }
        public string DataDatabaseUID { get; set; }
        public string DataDatabasePWD { get; set; }
        public E_DatabaseType EstimateDatabaseType { get; set; }
        public string EstimateDatabaseConnection { get; set; }
        public string EstimateDatabaseUID { get; set; }
        public string EstimateDatabasePWD { get; set; }
        public bool DataSQLMode { get; set; }
        public bool EstimateSQLMode { get; set; }
        public bool ACTInterface { get; set; }
        public bool Dashboard { get; set; }
        public bool SQLServer { get; set; }
        public bool FloatingLicense { get; set; }
        public bool API { get; set; }

        /// <summary>
        /// Replaces both arrays with new ones, discarding any earlier contents. WC gets 101
        /// entries, so indices 0 to 100 are valid, which matches the reader's writes to slot 0 and
        /// its loop over 1..100. Interfaces gets 21 entries. The explicit loops set each element to
        /// false, which is already the default value of a new bool array.
        /// </summary>
        public void Initialize()
        {
            WC = new bool[101];
            for (var i = 0; i < WC.Length; i++)
                WC[i] = false;
            Interfaces = new bool[21];
            for (var i = 0; i < Interfaces.Length; i++)
                Interfaces[i] = false;
        }
    }
}
