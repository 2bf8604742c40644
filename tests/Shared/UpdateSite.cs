using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml;
using LiveUpdateCOM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LiveUpdate.Tests
{
    [CollectionDefinition("Program folder")]
    public class ProgramFolderCollection : ICollectionFixture<UpdateSite>
    {
    }

    // Starts the update site stand-in (stubs/update_server.py) on a free port, serving a temporary copy of
    // stubs/update-site whose posted updates are dated a few days back, and points program.ini at it.
    public sealed class UpdateSite : IDisposable
    {
        public static readonly string ProgramFolder = CompanyUtils.currentDirectory;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "update-site-" + Path.GetRandomFileName());
        public readonly List<string> Requests = new List<string>();
        public readonly int Port;
        private readonly Process server;

        public UpdateSite()
        {
            // xunit gives the test domain a base directory without the closing separator that a program's has, and
            // LicenseReader appends PROGRAM.LIC to it as it stands.
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = ProgramFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var root = ProgramFolder;
            while (!File.Exists(Path.Combine(root, "LiveUpdate.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.Combine(Folder, "9.1"));
            foreach (var file in Directory.GetFiles(Path.Combine(root, "stubs", "update-site", "9.1")))
                File.Copy(file, Path.Combine(Folder, "9.1", Path.GetFileName(file)));
            var updateXml = new XmlDocument();
            updateXml.Load(Site("update.xml"));
            foreach (XmlElement update in updateXml.SelectNodes("MSEXML/UpdateList/Update"))
                update.SetAttribute("DATE", DateTime.Today.AddDays(-5).ToString("yyyy-MM-dd"));
            updateXml.Save(Site("update.xml"));

            var freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            Port = ((IPEndPoint)freePort.LocalEndpoint).Port;
            freePort.Stop();
            server = Process.Start(new ProcessStartInfo("python3", $"-u \"{Path.Combine(root, "stubs", "update_server.py")}\" {Port} \"{Folder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            server.OutputDataReceived += (sender, e) => { lock (Requests) if (e.Data != null) Requests.Add(e.Data); };
            server.BeginOutputReadLine();
            while (!Requests.Any())
                System.Threading.Thread.Sleep(50);
            Reset();
        }

        public string Site(string fileName) => Path.Combine(Folder, "9.1", fileName);

        public static string Program(string fileName) => Path.Combine(ProgramFolder, fileName);

        // Whether the stand-in was asked for this path (its output may come a moment after the answer).
        public bool Asked(string path)
        {
            for (var tries = 0; tries < 20; tries++, System.Threading.Thread.Sleep(100))
                lock (Requests)
                    if (Requests.Any(line => line.ToLower().Contains("belsano.example" + path.ToLower() + " ")))
                        return true;
            return false;
        }

        // Lays the program folder anew: program.ini pointed at the stand-in, and no downloads, licence or .PGM left.
        public void Reset()
        {
            foreach (var file in Directory.GetFiles(ProgramFolder).Where(f => f.ToUpper().EndsWith(".PGM") || f.ToUpper().EndsWith(".LIC") ||
                Path.GetFileName(f) == "update.xml" || Path.GetFileName(f) == "license.rtf"))
                File.Delete(file);
            foreach (var folder in new[] { "samples", "drivers", "client", "FeatureRecognition" })
                if (Directory.Exists(Program(folder)))
                    Directory.Delete(Program(folder), true);
            File.WriteAllText(CompanyUtils.iniFilePath, $"[settings]\n\n[updates]\n\n[Internet]\nproxyname=http://127.0.0.1:{Port}\n\n[company]\n\n[statistics]\n");
            CompanyUtils.CompanyData = new CyvaNix.CompanyDataType();
            lock (Requests) Requests.Clear();
        }

        public void Dispose()
        {
            server.Kill();
            Directory.Delete(Folder, true);
        }
    }
}
