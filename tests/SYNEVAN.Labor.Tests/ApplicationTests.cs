using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SYNEVAN.Labor.Stubs;
using Stubs.UdpController;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// The application (ProjectMgt) as the launcher lays it out and starts it, run as a process in a fresh
    /// folder against the cloud platform and controller stand-ins.
    /// </summary>
    public class ApplicationTests
    {
        /// <summary>
        /// Five levels up from the test binary folder, for example from bin/Debug/net48, back
        /// through the test project and tests folder.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        /// <summary>
        /// The folder above the framework folder, such as Debug or Release, so the launcher build
        /// of the same configuration is copied.
        /// </summary>
        private static readonly string Configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;

        [Fact]
        public void Application_DownloadsDoorSwipesAndUploadsOncePerChange()
        {
            // A GUID in this name keeps each run's database and files apart.
            string site = Path.Combine(Path.GetTempPath(), "labor-site-" + Guid.NewGuid().ToString("N"));
            string app = Path.Combine(site, "ProjectMgt");
            // CopyDirectory leaves out databases, logs, photos and backups, so the first run
            // starts with no database.
            CopyDirectory(Path.Combine(Root, "SYNEVAN.Labor.ProjectMgtStart", "bin", Configuration, "net48"), site);
            using (var cloud = new CloudPlatform(0, "DEMO01", "s3cret", Path.Combine(Root, "stubs", "CloudPlatform", "example.json")))
            using (var controller = new WCommController(60000))
            {
                string config = Path.Combine(app, "SYNEVAN.Labor.ProjectMgt.exe.config");
                // The config must be rewritten before the first Run reads it.
                File.WriteAllText(config, File.ReadAllText(config).Replace("http://127.0.0.1:8790/", cloud.Url));
                cloud.Start();
                controller.Start();

                string output = Run(app);
                Assert.Contains("已创建数据库", output);
                Register(Path.Combine(app, "Labor.db"));
                // Serial 4097 matches the HardwareSN that Register wrote. The card is added before
                // the swipe, so the swipe is stored as passed (status 0) and not refused.
                controller.AddCard(4097, 12345678); // the card table the desktop program uploaded
                controller.AddSwipe(4097, 12345678, DateTime.Now.AddMinutes(-1));

                output = Run(app);
                Assert.Contains("考勤记录: 1", output);
                Assert.Equal(1L, TestDatabase.ScalarIn(Path.Combine(app, "Labor.db"), "select count(*) from WorkerMaster where CardNumber = @p0", "12345678"));
                Assert.Equal(1L, TestDatabase.ScalarIn(Path.Combine(app, "Labor.db"), "select count(*) from TeamMaster where DataID = @p0", "T1"));
                Assert.Equal("110101199001011234", (string)cloud.Uploaded("Project.UploadWorkerAttendance").Single()["IDCardNumber"]);

                // Log is hooked only now, so it holds just the third run's requests.
                var requests = new System.Collections.Concurrent.ConcurrentQueue<string>();
                cloud.Log = requests.Enqueue;
                output = Run(app);
                Assert.Contains("考勤记录: 0", output);
                Assert.DoesNotContain(requests, r => r.Contains(".Upload"));

                // With the cloud down, the run must still exit with code 0, and the door download
                // must still run.
                cloud.Stop();
                output = Run(app);
                Assert.Contains("云端下载 WorkerInfoList" + Environment.NewLine + "  失败", output);
                Assert.Contains("门禁下载" + Environment.NewLine + "  考勤记录: 0", output);
            }
            Directory.Delete(site, true);
        }

        /// <summary>The site's own registration, which the desktop program's forms entered: the project and a work-area door.</summary>
        private static void Register(string database)
        {
            // @p4 fills both IsEnable and IsHost with 1.
            TestDatabase.ExecuteIn(database, @"INSERT INTO ProjectMaster (ProjectCode, SecretKey) VALUES (@p0, @p1);
                INSERT INTO HardwareConfig (HardwareType, HardwareSN, IsEnable, IsHost, ConfigValue) VALUES (@p2, @p3, @p4, @p4, @p5);",
                "DEMO01", "s3cret", 3, "4097", 1, "{\"IP\":\"127.0.0.1\",\"DeviceName\":\"Gate A\",\"DoorArea\":0}");
        }

        private static string Run(string app)
        {
            var start = new ProcessStartInfo("mono", "SYNEVAN.Labor.ProjectMgt.exe")
            {
                WorkingDirectory = app,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            };
            // Lets mono resolve paths whose case or separators differ from the files on disk.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                // A run that takes longer than 120000 ms (two minutes) fails the test.
                Assert.True(process.WaitForExit(120000));
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string name = file.Substring(from.Length + 1);
                // This name is relative to "from", so the ProjectMgt prefix selects the
                // application's own folder.
                if (name.StartsWith("ProjectMgt" + Path.DirectorySeparatorChar) && (name.EndsWith(".db") || name.Contains("Log") || name.Contains("Photo") || name.Contains("Backup")))
                {
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(to, name)));
                File.Copy(file, Path.Combine(to, name));
            }
        }
    }
}
