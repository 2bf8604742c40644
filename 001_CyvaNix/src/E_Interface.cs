using System.Runtime.InteropServices;

namespace CyvaNix
{
    [ComVisible(true),Guid("3B0E7C52-6F1D-4C7A-9E55-2D8A41F0B6C3")]
    public enum E_Interface
    {
        /// <summary>
        /// Each value is a slot of CompanyDataType.Interfaces (0 to 20); do not renumber.
        /// </summary>
        DataInterface = 0,
        TargetSystems,
        Microsoft,
        ExcelLink,
        Oracle,
        Macola,
        Oracle811i,
        GeoDecisionSystem,
        MyWizard,
        MolearedTooling,
        Promis,
        CRM,
        ShouldCost
    }
}
