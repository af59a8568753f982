using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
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
    /// The launcher's jobs. UpdateProcessor reads ClientUpdater.xml from AppDomain.BaseDirectory, which under
    /// dotnet test is this output folder, so the launcher folder is laid out here: the shipped ClientUpdater.xml,
    /// RootPath ProjectMgt\ holding a small compiled app that logs its version when started, and a python
    /// http.server on 127.0.0.1 as the update server. Needs MONO_IOMAP=all (the code's backslash paths).
    /// </summary>
    public class LauncherTests : IDisposable
    {
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string ConfigFile = Path.Combine(Dir, "ClientUpdater.xml");
        static readonly string Shipped = File.ReadAllText(ConfigFile);
        static readonly string AppV1 = CompileApp("v1"), AppV2 = CompileApp("v2");
        readonly string app = Path.Combine(Dir, "ProjectMgt"), srv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly Process server;
        readonly List<string> progress = new List<string>();

        public LauncherTests()
        {
            foreach (string d in new[] { app, app + "_bak" })
                if (Directory.Exists(d)) Directory.Delete(d, true);
            Directory.CreateDirectory(app);
            File.Copy(AppV1, Path.Combine(app, "SYNEVAN.Labor.ProjectMgt.exe"));
            Directory.CreateDirectory(Path.Combine(srv, "v2", "sub"));
            File.Copy(AppV2, Path.Combine(srv, "v2", "SYNEVAN.Labor.ProjectMgt.exe"));
            File.WriteAllText(Path.Combine(srv, "v2", "sub", "a.config.txt"), "new config");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Process.Start(new ProcessStartInfo("python3", $"-m http.server --bind 127.0.0.1 {port} --directory {srv}") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try { new TcpClient("127.0.0.1", port).Close(); break; } catch (SocketException) { }
            XElement config = XElement.Parse(Shipped);
            config.Element("DownloadLocation").Value = "http://127.0.0.1:" + port;
            config.Element("CurrentAppVersion").Value = "1.0.0";
            config.Save(ConfigFile);
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
            File.WriteAllText(ConfigFile, Shipped);
            Directory.Delete(srv, true);
        }

        static string CompileApp(string version)
        {
            string exe = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
            CompilerResults results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
                "class App { static void Main(string[] a) { System.IO.File.AppendAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"started.log\", \"" + version + "\\n\");"
                + " if (a.Length > 0) System.Threading.Thread.Sleep(int.Parse(a[0])); } }");
            Assert.False(results.Errors.HasErrors);
            return exe;
        }

        void Manifest(string version, string files) =>
            File.WriteAllText(Path.Combine(srv, "manifest.xml"), $"<Manifest><Version>{version}</Version><Folder>v2</Folder><Files>{files}</Files><ClientConfig><SmartAppUpdater ver=\"1.0\"/></ClientConfig></Manifest>");

        /// <summary>Program.Main's flow, with what FormUpdateProgress does on the updater's events (no windows).</summary>
        bool Launch()
        {
            UpdateProcessor uploader = new UpdateProcessor();
            if (ProcessHelper.CheckIsRunning(uploader.AppName))
                return false;
            if (!uploader.HasNewVersionOnServer())
            {
                UpdateProcessor.StartApp();
                return true;
            }
            uploader.OnDownloading += (s, e) => progress.Add(e.currentNumber + "/" + e.downLoadFileCount + " " + e.CurrentFileName);
            uploader.OnUpdateSuccessed += (s, e) => UpdateProcessor.StartApp();
            uploader.OnUpdateFailed += (s, e) => { if (UpdateProcessor.BootOldAPPWhenUpdateFail) UpdateProcessor.StartApp(); };
            uploader.UpdateApp();
            return true;
        }

        /// <summary>What the started app logged, once it has started and ended.</summary>
        string Started()
        {
            string log = Path.Combine(app, "started.log");
            for (int i = 0; i < 100 && (!File.Exists(log) || ProcessHelper.CheckIsRunning("SYNEVAN.Labor.ProjectMgt")); i++)
                Thread.Sleep(100);
            return File.Exists(log) ? File.ReadAllText(log) : null;
        }

        [Fact]
        public void UpToDateStartsTheApp()
        {
            Manifest("1.0.0", "<File>SYNEVAN.Labor.ProjectMgt.exe</File>");
            Assert.True(Launch());
            Assert.Equal("v1\n", Started());
            Assert.Empty(progress);
        }

        [Fact]
        public void NewerVersionIsDownloadedSavedAndStarted()
        {
            Manifest("1.0.1", @"<File>SYNEVAN.Labor.ProjectMgt.exe</File><File>sub\a.config.txt</File>");
            Assert.True(Launch());
            Assert.Equal("v2\n", Started());
            Assert.Equal(new[] { "1/2 SYNEVAN.Labor.ProjectMgt.exe", @"2/2 sub\a.config.txt" }, progress);
            Assert.Equal("new config", File.ReadAllText(Path.Combine(app, "sub", "a.config")));
            XElement saved = XElement.Load(ConfigFile);
            Assert.Equal("1.0.1", saved.Element("CurrentAppVersion").Value);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), saved.Element("CurrentAppDate").Value.Substring(0, 10));
        }

        [Fact]
        public void PreAndPostActionsRunDuringAnUpdate()
        {
            File.Copy(typeof(LauncherTests).Assembly.Location, Path.Combine(srv, "v2", "Actions.dll"));
            XElement config = XElement.Load(ConfigFile);
            config.Add(new XElement("PreActions", new XElement("Action", new XAttribute("AssemblyFileName", @"ProjectMgt\Actions.dll"), new XAttribute("Type", typeof(PreAction).FullName))),
                new XElement("PostActions", new XElement("Action", new XAttribute("AssemblyFileName", @"ProjectMgt\Actions.dll"), new XAttribute("Type", typeof(PostAction).FullName))));
            config.Save(ConfigFile);
            Manifest("1.0.1", "<File PreDownload=\"true\">Actions.dll</File><File>SYNEVAN.Labor.ProjectMgt.exe</File>");
            Assert.True(Launch());
            Assert.Equal("v2\n", Started());
            Assert.Equal("pre 1.0.0\npost 1.0.0\n", File.ReadAllText(Path.Combine(app, "actions.log")));
        }

        [Fact]
        public void FailedDownloadRestoresAndStartsTheOldVersion()
        {
            File.WriteAllText(Path.Combine(app, "old.dll"), "old");
            // a file outside RootPath is refused without a dialog, after the new exe is already downloaded
            Manifest("1.0.1", @"<File>SYNEVAN.Labor.ProjectMgt.exe</File><File>..\outside.dll</File>");
            Assert.True(Launch());
            Assert.Equal("v1\n", Started());
            Assert.Equal("old", File.ReadAllText(Path.Combine(app, "old.dll")));
            Assert.Equal("1.0.0", XElement.Load(ConfigFile).Element("CurrentAppVersion").Value);
        }

        [Fact]
        public void RunningAppIsRefused()
        {
            Manifest("1.0.0", "<File>SYNEVAN.Labor.ProjectMgt.exe</File>");
            using (Process running = Process.Start(Path.Combine(app, "SYNEVAN.Labor.ProjectMgt.exe"), "30000"))
            {
                Thread.Sleep(1000);
                bool launched = Launch();
                running.Kill();
                Assert.False(launched);
            }
            Assert.Equal("v1\n", File.ReadAllText(Path.Combine(app, "started.log")));
        }

        [Fact]
        public void UnreadableConfigStartsNothing()
        {
            File.WriteAllText(ConfigFile, "<SmartAppUpdater ver=\"1.0\"><Broken");
            Assert.Throws<LoadLocalConfigException>(() => Launch());
            Assert.False(File.Exists(Path.Combine(app, "started.log")));
        }
    }

    /// <summary>Pre- and post-actions named in ClientUpdater.xml: log that they ran.</summary>
    public class PreAction : IPreAction
    {
        public void DoAction(UpdateProcessor uploader) => Log("pre", uploader);

        internal static void Log(string step, UpdateProcessor uploader) =>
            File.AppendAllText(Path.Combine(uploader.RootPath, "actions.log"), step + " " + uploader.CurrentAppVersion + "\n");
    }

    public class PostAction : IPostAction
    {
        public void DoAction(UpdateProcessor uploader) => PreAction.Log("post", uploader);
    }
}
