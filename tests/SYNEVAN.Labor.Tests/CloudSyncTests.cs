using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.MgtService;
using SYNEVAN.Labor.MgtService.OpenAPI;
using SYNEVAN.Labor.Stubs;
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
        private readonly CloudPlatform cloud = new CloudPlatform(18790, Code, Secret);

        public CloudSyncTests()
        {
            TestDatabase.Reset();
            new ProjectMasterService().InsertProjectSummary(new ProjectMaster { ProjectCode = Code, SecretKey = Secret, ContractorCode = "C01" });
            GlobalData.Init();
            cloud.Start();
        }

        public void Dispose() => cloud.Stop();

        private static long Count(string table) => (long)TestDatabase.Scalar("select count(*) from " + table);

        private static string At(int minutes) => new DateTime(2024, 3, 15, 10, 0, 0).AddMinutes(minutes).ToString("yyyy-MM-ddTHH:mm:ss");

        [Fact]
        public void CloudSync_DownloadStoresRowsAndMovesWatermarks()
        {
            cloud.Put("Project.GetProjectMaster", new { ProjectCode = Code, ContractorCode = "C01", ProjectName = "Cloud site" });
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
            cloud.Put("Project.GetWorkerBadRecord", new { DataID = "WB1", IDCardType = 1, IDCardNumber = "W00", Reason = "迟到", OccurrenceDate = At(0), Status = 1, EditDate = At(3) });
            cloud.Put("Project.GetWorkerGoodRecords", new { DataID = "WG1", IDCardType = 1, IDCardNumber = "W00", Details = "好", OccurrenceDate = At(0), Status = 1, InDate = At(3) });
            cloud.Put("Project.GetTeamBadRecords", new { DataID = "TB1", TeamDataID = "T1", Reason = "乱", OccurrenceDate = At(0), Status = 1, InDate = At(3) });
            cloud.Put("Project.GetTeamGoodRecords", new { DataID = "TG1", TeamDataID = "T1", Details = "好", OccurrenceDate = At(0), Status = 1, InDate = At(3) });
            cloud.Put("Project.GetCancelCardRecords", new { DataID = "CC1", IDCardType = 1, IDCardNumber = "W00", Reason = 1, CardNumber = "1001", InDate = At(3) });
            cloud.Put("Project.GetProjectSubContractorService", new { ProjectSysNo = 1, SubContractorSysNo = 7, ContractorType = 1, InDate = At(3) });
            cloud.Put("Project.GetProjectService", new { SysNo = 1, ProjectSysNo = 1, ProjectCode = Code, ParentProjectSysNo = 0, InDate = At(3) });
            for (int i = 0; i < 25; i++)
            {
                cloud.Put("Common.GetWorkerInfoList", new
                {
                    ProjectWorkerInfo = new { WorkerName = "工人" + i, Pinyin = "GR", IDCardType = 1, IDCardNumber = "W" + i.ToString("00"), Nation = "汉", Address = "北京", WorkTypeCode = "010", SubContractorSysNo = 7, SubContractorName = "甲公司", Status = 1, InDate = At(10 + i) },
                    WorkerCredentialsList = new[] { new { DataID = "CR" + i, CredentialName = "上岗证", IDCardType = 1, IDCardNumber = "W" + i.ToString("00"), Status = 1 } },
                });
                cloud.Put("Common.GetWorkerBlackList", new { DataID = "BL" + i, IDCardType = 1, IDCardNumber = "B" + i, BlackReason = "违规", Status = 1, InDate = At(0), EditDate = At(40 + i) });
            }

            foreach (JobGetDataLog log in GlobalData.JobGetDataLogList.ToList())
                APIManageService.GetData(log);

            var counts = new Dictionary<string, long>
            {
                ["WorkTypeDict"] = 1, ["CommonDictType"] = 1, ["CommonDict"] = 1, ["CommonConfig"] = 1, ["Area"] = 1, ["SubContractorInfo"] = 1,
                ["PayRoll"] = 1, ["PayRollDetail"] = 1, ["TeamMaster"] = 1, ["TeamMember"] = 1, ["ProjectTraining"] = 1, ["WorkerBadRecords"] = 1,
                ["WorkerGoodRecords"] = 1, ["TeamBadRecords"] = 1, ["TeamGoodRecords"] = 1, ["CancelCardRecords"] = 1, ["ProjectSubContractor"] = 1,
                ["Project"] = 1, ["WorkerMaster"] = 25, ["WorkerCredentials"] = 25, ["WorkerBlackList"] = 25,
            };
            Assert.Equal(counts, counts.ToDictionary(c => c.Key, c => Count(c.Key)));
            Assert.Equal("Cloud site", TestDatabase.Scalar("select ProjectName from ProjectMaster"));
            // every job moved its watermark past the shipped 2016-01-01
            Assert.Equal(0L, (long)TestDatabase.Scalar("select count(*) from JobGetDataLog where LastGetDataTime like '2016-01-01%'"));
            Assert.Equal("2024-03-15 10:03:01", TestDatabase.Scalar("select LastGetDataTime from JobGetDataLog where DataKey='GetWorkerBadRecords'"));
            // paged jobs: the last page's newest worker (no second added) and blacklist row (+1 s)
            Assert.Equal("2024-03-15 10:34:00", TestDatabase.Scalar("select LastGetDataTime from JobGetDataLog where DataKey='WorkerInfoList'"));
            Assert.Equal("2024-03-15 11:04:01", TestDatabase.Scalar("select LastGetDataTime from JobGetDataLog where DataKey='WorkerBlackLists'"));
        }
    }
}
