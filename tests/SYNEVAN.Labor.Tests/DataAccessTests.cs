/*
 * Calls the DataAccess classes directly on a freshly reset database. The tests check paging from a
 * zero-based page index, joins from credentials and faces to workers by ID card, "no review"
 * filters, payroll totals, overdue magnetic cards and dictionary inserts. The second test checks
 * the table and column helpers and that the download task setup can run again without adding jobs.
 */
using System;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// What the service tests do not reach in DataAccess: the mended joins, filters, paging and totals, and the table checks.
    /// </summary>
    public class DataAccessTests
    {
        /// <summary>
        /// Every row in these tests uses ID card type 1, so joins on type and number line up.
        /// </summary>
        private static readonly IDCardType Id = (IDCardType)1;

        public DataAccessTests()
        {
            TestDatabase.Reset();
        }

        /// <summary>
        /// Inserts a worker with team T1, subcontractor 5, a standard card and an entry date three
        /// days back. It stores the returned key so later joins can be compared against it.
        /// </summary>
        private static WorkerMaster Worker(string idNo, string name)
        {
            var w = new WorkerMaster
            {
                WorkerName = name, IDCardType = Id, IDCardNumber = idNo, CardType = CardType.Standard, TeamDataID = "T1",
                SubContractorSysNo = 5, CurrentStatus = CurrentStatus.InProject, Status = Status.Normal, EntryTime = DateTime.Now.AddDays(-3)
            };
            w.SysNo = WorkerMasterDA.InsertWorkerMaster(w);
            return w;
        }

        [Fact]
        public void Queries_JoinFilterPageAndTotal()
        {
            var w = Worker("ID0", "Zhang");
            for (int i = 1; i < 5; i++)
                Worker("ID" + i, "Worker" + i);
            // PageIndex starts at 0: with the rows sorted by ID card ID0 to ID4 and two per page,
            // page 1 is ID2 and ID3. The total still counts all 5 rows.
            var page = WorkerMasterDA.QueryWorkerMasterList(new QF_WorkerMaster { PageIndex = 1, PageSize = 2, SortFields = "wm.IDCardNumber" });
            Assert.Equal(5, page.recordsTotal);
            Assert.Equal(new[] { "ID2", "ID3" }, page.data.Select(x => x.IDCardNumber));
            // Page 2 of size 2 starts at the fifth row, so only ID4 is returned.
            Assert.Single(WorkerMasterDA.LoadWorkerMasterDataSet(new QF_WorkerMaster { PageIndex = 2, PageSize = 2 }).Rows.Cast<object>());

            // a credential and a face are joined to their worker on the ID card
            var credential = new WorkerCredentials { IDCardType = Id, IDCardNumber = "ID0", DataID = "D1" };
            // The key returned by the insert loads the credential back. WorkerSysNo and WorkerName
            // are filled from the worker with the same ID card.
            var loaded = WorkerCredentialsDA.LoadWorkerCredentials(WorkerCredentialsDA.InsertWorkerCredentials(credential, UploadFlag.Changed));
            Assert.Equal((w.SysNo, "Zhang"), (loaded.WorkerSysNo, loaded.WorkerName));
            // UserData holds the ID card number that links the face to worker ID0, so loading by
            // that worker's SysNo finds the face.
            FaceInfoDA.InsertFaceService(new FaceEntity { FacesetId = "S", FaceId = "F1", UserData = "ID0", FilePath = "a.jpg" });
            Assert.Equal("F1", FaceInfoDA.LoadFaceService(w.SysNo).FaceId);
            // Workers with no face row: all but ID0. The result is sorted because the order is not
            // checked.
            Assert.Equal(new[] { "ID1", "ID2", "ID3", "ID4" }, FaceInfoDA.GetUnLoadWorker().Select(x => x.IDCardNumber).OrderBy(x => x));

            // "has no review" lists what has none
            TeamMasterDA.InsertTeamMaster(new TeamMaster { TeamName = "One", DataID = "T1", SubContractorSysNo = 5, Status = Status.Normal });
            TeamMasterDA.InsertTeamMaster(new TeamMaster { TeamName = "Two", DataID = "T2", SubContractorSysNo = 5, Status = Status.Normal });
            TeamReviewDA.InsertTeamReview(new TeamReview { TeamDataID = "T1", DataID = "TR", Status = Status.Normal });
            WorkerReviewDA.InsertWorkerReview(new WorkerReview { IDCardType = Id, IDCardNumber = "ID0", DataID = "WR", Status = Status.Normal });
            // Only team T1 has a review, so T2 is the one team without.
            Assert.Equal("T2", TeamReviewDA.QueryTeamReview(null, HasReview.否).Single().TeamDataID);
            // Filters by subcontractor 5 and team T1. ID0 has a review, so the other four are
            // listed.
            Assert.Equal(new[] { "ID1", "ID2", "ID3", "ID4" }, WorkerReviewDA.LoadWorkerReview(5, "T1", 0, null, HasReview.否, null).Select(x => x.IDCardNumber).OrderBy(x => x));

            // a payroll's total leaves out deleted details
            PayRollDA.InsertPayRoll(new PayRoll { SysNo = 9, SubContractorSysNo = 5, PayMonth = new DateTime(2024, 3, 1), DataID = "PR", PayRollStatus = 1 });
            PayRollDetailDA.InsertPayRollDetail(new PayRollDetail { SysNo = 1, PayRollSysNo = 9, IDCardType = Id, IDCardNumber = "ID1", TotalPayAmount = 100.5m, DataID = "D1" });
            PayRollDetailDA.InsertPayRollDetail(new PayRollDetail { SysNo = 2, PayRollSysNo = 9, IDCardType = Id, IDCardNumber = "ID2", TotalPayAmount = 50m, DataID = "D2" });
            PayRollDetailDA.DeletePayRollDetail(2);
            // Detail 2 (50) is deleted, so the total is 100.5 alone.
            Assert.Equal(100.5m, PayRollDA.QueryPayRollList(new QF_PayRoll { SubContractorSysNo = 5 }).Single().TotalAmount);

            // overdue magnetic cards list the card still held, not the returned one
            foreach (var (idNo, card) in new[] { ("M1", CardStatus.Valid), ("M2", CardStatus.HadbeenReturned) })
            {
                var m = new WorkerMaster { WorkerName = idNo, IDCardType = Id, IDCardNumber = idNo, CardType = CardType.MagneticStripeCard, CardStatus = card, Status = Status.Normal, EntryTime = DateTime.Now.AddDays(-3) };
                WorkerAttendanceDA.InsertWorkerAttendance(new WorkerAttendance { WorkerSysNo = WorkerMasterDA.InsertWorkerMaster(m), IDCardType = Id, IDCardNumber = idNo, CheckTime = DateTime.Now.AddDays(-2), CheckType = CheckType.In, CheckChannel = "door", DataID = idNo });
            }
            // Both card holders last checked in two days ago. Only M1's card is still valid, and
            // the Worker() rows use standard cards, so M1 is the only match.
            Assert.Equal("M1", WorkerAttendanceDA.GetWorkerByTimeOut().Single().IDCardNumber);

            // a dictionary insert counts its row, the list carries each key; a team good record loads by DataID as itself
            Assert.Equal(1, CommonDictDA.InsertCommonDict(new CommonDict { SysNo = 4, DictTypeKey = "Nation", DictCode = "01", DictName = "汉族", Status = Status.Normal }));
            // The explicit SysNo 4 is kept on insert and comes back in the list.
            Assert.Equal(4, CommonDictDA.GetCommonDictList().Single().SysNo);
            TeamGoodRecordsDA.InsertTeamGoodRecords(new TeamGoodRecords { DataID = "G1", TeamDataID = "T1", Details = "安全", Status = Status.Normal });
            Assert.Equal("安全", TeamGoodRecordsDA.LoadTeamGoodRecordsByDataId("G1").Details);
        }

        [Fact]
        public void TableAndColumnChecks()
        {
            Assert.True(TableDA.TableExist("WorkerMaster"));
            Assert.False(TableDA.IsColumnsExist("WorkerMaster", "Extra"));
            // The column check answers false before AddColumn and true after it.
            TableDA.AddColumn("WorkerMaster", "Extra", "INT");
            Assert.True(TableDA.IsColumnsExist("WorkerMaster", "Extra"));
            int jobs = JobGetDataLogDA.GetAllLogList().Count;
            // On a database that already has its download jobs, AddDownloadTask adds none, so the
            // job count is unchanged.
            TableDA.AddDownloadTask();
            Assert.Equal(jobs, JobGetDataLogDA.GetAllLogList().Count);
        }
    }
}
