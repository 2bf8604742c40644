/*
 * Holds a company's license and product flags filled from a string-keyed dictionary. The
 * dictionary constructor calls Initialize, which walks the public properties by reflection and
 * copies each value whose key matches a property name. Keys with no matching property are ignored,
 * and properties without a key keep their defaults. WC is always reset to a new 101-entry array
 * first, then replaced wholesale when the input has a WC entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CyvaNix
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("FF590FC0-A763-49C6-858D-DF78D955BD62")]
    public class PrecisionCompanyDataType
    {
        public PrecisionCompanyDataType()
        {
        }

        /// <summary>
        /// A null dictionary fails at the first ContainsKey call with NullReferenceException.
        /// </summary>
        public PrecisionCompanyDataType(IDictionary<string, object> input)
        {
            Initialize(input);
        }

        public bool PerpetualLicense { get; set; }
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
        /// <summary>
        /// Stored as text produced by Convert.ToString, not as a DateTime like the other two dates.
        /// </summary>
        public string ExpirationDate { get; set; }
        public string MaintLevel { get; set; }
        public string SystemType { get; set; }
        public string KeyType { get; set; }
        public int EUsers { get; set; }
        public int CUsers { get; set; }
        public int AFRUsers { get; set; }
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
        public bool[] WC { get; set; }

        /// <summary>
        /// Only reallocates WC; every other property keeps its current value.
        /// </summary>
        public void Initialize()
        {
            WC = new bool[101];
        }

        public void Initialize(IDictionary<string, object> input)
        {
            WC = new bool[101];
            // Key lookup uses the dictionary's own comparer, but the special cases below compare
            // property names exactly.
            var props = GetType().GetProperties().ToList();
            foreach (var propertyInfo in props)
                if (input.ContainsKey(propertyInfo.Name))
                    if (propertyInfo.Name == "ExpirationDate")
                    {
                        propertyInfo.SetValue(this, Convert.ToString(input["ExpirationDate"]));
                    }
                    else if (propertyInfo.Name == "WC")
                    {
                        // The WC entry must be an object array, or the cast throws
                        // InvalidCastException. Each element goes through Convert.ToBoolean, so
                        // nonzero numbers become true. The resulting length is whatever the input
                        // holds, replacing the 101-entry array allocated above.
                        var wc = ((object[])input["WC"]).Select(x => Convert.ToBoolean(x)).ToArray();
                        propertyInfo.SetValue(this, wc);
                    }
                    else
                    {
                        // Selection is by type name: int properties go through Convert.ToInt32, so
                        // a boxed long or numeric string is accepted, and DateTime values pass
                        // through Utils.NulDate.
                        if (propertyInfo.PropertyType.Name.Contains("Int32"))
                        {
                            propertyInfo.SetValue(this, Convert.ToInt32(input[propertyInfo.Name]));
                        }
                        else if (propertyInfo.PropertyType.Name.Contains("DateTime"))
                        {
                            propertyInfo.SetValue(this, Utils.NulDate(input[propertyInfo.Name]));
                        }
                        else
                        {
                            // All other types are stored as given, with no conversion, so the
                            // value's runtime type must suit the property or SetValue throws.
                            propertyInfo.SetValue(this, input[propertyInfo.Name]);
                        }
                    }
        }
    }
}
