/*
 * Stores and reads team good-conduct records in the TeamGoodRecords table through SQL run by
 * DataCommand. Inserts return the new row's SysNo, and updates locate the row by its DataID.
 * Deletion is soft: it sets Status to -999 and UploadFlag to 3 and keeps the row. Rows whose
 * UploadFlag is not 1 are read by GetAllNotUploadTeamGoodRecords, and
 * UpdateTeamGoodRecordsUploadFlag then sets the flag to 1 for each record that was sent. So both
 * new records and soft-deleted ones are passed on until they are marked as uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// All members are static, and each builds its own DataCommand, so calls share no state apart
    /// from the database.
    /// </summary>
    public class TeamGoodRecordsDA
    {
        #region 新增
        /// <summary>
        /// 做功记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static int InsertTeamGoodRecords(TeamGoodRecords entity)
        {
            // InDate comes from SQLite's local clock, not from the entity, and
            // EditUserName/EditDate are left unset. The trailing SELECT LAST_INSERT_ROWID() in the
            // same batch gives the SysNo that the database assigned.
            string sql = @"INSERT INTO TeamGoodRecords
                (
                [TeamDataID],
                [TeamName],
                [ContractorCode],
                [SubContractorSysNo],
                [GoodRecordType],
                [GoodRecordLevelType],
                [OccurrenceDate],
                [Details],
                [Source],
                [UploadFlag],
                [Status],
                [DataID],
                [InUserName],
                [InDate]

                ) 
                VALUES 
                (
                @TeamDataID,
                @TeamName,
                @ContractorCode,
                @SubContractorSysNo,
                @GoodRecordType,
                @GoodRecordLevelType,
                @OccurrenceDate,
                @Details,
                @Source,
                @UploadFlag,
                @Status,
                @DataID,
                @InUserName,
                (datetime('now', 'localtime'))  
                );
Select LAST_INSERT_ROWID(); ";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);

            // The scalar read here is the rowid from the second statement, not an affected-row
            // count.
            int sysNo = cmd.ExecuteScalar<int>();

            return sysNo;
        }

        /// <summary>
        /// 修改做功记录
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateTeamGoodRecords(TeamGoodRecords entity)
        {
            // The row is found by DataID, not SysNo, and DataID is written back to itself.
            // InUserName and InDate are not in the SET list, so they keep their values, and
            // UploadFlag takes whatever the entity carries.
            string sql = @"UPDATE TeamGoodRecords SET 
                [TeamDataID] = @TeamDataID,
                [TeamName] = @TeamName,
                [ContractorCode] = @ContractorCode,
                [SubContractorSysNo] = @SubContractorSysNo,
                [GoodRecordType] = @GoodRecordType,
                [GoodRecordLevelType] = @GoodRecordLevelType,
                [OccurrenceDate] = @OccurrenceDate,
                [Details] = @Details,
                [Source] = @Source,
                [UploadFlag] = @UploadFlag,
                [Status] = @Status,
                [DataID] = @DataID,
                [EditUserName] = @EditUserName,
                [EditDate] = (datetime('now', 'localtime'))
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 上传做功记录
        /// </summary>
        /// <param name="dataID"></param>
        public static void UpdateTeamGoodRecordsUploadFlag(string dataID)
        {
            // Sets the flag to 1, which takes the row out of GetAllNotUploadTeamGoodRecords, and
            // records the literal 'job' as the editor.
            string sql = @"UPDATE TeamGoodRecords 
                              SET [UploadFlag] = 1,
                                  [EditUserName] = 'job',
                                  [EditDate] = (datetime('now', 'localtime'))
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, dataID);
            cmd.ExecuteNonQuery();
        }

        #endregion

        #region 删除
        /// <summary>
        /// 删除做功记录
        /// </summary>
        /// <param name="sysNo"></param>
        public static void DeleteTeamGoodRecords(int sysNo, string editUserName)
        {
            // Soft delete: Status -999 takes the row out of QueryTeamGoodRecords (Status >= 0),
            // and UploadFlag 3 keeps it in the not-uploaded list so the deletion is also sent.
            string sql = @"UPDATE TeamGoodRecords 
                           SET Status=-999,
                               UploadFlag=3,
                               [EditUserName] = @EditUserName,
                               [EditDate] = (datetime('now', 'localtime'))
                         WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.SetParameter("@EditUserName", DbType.String, editUserName);
            cmd.ExecuteNonQuery();
        }

        #endregion

        #region 获取

        /// <summary>
        /// 检查是否存在
        /// </summary>
        /// <param name="DataID"></param>
        /// <returns></returns>
        public static bool ExistByDataID(string DataID)
        {
            // Selects SysNo rather than a count, so the result is true when the first matching
            // row's SysNo is positive.
            string sql = "SELECT SysNo FROM TeamGoodRecords WHERE DataID=@DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);
            int count = cmd.ExecuteScalar<int>();
            return count > 0;
        }

        /// <summary>
        /// 加载做功记录
        /// </summary>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public static TeamGoodRecords LoadTeamGoodRecords(int sysNo)
        {
            // Only rows whose SysNo matches are loaded, and soft-deleted ones are returned as
            // well.
            DataCommand cmd = new DataCommand("SELECT *  FROM TeamGoodRecords WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            TeamGoodRecords entity = cmd.ExecuteEntity<TeamGoodRecords>();
            return entity;
        }

        /// <summary>
        /// 获取符合条件的做功记录
        /// </summary>
        /// <returns></returns>
        public static List<TeamGoodRecords> QueryTeamGoodRecords(int subContractorSysNo)
        {
            // The INNER JOIN leaves out records whose TeamDataID has no TeamMaster row. The two
            // LEFT JOINs to CommonDict only add display names for the type and level, which stay
            // null when no dictionary row matches. Newest InDate comes first.
            string sqlQueryWhere = @"SELECT tg.*, tm.SysNo as TeamSysNo, tm.TeamType, cdl.DictName AS GoodRecordLevelTypeStr, cdt.DictName AS GoodRecordTypeStr 
                             FROM TeamGoodRecords tg
                              INNER JOIN TeamMaster tm         
                                ON tg.TeamDataID = tm.DataID
                              LEFT JOIN CommonDict cdl
                                ON tg.GoodRecordLevelType = cdl.SysNo
                              LEFT JOIN CommonDict cdt
                                ON tg.GoodRecordType = cdt.SysNo
                                   WHERE tg.Status >= 0 
                                         #DynamicParameters# 
                          order by tg.indate desc
";

            DataCommand cmd = new DataCommand(sqlQueryWhere);            
            // A value of 0 or below adds no condition, so records for every subcontractor are
            // returned. A positive value filters on the team's subcontractor, not the record's own
            // SubContractorSysNo column.
            if (subContractorSysNo > 0)
            {
                cmd.SetDynamicParameter("tm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, subContractorSysNo);
            }


            List<TeamGoodRecords> teamGoodRecordsList =
                cmd.ExecuteEntityList<TeamGoodRecords>("#DynamicParameters#");
            return teamGoodRecordsList;
        }

        //查询所有的未上传的记录
        public static List<TeamGoodRecords> GetAllNotUploadTeamGoodRecords()
        {
            // UploadFlag <> 1 takes in both new rows (0) and soft-deleted rows (3). No dynamic
            // condition is set, so the placeholder is passed with nothing to fill it.
            string sql = "SELECT * FROM TeamGoodRecords WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);
            List<TeamGoodRecords> TeamGoodRecordsList = cmd.ExecuteEntityList<TeamGoodRecords>("#DynamicParameters#");
            return TeamGoodRecordsList;
        }

        //根据dataid查询
        public static TeamGoodRecords LoadTeamGoodRecordsByDataId(string dataId)
        {
            // The DataID is matched without a Status check, so a soft-deleted record is still
            // found.
            var sql = "select *  FROM TeamGoodRecords WHERE dataid = @DataId";
            var cmd = new DataCommand(sql);
            cmd.SetParameter("@DataId", DbType.String, dataId);

            TeamGoodRecords entity = cmd.ExecuteEntity<TeamGoodRecords>();
            return entity;
        }

        public static List<TeamGoodRecords> LoadTeamGoodRecordsByStatus(Status status=Status.Normal)
        {
            // The enum's integer value is joined straight into the SQL. With the default
            // Status.Normal, only rows whose status equals that value are returned.
            string sql = "select * from TeamGoodRecords where status=" + (int)status;

            var cmd=new DataCommand(sql);
            List<TeamGoodRecords> list = cmd.ExecuteEntityList<TeamGoodRecords>();
            return list;

        }
        #endregion
    }
}
