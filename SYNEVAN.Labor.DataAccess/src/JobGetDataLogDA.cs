/*
 * Tracks, for each data key, when a job last fetched data and how many records it got, in the
 * JobGetDataLog table. AddJobGetDataLog registers a key once by checking for it and inserting only
 * when it is absent, which creates a row with a count of 0 and a fixed starting time.
 * UpdateJobGetDataLog later overwrites both values for that key. New SysNo values come from the
 * current row count, so the first key gets 1, the next 2, and so on.
 */
namespace SYNEVAN.Labor.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using SYNEVAN.Labor.Entity;
    /// <summary>
    /// 作业获取数据日志逻辑处理
    /// </summary>
    public class JobGetDataLogDA
    {


        /// <summary>
        /// 获取所有作业获取数据日志
        /// </summary>
        public static List<JobGetDataLog> GetAllLogList()
        {
            // Ordered by SysNo, which InsertJobGetDataLog assigns as the row count plus one.
            const string Sql = @"SELECT * FROM JobGetDataLog ORDER BY SysNo";
            DataCommand command = new DataCommand(Sql);
            var listResult = command.ExecuteEntityList<JobGetDataLog>();
            return listResult;
        }

        /// <summary>
        /// 修改作业获取数据日志
        /// </summary>
        /// <param name="DataKey">数据键</param>
        /// <param name="LastGetDataTime">最后获取数据时间</param>
        /// <param name="DataCount">数据条数</param>
        public static void UpdateJobGetDataLog(string DataKey, DateTime LastGetDataTime, int DataCount)
        {
            // A key that was never registered matches no row, so the update does nothing;
            // AddJobGetDataLog has to run first for that key.
            const string Sql = @"UPDATE JobGetDataLog SET LastGetDataTime=@LastGetDataTime,DataCount=@DataCount  WHERE DataKey=@DataKey";
            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@DataKey", DbType.String, DataKey);
            command.SetParameter("@LastGetDataTime", DbType.DateTime, LastGetDataTime);
            command.SetParameter("@DataCount", DbType.Int32, DataCount);
            command.ExecuteNonQuery();
        }
        /// <summary>
        /// 添加作业获取日志数据
        /// </summary>
        public static void AddJobGetDataLog(string dataKey, string desc)
        {
            // The check and the insert are two separate commands, so the key is inserted only when
            // the lookup finds nothing. Calling this again for a registered key leaves its name,
            // time and count unchanged.
            var exist = IsExistDataKey(dataKey);
            if (!exist)
            {
                InsertJobGetDataLog(dataKey, desc);
            }
        }

        private static bool IsExistDataKey(string dataKey)
        {
            string Sql = "select * from JobGetDataLog where DataKey=@DataKey";
            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@DataKey", DbType.String, dataKey);

            // Existence is taken as a positive value in the first column of the first matching
            // row, and no matching row is expected to read as 0.
            var result = command.ExecuteScalar<int>();

            return result > 0;

        }

        /// <summary>
        /// 添加作业获取数据日志
        /// </summary>
        private static int InsertJobGetDataLog(string dataKey, string dataName)
        {
            const string Sql = @"INSERT INTO JobGetDataLog (
                              SysNo,
                              DataKey,
                              DataName,
                              LastGetDataTime,
                              DataCount
                          )
                          VALUES (
                              @SysNo,
                              @DataKey,
                              @DataName,
                              @LastGetDataTime,
                             0
                          );
Select LAST_INSERT_ROWID();";
            // SysNo is the current row count plus one; for example, with 3 rows registered, the
            // new key gets SysNo 4.
            int sysno = (GetRowCount() + 1);
            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@SysNo", DbType.Int32, sysno);
            command.SetParameter("@DataKey", DbType.String, dataKey);
            command.SetParameter("@DataName", DbType.String, dataName);
            // A fixed starting timestamp is stored instead of the current time, and DataCount
            // starts at 0 directly in the SQL.
            command.SetParameter("@LastGetDataTime", DbType.DateTime, "2016-01-01 00:00:00");
            int result = command.ExecuteNonQuery();
            return result;
        }


        /// <summary>
        /// 获取所在行数
        /// </summary>
        private static int GetRowCount()
        {
            const string Sql = @"select count(1) from  JobGetDataLog ";
            DataCommand command = new DataCommand(Sql);


            var result = command.ExecuteScalar<int>();



            return result;
        }


    }
}
