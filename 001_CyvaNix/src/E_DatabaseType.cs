/*
 * Defines the two COM-visible database kinds; SQLDatabaseType takes the value 1.
 */
using System.Runtime.InteropServices;

namespace CyvaNix
{
    [ComVisible(true),Guid("552AD64B-67AA-4688-B517-7E98313CFF55")]
    public enum E_DatabaseType
    {
        JetDatabaseType = 0,
        SQLDatabaseType
    }
}
