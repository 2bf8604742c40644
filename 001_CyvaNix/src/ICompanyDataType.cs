/*
 * Declares the COM-visible dual interface for one flat record of license terms, company and user
 * details, and database connection settings. LicenseReader's LoadLicenseFile returns a
 * CompanyDataType. The data and estimate stores each get their own E_DatabaseType, connection
 * string, user ID and password. The interface holds only state and Initialize; it gives no order
 * for setting the properties.
 */
using System;
using System.Runtime.InteropServices;

namespace CyvaNix
{
    /// <summary>
    /// The fixed Guid is the interface identity that registered COM clients bind to. Changing it,
    /// or the dual setting that allows both early-bound and IDispatch calls, breaks existing
    /// callers.
    /// </summary>
    [ComVisible(true),InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("9C9D9F6B-A24F-49E4-8662-71F70E42E477")]
    public interface ICompanyDataType
    {
        void Initialize();

        #region Properties
        /// <summary>
        /// A dual interface's vtable slots follow declaration order, so inserting, removing or
        /// reordering properties shifts every later slot for early-bound clients.
        /// </summary>
        bool LicenseFileVersionSet { get; set; }
        short LicenseFileVersion { get; set; }
        bool PerpetualLicense { get; set; }
        int MaintenanceValue { get; set; }
        int MaintenanceAmount { get; set; }
        /// <summary>
        /// DateTime crosses COM as an OLE DATE, while SystemExpirationDate below is kept as plain
        /// text.
        /// </summary>
        DateTime LicenseFileDate { get; set; }
        short Code { get; set; }
        string Name { get; set; }
        string ScCompanyId { get; set; }
        string ScUserId { get; set; }
        string RegisteredName { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string Zip { get; set; }
        string Phone { get; set; }
        string Fax { get; set; }
        short SystemMode { get; set; }
        DateTime MaintenanceExpirationDate { get; set; }
        /// <summary>
        /// LicensedVersion is a single-precision float, so a version such as 2.1 is held only
        /// approximately.
        /// </summary>
        float LicensedVersion { get; set; }
        string SystemExpirationDate { get; set; }
        bool KeylessRegistrationFlag { get; set; }
        short EngineeringUsers { get; set; }
        short AdministrativeUsers { get; set; }
        short AFRUsers { get; set; }
        bool AFR3d { get; set; }
        bool AFR2d { get; set; }
        bool EstimateAnalysis { get; set; }
        string SystemType { get; set; }
        short KeyType { get; set; }
        string KeyName { get; set; }
        short DetectedKeyType { get; set; }
        string DetectedKeyName { get; set; }
        string DetectedKeyAbbr { get; set; }
        string DetectedKeyNumber { get; set; }
        string SystemName { get; set; }
        string SystemAbbr { get; set; }
        bool Export { get; set; }
        bool ReportWriter { get; set; }
        bool BOM { get; set; }
        bool ToolLibrary { get; set; }
        /// <summary>
        /// Arrays cross COM as SAFEARRAYs. The interface fixes no length for Interfaces or WC, so
        /// callers must check bounds themselves.
        /// </summary>
        bool[] Interfaces { get; set; }
        bool[] WC { get; set; }
        string OEMCompanyName { get; set; }
        string OEMPhone { get; set; }
        string OEMFax { get; set; }
        string OEMSupportEmail { get; set; }
        string OEMSalesEmail { get; set; }
        string UserCode { get; set; }
        string UserName { get; set; }
        string UserPassword { get; set; }
        string UserLocks { get; set; }
        short UserFolderID { get; set; }
        string UserPhone { get; set; }
        string UserFax { get; set; }
        string UserEMail { get; set; }
        short CompanyCount { get; set; }
        string LoginCompanyName { get; set; }
        string DataFolder { get; set; }
        string EstimateFolder { get; set; }
        string CompanyGUID { get; set; }
        short CompanyHidden { get; set; }
        string CompanyCode { get; set; }
        /// <summary>
        /// The data store and the estimate store are configured separately and may use different
        /// database kinds.
        /// </summary>
        E_DatabaseType DataDatabaseType { get; set; }
        string DataDatabaseConnection { get; set; }
        string DataDatabaseUID { get; set; }
        string DataDatabasePWD { get; set; }
        E_DatabaseType EstimateDatabaseType { get; set; }
        string EstimateDatabaseConnection { get; set; }
        string EstimateDatabaseUID { get; set; }
        string EstimateDatabasePWD { get; set; }
        bool DataSQLMode { get; set; }
        bool EstimateSQLMode { get; set; }
        bool ACTInterface { get; set; }
        bool Dashboard { get; set; }
        bool SQLServer { get; set; }
        bool FloatingLicense { get; set; }
        bool API { get; set; }
        #endregion
    }
}
