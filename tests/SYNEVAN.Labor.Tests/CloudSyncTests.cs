using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MgtService;
using SYNEVAN.Labor.MgtService.OpenAPI;
using SYNEVAN.Labor.Stubs;
using SYNEVAN.Utility;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// Cloud sync jobs through APIManageService on a fresh database, against the platform stand-in
    /// on the LaborCloudUrl of the test settings (port 18790).
    /// </summary>
    public class CloudSyncTests : IDisposable
    {
        private const string Code = "P001", Secret = "s3cret";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own platform on the
        /// same port. Dispose stops it again.
        /// </summary>
        private readonly CloudPlatform cloud = new CloudPlatform(18790, Code, Secret);
        /// <summary>
        /// Each answer the platform gives is queued here as one line, for example
        /// "Project.UploadWorkerProjectInfo -&gt; 0 ". Tests count these lines or read them in
        /// order.
        /// </summary>
        private readonly ConcurrentQueue<string> answered = new ConcurrentQueue<string>();

        /// <summary>
        /// The steps run in this order: reset the database, seed the project, then call
        /// GlobalData.Init so it sees that project. The log is hooked up before Start, so no answer
        /// is missed.
        /// </summary>
        public CloudSyncTests()
        {
            TestDatabase.Reset();
            new ProjectMasterService().InsertProjectSummary(new ProjectMaster { ProjectCode = Code, SecretKey = Secret, ContractorCode = "C01" });
            GlobalData.Init();
            cloud.Log = answered.Enqueue;
            cloud.Start();
        }

        /// <summary>
        /// Stops the platform after each test so the next test can start its own on the same port.
        /// </summary>
        public void Dispose() => cloud.Stop();

        /// <summary>
        /// Builds the SQL by string concatenation, so it takes only the fixed table names the tests
        /// pass in.
        /// </summary>
        private static long Count(string table) => (long)TestDatabase.Scalar("select count(*) from " + table);

        /// <summary>
        /// Returns the stored text unconverted, for example "2024-03-15 10:03:01", so the asserts
        /// compare strings.
        /// </summary>
        private static object Watermark(string dataKey) => TestDatabase.Scalar("select LastGetDataTime from JobGetDataLog where DataKey = @p0", dataKey);

        /// <summary>
        /// Offsets a fixed 10:00:00 base time by whole minutes and formats it without a zone. At(3)
        /// gives ...T10:03:00.
        /// </summary>
        private static string At(int minutes) => new DateTime(2024, 3, 15, 10, 0, 0).AddMinutes(minutes).ToString("yyyy-MM-ddTHH:mm:ss");

        [Fact]
        public void CloudSync_DownloadStoresRowsAndMovesWatermarks()
        {
            // The platform's project name differs from the seeded one, so the assert on "Cloud
            // site" shows that the project job overwrote the local row.
            cloud.Put("Project.GetProjectMaster", new { ProjectCode = Code, ContractorCode = "C01", ProjectName = "Cloud site" });
            // One row for each single-row job. Each row carries the InDate or EditDate that its
            // job takes its watermark from.
            cloud.Put("Common.GetWorkTypeDictList", new { WorkTypeCode = "010", WorkTypeName = "木工", EditDate = At(1) });
            cloud.Put("Common.GetCommonDictTypeList", new { DictTypeKey = "TrainingType", DictTypeName = "培训类型", InDate = At(1) });
            cloud.Put("Common.GetCommonDictList", new { SysNo = 5, DictTypeKey = "TrainingType", DictCode = "01", DictName = "安全教育", InDate = At(1) });
            cloud.Put("Project.GetContractorProjectConfig", new { Key = "AgeLimit", KeyName = "年龄", Value = "60", InDate = At(1) });
            cloud.Put("Common.GetAreaList", new { Code = "110000", SortCode = "110000", Name = "北京", InDate = At(1) });
            cloud.Put("Project.GetSubcontractorList", new { SysNo = 7, SubContractorName = "甲公司", Pinyin = "JGS", AreaCode = "110000", InDate = At(1) });
            cloud.Put("Project.GetProjectPayRoll", new { SysNo = 3, SubContractorSysNo = 7, SubContractorName = "甲公司", PayMonth = At(0), DataID = "PR1", InDate = At(2) });
            cloud.Put("Project.GetProjectPayRollDetail", new { SysNo = 4, PayRollSysNo = 3, WorkerName = "张三", IDCardType = 1, IDCardNumber = "W00", DataID = "PD1", InDate = At(2) });
            cloud.Put("Project.GetTeamMaster", new { DataID = "T1", TeamName = "木工班", SubContractorSysNo = 7, SubContractorName = "甲公司", TeamLeader = "张三", InDate = At(2) });
            cloud.Put("Project.GetTeamMember", new { DataID = "TM1", TeamDataID = "T1", IDCardType = 1, IDCardNumber = "W00", Status = 1, InDate = At(2) });
            cloud.Put("Project.GetProjectTraining", new { DataID = "PT1", TrainingName = "入场教育", TrainingTypeSysNo = 5, TrainingTime = At(0), Status = 1, InDate = At(2) });
            // This record's EditDate, At(3), sets the GetWorkerBadRecords watermark checked below.
            cloud.Put("Project.GetWorkerBadRecord", new { DataID = "WB1", IDCardType = 1, IDCardNumber = "W00", Reason = "迟到", OccurrenceDate = At(0), Status = 1, EditDate = At(3) });
            cloud.Put("Project.GetWorkerGoodRecords", new { DataID = "WG1", IDCardType = 1, IDCardNumber = "W00", Details = "好", OccurrenceDate = At(0), Status = 1, InDate = At(3) });
            cloud.Put("Project.GetTeamBadRecords", new { DataID = "TB1", TeamDataID = "T1", Reason = "乱", OccurrenceDate = At(0), Status = 1, InDate = At(3) });
            cloud.Put("Project.GetTeamGoodRecords", new { DataID = "TG1", TeamDataID = "T1", Details = "好", OccurrenceDate = At(0), Status = 1, InDate = At(3) });
            cloud.Put("Project.GetCancelCardRecords", new { DataID = "CC1", IDCardType = 1, IDCardNumber = "W00", Reason = 1, CardNumber = "1001", InDate = At(3) });
            cloud.Put("Project.GetProjectSubContractorService", new { ProjectSysNo = 1, SubContractorSysNo = 7, ContractorType = 1, InDate = At(3) });
            cloud.Put("Project.GetProjectService", new { SysNo = 1, ProjectSysNo = 1, ProjectCode = Code, ParentProjectSysNo = 0, InDate = At(3) });
            // 25 rows each for the worker and blacklist jobs. That is enough for the paged jobs to
            // need more than one page.
            for (int i = 0; i < 25; i++)
            {
                cloud.Put("Common.GetWorkerInfoList", new
                {
                    ProjectWorkerInfo = new { WorkerName = "工人" + i, Pinyin = "GR", IDCardType = 1, IDCardNumber = "W" + i.ToString("00"), Nation = "汉", Address = "北京", WorkTypeCode = "010", SubContractorSysNo = 7, SubContractorName = "甲公司", Status = 1, InDate = At(10 + i) },
                    WorkerCredentialsList = new[] { new { DataID = "CR" + i, CredentialName = "上岗证", IDCardType = 1, IDCardNumber = "W" + i.ToString("00"), Status = 1 } },
                });
                // Blacklist ID numbers start with "B", so they never collide with the "W" workers.
                // The watermark follows EditDate (At(40+i)), not InDate, which is the same At(0)
                // for every row.
                cloud.Put("Common.GetWorkerBlackList", new { DataID = "BL" + i, IDCardType = 1, IDCardNumber = "B" + i, BlackReason = "违规", Status = 1, InDate = At(0), EditDate = At(40 + i) });
            }

            // Iterates over a snapshot of the job list and runs every configured job once.
            foreach (JobGetDataLog log in GlobalData.JobGetDataLogList.ToList())
                APIManageService.GetData(log);

            // Expected row counts: 1 for each single-row table and 25 for each paged table.
            // WorkerCredentials also gets 25, one from the list nested in each worker row.
            var counts = new Dictionary<string, long>
            {
                ["WorkTypeDict"] = 1, ["CommonDictType"] = 1, ["CommonDict"] = 1, ["CommonConfig"] = 1, ["Area"] = 1, ["SubContractorInfo"] = 1,
                ["PayRoll"] = 1, ["PayRollDetail"] = 1, ["TeamMaster"] = 1, ["TeamMember"] = 1, ["ProjectTraining"] = 1, ["WorkerBadRecords"] = 1,
                ["WorkerGoodRecords"] = 1, ["TeamBadRecords"] = 1, ["TeamGoodRecords"] = 1, ["CancelCardRecords"] = 1, ["ProjectSubContractor"] = 1,
                ["Project"] = 1, ["WorkerMaster"] = 25, ["WorkerCredentials"] = 25, ["WorkerBlackList"] = 25,
            };
            // Counts each listed table and compares the whole map, so a wrong count in any table
            // fails with every table shown.
            Assert.Equal(counts, counts.ToDictionary(c => c.Key, c => Count(c.Key)));
            Assert.Equal("Cloud site", TestDatabase.Scalar("select ProjectName from ProjectMaster"));
            // every job moved its watermark past the shipped 2016-01-01
            Assert.Equal(0L, (long)TestDatabase.Scalar("select count(*) from JobGetDataLog where LastGetDataTime like @p0", "2016-01-01%"));
            // The newest EditDate is At(3) = 10:03:00, and one second is added, so the watermark
            // is 10:03:01.
            Assert.Equal("2024-03-15 10:03:01", Watermark("GetWorkerBadRecords"));
            // paged jobs: the last page's newest worker and blacklist row (+1 s, so a later run does not fetch them again)
            Assert.Equal("2024-03-15 10:34:01", Watermark("WorkerInfoList"));
            // The newest worker InDate is At(34) = 10:34, giving 10:34:01. The newest blacklist
            // EditDate is At(64) = 11:04, giving 11:04:01.
            Assert.Equal("2024-03-15 11:04:01", Watermark("WorkerBlackLists"));

            // a bad record changed on the platform comes down in the next run and updates the stored one
            cloud.Put("Project.GetWorkerBadRecord", new { DataID = "WB1", IDCardType = 1, IDCardNumber = "W00", Reason = "早退", OccurrenceDate = At(0), Status = 1, EditDate = At(5) });
            // GlobalData is refreshed before the job is taken from JobGetDataLogList, so the job
            // passed to GetData carries the watermark stored by the first run.
            GlobalData.Init();
            // The new EditDate, At(5) = 10:05, is later than 10:03:01, so this one record is
            // fetched and updates the row with the same DataID.
            APIManageService.GetData(GlobalData.JobGetDataLogList.Single(l => l.DataKey == "GetWorkerBadRecords"));
            Assert.Equal("早退", TestDatabase.Scalar("select Reason from WorkerBadRecords where DataID = @p0", "WB1"));
            // a platform worker changed there is overwritten, a locally edited one waiting to be sent is not
            TestDatabase.Execute("update WorkerMaster set WorkerName = @p0, UploadFlag = 2 where IDCardNumber = @p1", "本地", "W01");
            // Both rows have InDate At(50) = 10:50, later than the 10:34:01 watermark, so the next
            // worker run fetches them.
            foreach (string id in new[] { "W01", "W02" })
                cloud.Put("Common.GetWorkerInfoList", new { ProjectWorkerInfo = new { WorkerName = "平台", Pinyin = "PT", IDCardType = 1, IDCardNumber = id, Nation = "汉", Address = "北京", WorkTypeCode = "010", SubContractorSysNo = 7, SubContractorName = "甲公司", Status = 1, InDate = At(50) } });
            APIManageService.GetData(GlobalData.JobGetDataLogList.Single(l => l.DataKey == "WorkerInfoList"));
            Assert.Equal("本地", TestDatabase.Scalar("select WorkerName from WorkerMaster where IDCardNumber = @p0", "W01"));
            Assert.Equal("平台", TestDatabase.Scalar("select WorkerName from WorkerMaster where IDCardNumber = @p0", "W02"));
        }
    
        /// <summary>
        /// Upload calls in the order one sync pass runs them. UploadHeadImage and
        /// UploadWorkerCredentialsImage come after the row uploads they change, so the paths they
        /// return only go out on the next pass.
        /// </summary>
        private static readonly Action[] Uploads =
        {
            APIManageService.UploadWorkerProjectInfo, APIManageService.UploadHeadImage, APIManageService.UploadWorkerCredentials,
            APIManageService.UploadWorkerCredentialsImage, APIManageService.UploadWorkerBlackList, APIManageService.UploadTeamMaster,
            APIManageService.UploadTeamMember, APIManageService.UploadTeamReview, APIManageService.UploadTeamGoodRecords,
            APIManageService.UploadTeamBadRecords, APIManageService.UploadWorkerGoodRecords, APIManageService.UploadWorkerBadRecords,
            APIManageService.UploadWorkerReview, APIManageService.UploadProjectTraining, APIManageService.UploadPayRoll,
            APIManageService.UploadPayRollDetail, APIManageService.UploadCancelCardRecords, APIManageService.UploadWorkerAttendance,
            APIManageService.UploadWorkerLastAttendance,
        };

        /// <summary>
        /// Writes a 4×3 PNG. The upload test reads the width back from the platform's copy.
        /// </summary>
        private static void Photo(string path)
        {
            using (var bitmap = new Bitmap(4, 3)) bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>Local rows of a team, two workers (one with a photo and a certificate image) and their punches.</summary>
        private static void LocalRows()
        {
            // A local work type mapped to platform code "010". The worker upload must send that
            // platform code together with this local name.
            var workType = new WorkTypeDict { WorkTypeName = "本地木工", PlatformWorkTypeCode = "010", Source = Source.Custom, Status = Status.Normal };
            new WorkTypeDictService().InsertCustomWorkType(workType);
            new TeamMasterService().InsertTeamMaster(new TeamMaster { DataID = "T1", TeamName = "木工班", SubContractorSysNo = 7, SubContractorName = "甲公司", TeamLeader = "张三" });
            // Writes the files that worker A's HeadImageName and the credential's LocalName refer
            // to, into the folders the image uploads read from.
            Photo(Path.Combine(GlobalData.PhotoIDCardPath, "A.png"));
            Photo(Path.Combine(GlobalData.PhotoCredential, "A-cert.png"));
            var workers = new WorkerMasterService();
            foreach (var id in new[] { "A", "B" })
            {
                // Worker A has a pending head image. B's head image is marked as uploaded, so only
                // one photo is pending.
                int sysNo = workers.InsertWorkerMasterRaw(new WorkerMaster
                {
                    WorkerName = "工人" + id, Pinyin = "GR", IDCardType = (IDCardType)1, IDCardNumber = id, Nation = "汉", Address = "北京",
                    WorkTypeCode = workType.WorkTypeCode, SubContractorSysNo = 7, SubContractorName = "甲公司", TeamDataID = "T1", Status = Status.Normal,
                    HeadImageName = id == "A" ? "A.png" : null, UploadFlag = UploadFlag.NotUpload, UploadFlagHeadImage = id == "A" ? UploadFlag.NotUpload : UploadFlag.Uploaded,
                });
                // A: entries at 08:00:00, 08:00:30 (within 60 s, dropped), 08:01:10; exits at 16:59:30 (dropped), 17:00:00. B: one entry.
                var punches = id == "A" ? new[] { (0, CheckType.Entry), (30, CheckType.Entry), (70, CheckType.Entry), (32370, CheckType.Out), (32400, CheckType.Out) } : new[] { (300, CheckType.Entry) };
                // Offsets are seconds after 08:00. 32370 s is 8 h 59 min 30 s, giving 16:59:30.
                // B's 300 s gives 08:05:00.
                foreach (var (seconds, type) in punches)
                    new WorkerAttendanceService().InsertWorkerAttendance(new WorkerAttendance
                    {
                        WorkerSysNo = sysNo, IDCardType = (IDCardType)1, IDCardNumber = id, CheckType = type, CheckChannel = "door",
                        CheckTime = new DateTime(2024, 3, 15, 8, 0, 0).AddSeconds(seconds), DataID = id + seconds,
                    });
            }
            // The credential is inserted as not uploaded. Its attachment list names the local
            // image file, so UploadWorkerCredentialsImage has one file to send.
            new WorkerCredentialsService().InsertWorkerCredentials(new WorkerCredentials
            {
                DataID = "CR1", IDCardType = (IDCardType)1, IDCardNumber = "A", CredentialName = "上岗证", Status = Status.Normal,
                AttachmentFiles = "[{\"LocalName\":\"A-cert.png\"}]",
            }, UploadFlag.NotUpload);
        }

        [Fact]
        public void CloudSync_UploadSendsPendingRowsOnce()
        {
            // Runs the same upload pass three times: first to send everything, then to send the
            // changes made by the image uploads, then to confirm nothing is left to send.
            LocalRows();

            foreach (var upload in Uploads) upload();

            // Exactly one team row is sent, and it carries the project code from GlobalData.
            var team = cloud.Uploaded("Project.UploadTeamMaster").Single();
            Assert.Equal(("T1", Code), ((string)team["DataID"], (string)team["ProjectCode"]));
            var worker = cloud.Uploaded("Project.UploadWorkerProjectInfo").Single(w => (string)w["IDCardNumber"] == "A");
            // The worker row has the platform work type code, the local work type name and the
            // team name nested under TeamMaster.
            Assert.Equal(("010", "本地木工", "木工班"), ((string)worker["WorkTypeCode"], (string)worker["WorkTypeName"], (string)worker["TeamMaster"]["TeamName"]));
            // one attendance call with both workers, 60-second repeats dropped, in time order per worker
            Assert.Single(answered, line => line.StartsWith("Project.UploadWorkerAttendance "));
            // Punches A30 (30 s after A0) and A32370 (30 s before A32400) are not sent. What
            // remains is A's three punches in time order, then B300.
            Assert.Equal(new[] { "A0", "A70", "A32400", "B300" }, cloud.Uploaded("Project.UploadWorkerAttendance").Select(a => (string)a["DataID"]).ToArray());
            var last = cloud.Uploaded("Project.UploadWorkerLastAttendance");
            // Three rows, which matches one per worker and check type seen: A's entry, A's exit
            // and B's entry.
            Assert.Equal(3, last.Count);
            Assert.Contains(last, l => (string)l["IDCardNumber"] == "A" && (DateTime?)l["FinalExitTime"] == new DateTime(2024, 3, 15, 17, 0, 0));
            // the photo and the certificate image go as base64; the returned paths are stored
            string headPath = (string)TestDatabase.Scalar("select HeadImagePath from WorkerMaster where IDCardNumber = @p0", "A");
            // Decodes the bytes the platform stored under the returned HeadImagePath and checks
            // that the 4-pixel width survived the round trip.
            using (var image = Image.FromStream(new MemoryStream(cloud.UploadedFile(headPath)))) Assert.Equal(4, image.Width);
            var files = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AttachmentFiles>>((string)TestDatabase.Scalar("select AttachmentFiles from WorkerCredentials"));
            Assert.NotNull(cloud.UploadedFile(files.Single().Url));

            // a second run sends what the image uploads changed (the worker's HeadImagePath, the certificate's Urls); a third nothing
            int before = answered.Count;
            foreach (var upload in Uploads) upload();
            // Only the two rows changed by the image uploads are resent, each answered with code 0
            // and an empty message.
            Assert.Equal(new[] { "Project.UploadWorkerProjectInfo -> 0 ", "Project.UploadWorkerCredentials -> 0 " }, answered.Skip(before).ToArray());
            Assert.Equal(headPath, (string)cloud.Uploaded("Project.UploadWorkerProjectInfo").Single(w => (string)w["IDCardNumber"] == "A")["HeadImagePath"]);
            Assert.Contains(files.Single().Url, (string)cloud.Uploaded("Project.UploadWorkerCredentials").Single()["AttachmentFiles"]);
            before = answered.Count;
            foreach (var upload in Uploads) upload();
            // The third pass makes no platform call at all.
            Assert.Equal(before, answered.Count);
            // Every flag must end at 1, the value these checks expect once a row has been sent.
            foreach (var pending in new[] { "WorkerMaster where UploadFlag", "WorkerMaster where UploadFlagHeadImage", "TeamMaster where UploadFlag", "WorkerAttendance where UploadFlag",
                "WorkerLastAttendance where UploadFlag", "WorkerCredentials where UploadFlag", "WorkerCredentials where ImageUploadFlag" })
                Assert.Equal(0L, (long)TestDatabase.Scalar("select count(*) from " + pending + " <> @p0", 1));
        }

        [Fact]
        public void CloudSync_VerifiesProjectAndUploadsSetting()
        {
            // Succeeds for the configured project code and fails for a code the platform does not
            // know.
            Assert.True(APIManageService.VerfiyProjectFromCloud(Code));
            Assert.False(APIManageService.VerfiyProjectFromCloud("P404"));

            // Two enabled doors, so the uploaded setting must report HardWareCount 2.
            foreach (var sn in new[] { "D1", "D2" })
                new HardwareConfigService().InsertHardwareConfig(new HardwareConfig { HardwareType = DoorType.WCommUdp, HardwareSN = sn, IsEnable = YesOrNo.Yes, ConfigValue = "{\"IP\":\"127.0.0.1\"}" });
            APIManageService.UploadProjectSetting();
            var setting = cloud.Uploaded("Project.UploadProjectSetting").Single();
            // The card number length of 8 is the same value DeviceServiceTests reads into
            // GlobalData.ProjectInfo.
            Assert.Equal((Code, 2, 8), ((string)setting["ProjectCode"], (int)setting["HardWareCount"], (int)setting["CardNumberLength"]));
        }

        [Fact]
        public void CloudSync_RefusedCallsLeaveRowsPendingAndAreLogged()
        {
            LocalRows();
            // A team waits on the platform. The check that TeamMaster still holds one row shows
            // the refused download stored nothing.
            cloud.Put("Project.GetTeamMaster", new { DataID = "T2", TeamName = "钢筋班", SubContractorSysNo = 7, SubContractorName = "甲公司", TeamLeader = "李四", InDate = At(0) });
            // Records how long today's log file is before the test, so only the text this test
            // appends is searched.
            string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            int logged = File.Exists(logFile) ? File.ReadAllText(logFile).Length : 0;
            // Changes the key in memory only, so every request is signed with a key the platform
            // does not accept.
            GlobalData.ProjectInfo.SecretKey = "not the platform's";

            APIManageService.UploadTeamMaster();
            APIManageService.UploadWorkerProjectInfo();
            APIManageService.UploadHeadImage();
            APIManageService.UploadWorkerAttendance();
            // Unlike the uploads above, which return normally after a refusal, the credential
            // image upload and the download throw BusinessException.
            Assert.Throws<BusinessException>(() => APIManageService.UploadWorkerCredentialsImage());
            var teams = GlobalData.JobGetDataLogList.Single(l => l.DataKey == "GetTeamInfoList");
            Assert.Equal("sign error", Assert.Throws<BusinessException>(() => APIManageService.GetData(teams)).Message);

            Assert.NotEmpty(answered);
            // Every platform answer in this test is code 1002 with the message "sign error".
            Assert.All(answered, line => Assert.EndsWith(" -> 1002 sign error", line));
            // Pending counts after the refusals: team T1 is 1; workers A and B are 2; A's photo is
            // 1; all 6 punches stay (A's five plus B's one, as none were sent); and the
            // certificate image is 1.
            Assert.Equal(new long[] { 1, 2, 1, 6, 1 }, new[] { "TeamMaster where UploadFlag", "WorkerMaster where UploadFlag", "WorkerMaster where UploadFlagHeadImage",
                "WorkerAttendance where UploadFlag", "WorkerCredentials where ImageUploadFlag" }.Select(pending => (long)TestDatabase.Scalar("select count(*) from " + pending + " <> @p0", 1)));
            Assert.Equal(1L, Count("TeamMaster"));
            // The log entries join the message and the method name with no separator.
            string log = File.ReadAllText(logFile).Substring(logged);
            Assert.Contains("sign errorProject.UploadTeamMaster", log);
            Assert.Contains("sign errorProject.UploadWorkerAttendance", log);
        }
    }
}
