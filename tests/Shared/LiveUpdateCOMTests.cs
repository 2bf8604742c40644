using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ionic.Zip;
using LiveUpdateCOM;
using Xunit;
using static LiveUpdate.Tests.UpdateSite;

namespace LiveUpdate.Tests
{
    // LiveUpdateCOM against the update site stand-in: part 2's, and part 3's own when compiled into
    // LiveUpdateEXE.Tests (PART3 marks where part 3's code takes another path).
    [Collection("Program folder")]
    public class LiveUpdateTests
    {
        private const string NonePending = "There are no pending updates, use the Special File tool to download special updates.";
        private readonly UpdateSite site;

        public LiveUpdateTests(UpdateSite site)
        {
            this.site = site;
            site.Reset();
        }

        [Fact]
        public void CheckForLiveUpdates_lists_each_pending_update_once()
        {
            var updateList = "";
            Assert.True(new LiveUpdateCOM.LiveUpdate().CheckForLiveUpdates(ref updateList));

            Assert.True(site.Asked("/9.1/update.xml"));
            Assert.Equal("Update 9.1.1: faster estimate recalculation." + Environment.NewLine + Environment.NewLine +
                "Update 9.1.2: new laser work centre rates.", updateList);
        }

        [Fact]
        public void CheckForLiveUpdates_under_a_culture_with_a_decimal_comma_asks_for_version_9_1()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                typeof(CompanyUtils).TypeInitializer.Invoke(null, null);
                using var dialogs = new Dialogs();
                var updateList = "";
                Assert.True(new LiveUpdateCOM.LiveUpdate().CheckForLiveUpdates(ref updateList));
                Assert.True(site.Asked("/9.1/update.xml"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                typeof(CompanyUtils).TypeInitializer.Invoke(null, null);
            }
        }

        [Fact]
        public void Downloads_take_the_proxy_port_and_the_timeout_from_program_ini()
        {
            IniUtils.TrySetINIString(CompanyUtils.iniFilePath, "Internet", "proxyname", "127.0.0.1");
            IniUtils.TrySetINIValue(CompanyUtils.iniFilePath, "Internet", "proxyport", site.Port);
            using var dialogs = new Dialogs();
            var updateList = "";
            Assert.True(new LiveUpdateCOM.LiveUpdate().CheckForLiveUpdates(ref updateList));

            // A proxy that takes the request and never answers.
            var silentProxy = new TcpListener(IPAddress.Loopback, 0);
            silentProxy.Start();
            IniUtils.TrySetINIValue(CompanyUtils.iniFilePath, "Internet", "proxyport", ((IPEndPoint)silentProxy.LocalEndpoint).Port);
            IniUtils.TrySetINIValue(CompanyUtils.iniFilePath, "Internet", "timeout", 1);
            var watch = Stopwatch.StartNew();
            Assert.False(new DownloadUtils().DownloadFile("update.xml", false, true));
            Assert.InRange(watch.Elapsed.TotalSeconds, 0.5, 20);
            silentProxy.Stop();
        }

        [Fact]
        public void CheckForLiveUpdates_counts_updates_recorded_in_program_ini_as_installed()
        {
            IniUtils.TrySetINIBoolean(CompanyUtils.iniFilePath, "updates", "91001", true);
            IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, "updates", "upd91002.pgm", new DateTime(2026, 12, 5, 8, 0, 0));

            var updateList = "";
#if PART3
            Assert.False(new LiveUpdateCOM.LiveUpdate().CheckForLiveUpdates(ref updateList));
#else
            Assert.True(new LiveUpdateCOM.LiveUpdate().CheckForLiveUpdates(ref updateList));
#endif
            Assert.Equal(NonePending, updateList);
        }

        [Fact]
        public void DownloadLiveUpdater_puts_UPDATE_PGM_in_the_temp_folder()
        {
            var updater = new LiveUpdateCOM.LiveUpdate().DownloadLiveUpdater();

            Assert.Equal(Path.Combine(Path.GetTempPath(), "VelveVel", "UPDATE.PGM"), updater);
            Assert.True(ZipFile.IsZipFile(updater));
            Assert.False(File.Exists(Program("UPDATE.PGM")));
        }

        [Fact]
        public void DownloadLiveUpdater_refuses_a_file_that_is_not_a_zip()
        {
            File.Move(site.Site("update.pgm"), site.Site("update.zip"));
            File.WriteAllText(site.Site("update.pgm"), "not a zip");
            try
            {
                using var dialogs = new Dialogs();
                Assert.Equal("", new LiveUpdateCOM.LiveUpdate().DownloadLiveUpdater());
                Assert.True(dialogs.Saw("Unable to download the current Live Update utility."));
                Assert.False(File.Exists(Program("UPDATE.PGM")));
            }
            finally
            {
                File.Delete(site.Site("update.pgm"));
                File.Move(site.Site("update.zip"), site.Site("update.pgm"));
            }
        }

        [Fact]
        public void DownloadLicenseFile_asks_for_the_company_code_and_keeps_the_licence_when_refused()
        {
            var licence = new Licence().Code(1234).Write(Program("PROGRAM.LIC"));
            var before = File.ReadAllText(licence);

            Assert.False(new LiveUpdateCOM.LiveUpdate().DownloadLicenseFile(SilentFlag: true));
            Assert.True(site.Asked("/license/1234.lic"));
            Assert.Equal(before, File.ReadAllText(licence));
        }

        [Fact]
        public void DownloadLicenseFile_without_a_licence_file_says_it_cannot_read_one()
        {
            using var dialogs = new Dialogs();

            Assert.False(new LiveUpdateCOM.LiveUpdate().DownloadLicenseFile(SilentFlag: true));
            Assert.True(dialogs.Saw("Could not read License File from "));
            Assert.False(site.Asked("/license/"));
        }
    }

    [Collection("Program folder")]
    public class UpdateUtilsTests
    {
        private readonly UpdateSite site;

        public UpdateUtilsTests(UpdateSite site)
        {
            this.site = site;
            site.Reset();
        }

        [Fact]
        public void Special_files_take_size_and_date_from_the_file_list_and_download_into_the_program_folder()
        {
            var updateUtils = new UpdateUtils();
            Assert.True(updateUtils.DownloadUpdateXML());

            Assert.Equal(20480f, updateUtils.GetSpecialFileSize("BELSANO.PGM"));
            Assert.Equal(new DateTime(2026, 11, 1, 8, 0, 0), updateUtils.GetSpecialFileDate("samples.pgm"));
            Assert.Equal(0f, updateUtils.GetSpecialFileSize("NOSUCH.PGM"));
            Assert.True(updateUtils.DownloadSpecialFile("SAMPLES.PGM"));
            Assert.True(ZipFile.IsZipFile(Program("SAMPLES.PGM")));
        }

        [Fact]
        public void A_download_that_fails_says_so_and_leaves_no_file()
        {
            using var dialogs = new Dialogs();

            Assert.False(new DownloadUtils().DownloadFile("NOSUCH.PGM", false));
            Assert.True(dialogs.Saw("Download of file NOSUCH.PGM failed."));
            Assert.False(File.Exists(Program("NOSUCH.PGM")));
        }

        [Theory]
        [InlineData("SAMPLES.PGM", "samples")]
        [InlineData("DRIVERS.PGM", "drivers")]
        [InlineData("CLIENT.PGM", "client")]
        public void InstallUpdateFile_clears_the_folder_of_its_PGM_unpacks_it_records_it_and_deletes_it(string pgm, string folder)
        {
            Directory.CreateDirectory(Program(folder));
            File.WriteAllText(Path.Combine(Program(folder), "old.txt"), "old");
            using (var zip = new ZipFile())
            {
                zip.AddEntry(folder + "/new.txt", "new");
                zip.Save(Program(pgm));
            }

            UpdateUtils.InstallUpdateFile(Program(pgm));

            Assert.True(File.Exists(Path.Combine(Program(folder), "new.txt")));
            Assert.False(File.Exists(Path.Combine(Program(folder), "old.txt")));
            Assert.False(File.Exists(Program(pgm)));
            Assert.NotEqual(default, IniUtils.GetINIDate(CompanyUtils.iniFilePath, "updates", pgm));
        }

        [Fact]
        public void InstallUpdateFile_of_a_PGM_that_is_not_a_zip_fails_and_records_nothing()
        {
            File.WriteAllText(Program("BROKEN.PGM"), "not a zip");
            using var dialogs = new Dialogs();

            UpdateUtils.InstallUpdateFile(Program("BROKEN.PGM"));

            Assert.True(dialogs.Saw("The installation of file " + Program("BROKEN.PGM") + " failed."));
            Assert.True(File.Exists(Program("BROKEN.PGM")));
            Assert.Equal("", IniUtils.GetINIString(CompanyUtils.iniFilePath, "updates", "BROKEN.PGM", ""));
        }
    }

    [Collection("Program folder")]
    public class IniUtilsTests
    {
        private readonly string ini = CompanyUtils.iniFilePath;

        public IniUtilsTests(UpdateSite site) => site.Reset();

        [Fact]
        public void What_TrySet_writes_Get_reads_back()
        {
            IniUtils.TrySetINIString(ini, "company", "CompanyName", " Test Co ");
            IniUtils.TrySetINIValue(ini, "settings", "login user count", 3);
            IniUtils.TrySetINIBoolean(ini, "updates", "91001", true);
            IniUtils.TrySetINIDate(ini, "updates", "upd91001.pgm", new DateTime(2026, 12, 1, 8, 0, 0));

            Assert.Equal("Test Co", IniUtils.GetINIString(ini, "company", "CompanyName", ""));
            Assert.Equal(3f, IniUtils.GetINIValue(ini, "settings", "login user count", 0));
            Assert.True(IniUtils.GetINIBoolean(ini, "updates", "91001", false));
            Assert.Equal(new DateTime(2026, 12, 1, 8, 0, 0), IniUtils.GetINIDate(ini, "updates", "upd91001.pgm"));
        }

        [Fact]
        public void Get_gives_the_default_for_a_missing_key_section_or_file()
        {
            Assert.Equal("none", IniUtils.GetINIString(ini, "company", "Fax", "none"));
            Assert.Equal(80f, IniUtils.GetINIValue(ini, "Internet", "proxyport", 80));
            Assert.True(IniUtils.GetINIBoolean(ini, "nosuchsection", "Log Statistics", true));
            Assert.Equal(default, IniUtils.GetINIDate(ini + ".missing", "updates", "upd91001.pgm"));
        }

        [Fact]
        public void TrySet_writes_nothing_into_a_missing_file_and_adds_a_missing_section()
        {
            IniUtils.TrySetINIString(ini + ".missing", "settings", "key", "value");
            IniUtils.TrySetINIString(ini, "newsection", "key", "value");

            Assert.False(File.Exists(ini + ".missing"));
            Assert.Equal("value", IniUtils.GetINIString(ini, "newsection", "key", ""));
        }
    }

    public class FileUtilsTests : IDisposable
    {
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        private string In(string name) => Path.Combine(folder, name);

        [Fact]
        public void FindFirstFile_looks_into_subfolders()
        {
            Directory.CreateDirectory(In("a/b"));
            File.WriteAllText(In("a/b/UPD.PGM"), "");

            Assert.Equal(In("a/b/UPD.PGM"), FileUtils.FindFirstFile(folder, "*.PGM"));
            Assert.Equal("", FileUtils.FindFirstFile(folder, "*.ZIP"));
            Assert.Equal("", FileUtils.FindFirstFile(In("missing"), "*.PGM"));
        }

        [Fact]
        public void MoveFile_replaces_the_destination_and_FileSize_measures_it()
        {
            File.WriteAllText(In("source"), "abc");
            File.WriteAllText(In("dest"), "older text");

            Assert.True(FileUtils.MoveFile(In("source"), In("dest")));
            Assert.False(File.Exists(In("source")));
            Assert.Equal(3, FileUtils.FileSize(In("dest")));
            Assert.Equal(0, FileUtils.FileSize(In("source")));

            using var dialogs = new Dialogs();
            Assert.False(FileUtils.MoveFile(In("source"), In("other")));
            Assert.True(dialogs.Saw("Unable to move file " + In("source")));
        }

        [Fact]
        public void WriteAccessCheck_tells_whether_a_file_can_be_made_in_the_folder()
        {
            Assert.True(FileUtils.WriteAccessCheck(folder));
            Assert.False(FileUtils.WriteAccessCheck(In("missing")));
            Assert.ThrowsAny<IOException>(() => FileUtils.WriteAccessCheck(In("missing"), true));
            Assert.Empty(Directory.GetFiles(folder));
        }

        public void Dispose() => Directory.Delete(folder, true);
    }
}
