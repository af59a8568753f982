/*
 * Runs the worker-side services against a freshly built database. It covers global startup data,
 * worker registration and cards, credentials, the black list, eligibility rules driven by XML rule
 * configs, good and bad records, reviews and face records. Each test builds its fixtures through
 * the services themselves, mostly starting from NewWorker, then checks them by reading back
 * through load, count and search methods. Svc and NewWorker are internal static so that
 * SystemServiceTests can import them. Rule failures are checked by the exact BusinessException
 * message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MgtService;
using SYNEVAN.Utility;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>Worker jobs of the service layer (MgtService) on a database built from the shipped schema.</summary>
    [Collection("Database")]
    public class WorkerServiceTests
    {
        /// <summary>
        /// Rebuilt before every Fact, as in SystemServiceTests.
        /// </summary>
        public WorkerServiceTests() { TestDatabase.Reset(); }

        /// <summary>
        /// Every service is fetched through ServiceHelper.GetService instead of being constructed
        /// directly.
        /// </summary>
        internal static T Svc<T>() where T : new() { return ServiceHelper.GetService<T>(); }

        /// <summary>
        /// Fills every field that the worker checks in these tests look at, so a test can blank one
        /// field and expect its message. SubContractorSysNo is nonzero because 0 is refused.
        /// </summary>
        internal static WorkerMaster NewWorker(string id, string name = "张三", string card = null)
        {
            return new WorkerMaster
            {
                WorkerName = name, Pinyin = "zs", IDCardType = (IDCardType)1, IDCardNumber = id, Nation = "汉", Address = "成都",
                WorkTypeCode = "010", SubContractorSysNo = 7, SubContractorName = "分包一", CardNumber = card, Status = Status.Normal,
                Gender = Gender.Male, CardType = CardType.Standard, InDate = DateTime.Now
            };
        }

        [Fact]
        public void GlobalData_InitRunsOnFreshDatabase()
        {
            // On a database with no project, Init still loads 21 job log entries, creates the
            // photo and backup folders and sets the default backup and timeout values checked
            // below.
            GlobalData.Init();
            Assert.Null(GlobalData.ProjectInfo);
            Assert.Equal(21, GlobalData.JobGetDataLogList.Count);
            Assert.True(Directory.Exists(GlobalData.PhotoIDCardPath) && Directory.Exists(GlobalData.BackUpPath));
            Assert.Equal((8, 6, 12m), (GlobalData.BackUpRate, GlobalData.BackUpCount, GlobalData.WorkerTimeOut.Value));

            // Once a project summary exists, a second Init picks it up as ProjectInfo.
            Svc<ProjectMasterService>().InsertProjectSummary(new ProjectMaster { ProjectCode = "P1", SecretKey = "k", ProjectCategory = "1" });
            GlobalData.Init();
            Assert.Equal("P1", GlobalData.ProjectInfo.ProjectCode);
        }

        [Fact]
        public void Worker_RegisterEditAndSearch()
        {
            var svc = Svc<WorkerMasterService>();
            // The worker is matched by ID card number, so the second call with the same number
            // updates that row and returns its SysNo.
            int sysNo = svc.InsertOrUpdateWorkerMaster(NewWorker("510101199001011234", card: "0001"));
            var w = NewWorker("510101199001011234", "张三丰", "0001");
            Assert.Equal(sysNo, svc.InsertOrUpdateWorkerMaster(w));
            Assert.Equal("张三丰", svc.LoadWorkerMaster(sysNo).WorkerName);
            Assert.Equal(1, svc.GetWorkerCount());
            // Keyword type 1 finds the worker by part of the name, and type 3 by part of the ID
            // number.
            Assert.Single(svc.LoadWorkerMaster(0, null, 1, "三丰", null));
            Assert.Single(svc.LoadWorkerMaster(0, null, 3, "1234", null));
            Assert.Equal(sysNo, svc.LoadWorkerMasterByCardNumber("0001").SysNo);
            Assert.Equal(sysNo, svc.LoadWorkerMasterByIDCard(1, "510101199001011234").SysNo);
        }
            [Fact]
        public void Worker_CardCancelAndCurrentDayStatus()
        {
            var svc = Svc<WorkerMasterService>();
            // Both workers are inserted without a card; the card is set afterwards by SysNo.
            int a = svc.InsertWorkerMaster(NewWorker("A1")), b = svc.InsertWorkerMaster(NewWorker("B1", "李四"));
            svc.UpdateWorkerCardBySysNo(a, "9001", CardStatus.Normal);
            // The card counts as taken when checked against worker b, but not against a, the
            // worker that holds it.
            Assert.True(svc.IsCardNumberExist("9001", svc.LoadWorkerMaster(b)));
            Assert.False(svc.IsCardNumberExist("9001", svc.LoadWorkerMaster(a)));

            // Invalidating the card and writing the cancellation record are separate calls.
            svc.UpdateCardStatus(new List<int> { a }, CardStatus.Invaid);
            Svc<CancelCardRecordsService>().InsertCancelCardRecords(new CancelCardRecords { DataID = "C1", IDCardType = (IDCardType)1, IDCardNumber = "A1", CardNumber = "9001", Reason = Reason.Invalid });
            Assert.Equal(CardStatus.Invaid, svc.LoadWorkerMaster(a).CardStatus);
            Assert.Equal("9001", Svc<CancelCardRecordsService>().LoadCancelCardRecordsByDataID("C1").CardNumber);

            // Setting today's status for B1 by ID card raises GetWorkerTotalDay to 1, and
            // UpdateWorkerCurrentDayStatus brings it back to 0.
            svc.ChangeWorkerCurrentDayStatus("B1", (IDCardType)1, (CurrentDayStatus)1);
            Assert.Equal(1, svc.GetWorkerTotalDay());
            svc.UpdateWorkerCurrentDayStatus();
            Assert.Equal(0, svc.GetWorkerTotalDay());
        }

        [Fact]
        public void Worker_RequiredFieldsAreChecked()
        {
            var svc = Svc<WorkerMasterService>();
            // A name of only a space is refused like an empty one.
            var w = NewWorker("A1"); w.WorkerName = " ";
            Assert.Equal("工人姓名不能为空！", Assert.Throws<BusinessException>(() => svc.InsertWorkerMaster(w)).Message);
            w = NewWorker("A1"); w.SubContractorSysNo = 0;
            // InsertOrUpdateWorkerMaster runs the same checks.
            Assert.Equal("参建单位编号不能为空！", Assert.Throws<BusinessException>(() => svc.InsertOrUpdateWorkerMaster(w)).Message);
            // Neither refused worker left a row.
            Assert.Equal(0, svc.GetWorkerCount());
        }

        [Fact]
        public void Credentials_InsertUpdateAndListActions()
        {
            // Dictionary entry 5 of type CredentialType is the value used for CredentialType and
            // CredentialLevelType below.
            Svc<CommonDicService>().InsertCommonDict(new CommonDict { SysNo = 5, DictTypeKey = "CredentialType", DictName = "特种作业", Status = Status.Normal });
            var svc = Svc<WorkerCredentialsService>();
            var c = new WorkerCredentials { DataID = "D1", IDCardType = (IDCardType)1, IDCardNumber = "A1", CredentialName = "电工证", CredentialNo = "N1", CredentialType = 5, CredentialLevelType = 5, Status = Status.Normal };
            int sysNo = svc.InsertWorkerCredentials(c, UploadFlag.Changed);
            var loaded = svc.LoadWorkerCredentials(sysNo); loaded.CredentialName = "焊工证";
            svc.UpdateWorkerCredentials(loaded, UploadFlag.Changed);
            Assert.Equal(("焊工证", "N1"), (svc.LoadWorkerCredentials(sysNo).CredentialName, svc.LoadWorkerCredentials(sysNo).CredentialNo));
            Assert.Single(svc.LoadWorkerCredentialsByIDCardNumber("A1", (IDCardType)1));

            // Each item's Action decides its handling: D2 is created, and D1 is removed by its
            // DataID alone.
            svc.InsertOrUpdateWorkerCredentialsList(new List<WorkerCredentials> {
                new WorkerCredentials { Action = ActionType.Create, DataID = "D2", IDCardType = (IDCardType)1, IDCardNumber = "A1", CredentialName = "架子工证", CredentialType = 5, CredentialLevelType = 5 },
                new WorkerCredentials { Action = ActionType.Delete, DataID = "D1" } });
            Assert.Equal(new[] { "架子工证" }, svc.LoadWorkerCredentialsByIDCardNumber("A1", (IDCardType)1).Select(x => x.CredentialName));
            c.CredentialName = "";
            // The Raw insert still checks that the name is set.
            Assert.Equal("证书名称不能为空！", Assert.Throws<BusinessException>(() => svc.InsertWorkerCredentialsRaw(c)).Message);
        }

        [Fact]
        public void BlackList_InsertUpdateListAndAttachments()
        {
            // This worker row lets the black-list listing show a worker name for ID A1.
            Svc<WorkerMasterService>().InsertWorkerMaster(NewWorker("A1"));
            var svc = Svc<WorkerBlackListService>();
            var b = new WorkerBlackList { DataID = "B1", IDCardType = (IDCardType)1, IDCardNumber = "A1", BlackReason = "打架", Status = Status.Available, WorkerBlackStatus = EWorkerBlackStatus.Lock };
            svc.InsertOrUpdateWorkerBlackList(b);
            b.BlackReason = "斗殴";
            // The same DataID makes this an update, so the count stays at 1.
            svc.InsertOrUpdateWorkerBlackList(b);
            var stored = svc.LoadWorkerBlackList("B1");
            Assert.Equal("斗殴", stored.BlackReason);
            Assert.Equal(1, svc.GetWorkerBlackListCount());
            Assert.Equal("张三", svc.LoadList(new CommonSearch { KeywordType = 3, SelectVal = "A1", IDCardType = (IDCardType)1 }).Single().WorkerName);

            // Attachments are inserted through a static method and tied to the entry by
            // WorkerBlackSysNo.
            WorkerBlackListService.InsertWorkerBlackList_Attrachments(new WorkerBlackList_Attrachments { WorkerBlackSysNo = stored.SysNo, AttachmentFileName = "a.jpg", DataID = "T1", Status = Status.Normal });
            Assert.Equal("a.jpg", svc.GetWorkerBlackList_Attrachments(stored.SysNo).Single().AttachmentFileName);
            svc.DeleteWorkerBlackList(stored.SysNo);
            // A deleted entry drops out of the count.
            Assert.Equal(0, svc.GetWorkerBlackListCount());
            b.BlackReason = null;
            Assert.Equal("黑名单原因不能为空！", Assert.Throws<BusinessException>(() => svc.InsertWorkerBlackList(b)).Message);
        }

        /// <summary>
        /// Stores a rule config. Each (on, p) pair becomes one item element, in order, with
        /// isChecked and Params, and a null p gives an empty Params attribute.
        /// </summary>
        private static void Rule(int sysNo, string key, params (bool on, string p)[] items)
        {
            string xml = string.Concat(items.Select(i => $"<item isChecked=\"{(i.on ? "true" : "false")}\" Params=\"{i.p}\" />"));
            Svc<CommonConfigService>().InsertCommonConfig(new CommonConfig { SysNo = sysNo, Key = key, Value = $"<CommonRuleXmlConfig><items>{xml}</items></CommonRuleXmlConfig>", Status = Status.Normal });
        }

        [Fact]
        public void EligibilityRules_BlackListChildAgeAndEducation()
        {
            var cfg = Svc<CommonConfigService>();
            // Until a blacklistrule config exists, the check is refused.
            Assert.Equal("黑名单规则不存在！", Assert.Throws<BusinessException>(() => cfg.GetBlackListRuleResult("A1", 1)).Message);
            Rule(1, "blacklistrule", (true, null), (false, null));
            Rule(2, "ageoverrule", (true, "16"), (true, "60"), (true, "50"));
            Rule(3, "educationrule", (false, null), (true, "7"));
            Svc<WorkerBlackListService>().InsertWorkerBlackList(new WorkerBlackList { DataID = "B1", IDCardType = (IDCardType)1, IDCardNumber = "A1", BlackReason = "x", Status = Status.Available, WorkerBlackStatus = EWorkerBlackStatus.Lock });
            // A1 is on the black list and B2 is not.
            Assert.Equal((EnumBlackList.Stop, EnumBlackList.NotStop), (cfg.GetBlackListRuleResult("A1", 1), cfg.GetBlackListRuleResult("B2", 1)));
            // 15 and 16 fall on either side of the first ageoverrule value, 16.
            Assert.Equal((true, false), (cfg.IsChildren(15), cfg.IsChildren(16)));
            // For Gender.Male, 60 is over and 59 is not, against the value 60. (Gender)1 is over
            // at 50, the third value.
            Assert.Equal((true, false, true), (cfg.IsAgeOver(60, Gender.Male), cfg.IsAgeOver(59, Gender.Male), cfg.IsAgeOver(50, (Gender)1)));

            // a worker on site for more than 7 days keeps the card only with a safety education (the platform's TrainingType 01) in them
            var svc = Svc<WorkerMasterService>();
            // Both workers hold a valid card, entered 10 days ago and are in the project; only A3
            // is listed in the training below.
            int[] ids = new[] { "A2", "A3" }.Select(id =>
            {
                var w = NewWorker(id, card: "900" + id); w.CardStatus = CardStatus.Normal; w.EntryTime = DateTime.Now.AddDays(-10); w.CurrentStatus = CurrentStatus.InProject;
                return svc.InsertWorkerMaster(w);
            }).ToArray();
            // The training's TrainingTypeSysNo 5 points at this entry with code 01.
            Svc<CommonDicService>().InsertCommonDict(new CommonDict { SysNo = 5, DictTypeKey = "TrainingType", DictCode = "01", DictName = "安全教育", Status = Status.Normal });
            Svc<ProjectTrainingService>().InsertProjectTraining(new ProjectTraining { DataID = "TR1", TrainingName = "入场教育", TrainingTime = DateTime.Today, TrainingTypeSysNo = 5, Workers = "[{\"IDCardType\":1,\"IDCardNumber\":\"A3\"}]", Status = Status.Normal });
            // The rule invalidates A2's card and writes one cancellation record for it, while A3
            // keeps its card.
            cfg.EducationRuleService();
            Assert.Equal((CardStatus.Invaid, CardStatus.Normal), (svc.LoadWorkerMaster(ids[0]).CardStatus, svc.LoadWorkerMaster(ids[1]).CardStatus));
            Assert.Equal(1, Svc<CancelCardRecordsService>().GetCancelCardRecordsCount());
        }

        [Fact]
        public void Records_WorkerGoodBadAndReview()
        {
            int a = Svc<WorkerMasterService>().InsertWorkerMaster(NewWorker("A1"));
            var good = Svc<WorkerGoodRecordsService>();
            foreach (var details in new[] { "标兵", "先进" })    // the second call updates G1
                good.InsertOrUpdateWorkerGoodRecords(new List<WorkerGoodRecords> { new WorkerGoodRecords { DataID = "G1", IDCardType = (IDCardType)1, IDCardNumber = "A1", Details = details, OccurrenceDate = DateTime.Today, Status = Status.Normal } }, a);
            Assert.Equal("先进", good.LoadWorkerGoodRecordsByDataID("G1").Details);
            Assert.Single(good.GetWorkerGoodRecords());

            var bad = Svc<WorkerBadRecordsService>();
            foreach (var reason in new[] { "旷工", "迟到" })    // the second call updates X1
                bad.InsertOrUpdateWorkerBadRecords(new List<WorkerBadRecords> { new WorkerBadRecords { DataID = "X1", IDCardType = (IDCardType)1, IDCardNumber = "A1", Reason = reason, OccurrenceDate = DateTime.Today, Status = Status.Normal } }, a);
            // The SysNo is looked up by DataID because the list insert does not return it.
            int b = bad.LoadWorkerBadRecordsByDataID("X1").SysNo;
            var rec = bad.LoadWorkerBadRecords(b); rec.ProcessResult = "警告";
            bad.UpdateWorkerBadRecords(rec);
            // The update set ProcessResult and kept the Reason from the second list call.
            Assert.Equal(("迟到", "警告"), (bad.LoadWorkerBadRecordsByDataID("X1").Reason, bad.LoadWorkerBadRecordsByDataID("X1").ProcessResult));
            Assert.Equal(1, bad.GetBadRecordsCount());
            bad.DeleteWorkerBadRecords(b);
            Assert.Equal(0, bad.GetBadRecordsCount());

            var rev = Svc<WorkerReviewService>();
            int r = rev.InsertWorkerReview(new WorkerReview { DataID = "R1", IDCardType = (IDCardType)1, IDCardNumber = "A1", SubContractorName = "分包一", Note = "好", Option1 = 5, Status = Status.Normal });
            Assert.Equal("好", rev.LoadWorkerReview(r).Note);
            // Keyword type 3 matches the ID number, and the review is listed with the name from
            // the worker row.
            Assert.Equal("张三", rev.LoadWorkerReview(0, null, 3, "A1", null, null).Single().WorkerName);
            // A review with no Note is refused.
            Assert.Equal("评价说明不能为空！", Assert.Throws<BusinessException>(() => rev.InsertWorkerReview(new WorkerReview { IDCardNumber = "A1", SubContractorName = "s" })).Message);
        }

        [Fact]
        public void FaceInfo_CreateUpdateQueryDelete()
        {
            var svc = Svc<FaceInfoService>();
            svc.CreateUpdateFaceInfo(new FaceEntity { FacesetId = "S", FaceId = "F1", UserData = "A1", FilePath = "a.jpg" });
            // A second face for the same UserData replaces the first, leaving one record with F2.
            svc.CreateUpdateFaceInfo(new FaceEntity { FacesetId = "S", FaceId = "F2", UserData = "A1", FilePath = "b.jpg" });
            Assert.Equal(1, svc.GetCount());
            Assert.Equal("F2", svc.GetFaceInfoByIdCard("A1").FaceId);
            Assert.Single(svc.GetAllFaceInfo());
            // DeleteByUserData returns the number of records removed.
            Assert.Equal(1, svc.DeleteByUserData("A1"));
        }
    }
}
