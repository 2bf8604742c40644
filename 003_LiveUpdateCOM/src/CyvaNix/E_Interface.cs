using System.Runtime.InteropServices;

namespace CyvaNix
{
    [ComVisible(true),Guid("A84C1E07-5B3D-4F92-8C61-E7B20D4F93A5")]
    public enum E_Interface
    {
        /// <summary>
        /// Each value is a slot of CompanyDataType.Interfaces (0 to 20); do not renumber.
        /// </summary>
        IF_PLASTIC_TOOL_DETAILED = 0,
        IF_ROTATIONAL_MOLD,
        IF_TUBE_HYDROFORM,
        IF_METAL_STAMPING,
        IF_METAL_CASTING,
        IF_PLASTIC_TOOL_SIMPLE,
        IF_HYDRAULIC_PRESS,
        IF_PLASTIC_INJECTION,
        IF_GAS_ASSIT_INJ,
        IF_PLASTIC_TOOL_ADVANCED,
        IF_ADVANCED_TOOLING,
        IF_PROG_STAMPING,
        IF_ECONOCAST
    }
}
