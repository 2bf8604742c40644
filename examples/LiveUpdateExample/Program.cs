using System;
using CyvaNix;
using LiveUpdateCOM;

namespace LiveUpdateExample
{
  // Does the part of the VelveVel main program, which is not here: it creates the COM classes of CyvaNix (part 1)
  // and LiveUpdateCOM (part 2) and calls them.
  //   LiveUpdateExample.exe [LICENCE FILE]    (default: PROGRAM.LIC in the program's folder)
  internal static class Program
  {
    [STAThread]
    private static void Main(string[] args)
    {
      ILicenseReader licenseReader = new LicenseReader();
      CompanyDataType companyData = licenseReader.LoadLicenseFile(args.Length > 0 ? args[0] : "");
      Console.WriteLine("Company code: " + companyData.Code);
      Console.WriteLine("Registered name: " + companyData.RegisteredName);
      Console.WriteLine("Key name: " + companyData.KeyName);
      Console.WriteLine("Maintenance expiration date: " + companyData.MaintenanceExpirationDate.ToString("yyyy-MM-dd"));

      ILiveUpdate liveUpdate = new LiveUpdate();
      string updateList = "";
      Console.WriteLine("CheckForLiveUpdates: " + liveUpdate.CheckForLiveUpdates(ref updateList));
      Console.WriteLine(updateList);
      Console.WriteLine("DownloadLiveUpdater: " + liveUpdate.DownloadLiveUpdater());
      Console.WriteLine("DownloadLicenseFile: " + liveUpdate.DownloadLicenseFile(SilentFlag: true));
    }
  }
}
