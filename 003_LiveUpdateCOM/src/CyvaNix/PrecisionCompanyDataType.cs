/*
 * Holds one company's license record as a COM-visible object: contact details, version numbers,
 * user counts, a set of feature and ERP flags, and the WC flag array. An instance is filled in one
 * of two ways. It can be built empty, with Initialize() then allocating WC. Or it can be built
 * from a name-to-value dictionary, where Initialize(input) uses reflection to match keys to
 * property names and converts each value according to the property's type.
 */
namespace CyvaNix
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComVisible(true), Guid("FF590FC0-A763-49C6-858D-DF78D955BD62"), ClassInterface(ClassInterfaceType.None)]
    public class PrecisionCompanyDataType
    {
        /// <summary>
        /// Initialize gives WC 101 slots, indices 0 through 100. A "WC" entry in the input
        /// dictionary replaces that array with one of whatever length the input supplies.
        /// </summary>
        public bool[] WC { get; set; }
        public double MaintenanceValue { get; set; }
        public double MaintenanceAmount { get; set; }
        public string CompanyName { get; set; }
        public int CompanyCode { get; set; }
        public int PrecisionID { get; set; }
        public string ScCompanyID { get; set; }
        public string ScUserID { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Contact { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string SalesRep { get; set; }
        public string Email { get; set; }
        public string Status { get; set; }
        public float CurrentVersion { get; set; }
        public float LicensedVersion { get; set; }
        public DateTime PurchaseDate { get; set; }
        public DateTime MaintExpDate { get; set; }
        public string ExpirationDate { get; set; }
        public string MaintLevel { get; set; }
        public string SystemType { get; set; }
        public string KeyType { get; set; }
        public int EUsers { get; set; }
        public int CUsers { get; set; }
        public int AFRUsers { get; set; }
        public bool PerpetualLicense { get; set; }
        public bool AFR3d { get; set; }
        public bool AFR2d { get; set; }
        public bool FullSystem { get; set; }
        public bool DataExport { get; set; }
        public bool ReportWriter { get; set; }
        public bool Assembly_Renamed { get; set; }
        public bool ACTInterface { get; set; }
        public bool Dashboard { get; set; }
        public bool SQLServer { get; set; }
        public bool FloatingLicense { get; set; }
        public bool ToolLibrary { get; set; }
        public bool AnalysisTool { get; set; }
        public bool JobBoss { get; set; }
        public bool EstiTrak { get; set; }
        public bool E2 { get; set; }
        public bool Epicor { get; set; }
        public bool GlobalShop { get; set; }
        public bool RealTrak { get; set; }
        public bool M1 { get; set; }
        public bool ProfitKey { get; set; }
        public bool VisualMFG { get; set; }
        public bool OracleMFG { get; set; }
        public bool API { get; set; }
        public bool MIETrak { get; set; }
        public bool INFOR { get; set; }

        /// <summary>
        /// WC stays null until Initialize() or Initialize(input) runs, so call one of them before
        /// indexing WC.
        /// </summary>
        public PrecisionCompanyDataType()
        { }

        public PrecisionCompanyDataType(IDictionary<string, object> input)
        {
            Initialize(input);
        }

        public void Initialize()
        {
            WC = new bool[101];
        }

        public void Initialize(IDictionary<string, object> input)
        {
            // WC is reset before the copy, so it is never left null even when the input has no
            // "WC" key.
            WC = new bool[101];

            // Walks every public instance property and copies the dictionary entry with the same
            // name. Keys with no matching property are ignored, and properties with no key keep
            // their current value.
            foreach (PropertyInfo member in GetType().GetProperties().ToList())
            {
                // Branches by name first, then by type. Int32 properties go through
                // Convert.ToInt32, so 12.0 or "12" both give 12. DateTime properties go through
                // Utils.NulDate, so null or unparseable text gives new DateTime(0). Every other
                // property takes the raw value, which must already have the property's exact type;
                // for example, a boxed double assigned to the float CurrentVersion makes SetValue
                // throw.
                if (input.ContainsKey(member.Name))
                {
                    // ExpirationDate is a string property, so its value passes through
                    // Convert.ToString, which turns a null value into an empty string.
                    if (member.Name == "ExpirationDate")
                        member.SetValue(this, Convert.ToString(input["ExpirationDate"]));
                    else if (member.Name == "WC")
                    {
                        // The cast requires input["WC"] to be an object array; anything else
                        // throws InvalidCastException.
                        var array = (object[])input["WC"];
                        // Each element goes through Convert.ToBoolean, so for example {1, 0,
                        // "True"} becomes {true, false, true}.
                        var WCArray = array.Select(x => Convert.ToBoolean(x)).ToArray();
                        member.SetValue(this, WCArray);
                    }
                    else if (member.PropertyType.Name.Contains("Int32"))
                        member.SetValue(this, Convert.ToInt32(input[member.Name]));
                    else if (member.PropertyType.Name.Contains("DateTime"))
                        member.SetValue(this, Utils.NulDate(input[member.Name]));
                    else
                        member.SetValue(this, input[member.Name]);
                }
            }
        }
    }
}
