/*
 * Checks DataCommand's dynamic conditions and its paged Query directly against the Area table.
 * Each condition is applied to a #DynamicParameters# placeholder and the returned codes are
 * compared, so quotes, percent signs, blank values, empty lists, IN and NOT IN, and nullable enums
 * can each be shown to filter as written. The paging test fills #STRWHERE# in both a count and a
 * page statement.
 */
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
    /// DataCommand's own condition and paging rules, which no DA or service test reaches.
    /// </summary>
    public class DataCommandTests
    {
        public DataCommandTests()
        {
            TestDatabase.Reset();
        }

        [Fact]
        public void Conditions_MatchValuesAsTheyAre()
        {
            TestDatabase.Execute("INSERT INTO Area (Code, Name, AreaType) VALUES (@p0, @p1, @p2), (@p3, @p4, @p5), (@p6, @p7, NULL)", "011", "O'Neil", 1, "12", "50%", 2, "13", "500");
            // Builds a fresh command for each case, lets the case add its conditions, and returns
            // the matching codes comma-joined in Code order.
            Func<Action<DataCommand>, string> names = set =>
            {
                var cmd = new DataCommand("SELECT Code FROM Area WHERE 1=1 #DynamicParameters# ORDER BY Code");
                set(cmd);
                return string.Join(",", cmd.ExecuteEntityList<Area>("#DynamicParameters#").Select(a => a.Code));
            };
            // A blank string and an empty IN list add no condition, so all three rows come back.
            Assert.Equal("011,12,13", names(c => { c.QuerySetCondition("Name", ConditionOperation.Equal, DbType.String, " "); c.SetDynamicParameter("Code", ConditionOperation.In, DbType.Int32, new List<int>()); }));
            Assert.Equal("011", names(c => c.SetDynamicParameter("Name", ConditionOperation.Equal, DbType.String, "O'Neil")));
            // "50%" is compared literally: "500" in row 13 does not match it.
            Assert.Equal("12", names(c => c.SetDynamicParameter("Name", ConditionOperation.Equal, DbType.String, "50%")));
            // Like matches a part of the value: "'N" is found inside "O'Neil".
            Assert.Equal("011", names(c => c.SetDynamicParameter<string>("Name", ConditionOperation.Like, DbType.String, "'N")));
            // The string "011" still matches with its leading zero, even though the DbType given
            // is UInt32.
            Assert.Equal("011", names(c => c.QuerySetCondition("Code", ConditionOperation.In, DbType.UInt32, new List<string> { "011" })));
            Assert.Equal("011,13", names(c => c.SetDynamicParameter("Code", ConditionOperation.NotIn, DbType.Int32, new List<int> { 12 })));
            // The nullable enum is compared as its number. Only row 12 has a matching AreaType,
            // and row 13's NULL never matches.
            Assert.Equal("12", names(c => c.SetDynamicParameter("AreaType", ConditionOperation.Equal, DbType.Int32, (DoorAreaType?)DoorAreaType.Office)));
        }

        [Fact]
        public void Query_PagesWithTotalAndSortFields()
        {
            for (int i = 0; i < 5; i++)
                TestDatabase.Execute("INSERT INTO Area (Code, AreaType) VALUES (@p0, @p1)", i.ToString(), i % 2);
            var cmd = new DataCommand("SELECT COUNT(1) FROM Area #STRWHERE#; SELECT * FROM Area #STRWHERE# ORDER BY @SortFields LIMIT (@PageIndex * @PageSize),(@PageSize)");
            cmd.QuerySetCondition("AreaType", ConditionOperation.Equal, DbType.Int32, 0);
            // Three rows match, sorted as 4, 2, 0. With size 1, page index 1 skips one row, so the
            // page holds "2".
            var result = cmd.Query<Area>(new QueryFilter { PageIndex = 1, PageSize = 1, SortFields = "Code DESC" }, "Code");
            Assert.Equal(3, result.recordsTotal);
            Assert.Equal("2", result.data.Single().Code);
        }
    }
}
