/*
 * Exposes to COM one call that reads a license file into a CompanyDataType; the path defaults to
 * empty.
 */
using System.Runtime.InteropServices;

namespace CyvaNix
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("E5F6B5E7-F273-4A29-A33D-661D550EA05A")]
    public interface ILicenseReader
    {
        CompanyDataType LoadLicenseFile(string LicenseFile = "");
    }
}
