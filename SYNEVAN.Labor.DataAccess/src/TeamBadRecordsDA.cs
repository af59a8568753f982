/*
 * Stores and reads rows of the TeamBadRecords table, running each SQL statement through
 * DataCommand with an entity's values or single values bound as parameters. A record is reached in
 * two ways: by SysNo, the row id the insert returns, or by DataID, the string key used for upload
 * marking and existence checks. Deleting is soft: the row stays in the table with Status -999 and
 * UploadFlag 3. Queries that filter Status >= 0 then hide it, while the not-uploaded query still
 * returns it. UploadFlag 1 marks a row as uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Labor.DataAccess;

namespace SYNEVAN.Labor.DataAccess
{
    /// DataAccess层——‘班组不良记录’
    public class TeamBadRecordsDA
    {
        /// <summary>
        /// 插入不良记录表
        /// </summary>
        /// <param name="entity">不良动态历史实体</param>
        public static int InsertTeamBadRecords(TeamBadRecords entity)
        {
            // Two statements run in one command: the INSERT, then SELECT LAST_INSERT_ROWID(),
            // whose value ExecuteScalar returns as the new row's SysNo. InDate comes from SQLite's
            // local clock rather than the entity, and EditUserName and EditDate are left unset.
            string strSQL =
                @"INSERT INTO TeamBadRecords
                (
                [TeamDataID],
                [TeamName],
                [ContractorCode],
                [SubContractorSysNo],
                [BadRecordType],
                [BadRecordLevelType],
                [OccurrenceDate],
                [Reason],
                [ProcessResult],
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
                @BadRecordType,
                @BadRecordLevelType,
                @OccurrenceDate,
                @Reason,
                @ProcessResult,
                @Source,
                @UploadFlag,
                @Status,
                @DataID,
                @InUserName,
                (datetime('now', 'localtime'))  
                );
                Select LAST_INSERT_ROWID(); 
                ";

            var cmd = new DataCommand(strSQL);

            cmd.SetParameter(entity);

            var sysNo = cmd.ExecuteScalar<int>();

            return sysNo;
        }

        /// <summary>
        /// 更新不良记录表
        /// </summary>
        /// <param name="entity">用于更新的entity</param>
        public static void UpdateTeamBadRecords(TeamBadRecords entity)
        {
            // Matches on SysNo and rewrites the business, upload, status and DataID columns from
            // the entity. EditDate is set to the current local time, and InUserName and InDate are
            // left as they were. A SysNo that matches no row changes nothing.
            string strSQL =
                @"UPDATE TeamBadRecords SET 
                [TeamDataID] = @TeamDataID,
                [TeamName] = @TeamName,
                [ContractorCode] = @ContractorCode,
                [SubContractorSysNo] = @SubContractorSysNo,
                [BadRecordType] = @BadRecordType,
                [BadRecordLevelType] = @BadRecordLevelType,
                [OccurrenceDate] = @OccurrenceDate,
                [Reason] = @Reason,
                [ProcessResult] = @ProcessResult,
                [Source] = @Source,
                [UploadFlag] = @UploadFlag,
                [Status] = @Status,
                [DataID] = @DataID,
                [EditUserName] = @EditUserName,
                [EditDate] = (datetime('now', 'localtime'))
            WHERE SysNo = @SysNo";

            var cmd = new DataCommand(strSQL);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新团队奖惩对象上传标识
        /// </summary>
        public static void UpdateTeamBadRecordsUploadFlag(string dataID)
        {
            // Sets UploadFlag to 1 and the editor to 'job' on every row with this DataID, so if
            // several rows share the DataID, all of them are marked.
            String strSQL = @"UPDATE TeamBadRecords 
                                 SET [UploadFlag] = 1,
                                     [EditUserName] = 'job',
                                     [EditDate] = (datetime('now', 'localtime'))
                               WHERE DataID = @DataID";

            var cmd = new DataCommand(strSQL);

            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除不良
        /// </summary>
        /// <param name="sysNo">不良编号</param>
        public static void DeleteTeamBadRecords(int sysNo, String editUserName)
        {
            // The row is kept with Status -999 and UploadFlag 3. QueryTeamBadRecords (Status >= 0)
            // stops showing it, while GetAllNotUploadTeamBadRecords (UploadFlag <> 1) still picks
            // it up.
            string strSQL = @"UPDATE TeamBadRecords 
                                 SET Status=-999,
                                     UploadFlag=3,
                                     [EditUserName] = @EditUserName,
                                     [EditDate] = (datetime('now', 'localtime'))
                               WHERE SysNo = @SysNo";
            var cmd = new DataCommand(strSQL);

            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);

            cmd.SetParameter("@EditUserName", DbType.String, editUserName);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 通过ID是否存在该不良实体
        /// </summary>
        /// <param name="DataID">GUID的DataID</param>
        /// <returns>成功</returns>
        public static bool ExistByDataID(String DataID)
        {
            // Status is not filtered, so a soft-deleted row with this DataID still counts as
            // existing.
            string strSQL = "SELECT SysNo FROM TeamBadRecords WHERE DataID=@DataID";

            var cmd = new DataCommand(strSQL);

            cmd.SetParameter("@DataID", DbType.String, DataID);

            // A match counts only when the SysNo read back is above zero.
            int sysNo = cmd.ExecuteScalar<int>();
            return sysNo > 0;
        }

        /// <summary>
        /// 加载单个TeamBadRecords实体
        /// </summary>
        /// <param name="sysNo">不良编号</param>
        /// <returns></returns>
        public static TeamBadRecords LoadTeamBadRecords(int sysNo)
        {

            var cmd = new DataCommand("select *  FROM TeamBadRecords WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);

            var entity = cmd.ExecuteEntity<TeamBadRecords>();

            return entity;
        }

        /// <summary>
        /// 查询不良详情
        /// </summary>
        /// <param name="subContractorSysNo">承包商编号</param>
        /// <returns></returns>
        public static List<TeamBadRecords> QueryTeamBadRecords(int subContractorSysNo)
        {
            // The INNER JOIN drops records whose TeamDataID has no TeamMaster row. The two LEFT
            // JOINs to CommonDict keep records that have no dictionary match and leave their label
            // columns NULL. Soft-deleted rows (Status -999) are excluded, and results come newest
            // InDate first.
            string strSQL =
                @"SELECT tb.*, tm.SysNo as TeamSysNo, tm.TeamType, cdl.DictName AS BadRecordLevelTypeStr, cdt.DictName AS BadRecordTypeStr 
                             FROM TeamBadRecords tb
                              INNER JOIN TeamMaster tm         
                                ON tb.TeamDataID = tm.DataID
                              LEFT JOIN CommonDict cdl
                                ON tb.BadRecordLevelType = cdl.SysNo
                              LEFT JOIN CommonDict cdt
                                ON tb.BadRecordType = cdt.SysNo
                                   WHERE tb.Status >= 0 
                                         #DynamicParameters#
                            order by tb.indate desc";

            var cmd = new DataCommand(strSQL);

            //动态参数 
            if (subContractorSysNo > 0)
            {
                // The condition is added only for a positive number, so 0 or a negative value
                // returns records for every sub-contractor. It filters on the team's
                // TeamMaster.SubContractorSysNo, not on the record's own SubContractorSysNo.
                cmd.SetDynamicParameter(@"tm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, subContractorSysNo);
            }

            // The marker names the spot in the SQL where the conditions set above are placed.
            var entityList = cmd.ExecuteEntityList<TeamBadRecords>("#DynamicParameters#");
            return entityList;
        }

        /// <summary>
        /// 查询所有未上传数据
        /// </summary>
        /// <returns></returns>
        public static List<TeamBadRecords> GetAllNotUploadTeamBadRecords()
        {
            // UploadFlag <> 1 matches both never-uploaded rows and soft-deleted rows (UploadFlag
            // 3). A row with a NULL UploadFlag makes the comparison NULL, so it is not returned.
            string strSQL = "SELECT * FROM TeamBadRecords WHERE UploadFlag <> 1 #DynamicParameters#";

            var cmd = new DataCommand(strSQL);

            var entityList = cmd.ExecuteEntityList<TeamBadRecords>("#DynamicParameters#");
            return entityList;
        }

        /// <summary>
        /// 通过dataid查询不良详情
        /// 
        /// </summary>
        /// <param name="dataId">DataID</param>
        /// <returns></returns>
        public static TeamBadRecords LoadTeamBadRecordsByDataId(string dataId)
        {

            // SQLite identifiers are case-insensitive, so dataid refers to the DataID column.
            var cmd = new DataCommand("select *  FROM TeamBadRecords WHERE dataid = @DataId");
            cmd.SetParameter("@DataId", DbType.String, dataId);

            var entity = cmd.ExecuteEntity<TeamBadRecords>();

            return entity;
        }

        /// <summary>
        /// 通过状态查询TeamBadRecords列表
        /// 
        /// </summary>
        /// <param name="status">状态</param>
        /// <returns></returns>
        public static List<TeamBadRecords> LoadTeamBadRecordsByStatus(Status status)
        {

            // The enum's integer value is written into the SQL text, so a status whose value is 1
            // yields where status=1.
            var cmd = new DataCommand("select * from TeamBadRecords where status=" + (int)status);

            return cmd.ExecuteEntityList<TeamBadRecords>();
        }
    }
}
