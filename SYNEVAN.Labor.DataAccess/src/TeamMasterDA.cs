/*
 * Reads and writes team records in a SQLite table through DataCommand, which binds either an
 * entity's properties or named values to the SQL parameters. Rows are addressed by their DataID
 * string. Deletion is soft: Status becomes -999 and UploadFlag 3, and the list query keeps only
 * Status above zero, so deleted teams leave lists but still load by DataID. UploadFlag 1 marks a
 * reported team. InitSK backfills the SK column by encrypting each row's DataID, the same value
 * InsertTeamMaster stores for new rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public  class TeamMasterDA
    {
        /// <summary>
        /// 插入劳务组基本信息
        /// </summary>
        /// <param name="entity">插入TeamMaster类</param>
        /// <returns>插入记录的SysNo</returns>
        public static int InsertTeamMaster(TeamMaster entity)
        {
            // SK is derived from DataID and must be set before SetParameter(entity) reads the
            // entity's properties below, or @SK would be bound from its earlier value.
            entity.SK = Utility.CryptoManager.Encrypt(entity.DataID);
            // InDate comes from SQLite's local clock rather than the entity, and the trailing
            // SELECT LAST_INSERT_ROWID() runs in the same command, so the scalar result is the
            // rowid of the row just inserted.
            string sql = @"INSERT INTO TeamMaster
                (
                [TeamType],       
                [ProjectSysNo],                
                [SubContractorSysNo],
                [SubContractorName],
                [TeamName],
                [TeamLeader],
                [TeamLeaderIDCardType],
                [TeamLeaderIDNumber],
                [Contact],
                [Note],
                [Status],
                [UploadFlag],
                [DataID],
                [InUserName],
                [InDate],
[SK]
                ) 
                VALUES 
                (
                @TeamType,   
                @ProjectSysNo,                         
                @SubContractorSysNo,
                @SubContractorName,
                @TeamName,
                @TeamLeader,
                @TeamLeaderIDCardType,
                @TeamLeaderIDNumber,
                @Contact,
                @Note,
                @Status,
                @UploadFlag,
                @DataID,
                @InUserName,
                (datetime('now', 'localtime')),
@SK
                );

                Select LAST_INSERT_ROWID();";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            int result = cmd.ExecuteScalar<int>();
            return result;
        }

        public static int GetTeamMasterCount()
        {
            // Counts every row, soft-deleted teams with Status -999 included.
            string sql = @"SELECT COUNT(1) FROM TeamMaster";
            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteScalar<int>();
        }


        /// <summary>
        /// 修改劳务组基本信息
        /// </summary>
        /// <param name="entity">修改TeamMaster类</param>
        public static void UpdateTeamMaster(TeamMaster entity)
        {
            // Matches on DataID, so the entity must carry an existing DataID; SK, InUserName and
            // InDate are not in the SET list and keep their stored values, and an unmatched DataID
            // changes nothing.
            string sql = @"UPDATE TeamMaster SET 
                [TeamType] = @TeamType, 
                [ProjectSysNo]=@ProjectSysNo,              
                [SubContractorSysNo] = @SubContractorSysNo,
                [SubContractorName] = @SubContractorName,
                [TeamName]=@TeamName,
                [TeamLeader] = @TeamLeader,
                [TeamLeaderIDCardType] = @TeamLeaderIDCardType,
                [TeamLeaderIDNumber] = @TeamLeaderIDNumber,
                [Contact] = @Contact,
                [Note] = @Note,
                [Status] = @Status,
                [UploadFlag] = @UploadFlag
            WHERE DataID = @DataID";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 修改劳务组基本信息为已经上报
        /// </summary>
        /// <param name="dataID">基本信息DataID</param>
        public static void UpdateTeamMasterUploadFlag(string dataID)
        {
            // UploadFlag 1 is the reported state that GetAllNotUploadTeamMaster leaves out.
            string sql = @"UPDATE TeamMaster SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }


        public static bool ExistByDataID(string DataID)
        {
            string sql = "SELECT SysNo FROM TeamMaster WHERE DataID=@DataID";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);
            // ExecuteScalar reads the SysNo of the first matching row, so a positive value means
            // found; Status is not checked, so soft-deleted teams count as existing.
            int result = cmd.ExecuteScalar<int>();
            return result > 0;
        }
        /// <summary>
        /// 根据名字查看是否这个班组的项目
        /// </summary>
        /// <param name="teamName"></param>
        public static bool ExistByTeamName(string teamName)
        {
            // Unlike ExistByDataID, only rows with Status 1 count, so a name held only by deleted
            // teams returns false.
            string sql = "SELECT SysNo FROM TeamMaster WHERE TeamName=@TeamName and Status=1";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@TeamName", DbType.String, teamName);
            int result = cmd.ExecuteScalar<int>();
            return result > 0;
        }

        /// <summary>
        /// 删除劳务组
        /// </summary>
        /// <param name="dataID">劳务组DataID</param>
        public static void DeleteTeamMaster(string dataID)
        {
            // Both statements run in one command: the team and every member whose TeamDataID
            // equals its DataID get Status -999 and UploadFlag 3, so both show up again among the
            // not-uploaded rows; the same dataID is bound twice because the second statement names
            // it @TeamDataID.
            string sql = @"UPDATE TeamMaster set Status=-999,UploadFlag=3 WHERE DataID = @DataID;
    UPDATE TeamMember set Status=-999,UploadFlag=3 WHERE TeamDataID=@TeamDataID";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@DataID", DbType.String, dataID);
            cmd.SetParameter("@TeamDataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// 载入劳务组基本信息
        /// </summary>
        /// <param name="dataID">劳务组DataID</param>
        public static TeamMaster LoadTeamMaster(string dataID)
        {
            // No Status filter, so a soft-deleted team still loads.
            DataCommand cmd = new DataCommand(@"SELECT * FROM TeamMaster WHERE DataID = @DataID");

            cmd.SetParameter("@DataID", DbType.String, dataID);

            TeamMaster entity = cmd.ExecuteEntity<TeamMaster>();

            return entity;
        }

        /// <summary>
        /// 根据参数查找劳务组
        /// </summary>
        /// <param name="entity">TeamMaster 查询参数</param>
        /// <returns>劳务组列表</returns>
        public static List<TeamMaster> QueryTeamMaster(TeamMaster entity)
        {
            // Status > 0 hides soft-deleted teams; the conditions added below go where the
            // #DynamicParameters# marker sits, the same marker passed to ExecuteEntityList.
            string sql = "SELECT * FROM TeamMaster WHERE Status >0 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            // A null entity or blank fields add no condition, so QueryTeamMaster(null) lists every
            // active team.
            if (entity!=null&&!string.IsNullOrWhiteSpace(entity.TeamLeader))
            {
                cmd.SetDynamicParameter("TeamLeader", ConditionOperation.Like, DbType.String, entity.TeamLeader);
            }
            // SubContractorSysNo 0 means no subcontractor filter.
            if (entity!=null&&entity.SubContractorSysNo!=0)
            {
                cmd.SetDynamicParameter("SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, entity.SubContractorSysNo);
            }
            // The card type condition is added only together with the ID number, so a card type
            // with a blank number is ignored.
            if (entity != null && !string.IsNullOrWhiteSpace(entity.TeamLeaderIDNumber))
            {
                cmd.SetDynamicParameter("TeamLeaderIDCardType", ConditionOperation.Equal, DbType.UInt32, entity.TeamLeaderIDCardType);
                cmd.SetDynamicParameter("TeamLeaderIDNumber", ConditionOperation.Equal, DbType.String, entity.TeamLeaderIDNumber);
            }

            List<TeamMaster> result = cmd.ExecuteEntityList<TeamMaster>("#DynamicParameters#");
            return result;
        }

        /// <summary>
        /// 获取所有未上传的劳务组
        /// </summary>
        public static List<TeamMaster> GetAllNotUploadTeamMaster()
        {
            // No dynamic conditions are set, so this returns every row whose UploadFlag is not 1,
            // including deleted ones with flag 3.
            string sql = "SELECT * FROM TeamMaster WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            List<TeamMaster> list = cmd.ExecuteEntityList<TeamMaster>("#DynamicParameters#");
            return list;
        }

        private static void SetSK(TeamMaster team)
        {
            // Rows without a DataID are skipped and keep an empty SK, so each InitSK call selects
            // them again.
            if (team == null || string.IsNullOrEmpty(team.DataID))
                return;
            string sk = Utility.CryptoManager.Encrypt(team.DataID);
            string sql = "update teammaster set sk=@SK where sysno=@SysNo";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@SK", DbType.String, sk);
            cmd.SetParameter("@SysNo", DbType.Int32, team.SysNo);
            cmd.ExecuteNonQuery();
        }


        public static void InitSK()
        {
            // Picks rows with null or empty SK; SetSK writes each with its own UPDATE keyed by
            // SysNo, so a later call only touches rows still lacking an SK.
            string sql = "select * from teammaster where sk is null or sk=''";
            DataCommand cmd = new DataCommand(sql);
            List<TeamMaster> result = cmd.ExecuteEntityList<TeamMaster>();

            if (result != null && result.Any())
            {
                result.ForEach(SetSK);
            }
        }
    }
}
