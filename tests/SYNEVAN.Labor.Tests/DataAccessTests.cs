using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// One test per job family of 002, through the DA classes on a fresh database file built from the schema.
    /// </summary>
    public class DataAccessTests
    {
        private static readonly IDCardType Id = (IDCardType)1;

        public DataAccessTests()
        {
            TestDatabase.Reset();
        }

        private static WorkerMaster Worker(string idNo, string name, string card = null, string team = null, int sub = 0)
        {
            var w = new WorkerMaster
            {
                WorkerName = name, IDCardType = Id, IDCardNumber = idNo, CardNumber = card, CardType = CardType.Standard, TeamDataID = team,
                SubContractorSysNo = sub, CurrentStatus = CurrentStatus.InProject, Status = Status.Normal, EntryTime = DateTime.Now.AddDays(-3)
            };
            w.SysNo = WorkerMasterDA.InsertWorkerMaster(w);
            return w;
        }

        private static int Dict(int sysNo, string code, string name)
        {
            CommonDictDA.InsertCommonDict(new CommonDict { SysNo = sysNo, DictTypeKey = "T", DictCode = code, DictName = name, Status = Status.Normal });
            return sysNo;
        }

        [Fact]
        public void AreasAndBirthPlace()
        {
            AreaDA.InsertArea(new Area { Code = "11", SortCode = "11", Name = "Beijing", AreaType = 1 });
            AreaDA.BatchInsertOrUpdateArea(new List<Area> { new Area { Code = "1101", SortCode = "1101", Name = "City" }, new Area { Code = "11", SortCode = "11", Name = "BJ" } });
            Assert.Equal(2, AreaDA.LoadAreaList().Count);
            Assert.Equal("BJ", AreaDA.LoadArea("11").Name);
            Assert.Equal(new[] { "BJ", "City" }, AreaDA.LoadBirthPlace("110105").Split(',').OrderBy(s => s));
        }

        [Fact]
        public void DictionariesAndWorkTypes()
        {
            CommonDictDA.InsertCommonDictType(new CommonDictType { DictTypeKey = "T", DictTypeName = "Level", Status = Status.Normal });
            Dict(7, "L1", "First");
            Assert.Equal(7, CommonDictDA.GetCommonDictListByTypeKey("T").Single().SysNo);
            Assert.Equal("First", CommonDictDA.LoadCommonDict("L1").DictName);

            WorkTypeDictDA.InsertWorkTypeDict(new WorkTypeDict { WorkTypeCode = "W01", WorkTypeName = "Carpenter", IsSpecial = 0, Status = Status.Normal, PlatformWorkTypeCode = "P1", Source = Source.BaiDuHe });
            WorkTypeDictDA.InsertWorkTypeDict(new WorkTypeDict { WorkTypeCode = "W02", WorkTypeName = "Electrician", IsSpecial = 1, Status = Status.Normal });
            Assert.Equal("W02", WorkTypeDictDA.List(1, null).Single().WorkTypeCode);
            Assert.Equal("W01", WorkTypeDictDA.List(null, "Carp").Single().WorkTypeCode);
            Assert.Equal(Source.BaiDuHe, WorkTypeDictDA.LoadCustomWorkTypeDictsByPlatformCode("P1", Source.BaiDuHe).Single().Source);
        }

        [Fact]
        public void WorkersSearchAndPaging()
        {
            for (int i = 0; i < 5; i++)
                Worker("ID" + i, "Worker" + i, "C" + i);
            var found = WorkerMasterDA.LoadWorkerMasterByCardNumber("C3");
            Assert.Equal("ID3", found.IDCardNumber);
            Assert.Equal(new[] { "ID1", "ID2" }, WorkerMasterDA.GetWorkerMasterByCardNumber(new List<string> { "C1", "C2" }).Select(w => w.IDCardNumber).OrderBy(s => s));
            Assert.Single(WorkerMasterDA.LoadWorkerMaster(0, null, 1, "Worker4", null));

            var page = WorkerMasterDA.QueryWorkerMasterList(new QF_WorkerMaster { PageIndex = 1, PageSize = 2, SortFields = "wm.IDCardNumber" });
            Assert.Equal(5, page.recordsTotal);
            Assert.Equal(new[] { "ID2", "ID3" }, page.data.Select(w => w.IDCardNumber));
            Assert.Single(WorkerMasterDA.LoadWorkerMasterDataSet(new QF_WorkerMaster { PageIndex = 2, PageSize = 2 }).Rows.Cast<object>());

            found.WorkerName = "Renamed";
            WorkerMasterDA.UpdateWorkerMaster(found);
            Assert.Equal("Renamed", WorkerMasterDA.LoadWorkerMasterByIDCard(1, "ID3").WorkerName);
            WorkerMasterDA.SetCardInvaid("ID3", Id, CompleteCardType.SetInvaildByCommonConfig);
            Assert.Equal(CardStatus.Invaid, WorkerMasterDA.LoadWorkerMaster(found.SysNo).CardStatus);
        }

        [Fact]
        public void Credentials()
        {
            var w = Worker("ID1", "Zhang");
            var c = new WorkerCredentials { WorkerSysNo = w.SysNo, IDCardType = Id, IDCardNumber = "ID1", CredentialType = Dict(1, "c", "Cert"), CredentialLevelType = Dict(2, "l", "Junior"), DataID = "D1", ValidEndDate = new DateTime(2030, 1, 1) };
            var loaded = WorkerCredentialsDA.LoadWorkerCredentials(WorkerCredentialsDA.InsertWorkerCredentials(c, UploadFlag.Changed));
            Assert.Equal(w.SysNo, loaded.WorkerSysNo);
            Assert.Equal("Zhang", loaded.WorkerName);
            Assert.Equal(new DateTime(2030, 1, 1), loaded.ValidEndDate);
            Assert.Equal("Junior", WorkerCredentialsDA.LoadWorkerCredentialsByIDCardNumber("ID1", Id).Single().CredentialLevelTypeStr);
            WorkerCredentialsDA.DeleteWorkerCredentials("D1", UploadFlag.Changed);
            Assert.Empty(WorkerCredentialsDA.LoadWorkerCredentialsByIDCardNumber("ID1", Id));
            Assert.Single(WorkerCredentialsDA.GetAllNotUploadWorkerCredentials());
        }

        [Fact]
        public void BlackList()
        {
            Worker("ID1", "Zhang", "C1", sub: 5);
            int sysNo = WorkerBlackListDA.InsertWorkerBlackList(new WorkerBlackList { IDCardType = Id, IDCardNumber = "ID1", DataID = "B1", Status = Status.Normal, WorkerBlackStatus = EWorkerBlackStatus.Lock });
            WorkerBlackListDA.InsertWorkerBlackList_Attrachments(new WorkerBlackList_Attrachments { WorkerBlackSysNo = sysNo, DataID = "A1" });
            Assert.Equal("B1", WorkerBlackListDA.LoadWorkerBlackListByIDCardNumber(" ID1 ", 1).DataID);
            Assert.Equal("Zhang", WorkerBlackListDA.LoadList(new CommonSearch { SubNo = 5, WorkerBlackStatus = EWorkerBlackStatus.Lock, KeywordType = 1, SelectVal = "Zh" }).Single().WorkerName);
            WorkerBlackListDA.DeleteWorkerBlackList(sysNo);
            Assert.Null(WorkerBlackListDA.LoadWorkerBlackListByIDCardNumber("ID1", 1));
            Assert.Equal(Status.Delete, WorkerBlackListDA.GetWorkerBlackList_Attrachments(sysNo).Single().Status);
        }

        [Fact]
        public void RecordsAndReviews()
        {
            var w = Worker("ID1", "Zhang", team: "T1", sub: 5);
            Worker("ID2", "Li", team: "T1", sub: 5);
            Dict(2, "l", "Severe");
            WorkerBadRecordsDA.InsertWorkerBadRecords(new WorkerBadRecords { IDCardType = Id, IDCardNumber = "ID1", BadRecordLevelType = 2, DataID = "WB", Status = Status.Normal });
            WorkerGoodRecordsDA.InsertWorkerGoodRecords(new WorkerGoodRecords { IDCardType = Id, IDCardNumber = "ID1", DataID = "WG", Status = Status.Normal });
            var bad = WorkerBadRecordsDA.LoadWorkerBadRecords(5, "T1", 1, "Zh").Single();
            Assert.Equal(w.SysNo, bad.WorkerSysNo);
            Assert.Equal("Severe", bad.BadRecordLevelTypeStr);
            Assert.Equal(w.SysNo, WorkerGoodRecordsDA.LoadWorkerGoodRecords(5, null, 0, null).Single().WorkerSysNo);

            TeamMasterDA.InsertTeamMaster(new TeamMaster { TeamName = "One", DataID = "T1", SubContractorSysNo = 5, Status = Status.Normal });
            TeamMasterDA.InsertTeamMaster(new TeamMaster { TeamName = "Two", DataID = "T2", SubContractorSysNo = 5, Status = Status.Normal });
            TeamBadRecordsDA.InsertTeamBadRecords(new TeamBadRecords { TeamDataID = "T1", SubContractorSysNo = 5, BadRecordLevelType = 2, DataID = "TB" });
            Assert.Equal("Severe", TeamBadRecordsDA.QueryTeamBadRecords(5).Single().BadRecordLevelTypeStr);

            TeamReviewDA.InsertTeamReview(new TeamReview { TeamDataID = "T1", DataID = "TR", Status = Status.Normal });
            WorkerReviewDA.InsertWorkerReview(new WorkerReview { IDCardType = Id, IDCardNumber = "ID1", DataID = "WR", Status = Status.Normal });
            Assert.Equal("T1", TeamReviewDA.QueryTeamReview(null, HasReview.是).Single().TeamDataID);
            Assert.Equal("T2", TeamReviewDA.QueryTeamReview(null, HasReview.否).Single().TeamDataID);
            Assert.Equal("Zhang", WorkerReviewDA.LoadWorkerReview(5, "T1", 0, null, HasReview.是, null).Single().WorkerName);
            Assert.Equal("Li", WorkerReviewDA.LoadWorkerReview(5, "T1", 0, null, HasReview.否, null).Single().WorkerName);
        }

        [Fact]
        public void TeamsAndMembers()
        {
            Worker("ID1", "Zhang");
            var team = new TeamMaster { TeamName = "One", DataID = "T1", SubContractorSysNo = 5, TeamLeaderIDCardType = 1, TeamLeaderIDNumber = "ID1", Status = Status.Normal };
            TeamMasterDA.InsertTeamMaster(team);
            Assert.Equal(CryptoManager.Encrypt("T1"), TeamMasterDA.LoadTeamMaster("T1").SK);
            Assert.Single(TeamMasterDA.QueryTeamMaster(new TeamMaster { SubContractorSysNo = 5, TeamLeaderIDCardType = 1, TeamLeaderIDNumber = "ID1" }));
            WorkerMasterDA.UpdateWorkerTeamLeader(team);
            Assert.Equal("T1", WorkerMasterDA.LoadWorkerMasterByIDCard(1, "ID1").TeamDataID);

            TeamMemberDA.BatchInsertTeamMember(new List<TeamMember> { new TeamMember { TeamDataID = "T1", IDCardType = 1, IDCardNumber = "ID1", TeamWorkerType = TeamWorkerType.Leader, DataID = "M1", Status = Status.Normal } });
            Assert.Equal(TeamWorkerType.Leader, TeamMemberDA.LoadTeamMember(1, "ID1", Status.Normal).TeamWorkerType);
            TeamMemberDA.ClearTeamLeaderByTeam("T1");
            Assert.Equal(TeamWorkerType.Member, TeamMemberDA.LoadTeamMember("M1").TeamWorkerType);
            Assert.Equal(1, WorkerMasterDA.GetEntryCountByTeamDataId(5).Single().EntryCount);
            TeamMasterDA.DeleteTeamMaster("T1");
            Assert.Empty(TeamMasterDA.QueryTeamMaster(null));
            Assert.Equal(0, TeamMemberDA.GetTeamMemberCount());
        }

        [Fact]
        public void SubContractorsAndProject()
        {
            AreaDA.InsertArea(new Area { Code = "11", SortCode = "11", Name = "BJ" });
            SubContractorInfoDA.BatchInsertSubContractorInfo(new List<SubContractorInfo> {
                new SubContractorInfo { SysNo = 5, SubContractorName = "Alpha", Pinyin = "alp", AreaCode = "11", RegisterMoney = 12.5m, Status = Status.Normal },
                new SubContractorInfo { SysNo = 6, SubContractorName = "Beta", Status = Status.Normal } });
            SubContractorInfoDA.BatchInsertSubContractorInfo(new List<SubContractorInfo> { new SubContractorInfo { SysNo = 6, SubContractorName = "Beta2", Status = Status.Normal } });
            var sub = SubContractorInfoDA.QuerySubContractorInfo("alp").Single();
            Assert.Equal("BJ", sub.AreaName);
            Assert.Equal(12.5m, sub.RegisterMoney);
            Assert.Equal("Beta2", SubContractorInfoDA.LoadSubContractorInfo(6).SubContractorName);

            ProjectDA.InsertProject(new Project { SysNo = 100, ProjectCode = "P1" });
            Project_SubContractorDA.InsertProjectSubContractor(new Project_SubContractor { ProjectSysNo = 100, SubContractorSysNo = 5, ContractorType = 1 });
            Assert.Equal(100, ProjectDA.GetProjectList().Single().ProjectSysNo);
            Assert.Equal("Alpha", Project_SubContractorDA.GetSubContractorByProjectSysNo(100).Single().SubContractorName);

            var pm = new ProjectMaster { ProjectCode = "P1", AreaCode = "11", TotalContractAmt = 1.5m, StartDate = new DateTime(2020, 1, 2) };
            ProjectMasterDA.InsertProjectSummary(pm);
            ProjectMasterDA.UpdateProjectMasterInfo(pm);
            var master = ProjectMasterDA.LoadProjectMaster();
            Assert.Equal(1.5m, master.TotalContractAmt);
            Assert.Equal(new DateTime(2020, 1, 2), master.StartDate);
        }

        [Fact]
        public void PayRollAndDetail()
        {
            PayRollDA.InsertPayRoll(new PayRoll { SysNo = 9, SubContractorSysNo = 5, PayMonth = new DateTime(2024, 3, 1), DataID = "PR", PayRollStatus = 1 });
            PayRollDetailDA.InsertPayRollDetail(new PayRollDetail { SysNo = 1, PayRollSysNo = 9, IDCardType = Id, IDCardNumber = "ID1", WorkerName = "Zhang", TotalPayAmount = 100.5m, DataID = "D1" });
            PayRollDetailDA.InsertPayRollDetail(new PayRollDetail { SysNo = 2, PayRollSysNo = 9, IDCardType = Id, IDCardNumber = "ID2", WorkerName = "Li", TotalPayAmount = 50m, DataID = "D2" });
            PayRollDetailDA.DeletePayRollDetail(2);
            var pay = PayRollDA.QueryPayRollList(new QF_PayRoll { SubContractorSysNo = 5, PayMonthFrom = "2024-03-01", PayMonthTo = "2024-04-01" }).Single();
            Assert.Equal(100.5m, pay.TotalAmount);
            Assert.Equal(new DateTime(2024, 3, 1), pay.PayMonth);
            Assert.Equal("ID1", PayRollDetailDA.GetPayRollDetailList(new QF_PayRollDetail { PayRollSysNo = 9, KeywordType = 1, SelectVal = "Zh" }).Single().IDCardNumber);
            PayRollDA.DeletePayRoll(9);
            Assert.Empty(PayRollDA.QueryPayRollList(new QF_PayRoll()));
            Assert.Equal(2, PayRollDetailDA.GetAllNotUploadPayRollDetail().Count(d => d.Status == Status.Delete));
        }

        [Fact]
        public void Training()
        {
            Dict(4, "AQJY", "Safety");
            ProjectTrainingDA.InsertProjectTraining(new ProjectTraining { TrainingName = "Entry", TrainingTypeSysNo = 4, TrainingTime = DateTime.Now.AddDays(-1), TrainingDuration = 1.5m, Workers = "[{\"IDCardType\":1,\"IDCardNumber\":\"ID1\"}]", DataID = "PT" });
            var t = ProjectTrainingDA.QueryProjectTraining(new ProjectTraining { TrainingName = "Ent" }).Single();
            Assert.Equal("Safety", t.TrainingTypeSysNoStr);
            Assert.Equal(1.5m, t.TrainingDuration);
            Assert.Equal(new WorkerTrainingImport { IDCardType = Id, IDCardNumber = "ID1" }, ProjectTrainingDA.GetAQJYTrainging(7, "AQJY").Single());
            ProjectTrainingDA.InserDownloadData(new List<ProjectTraining> { new ProjectTraining { TrainingName = "New", TrainingTime = DateTime.Now, DataID = "PT", Status = Status.Normal } });
            Assert.Equal("New", ProjectTrainingDA.LoadProjectTraining(Status.Normal).Single().TrainingName);
        }

        [Fact]
        public void AttendanceAndLastAttendance()
        {
            var w = Worker("ID1", "Zhang", "C1", "T1", 5);
            var t1 = DateTime.Today.AddHours(8);
            var a = new WorkerAttendance { WorkerSysNo = w.SysNo, IDCardType = Id, IDCardNumber = "ID1", CheckTime = t1, CheckType = CheckType.In, CheckChannel = "G1", DataID = "A1" };
            Assert.True(WorkerAttendanceDA.InsertWorkerAttendance(a) > 0);
            Assert.Equal(0, WorkerAttendanceDA.InsertWorkerAttendance(a));
            WorkerAttendanceDA.InsertWorkerAttendance(new WorkerAttendance { WorkerSysNo = w.SysNo, IDCardType = Id, IDCardNumber = "ID1", CheckTime = t1.AddHours(1), CheckType = CheckType.In, CheckChannel = "G2", DataID = "A2" });

            var last = WorkerAttendanceDA.GetLastRecord("C1");
            Assert.Equal(t1.AddHours(1), last.CheckTime);
            Assert.Equal("G2", last.CheckChannel);
            Assert.Equal(t1.AddHours(1), WorkerAttendanceDA.GetAllNotUploadLastWorkerAttendance().Single().FinalAttendance);
            Assert.Equal(CheckType.In, WorkerAttendanceDA.GetWorkingCount().Single().CheckType);
            Assert.Equal(t1.AddHours(1), WorkerAttendanceDA.GetWorkerAttendance(DateTime.Today).Single().CheckTime);
            Assert.Equal(1, WorkerAttendanceDA.GetWorkerAttendanceTotalByDay(DateTime.Today.ToString("yyyy-MM-dd"), DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")));
            Assert.Equal("Zhang", WorkerAttendanceDA.QueryWorkerAttendance(new QF_WorkerAttendance { SubNo = 5, DatetimeForm = t1, DatetimeTo = t1.AddHours(1), PageSize = 10 }).Single().WorkerName);
            Assert.Equal(t1.AddHours(1), WorkerAttendanceDA.GetOverTimeAttendance(-1).Single().CheckTime);
        }

        [Fact]
        public void HardwareAndIDCardReaderConfig()
        {
            HardwareConfigDA.InsertHardwareConfig(new HardwareConfig { HardwareType = DoorType.WCommUdp, HardwareSN = "SN1", IsEnable = YesOrNo.Yes, ConfigValue = "{\"IP\":\"127.0.0.1\",\"DoorArea\":1}" });
            HardwareConfigDA.InsertHardwareConfig(new HardwareConfig { HardwareType = DoorType.Hanvon, HardwareSN = "SN2", IsEnable = YesOrNo.Yes, ConfigValue = "{}" });
            var hw = HardwareConfigDA.LoadHardwareConfig("SN1");
            Assert.Equal(DoorType.WCommUdp, hw.HardwareType);
            Assert.Equal(DoorAreaType.Life, hw.HardwareConfigValue.DoorArea);
            HardwareConfigDA.UpdateOtherTypeDisable((int)DoorType.WCommUdp);
            HardwareConfigDA.SetHost(YesOrNo.Yes, hw.SysNo);
            Assert.Equal("SN1", HardwareConfigDA.QueryEnabledHardwareConfig().Single().HardwareSN);
            Assert.Equal(YesOrNo.Yes, HardwareConfigDA.QueryHardwareConfig().First().IsHost);

            IDCardReaderConfigDA.InsertIDCardReaderConfig(new IDCardReaderConfig { IDCardReaderType = (IDCardReaderType)2, IsEnable = YesOrNo.Yes, ConfigValue = "{}" });
            IDCardReaderConfigDA.InsertIDCardReaderConfig(new IDCardReaderConfig { IDCardReaderType = (IDCardReaderType)3, IsEnable = YesOrNo.Yes, ConfigValue = "{}" });
            IDCardReaderConfigDA.UpdateOtherTypeDisable(3);
            Assert.Equal((IDCardReaderType)3, IDCardReaderConfigDA.LoadEnabledIDCardReaderConfig().IDCardReaderType);
        }

        [Fact]
        public void UsersRolesAndLogin()
        {
            var des = new Sym_DES();
            int role = Sys_RoleDA.InsertSys_Role(new Sys_Role { RoleName = "Admin", RoleCode = "admin" });
            int user = Sys_UserDA.InsertSys_User(new Sys_User { UserName = "A", LoginName = des.Encrypt("admin"), Pwd = des.Encrypt("123"), InDate = DateTime.Now, Status = Status.Normal });
            Sys_UserRoleDA.InsertSys_UserRole(new Sys_UserRole { UserSysNo = user, RoleSysNo = role });
            Assert.Equal("admin", Sys_UserDA.Login("admin", "123").RoleCode);
            Assert.Equal("Admin", Sys_UserDA.LoadSys_User(user).RoleName);
            Assert.Equal(role, Sys_UserDA.LoadList().Single().RoleSysNo);
            Sys_UserDA.DeleteSys_User(user);
            Assert.Empty(Sys_UserDA.LoadList());
        }

        [Fact]
        public void DoorAreas()
        {
            Worker("ID1", "Zhang", "C1");
            Worker("ID2", "Li", "C2");
            WorkerDoorAreaDA.InsertWorkerDoorArea(new WorkerDoorArea { IDCardType = Id, IDCardNumber = "ID1", DoorAreaType = DoorAreaType.Life });
            WorkerDoorAreaDA.InsertWorkerDoorArea(new WorkerDoorArea { IDCardType = Id, IDCardNumber = "ID1", DoorAreaType = DoorAreaType.Worker });
            var summary = WorkerDoorAreaDA.QueryWorkerDoorAreaSummary(new WorkerDoorAreaFilter { DoorArea = DoorAreaType.Life }).Single();
            Assert.Equal("Zhang", summary.WorkerName);
            Assert.Equal(1, summary.WorkerArea);
            WorkerDoorAreaDA.DeleteWorkerDoorArea(new WorkerDoorArea { IDCardType = Id, IDCardNumber = "ID1", DoorAreaType = DoorAreaType.Life });
            Assert.Equal(DoorAreaType.Worker, WorkerDoorAreaDA.QueryWorkerDoorArea(new WorkerDoorAreaFilter { IDCardNumber = "ID1" }).Single().DoorAreaType);
        }

        [Fact]
        public void FaceInfo()
        {
            var w1 = Worker("ID1", "Zhang");
            Worker("ID2", "Li");
            int sysNo = FaceInfoDA.InsertFaceService(new FaceEntity { FacesetId = "S", FaceId = "F1", UserData = "ID1", FilePath = "a.jpg" });
            var face = FaceInfoDA.GetFaceInfoByIdCard("ID1");
            Assert.Equal(sysNo, face.SysNo);
            face.FaceId = "F2";
            Assert.Equal(1, FaceInfoDA.UpdateFaceService(face));
            Assert.Equal("F2", FaceInfoDA.LoadFaceService(w1.SysNo).FaceId);
            Assert.Equal("ID2", FaceInfoDA.GetUnLoadWorker().Single().IDCardNumber);
            Assert.Equal(1, FaceInfoDA.DeleteByUserData("ID1"));
        }

        [Fact]
        public void TableAndColumnChecks()
        {
            Assert.True(TableDA.TableExist("WorkerMaster"));
            Assert.False(TableDA.IsColumnsExist("WorkerMaster", "Extra"));
            TableDA.AddColumn("WorkerMaster", "Extra", "INT");
            Assert.True(TableDA.IsColumnsExist("WorkerMaster", "Extra"));
            int jobs = JobGetDataLogDA.GetAllLogList().Count;
            TableDA.AddDownloadTask();
            Assert.Equal(jobs, JobGetDataLogDA.GetAllLogList().Count);
        }
    }
}
