/*
 * Exercises the team, team member, team record, subcontractor, project, payroll and training
 * services against the test database. Each test runs insert, load, update, query and delete round
 * trips, and checks the validation message an insert throws when a required field is missing. Svc
 * and NewWorker are imported statically from WorkerServiceTests. The Database collection stops
 * these tests running in parallel with others in that collection. The constructor resets the
 * database before every test, so each one starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MgtService;
using SYNEVAN.Utility;
using Xunit;
using static SYNEVAN.Labor.Tests.WorkerServiceTests;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>Team, subcontractor, project, payroll and training jobs of the service layer (MgtService).</summary>
    [Collection("Database")]
    public class OrgServiceTests
    {
        public OrgServiceTests() { TestDatabase.Reset(); }

        /// <summary>
        /// Every team made here has subcontractor 7 and leader A1 with ID card type 1; the team
        /// member test relies on that leader.
        /// </summary>
        private static TeamMaster NewTeam(string dataId, string name = "钢筋班")
        {
            return new TeamMaster { DataID = dataId, TeamName = name, SubContractorSysNo = 7, SubContractorName = "分包一", TeamLeader = "张三", TeamLeaderIDCardType = 1, TeamLeaderIDNumber = "A1" };
        }

        [Fact]
        public void Team_InsertUpdateQueryDelete()
        {
            var svc = Svc<TeamMasterService>();
            svc.InsertTeamMaster(NewTeam("T1"));
            var t = svc.LoadTeamMaster("T1"); t.Note = "夜班";
            svc.UpdateTeamMaster(t);
            // An update marks the team as Updated for upload.
            Assert.Equal(("夜班", UploadFlag.Updated), (svc.LoadTeamMaster("T1").Note, svc.LoadTeamMaster("T1").UploadFlag));
            Assert.True(svc.ExistByDataID("T1") && svc.ExistByTeamName("钢筋班"));
            Assert.Single(svc.QueryTeamMaster(new TeamMaster { SubContractorSysNo = 7 }));
            Assert.Equal(1, svc.GetTeamMasterCount());
            svc.DeleteTeamMaster("T1");
            // A null filter returns all teams, and after the delete there are none.
            Assert.Empty(svc.QueryTeamMaster(null));
            // An insert with no subcontractor name throws BusinessException carrying exactly this
            // message.
            Assert.Equal("分包方名称不能为空！", Assert.Throws<BusinessException>(() => svc.InsertTeamMaster(new TeamMaster { TeamLeader = "x" })).Message);
        }

        [Fact]
        public void TeamMember_JoinMoveAndLeader()
        {
            var team = Svc<TeamMasterService>(); var mem = Svc<TeamMemberService>(); var workers = Svc<WorkerMasterService>();
            team.InsertTeamMaster(NewTeam("T1")); team.InsertTeamMaster(NewTeam("T2", "木工班"));
            var a = NewWorker("A1"); a.TeamDataID = "T1"; workers.InsertWorkerMaster(a);
            var b = NewWorker("B1", "李四"); b.TeamDataID = "T1"; workers.InsertWorkerMaster(b);
            // Both workers join T1 through InsertOrUpdateTeamMember.
            mem.InsertOrUpdateTeamMember(a); mem.InsertOrUpdateTeamMember(b);
            Assert.Equal(2, mem.LoadTeamMemberByTeamDataID("T1").Count(m => m.Status == Status.Available));

            b.TeamDataID = "T2"; mem.InsertOrUpdateTeamMember(b);              // moving retires the old membership
            Assert.Equal("T2", mem.LoadTeamMember(1, "B1", Status.Available).TeamDataID);
            Assert.Equal(3, mem.GetTeamMembers((IDCardType)1, "B1").Count);  // mates in T1 and T2: A1, B1 (old), B1

            // A1 becomes T1's leader.
            mem.UpdateTeamLeader("T1", 1, "A1");
            Assert.Equal(TeamWorkerType.Leader, mem.LoadTeamMember(1, "A1", Status.Available).TeamWorkerType);
            workers.UpdateWorkerTeamLeader(team.LoadTeamMaster("T2"));           // leader A1 moves to T2
            Assert.Equal("木工班", workers.LoadWorkerMasterByIDCard(1, "A1").TeamName);
            // Clearing T1's leader turns A1 back into a plain member.
            mem.ClearTeamLeaderByTeam("T1");
            Assert.Equal(TeamWorkerType.Member, mem.LoadTeamMember(1, "A1", Status.Available).TeamWorkerType);
        }

        [Fact]
        public void TeamRecords_GoodBadAndReview()
        {
            Svc<TeamMasterService>().InsertTeamMaster(NewTeam("T1"));
            var good = Svc<TeamGoodRecordsService>(); var bad = Svc<TeamBadRecordsService>(); var rev = Svc<TeamReviewService>();
            // Insert returns the new record's key, which the load and delete calls use.
            int g = good.InsertTeamGoodRecords(new TeamGoodRecords { DataID = "G1", TeamDataID = "T1", TeamName = "钢筋班", SubContractorSysNo = 7, Details = "安全", OccurrenceDate = DateTime.Today, Status = Status.Normal });
            var gr = good.LoadTeamGoodRecords(g); gr.Details = "文明";
            good.UpdateTeamGoodRecords(gr);
            Assert.Equal("文明", good.QueryTeamGoodRecords(7).Single().Details);
            // Delete takes an operator name, and the record then drops out of the subcontractor-7
            // query.
            good.DeleteTeamGoodRecords(g, "admin");
            Assert.Empty(good.QueryTeamGoodRecords(7));

            int b = bad.InsertTeamBadRecords(new TeamBadRecords { DataID = "X1", TeamDataID = "T1", TeamName = "钢筋班", SubContractorSysNo = 7, Reason = "违规", OccurrenceDate = DateTime.Today, Status = Status.Normal });
            var br = bad.LoadTeamBadRecords(b); br.ProcessResult = "罚款";
            bad.UpdateTeamBadRecords(br);
            Assert.Equal("罚款", bad.QueryTeamBadRecords(7).Single().ProcessResult);

            int r = rev.InsertTeamReview(new TeamReview { DataID = "R1", TeamDataID = "T1", TeamName = "钢筋班", SubContractorSysNo = 7, SubContractorName = "分包一", Note = "好", Status = Status.Normal });
            Assert.Equal("好", rev.LoadTeamReview(r).Note);
            // An insert with a missing note is refused with this message.
            Assert.Equal("评价说明不能为空！", Assert.Throws<BusinessException>(() => rev.InsertTeamReview(new TeamReview { SubContractorName = "s" })).Message);
        }

        [Fact]
        public void SubContractorsProjectsAndLinks()
        {
            var sub = Svc<SubContractorInfoService>();
            var s = new SubContractorInfo { SysNo = 7, SubContractorName = "分包一", Pinyin = "fby", OrganizationCode = "O1", BizRegisterCode = "B1", AreaCode = "510100", Status = Status.Normal };
            // Inserted first, then updated with an address under the same SysNo 7.
            sub.InsertOrUpdateSubContractInfo(s);
            s.Address = "成都"; sub.InsertOrUpdateSubContractInfo(s);
            sub.BatchInsertSubContractorInfo(new List<SubContractorInfo> { new SubContractorInfo { SysNo = 8, SubContractorName = "分包二", Pinyin = "fbe", OrganizationCode = "O2", BizRegisterCode = "B2", AreaCode = "510100", Status = Status.Normal } });
            Assert.Equal("成都", sub.LoadSubContractorInfo(7).Address);
            // Counts SysNo 7 and the batch-inserted SysNo 8.
            Assert.Equal(2, sub.GetAllSubContractorInfoListCount());
            Assert.Equal(8, sub.QuerySubContractorInfo("分包二").Single().SysNo);

            // Project 100 and its link to subcontractor 8 arrive as downloaded lists.
            Svc<ProjectService>().DownloadProject(new List<Project> { new Project { ProjectSysNo = 100, ProjectCode = "P1", ProjectName = "一号楼", ParentProjectSysNo = 0 } });
            Svc<Project_SubContractorService>().DownloadProjectSubContractor(new List<Project_SubContractor> { new Project_SubContractor { ProjectSysNo = 100, SubContractorSysNo = 8, ContractorType = 1 } });
            Assert.Equal("一号楼", Svc<ProjectService>().GetProjectList().Single().ProjectName);
            Assert.Equal("分包二", Svc<Project_SubContractorService>().GetSubContractorByProjectSysNo(100).Single().SubContractorName);
            sub.DeleteAllSubContractorInfo();
            Assert.Equal(0, sub.GetAllSubContractorInfoListCount());
            // An empty AreaCode is refused just like a missing one.
            s.AreaCode = "";
            Assert.Equal("注册地区编码不能为空！", Assert.Throws<BusinessException>(() => sub.InsertSubContractorInfo(s)).Message);
        }

        [Fact]
        public void ProjectMaster_SummaryInfoConfigAndCheck()
        {
            // Category code 01 and the area give the names that LoadProjectMaster reports.
            Svc<CommonDicService>().InsertCommonDict(new CommonDict { SysNo = 3, DictTypeKey = "ProjectCategory", DictCode = "01", DictName = "房建", Status = Status.Normal });
            Svc<AreaService>().InsertOrUpdateArea(new Area { Code = "510100", SortCode = "5101", Name = "成都市" });
            var svc = Svc<ProjectMasterService>();
            svc.InsertProjectSummary(new ProjectMaster { ProjectCode = "P1", SecretKey = "k" });
            // AreaCode 5101 equals the area's SortCode rather than its Code 510100, and the test
            // expects that area's name from it.
            svc.UpdateProjectMasterInfo(new ProjectMaster { ProjectCode = "P1", SecretKey = "k2", ProjectName = "一号楼", ProjectCategory = "01", AreaCode = "5101" });
            svc.UpdateProjectConfig("{cfg}", "P1");
            svc.UpdateProjectCheckResult("P1", 2);
            // LoadProjectMaster takes no key, since there is one project record, and DeleteProject
            // removes it.
            var p = svc.LoadProjectMaster();
            Assert.Equal(("一号楼", "k2", "房建", "成都市", "{cfg}", 2), (p.ProjectName, p.SecretKey, p.ProjectCategoryName, p.AreaName, p.Config, p.CheckResult));
            svc.DeleteProject();
            Assert.Null(svc.LoadProjectMaster());
            // A project with no SecretKey is refused.
            Assert.Equal("验签密钥不能为空！", Assert.Throws<BusinessException>(() => svc.InsertProjectSummary(new ProjectMaster { ProjectCode = "P1" })).Message);
        }

        [Fact]
        public void PayRoll_AndDetails()
        {
            var pr = Svc<PayRollService>(); var det = Svc<PayRollDetailService>();
            int p = pr.InsertPayRoll(new PayRoll { SysNo = 3, SubContractorSysNo = 7, SubContractorName = "分包一", PayMonth = new DateTime(2024, 3, 1), DataID = "PR1", PayRollStatus = 1 });
            // Two details are added, of 3000 and 100.
            int d = det.InsertPayRollDetail(new PayRollDetail { PayRollSysNo = p, WorkerName = "张三", IDCardType = (IDCardType)1, IDCardNumber = "A1", TotalPayAmount = 3000m, DataID = "PD1", Status = Status.Normal });
            int d2 = det.InsertPayRollDetail(new PayRollDetail { PayRollSysNo = p, WorkerName = "李四", IDCardType = (IDCardType)1, IDCardNumber = "B1", TotalPayAmount = 100m, DataID = "PD2", Status = Status.Normal });
            var detail = det.LoadPayRollDetail(d); detail.TotalPayAmount = 3500m;
            det.UpdatePayRollDetail(detail);
            det.DeletePayRollDetail(d2);    // a deleted detail leaves the list and the total
            Assert.Equal(3500m, det.GetPayRollDetailList(new QF_PayRollDetail { PayRollSysNo = p }).Single().TotalPayAmount);
            // The payroll total is 3500 after the update and the delete, not 3100 or 3600.
            Assert.Equal(3500m, pr.QueryPayRollList(new QF_PayRoll { SubContractorSysNo = 7 }).Single().TotalAmount);
            pr.UpdatePayRollUploadFlag("PR1");    // an uploaded payroll that is edited is sent again
            var edited = pr.LoadPayRoll(p); edited.AttachFiles = "a.pdf";
            pr.UpdatePayRoll(edited);
            // PR1 is the only payroll pending upload.
            Assert.Equal("PR1", pr.GetAllNotUploadPayRoll().Single().DataID);

            var roll = pr.LoadPayRoll(p); roll.PayRollStatus = 2;
            pr.UpdatePayRollStatus(roll);
            Assert.Equal(2, pr.LoadPayRoll(p).PayRollStatus);
            pr.DeletePayRoll(p);
            Assert.Empty(pr.QueryPayRollList(new QF_PayRoll()));
            // An empty payroll fails first on the subcontractor name.
            Assert.Equal("分包方名称不能为空！", Assert.Throws<BusinessException>(() => pr.InsertPayRoll(new PayRoll())).Message);
        }

        [Fact]
        public void Training_AndTrainingWorkers()
        {
            Svc<WorkerMasterService>().InsertWorkerMaster(NewWorker("A1"));
            var svc = Svc<ProjectTrainingService>();
            svc.InsertProjectTraining(new ProjectTraining { DataID = "TR1", TrainingName = "安全教育", TrainingTime = DateTime.Today, TrainingTypeSysNo = 1, Status = Status.Normal });
            var t = svc.LoadProjectTraining("TR1"); t.Trainer = "王工";
            svc.UpdateProjectTraining(t);
            Assert.Equal("王工", svc.QueryProjectTraining(new ProjectTraining()).Single().Trainer);

            // only workers of this project are kept: A1 is, Z9 is not
            Assert.Equal(1, svc.UpdateProjectTrainingWorker("TR1", "[{\"IDCardType\":1,\"IDCardNumber\":\"A1\"},{\"IDCardType\":1,\"IDCardNumber\":\"Z9\"}]", true));
            Assert.Contains("A1", svc.LoadProjectTraining("TR1").Workers);
            // The no-argument load lists every training.
            Assert.Single(svc.LoadProjectTraining());
            svc.DeleteProjectTraining(t.SysNo);
            Assert.Empty(svc.LoadProjectTraining());
            // A training with no name is refused.
            Assert.Equal("培训名称不能为空！", Assert.Throws<BusinessException>(() => svc.InsertProjectTraining(new ProjectTraining())).Message);
        }
    }
}
