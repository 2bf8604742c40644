/*
 * Drives LiveUpdateForm as a user would, clicking its buttons and menu items with PerformClick
 * while a Dialogs object answers each message box and dialog it raises. Each test then checks the
 * requests the UpdateSite fixture received, the files left in the program folder and the keys
 * written to the program's INI file. The constructor resets the shared site before each test, and
 * Open records every status bar text. Answer is the default reply, which several tests extend for
 * one dialog. Tests that add PGM files remove them before closing, so that closing the window
 * doesn't start an installation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LiveUpdateCOM;
using LiveUpdateEXE;
using LiveUpdateEXE.Forms;
using Xunit;
using static LiveUpdate.Tests.UpdateSite;

namespace LiveUpdate.Tests
{
    // The Live Update window driven as a user drives it: its buttons and menu items clicked, its message boxes and
    // dialogs answered.
    [Collection("Program folder")]
    public class LiveUpdateFormTests
    {
        /// <summary>
        /// The fixture xUnit shares across the Program folder collection, so tests in that
        /// collection run one after another against the same site and folder.
        /// </summary>
        private readonly UpdateSite site;
        /// <summary>
        /// Every status bar text seen, in order, so that texts a download shows only briefly can
        /// still be asserted afterwards.
        /// </summary>
        private readonly List<string> statusTexts = new List<string>();

        public LiveUpdateFormTests(UpdateSite site)
        {
            this.site = site;
            // xUnit builds a new instance for each test, so the site is reset before every test.
            site.Reset();
        }

        // Opens the window as Program.Main does (without an argument) and keeps each status bar text it shows.
        private LiveUpdateForm Open()
        {
            var window = new LiveUpdateForm();
            var status = window.Controls.OfType<StatusStrip>().Single().Items[0];
            // Texts set after this point, including any set while Show runs, are recorded; texts
            // set in the constructor are not.
            status.TextChanged += (sender, e) => statusTexts.Add(status.Text);
            // Show, unlike ShowDialog, returns at once, so the test can go on clicking.
            window.Show();
            return window;
        }

        /// <summary>
        /// The pending update list is the single TextBox in the window's single Panel; Single
        /// throws if the layout gains another.
        /// </summary>
        private static string UpdateListText(Form window) => window.Controls.OfType<Panel>().Single().Controls.OfType<TextBox>().Single().Text;

        // The answer a user gives to what the window asks, where a test doesn't say otherwise.
        private static string Answer(Form form, string text) =>
            text.StartsWith("Download complete") || text.StartsWith("Update files exist") ? "Cancel" :
            Dialogs.FirstButton(form);

        /// <summary>
        /// The empty default makes a missing key compare equal to "", which the tests use to check
        /// that nothing was recorded.
        /// </summary>
        private static string IniValue(string section, string key) => IniUtils.GetINIString(CompanyUtils.iniFilePath, section, key, "");

        [Fact]
        public void Start_shows_the_pending_updates_their_total_size_and_the_special_file_sizes()
        {
            // Dialogs is created before Open because the licence message appears while the window
            // opens, before any click.
            using var dialogs = new Dialogs(Answer);
            using var window = Open();

            Assert.StartsWith("VelveVel 9.1 Live Update.", window.Text);
            // This test writes no PROGRAM.LIC, so reading the licence fails and is reported.
            Assert.True(dialogs.Saw("Could not read License File from "));
            // Both files are fetched from the site's 9.1 folder while the window opens.
            Assert.True(site.Asked("/9.1/update.pgm") && site.Asked("/9.1/update.xml"));
            // Pending updates are joined by a blank line.
            Assert.Equal("Update 9.1.1: faster estimate recalculation." + Environment.NewLine + Environment.NewLine +
                "Update 9.1.2: new laser work centre rates.", UpdateListText(window));
            // The status text begins with a space.
            Assert.Equal(" Total Download Size: 1.0 mb", window.Controls.OfType<StatusStrip>().Single().Items[0].Text);
            Assert.Equal("VelveVel (20.0 mb)", window.MEFilesToolStripMenuItem.Text);
            Assert.Equal("Samples (1.0 mb)", window.SamplesToolStripMenuItem.Text);
            Assert.True(window.DownloadButton.Visible);
            window.Close();
        }

        [Fact]
        public void Download_fetches_the_pending_updates_and_records_them()
        {
            using var dialogs = new Dialogs(Answer);
            using var window = Open();

            // The download finishes inside this call, which is why the next lines can check its
            // results.
            window.DownloadButton.PerformClick();

            // This is checked in the recorded texts rather than in the status bar, since it is
            // shown only during the download.
            Assert.Contains(" Downloading 2 files", statusTexts);
            Assert.True(File.Exists(Program("upd91001.pgm")) && File.Exists(Program("upd91002.pgm")));
            // Each update number is recorded as true, and the key named after the second file
            // holds a timestamp.
            Assert.Equal(new[] { "true", "true", "Dec-05-2026 08:00:00" }, new[] { "91001", "91002", "upd91002.pgm" }.Select(key => IniValue("updates", key)));
            Assert.StartsWith("There are no pending updates", UpdateListText(window));
            // Answer replies Cancel to this offer.
            Assert.True(dialogs.Saw("Download complete, click OK to install the update now"));
            Assert.False(window.DownloadButton.Visible);

            // The Samples item's owner is the drop-down that the Special Files button opens.
            var menuOpened = false;
            ((ToolStripDropDown)window.SamplesToolStripMenuItem.Owner).Opened += (sender, e) => menuOpened = true;
            // With no updates pending, the button opens its menu instead of warning that the
            // posted updates must be downloaded first.
            window.SpecialFileButton.PerformClick();

            Assert.True(menuOpened);
            Assert.False(dialogs.Saw("You must download the posted updates"));
            window.Close();
        }

        [Fact]
        public void Special_files_download_from_the_menu_and_Other_File_downloads_the_name_typed()
        {
            // The first prompt gets PROCAM.PGM and OK; the null entry makes the handler answer
            // Cancel to the second.
            var typed = new Queue<string>(new[] { "PROCAM.PGM", null });
            using var dialogs = new Dialogs((form, text) =>
            {
                if (!(form is TextInputBox))
                    return Answer(form, text);
                var name = typed.Dequeue();
                form.Controls.OfType<TextBox>().Single().Text = name;
                return name == null ? "Cancel" : "OK";
            });
            using var window = Open();

            // Samples downloads SAMPLES.PGM, and each Other File click opens a TextInputBox.
            window.SamplesToolStripMenuItem.PerformClick();
            window.OtherFilesToolStripMenuItem.PerformClick();
            window.OtherFilesToolStripMenuItem.PerformClick();

            Assert.True(ZipFile(Program("SAMPLES.PGM")) && ZipFile(Program("PROCAM.PGM")));
            Assert.Equal("Nov-01-2026 08:00:00", IniValue("updates", "SAMPLES.PGM"));
            // An empty queue shows that both prompts appeared.
            Assert.Empty(typed);
            Assert.True(site.Asked("/9.1/samples.pgm") && site.Asked("/9.1/procam.pgm"));
            // Exactly two .pgm requests besides update.pgm, so the cancelled prompt fetched
            // nothing.
            Assert.Equal(2, site.Requests.Count(line => line.Contains(".pgm ") && !line.Contains("update.pgm")));
            // These are removed before Close, since closing with a PGM in the program folder
            // starts its installation, as the closing tests show.
            File.Delete(Program("SAMPLES.PGM"));
            File.Delete(Program("PROCAM.PGM"));
            window.Close();
        }

        /// <summary>
        /// Downloaded special files must be zip archives; IsZipFile checks the file's content.
        /// </summary>
        private static bool ZipFile(string path) => Ionic.Zip.ZipFile.IsZipFile(path);

        [Fact]
        public void License_asks_the_licence_site_which_refuses_and_the_licence_stays()
        {
            // Write returns the path it wrote, kept so the file can be compared afterwards.
            var licence = new Licence().Write(Program("PROGRAM.LIC"));
            var before = File.ReadAllText(licence);
            using var dialogs = new Dialogs(Answer);
            using var window = Open();
            // Clears what opening raised, so the checks below see only what the License item
            // raised.
            dialogs.Seen.Clear();

            window.LicenseToolStripMenuItem.PerformClick();

            // The default Licence carries company code 1234, which names the file asked for.
            Assert.True(site.Asked("/license/1234.lic"));
            Assert.True(dialogs.Saw("Unable to download license file for company code 1234"));
            Assert.False(dialogs.Saw("License updated"));
            // A refused download leaves PROGRAM.LIC exactly as it was written.
            Assert.Equal(before, File.ReadAllText(licence));
            window.Close();
        }

        [Fact]
        public void Cancel_Download_during_the_download_stops_it_and_the_next_Download_fetches_the_rest()
        {
            using var dialogs = new Dialogs(Answer);
            using var window = Open();
            // A click on Cancel Download while it is shown reaches the window when the download lets it take events.
            window.CancelDownloadButton.VisibleChanged += (sender, e) =>
            {
                // The Saw check keeps the handler from clicking again once the question has been
                // answered, for example when the button shows during the second download.
                if (window.CancelDownloadButton.Visible && !dialogs.Saw("Do you want to cancel the download?"))
                    window.BeginInvoke((Action)window.CancelDownloadButton.PerformClick);
            };

            window.DownloadButton.PerformClick();

            Assert.True(dialogs.Saw("Do you want to cancel the download?"));
            Assert.Contains(" Cancelling download, please wait...", statusTexts);
            Assert.True(dialogs.Saw("Download Cancelled"));
            Assert.False(dialogs.Saw("Download complete"));
            // The second update was neither requested nor saved, so cancelling took effect before
            // the second file started.
            Assert.False(site.Asked("/9.1/upd91002.pgm") || File.Exists(Program("upd91002.pgm")));
            // Nothing is recorded for the update that was not fetched.
            Assert.Equal("", IniValue("updates", "91002"));

            window.DownloadButton.PerformClick();

            Assert.True(site.Asked("/9.1/upd91002.pgm") && File.Exists(Program("upd91002.pgm")));
            Assert.Equal("true", IniValue("updates", "91002"));
            window.Close();
        }

        [Fact]
        public void Closing_with_a_PGM_present_installs_it_once_the_licence_agreement_is_accepted()
        {
            new Licence().Write(Program("PROGRAM.LIC"));
            // A PGM taken from the site is put in the program folder, so that closing the window
            // finds it to install.
            File.Copy(site.Site("PROCAM.PGM"), Program("PROCAM.PGM"));
            // The agreement is accepted and the question starting with Live Update Notes is
            // answered No; every other dialog gets the default answer.
            using var dialogs = new Dialogs((form, text) => form is LicenseAgreementForm ? "Accept" :
                text.StartsWith("Live Update Notes") ? "No" : Answer(form, text));
            using var window = Open();

            window.Close();

            Assert.True(dialogs.Saw("License Agreement"));
            // Installing unpacks the archive into the program folder, removes the PGM and records
            // its key.
            Assert.True(File.Exists(Program("FeatureRecognition/procam.txt")));
            Assert.False(File.Exists(Program("PROCAM.PGM")));
            Assert.NotEqual("", IniValue("updates", "PROCAM.PGM"));
            Assert.True(dialogs.Saw("The ProCAM Feature Recognition client setup program has been updated"));
            // Close still completes after the installation.
            Assert.True(window.IsDisposed);
        }

        [Fact]
        public void Closing_with_a_PGM_present_installs_nothing_when_the_licence_agreement_is_declined()
        {
            File.Copy(site.Site("SAMPLES.PGM"), Program("SAMPLES.PGM"));
            // Decline makes the agreement form return Cancel.
            using var dialogs = new Dialogs((form, text) => form is LicenseAgreementForm ? "Decline" : Answer(form, text));
            using var window = Open();

            window.Close();

            Assert.True(dialogs.Saw("You must accept the license agreement to continue installation."));
            // After a decline the PGM is left in place, with nothing unpacked and nothing
            // recorded.
            Assert.True(File.Exists(Program("SAMPLES.PGM")));
            Assert.False(Directory.Exists(Program("samples")));
            Assert.Equal("", IniValue("updates", "SAMPLES.PGM"));
        }

        [Fact]
        public void Closing_with_a_PGM_present_installs_nothing_when_the_licence_agreement_cannot_be_fetched()
        {
            File.Copy(site.Site("SAMPLES.PGM"), Program("SAMPLES.PGM"));
            // Renaming the site's license.rtf makes fetching the agreement fail; finally restores
            // it for the tests that follow, since the site is shared.
            File.Move(site.Site("license.rtf"), site.Site("license.old"));
            try
            {
                using var dialogs = new Dialogs(Answer);
                using var window = Open();

                window.Close();

                Assert.True(dialogs.Saw("Failed to download latest license file."));
                // The agreement is never shown when it can't be fetched.
                Assert.False(dialogs.Saw("License Agreement"));
                Assert.True(File.Exists(Program("SAMPLES.PGM")));
                Assert.Equal("", IniValue("settings", "system lockout"));
            }
            finally
            {
                File.Move(site.Site("license.old"), site.Site("license.rtf"));
            }
        }

        [Fact]
        public void Closing_with_a_PGM_that_cannot_be_unpacked_reports_it_once_and_closes()
        {
            // The file has a PGM name but isn't a zip archive, so unpacking it fails.
            File.WriteAllText(Program("BROKEN.PGM"), "not a zip");
            // Counts the reports of a failed installation.
            var failures = 0;
            using var dialogs = new Dialogs((form, text) =>
            {
                // A second report means the window went back to the same file: taking it away ends the round.
                if (text.StartsWith("The installation of file") && ++failures > 1)
                    File.Delete(Program("BROKEN.PGM"));
                return form is LicenseAgreementForm ? "Accept" : Answer(form, text);
            });
            using var window = Open();

            window.Close();

            // Exactly one report: had the window gone back to the file, the handler would have
            // counted two and deleted it.
            Assert.Equal(1, failures);
            // The file is still there, which also shows the handler never reached a second report.
            Assert.True(File.Exists(Program("BROKEN.PGM")));
            Assert.Equal("", IniValue("settings", "system lockout"));
            Assert.True(window.IsDisposed);
        }

        [Fact]
        public void TerminateWindowsProcess_waits_for_the_program_it_names_with_its_extension()
        {
            var belsano = Path.Combine(site.Folder, "belsano");
            // A copy of the system sleep program under the test's own name gives a process that
            // the window can look for by that name plus .exe.
            File.Copy("/bin/sleep", belsano);
            // The process ends on its own after one second.
            using var process = System.Diagnostics.Process.Start(belsano, "1");
            using var window = new LiveUpdateForm();

            window.TerminateWindowsProcess("belsano.exe");

            // HasExited is true only if the call returned after the process had ended.
            Assert.True(process.HasExited);
            File.Delete(belsano);
        }

        [Fact]
        public void Logins_without_a_login_database_says_it_could_not_find_one()
        {
            using var dialogs = new Dialogs(Answer);
            using var window = Open();

            // No login database is set up, so the Logins button reports that it can't find one.
            window.LoginsButton.PerformClick();

            Assert.True(dialogs.Saw("Could not find login database."));
            window.Close();
        }

        [Fact]
        public void RegisterUpdate_reports_success_when_the_page_gives_no_answer()
        {
            // Runs without a window and relies only on the site the constructor reset.
            Assert.True(new UpdateUtils().RegisterUpdate("SAMPLES.PGM"));
        }
    }
}
