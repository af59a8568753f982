using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using Xunit;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// The DataCommand rules (gaps/002.md 1.2) that the DA jobs rest on: entity binding, conditions, paging, mapping.
    /// </summary>
    public class DataCommandTests
    {
        public DataCommandTests()
        {
            TestDatabase.Reset();
        }

        [Fact]
        public void BindsEntityByName_KeepingManualValues()
        {
            var cmd = new DataCommand("INSERT INTO TeamMember (TeamDataID, IDCardNumber, TeamWorkerType, Status, DataID) VALUES (@teamdataid, @IDCardNumber, @TeamWorkerType, @Status, @DataID)");
            cmd.SetParameter(new TeamMember { TeamDataID = "T1", IDCardNumber = "ID1", TeamWorkerType = TeamWorkerType.Leader, Status = Status.Delete, DataID = null },
                (c, e) => c.SetParameter("@IDCardNumber", DbType.String, "manual"));
            Assert.Equal(1, cmd.ExecuteNonQuery());
            Assert.Equal("T1|manual|1|-999|1", TestDatabase.Scalar("SELECT TeamDataID||'|'||IDCardNumber||'|'||TeamWorkerType||'|'||Status||'|'||(DataID IS NULL) FROM TeamMember"));
        }

        [Fact]
        public void Conditions()
        {
            TestDatabase.Execute("INSERT INTO Area (Code, Name, AreaType, InDate) VALUES ('011', 'O''Neil', 1, '2024-01-01 00:00:00'), ('12', 'B', 2, '2024-01-02 00:00:00'), ('13', 'C', NULL, NULL)");
            Func<Action<DataCommand>, string> names = set =>
            {
                var cmd = new DataCommand("SELECT Code FROM Area WHERE 1=1 #DynamicParameters# ORDER BY Code");
                set(cmd);
                return string.Join(",", cmd.ExecuteEntityList<Area>("#DynamicParameters#").Select(a => a.Code));
            };
            Assert.Equal("011,12,13", names(c => { c.QuerySetCondition("Name", ConditionOperation.Equal, DbType.String, null); c.SetDynamicParameter("Code", ConditionOperation.In, DbType.Int32, new List<int>()); }));
            Assert.Equal("011", names(c => c.QuerySetCondition("Code", ConditionOperation.In, DbType.UInt32, new List<string> { "011" })));
            Assert.Equal("011,13", names(c => c.SetDynamicParameter("Code", ConditionOperation.NotIn, DbType.Int32, new List<int> { 12 })));
            Assert.Equal("011", names(c => c.SetDynamicParameter<string>("Name", ConditionOperation.Like, DbType.String, "'N")));
            Assert.Equal("12", names(c => c.SetDynamicParameter("AreaType", ConditionOperation.Equal, DbType.Int32, (DoorAreaType?)DoorAreaType.Office)));
            Assert.Equal("011,12", names(c => c.QuerySetCondition("InDate", ConditionOperation.MoreThanEqual, DbType.DateTime, "2024-01-01")));
            Assert.Equal("12", names(c => c.QuerySetCondition("AND Name = 'B'")));
        }

        [Fact]
        public void PagesWithTotalAndSortFields()
        {
            for (int i = 0; i < 5; i++)
                TestDatabase.Execute("INSERT INTO Area (Code, AreaType) VALUES ('" + i + "', " + (i % 2) + ")");
            var cmd = new DataCommand("SELECT COUNT(1) FROM Area #STRWHERE#; SELECT * FROM Area #STRWHERE# ORDER BY @SortFields LIMIT (@PageIndex * @PageSize),(@PageSize)");
            cmd.QuerySetCondition("AreaType", ConditionOperation.Equal, DbType.Int32, 0);
            var result = cmd.Query<Area>(new QueryFilter { PageIndex = 1, PageSize = 1, SortFields = "Code DESC" }, "Code");
            Assert.Equal(3, result.recordsTotal);
            Assert.Equal("2", result.data.Single().Code);
        }

        [Fact]
        public void MapsRows()
        {
            TestDatabase.Execute("INSERT INTO WorkerMaster (SysNo, WorkerName, CardStatus, CurrentStatus, Birthday) VALUES (7, 'A', 2, 1, '1990-05-06 07:08:09')");
            TestDatabase.Execute("INSERT INTO WorkerAttendance (WorkerSysNo, CheckTime, CheckType) VALUES (7, '2024-01-01 08:00:00', 1), (7, '2024-01-02 09:00:00', 0)");
            var w = new DataCommand("SELECT wa.SysNo AS SysNo, wm.* FROM WorkerMaster wm JOIN WorkerAttendance wa ON wa.WorkerSysNo = wm.SysNo ORDER BY wa.SysNo").ExecuteEntity<WorkerMaster>();
            Assert.Equal(1, w.SysNo);
            Assert.Equal(CardStatus.Invaid, w.CardStatus);
            Assert.Equal(new DateTime(1990, 5, 6, 7, 8, 9), w.Birthday);
            var a = new DataCommand("SELECT max(CheckTime) AS CheckTime, 2.5 AS Hours, min(CheckType) AS CheckType FROM WorkerAttendance").ExecuteEntity<WorkerAttendance>();
            Assert.Equal(new DateTime(2024, 1, 2, 9, 0, 0), a.CheckTime);
            Assert.Equal(2.5, a.Hours);
            Assert.Equal(CheckType.In, a.CheckType);
        }
    }
}
