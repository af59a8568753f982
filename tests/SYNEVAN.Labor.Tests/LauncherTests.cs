/*
 * Runs the built launcher as a separate process for each test, inside a fresh temp folder. That
 * folder holds a copy of the launcher's build output, a v1 app under ProjectMgt, and a local HTTP
 * server that serves manifest.xml and a v2 folder. Each test writes the manifest, sometimes edits
 * ClientUpdater.xml, and calls Launch. It then checks which app version logged its start and what
 * the launcher left in the folder and the config. The constructor builds this setup and Dispose
 * kills the server and deletes the folder, while the two test apps are compiled once and shared.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using SYNEVAN.Labor.ProjectMgtStart.Updater;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// The built launcher (ProjectMgtStart) run as a user runs it (`xvfb-run -a mono SYNEVAN.Labor.ProjectMgtStart.exe`) in a
    /// fresh folder: its own files and shipped ClientUpdater.xml, ProjectMgt\ holding a small compiled app that
    /// logs its version when started, and a python http.server on 127.0.0.1 as the update server.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// The launcher's build output: five levels up from the test base directory into the
        /// launcher's bin, then the name of the base directory's parent folder, then net48.
        /// </summary>
        static readonly string Bin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../SYNEVAN.Labor.ProjectMgtStart/bin",
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48");
        /// <summary>
        /// Compiled once for the class; each app logs its own version string.
        /// </summary>
        static readonly string AppV1 = CompileApp("v1"), AppV2 = CompileApp("v2");
        readonly string site = Path.Combine(Path.GetTempPath(), "labor-launcher-" + Guid.NewGuid().ToString("N"));
        readonly string app, srv, config;
        readonly Process server;

        public LauncherTests()
        {
            app = Path.Combine(site, "ProjectMgt");
            srv = Path.Combine(site, "update-server");
            config = Path.Combine(site, "ClientUpdater.xml");
            Directory.CreateDirectory(app);
            foreach (string file in Directory.GetFiles(Bin))
                File.Copy(file, Path.Combine(site, Path.GetFileName(file)));
            File.Copy(AppV1, Path.Combine(app, "SYNEVAN.Labor.ProjectMgt.exe"));
            Directory.CreateDirectory(Path.Combine(srv, "v2", "sub"));
            File.Copy(AppV2, Path.Combine(srv, "v2", "SYNEVAN.Labor.ProjectMgt.exe"));
            File.WriteAllText(Path.Combine(srv, "v2", "sub", "a.config.txt"), "new config");
            // Port 0 lets the OS pick a free port. The listener is stopped straight away so that
            // python can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Process.Start(new ProcessStartInfo("python3", $"-m http.server --bind 127.0.0.1 {port} --directory {srv}") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Up to 100 tries 100 ms apart (about 10 s), until the server accepts a connection.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { }
            // Points the shipped config, which names port 8765, at this server.
            File.WriteAllText(config, File.ReadAllText(config).Replace("http://127.0.0.1:8765", "http://127.0.0.1:" + port));
        }

        public void Dispose()
        {
            // The server is killed before the folder it serves is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(site, true);
        }

        static string CompileApp(string version)
        {
            string exe = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
            // The app appends its version and a newline to started.log in its own folder. A first
            // argument, if given, keeps it alive for that many milliseconds.
            CompilerResults results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
                "class App { static void Main(string[] a) { System.IO.File.AppendAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"started.log\", \"" + version + "\\n\");"
                + " if (a.Length > 0) System.Threading.Thread.Sleep(int.Parse(a[0])); } }");
            Assert.False(results.Errors.HasErrors);
            return exe;
        }

        void Manifest(string version, string files) =>
            File.WriteAllText(Path.Combine(srv, "manifest.xml"), $"<Manifest><Version>{version}</Version><Folder>v2</Folder><Files>{files}</Files><ClientConfig><SmartAppUpdater ver=\"1.0\"/></ClientConfig></Manifest>");

        /// <summary>Runs the launcher until it ends (or, waiting on its message box, ends it); what the app it started logged.</summary>
        string Launch(bool waitsOnBox = false)
        {
            // xvfb-run gives the launcher's windows a display.
            var start = new ProcessStartInfo("xvfb-run", "-a mono " + Path.Combine(site, "SYNEVAN.Labor.ProjectMgtStart.exe")) { WorkingDirectory = site, UseShellExecute = false };
            // MONO_IOMAP=all makes Mono map the Windows-style paths the launcher uses.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process launcher = Process.Start(start))
            {
                // 10 s when the launcher is expected to sit on a message box, 30 s otherwise.
                bool ended = launcher.WaitForExit(waitsOnBox ? 10000 : 30000);
                if (!ended) // end mono and Xvfb, xvfb-run's children
                    foreach (string child in File.ReadAllText($"/proc/{launcher.Id}/task/{launcher.Id}/children").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        try { Process.GetProcessById(int.Parse(child)).Kill(); } catch (SystemException) { }
                // A launcher expected to wait on a box must still be running at the timeout; any
                // other launcher must end, with exit code 0.
                Assert.Equal(!waitsOnBox, ended);
                if (ended)
                    Assert.Equal(0, launcher.ExitCode);
            }
            string log = Path.Combine(app, "started.log");
            // Unless a box is expected, waits up to 10 s for the log to appear and for the app to
            // stop running.
            for (int i = 0; i < 100 && !waitsOnBox && (!File.Exists(log) || ProcessHelper.CheckIsRunning("SYNEVAN.Labor.ProjectMgt")); i++)
                Thread.Sleep(100);
            // A null result means no app was started.
            return File.Exists(log) ? File.ReadAllText(log) : null;
        }

        [Fact]
        public void UpToDateStartsTheApp()
        {
            Manifest("1.0.0", "<File>SYNEVAN.Labor.ProjectMgt.exe</File>");
            // The same version, so v1 is started untouched.
            Assert.Equal("v1\n", Launch());
        }

        [Fact]
        public void NewerVersionIsDownloadedSavedAndStarted()
        {
            // 1.0.10 is newer than 1.0.9; a manifest path may begin with a separator
            File.WriteAllText(config, File.ReadAllText(config).Replace("<CurrentAppVersion>1.0.0<", "<CurrentAppVersion>1.0.9<"));
            Manifest("1.0.10", @"<File>SYNEVAN.Labor.ProjectMgt.exe</File><File>\sub\a.config.txt</File>");
            Assert.Equal("v2\n", Launch());
            // The .txt suffix is dropped on saving: \sub\a.config.txt lands as sub/a.config.
            Assert.Equal("new config", File.ReadAllText(Path.Combine(app, "sub", "a.config")));
            XElement saved = XElement.Load(config);
            Assert.Equal("1.0.10", saved.Element("CurrentAppVersion").Value);
            // The saved date starts with today's date in yyyy-MM-dd form.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), saved.Element("CurrentAppDate").Value.Substring(0, 10));
        }

        [Fact]
        public void PreAndPostActionsRunDuringAnUpdate()
        {
            // The test assembly itself serves as Actions.dll, so it contains PreAction and
            // PostAction.
            File.Copy(typeof(LauncherTests).Assembly.Location, Path.Combine(srv, "v2", "Actions.dll"));
            XElement local = XElement.Load(config);
            local.Add(new XElement("PreActions", new XElement("Action", new XAttribute("AssemblyFileName", @"ProjectMgt\Actions.dll"), new XAttribute("Type", typeof(PreAction).FullName))),
                new XElement("PostActions", new XElement("Action", new XAttribute("AssemblyFileName", @"ProjectMgt\Actions.dll"), new XAttribute("Type", typeof(PostAction).FullName))));
            local.Save(config);
            // Actions.dll is marked PreDownload and listed before the exe.
            Manifest("1.0.1", "<File PreDownload=\"true\">Actions.dll</File><File>SYNEVAN.Labor.ProjectMgt.exe</File>");
            Assert.Equal("v2\n", Launch());
            // Both actions log 1.0.0, so both run while the saved version is still the one from
            // before the update.
            Assert.Equal("pre 1.0.0\npost 1.0.0\n", File.ReadAllText(Path.Combine(app, "actions.log")));
        }

        [Fact]
        public void FailedDownloadRestoresAndStartsTheOldVersion()
        {
            File.WriteAllText(Path.Combine(app, "old.dll"), "old");
            // a file outside RootPath is refused without a dialog, after the new exe is already downloaded
            Manifest("1.0.1", @"<File>SYNEVAN.Labor.ProjectMgt.exe</File><File>..\outside.dll</File>");
            Assert.Equal("v1\n", Launch());
            // old.dll survives and the config keeps version 1.0.0.
            Assert.Equal("old", File.ReadAllText(Path.Combine(app, "old.dll")));
            Assert.Equal("1.0.0", XElement.Load(config).Element("CurrentAppVersion").Value);
        }

        [Fact]
        public void RunningAppIsRefused()
        {
            Manifest("1.0.1", "<File>SYNEVAN.Labor.ProjectMgt.exe</File>");
            // The argument 30000 keeps this v1 instance running for 30 s.
            using (Process running = Process.Start(Path.Combine(app, "SYNEVAN.Labor.ProjectMgt.exe"), "30000"))
                try
                {
                    // Waits up to 10 s for the instance to show as running.
                    for (int i = 0; i < 100 && !ProcessHelper.CheckIsRunning("SYNEVAN.Labor.ProjectMgt"); i++)
                        Thread.Sleep(100);
                    // the launcher waits on its message box, having downloaded and started nothing
                    Assert.Equal("v1\n", Launch(waitsOnBox: true));
                }
                finally { running.Kill(); }
            // The exe on disk is still byte-for-byte v1 and the version is unchanged. The v1 log
            // line came from the instance started by this test.
            Assert.Equal(File.ReadAllBytes(AppV1), File.ReadAllBytes(Path.Combine(app, "SYNEVAN.Labor.ProjectMgt.exe")));
            Assert.Equal("1.0.0", XElement.Load(config).Element("CurrentAppVersion").Value);
        }

        [Fact]
        public void UnreadableConfigStartsNothing()
        {
            File.WriteAllText(config, "<SmartAppUpdater ver=\"1.0\"><Broken");
            // Launch still requires the launcher to exit with code 0 within 30 s; null means no
            // app started.
            Assert.Null(Launch());
        }
    }

    /// <summary>Pre- and post-actions named in ClientUpdater.xml: log that they ran.</summary>
    public class PreAction : IPreAction
    {
        /// <summary>
        /// RootPath is the app folder, which is where the test reads actions.log.
        /// </summary>
        public void DoAction(UpdateProcessor uploader) => Log("pre", uploader);

        /// <summary>
        /// Writes one line per call: the step, a space, then CurrentAppVersion.
        /// </summary>
        internal static void Log(string step, UpdateProcessor uploader) =>
            File.AppendAllText(Path.Combine(uploader.RootPath, "actions.log"), step + " " + uploader.CurrentAppVersion + "\n");
    }

    public class PostAction : IPostAction
    {
        public void DoAction(UpdateProcessor uploader) => PreAction.Log("post", uploader);
    }
}
