/*
 * Tests the hardware, ID card reader, door area and attendance services through the Svc and
 * NewWorker helpers imported from WorkerServiceTests. Each test resets the database and checks how
 * inserts, upserts and disables show up in GlobalData, in query order and in report counts.
 * Service validation is checked by the BusinessException message that comes back. The Database
 * collection keeps these tests from running in parallel with other tests in that collection.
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
    /// <summary>Door and ID card reader configuration, door areas, attendance queries and reports of the service layer (MgtService).</summary>
    [Collection("Database")]
    public class DeviceServiceTests
    {
        public DeviceServiceTests() { TestDatabase.Reset(); }

        /// <summary>
        /// Builds an enabled door whose ConfigValue JSON holds the IP, a device name made from the
        /// serial, and the door area as its number.
        /// </summary>
        private static HardwareConfig Door(string sn, DoorAreaType area, DoorType type = DoorType.WCommUdp)
        {
            return new HardwareConfig { HardwareSN = sn, HardwareType = type, IsEnable = YesOrNo.Yes, ConfigValue = "{\"IP\":\"127.0.0.1\",\"DeviceName\":\"门" + sn + "\",\"DoorArea\":" + (int)area + "}" };
        }

        [Fact]
        public void DoorConfig_UpsertHostDisableAndAreaLists()
        {
            var svc = Svc<HardwareConfigService>();
            svc.InsertOrUpdate(Door("101", DoorAreaType.Worker));
            svc.InsertOrUpdate(Door("102", DoorAreaType.Life));
            svc.InsertOrUpdate(Door("103", DoorAreaType.Office));
            // Upserting serial 101 twice leaves three doors, which matches the HardWareCount of 3
            // below.
            svc.InsertOrUpdate(Door("101", DoorAreaType.Worker));                          // same serial: updated, not added
            Svc<ProjectMasterService>().InsertProjectSummary(new ProjectMaster { ProjectCode = "P1", SecretKey = "k" });
            GlobalData.Init();
            Assert.Equal((3, 8), (GlobalData.ProjectInfo.HardWareCount, GlobalData.ProjectInfo.CardNumberLength));
            Assert.Equal(new[] { "101", "102", "103" }, GlobalData.DoorConfigs.Select(d => d.HardwareSN).OrderBy(x => x));
            Assert.Equal(("101", "102", "103"), (GlobalData.WorkerAreaDoorConfigs.Single().HardwareSN, GlobalData.LifeAreaDoorConfigs.Single().HardwareSN, GlobalData.OfficeAreaDoorConfigs.Single().HardwareSN));
            Assert.True(GlobalData.WorkerAreaDoorConfigs.Single().AntiPassback);             // the settings' AntiPassback is 1
            Assert.Equal((DoorType?)DoorType.WCommUdp, GlobalData.DoorConfigType);
            // The IDs are the serials as numbers.
            Assert.Equal(new[] { 101, 102, 103 }, GlobalData.DoorConfigIDs.OrderBy(x => x));

            var d102 = svc.LoadHardwareConfig("102");
            svc.SetHardwareHost(YesOrNo.Yes, d102.SysNo);
            Assert.Equal("102", svc.QueryHardwareConfig().First().HardwareSN);               // host first
            svc.InsertOrUpdate(Door("201", DoorAreaType.Worker, DoorType.Aopu));
            // After the Aopu door is added, UpdateOtherTypeDisable disables the doors of every
            // other type, so GlobalData's door list holds only 201.
            svc.UpdateOtherTypeDisable((int)DoorType.Aopu);
            Assert.Equal("201", GlobalData.DoorConfigs.Single().HardwareSN);
            svc.DeleteHardwareConfig(d102.SysNo);
            // Disabled doors stay in the query. Removing 102 leaves 101, 103 and 201.
            Assert.Equal(3, svc.QueryHardwareConfig().Count);
            Assert.Equal("硬件编码不能为空！", Assert.Throws<BusinessException>(() => svc.InsertHardwareConfig(new HardwareConfig())).Message);
        }

        [Fact]
        public void IDCardReaderConfig_UpsertAndEnabledType()
        {
            var svc = Svc<IDCardReaderConfigService>();
            svc.InsertOrUpdate(new IDCardReaderConfig { IDCardReaderType = (IDCardReaderType)0, IsEnable = YesOrNo.Yes, ConfigValue = "{}" });
            svc.InsertOrUpdate(new IDCardReaderConfig { IDCardReaderType = (IDCardReaderType)1, IsEnable = YesOrNo.Yes, ConfigValue = "{}" });
            // Disabling the other types keeps both rows and leaves type 1 as the enabled reader
            // type.
            svc.UpdateOtherTypeDisable(1);
            Assert.Equal(2, svc.QueryCardReaderConfigConfig().Count);
            Assert.Equal((IDCardReaderType?)1, GlobalData.IDCardReaderConfigType);
            // Upserting type 1 with IsEnable 否 updates that row instead of adding one, so no
            // enabled reader is left and one row remains after type 0 is deleted.
            svc.InsertOrUpdate(new IDCardReaderConfig { IDCardReaderType = (IDCardReaderType)1, IsEnable = YesOrNo.否, ConfigValue = "{}" });
            Assert.Null(GlobalData.IDCardReaderConfig);
            svc.DeleteIDCardReaderConfig(svc.LoadIDCardReaderConfig(0).SysNo);
            Assert.Single(svc.QueryCardReaderConfigConfig());
            Assert.Equal("请传入数据主键！", Assert.Throws<BusinessException>(() => svc.UpdateIDCardReaderConfig(new IDCardReaderConfig())).Message);
        }

        [Fact]
        public void WorkerDoorArea_GrantQueryAndRevoke()
        {
            Svc<WorkerMasterService>().InsertWorkerMaster(NewWorker("A1"));
            Svc<WorkerMasterService>().InsertWorkerMaster(NewWorker("B1", "李四"));
            var svc = Svc<WorkerDoorAreaService>();
            var life = new WorkerDoorArea { IDCardType = (IDCardType)1, IDCardNumber = "A1", DoorAreaType = DoorAreaType.Life, DataID = "W1" };
            // Inserting the same grant twice keeps one row for A1.
            svc.InsertOrLeaveItWorkerDoorArea(life);
            svc.InsertOrLeaveItWorkerDoorArea(life);
            svc.InsertOrLeaveItWorkerDoorArea(new WorkerDoorArea { IDCardType = (IDCardType)1, IDCardNumber = "B1", DoorAreaType = DoorAreaType.Worker, DataID = "W2" });
            Assert.Equal(1, TestDatabase.Scalar("select count(*) from WorkerDoorArea where IDCardNumber=@p0", "A1") is long n ? (int)n : -1);
            // The summary filter uses LifeArea and WorkArea, and finds the workers granted Life
            // and Worker.
            Assert.Equal("A1", svc.QueryWorkerDoorAreaSummary(new WorkerDoorAreaFilter { DoorArea = DoorAreaType.LifeArea }).Single().IDCardNumber);
            Assert.Equal("B1", svc.QueryWorkerDoorAreaSummary(new WorkerDoorAreaFilter { DoorArea = DoorAreaType.WorkArea }).Single().IDCardNumber);
            svc.DeleteWorkerDoorArea(life);
            Assert.Empty(svc.QueryWorkerDoorAreaSummary(new WorkerDoorAreaFilter { DoorArea = DoorAreaType.Life }));
            Assert.Equal("证件编号不能为空！", Assert.Throws<BusinessException>(() => svc.InsertOrLeaveItWorkerDoorArea(new WorkerDoorArea())).Message);
        }

        [Fact]
        public void Attendance_QueriesAndReports()
        {
            var workers = Svc<WorkerMasterService>();
            // A entered three days ago with no exit. B also has an exit date of yesterday.
            var a = NewWorker("A1", card: "9001"); a.EntryTime = DateTime.Today.AddDays(-3);
            var b = NewWorker("B1", "李四", "9002"); b.EntryTime = DateTime.Today.AddDays(-3); b.ExitTime = DateTime.Today.AddDays(-1);
            int sa = workers.InsertWorkerMaster(a), sb = workers.InsertWorkerMaster(b);
            var att = Svc<WorkerAttendanceService>();
            DateTime t = DateTime.Today.AddHours(8);
            att.InsertWorkerAttendance(new WorkerAttendance { WorkerSysNo = sa, IDCardType = (IDCardType)1, IDCardNumber = "A1", CheckTime = t, CheckType = CheckType.In, CheckChannel = "门101", DataID = "K1", Status = Status.Normal });
            att.InsertWorkerAttendance(new WorkerAttendance { WorkerSysNo = sb, IDCardType = (IDCardType)1, IDCardNumber = "B1", CheckTime = t, CheckType = CheckType.In, CheckChannel = "门101", DataID = "K2", Status = Status.Normal });
            att.InsertWorkerAttendance(new WorkerAttendance { WorkerSysNo = sb, IDCardType = (IDCardType)1, IDCardNumber = "B1", CheckTime = t.AddHours(9), CheckType = CheckType.Out, CheckChannel = "门101", DataID = "K3", Status = Status.Normal });

            // Three punches today come from two workers, and the count is 2.
            Assert.Equal(2, att.GetWorkerAttendanceTotalByDay(DateTime.Today.ToString("yyyy-MM-dd"), DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")));
            var rows = att.QueryWorkerAttendance(new QF_WorkerAttendance { IDCardNumber = "B1", PageSize = 10 });
            Assert.Equal(new[] { CheckType.Out, CheckType.In }, rows.Select(r => r.CheckType).ToArray());   // newest first
            Assert.Equal("李四", rows[0].WorkerName);
            // WorkerLastAttendance keeps B's latest exit, 17:00 today, stored as text that is
            // parsed back for the comparison.
            Assert.Equal(t.AddHours(9), TestDatabase.Scalar("select CheckTime from WorkerLastAttendance where WorkerSysNo=@p0 and CheckType=@p1", sb, (int)CheckType.Out) is string s ? DateTime.Parse(s) : DateTime.MinValue);

            var rep = Svc<ReportService>();
            // Two workers have entered. Only A has no exit date. Both punched today.
            Assert.Equal((2, 1, 2), (rep.GetEntryCount(), rep.GetNotExitCount(), rep.GetWorkerAttendance()));
            Assert.Equal("A1", rep.GetWorkingInfo().Single().IDCardNumber);              // B1 went out last
        }
    }
}
