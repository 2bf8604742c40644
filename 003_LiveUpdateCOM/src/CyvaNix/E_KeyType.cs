using System.Runtime.InteropServices;

namespace CyvaNix
{
    [ComVisible(true),Guid("6D2F9A31-84C0-4E1B-B7A6-0F5C3E9D2A47")]
    public enum E_KeyType
    {
        /// <summary>
        /// The values of SharedEnums' KEYTYPE_ constants; do not renumber.
        /// </summary>
        KEYTYPE_CLIENT = SharedEnums.KEYTYPE_CLIENT,
        KEYTYPE_NETINEL = SharedEnums.KEYTYPE_NETINEL,
        KEYTYPE_TEMPORARY = SharedEnums.KEYTYPE_TEMPORARY,
        KEYTYPE_CLOUD = SharedEnums.KEYTYPE_CLOUD,
        KEYTYPE_SUPERPRONET = SharedEnums.KEYTYPE_SUPERPRONET
    }
}
