using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public class TeamMemberDA
    {
        public static int InsertTeamMember(TeamMember entity)
        {
            string sql = @"INSERT INTO TeamMember 
                (
                    [TeamDataID],
                    [IDCardType],
                    [IDCardNumber],
                    [TeamWorkerType],
                    [UploadFlag],
                    [Status],
                    [DataID]
                ) 
                VALUES (
                    @TeamDataID,
                    @IDCardType,
                    @IDCardNumber,
                    @TeamWorkerType,
                    @UploadFlag,
                    @Status,
                    @DataID
                    )";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            int result = cmd.ExecuteNonQuery();
            return result;
        }

        public static void BatchInsertTeamMember(List<TeamMember> list)
        {
            if (list == null)
                return;
            string sql = @"INSERT INTO TeamMember (TeamDataID,IDCardType,IDCardNumber,TeamWorkerType,DataID,UploadFlag,Status) 
                                           VALUES (@TeamDataID{0},@IDCardType{0},@IDCardNumber{0},@TeamWorkerType{0},@DataID{0},0,1);";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                sb.AppendLine(string.Format(sql, i));
            }
            DataCommand cmd = new DataCommand(sb.ToString());
            for (int i = 0; i < list.Count; i++)
            {
                TeamMember member = list[i];
                cmd.SetParameter("@TeamDataID" + i, DbType.String, member.TeamDataID);
                cmd.SetParameter("@IDCardType" + i, DbType.Int32, member.IDCardType);
                cmd.SetParameter("@IDCardNumber" + i, DbType.String, member.IDCardNumber);
                cmd.SetParameter("@TeamWorkerType" + i, DbType.Int32, member.TeamWorkerType);
                cmd.SetParameter("@DataID" + i, DbType.String, member.DataID);
            }
            cmd.ExecuteNonQuery();
        }

        public static void UpdateTeamMember(TeamMember entity)
        {
            string sql = @"UPDATE TeamMember set 
                        [TeamDataID] = @TeamDataID,
                        [IDCardType] = @IDCardType,
                        [IDCardNumber] = @IDCardNumber,
                        [TeamWorkerType] = @TeamWorkerType,
                        [UploadFlag] = @UploadFlag,
                        [Status] = @Status,
                        [DataID] = @DataID
                        WHERE SysNo=@SysNo";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@SysNo", DbType.Int32, entity.SysNo);
            cmd.SetParameter("@TeamDataID", DbType.String, entity.TeamDataID);
            cmd.SetParameter("@IDCardType", DbType.Int32, entity.IDCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, entity.IDCardNumber);
            cmd.SetParameter("@TeamWorkerType", DbType.Int32, entity.TeamWorkerType);
            cmd.SetParameter("@UploadFlag", DbType.Int32, entity.UploadFlag);
            cmd.SetParameter("@Status", DbType.Int32, entity.Status);
            cmd.SetParameter("@DataID", DbType.String, entity.DataID);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// 修改上传标志
        /// </summary>
        /// <param name="dataID">TeamMember的DataID</param>
        public static void UpdateTeamMemberUploadFlag(string dataID)
        {
            string sql = @"UPDATE TeamMember SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 清除工人现有班组的队长权限
        /// </summary>
        /// <param name="idCardType">身份证类型</param>
        /// <param name="idCardNumber">身份证号码</param>
        public static void ClearTeamLeaderByWorker(int idCardType, string idCardNumber)
        {
            string sql = @"UPDATE TeamMember SET 
                [TeamWorkerType] = @TeamWorkerType,
                [UploadFlag] = 2
            WHERE IDCardNumber = @IDCardNumber
              AND IDCardType = @IDCardType
              AND TeamWorkerType = @TeamLeaderType";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@IDCardNumber", DbType.String, idCardNumber);
            cmd.SetParameter("@IDCardType", DbType.Int32, idCardType);
            cmd.SetParameter("@TeamLeaderType", DbType.Int32, TeamWorkerType.队长);
            cmd.SetParameter("@TeamWorkerType", DbType.Int32, TeamWorkerType.操作工);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 清除班组的现有队长权限
        /// </summary>
        /// <param name="teamDataID">TeamMaster的DataID</param>
        public static void ClearTeamLeaderByTeam(string teamDataID)
        {
            string sql = @"UPDATE TeamMember SET 
                [TeamWorkerType] = @TeamWorkerType,
                [UploadFlag] = 2
            WHERE TeamDataID = @TeamDataID
              AND TeamWorkerType = @TeamLeaderType";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@TeamDataID", DbType.String, teamDataID);
            cmd.SetParameter("@TeamLeaderType", DbType.Int32, TeamWorkerType.队长);
            cmd.SetParameter("@TeamWorkerType", DbType.Int32, TeamWorkerType.操作工);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// 删除班组人员
        /// </summary>
        /// <param name="worker">工人信息</param>
        public static void DeleteTeamMember(WorkerMaster worker)
        {
            string sql = @"UPDATE TeamMember 
                           SET Status=-999, UploadFlag=3 
                         WHERE IDCardType=@IDCardType 
                           AND @IDCardNumber=IDCardNumber
                           AND Status = 1";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@IDCardType", DbType.Int32, worker.IDCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, worker.IDCardNumber);

            cmd.ExecuteNonQuery();

        }
        /// <summary>
        /// 根据DataID,查找班组人员
        /// </summary>
        /// <param name="DataID">TeamMember的DataID</param>
        /// <returns>班组人员</returns>
        public static TeamMember LoadTeamMember(string DataID)
        {
            string sql = "SELECT * FROM TeamMember WHERE DataID = @DataID";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@DataID", DbType.String, DataID);

            TeamMember result = cmd.ExecuteEntity<TeamMember>();

            return result;
        }

        /// <summary>
        /// 查找有效的班组人员
        /// </summary>
        /// <param name="idCardType">身份证类型</param>
        /// <param name="idCardNumber">身份证号码</param>
        /// <returns>TeamMember</returns>
        public static TeamMember LoadTeamMember(int idCardType, string idCardNumber, Status? status)
        {
            string sql = @"SELECT * FROM TeamMember 
                                   WHERE IDCardType = @IDCardType
                                     AND IDCardNumber = @IDCardNumber
                                     #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@IDCardType", DbType.Int32, idCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, idCardNumber);
            if (status.HasValue)
                cmd.SetDynamicParameter("Status", ConditionOperation.Equal, DbType.Int32, status.Value);

            TeamMember result = cmd.ExecuteEntity<TeamMember>("#DynamicParameters#");

            return result;
        }

        /// <summary>
        /// 统计有效班组成员
        /// </summary>
        public static int GetTeamMemberCount()
        {
            string sql = @"SELECT COUNT(1) FROM TeamMember WHERE Status = 1";
            DataCommand cmd = new DataCommand(sql);

            return cmd.ExecuteScalar<int>();
        }


        /// <summary>
        /// 根据TeamDataID,查找班组人员
        /// </summary>
        /// <param name="TeamDataID">班组TeamMaster的DataID</param>
        /// <returns>班组的人员列表</returns>
        public static List<TeamMember> LoadTeamMemberByTeamDataID(string TeamDataID)
        {
            string sql = "SELECT * FROM TeamMember WHERE Status >= 0 AND TeamDataID = @TeamDataID #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@TeamDataID", DbType.String, TeamDataID);

            List<TeamMember> members = cmd.ExecuteEntityList<TeamMember>("#DynamicParameters#");

            return members;
        }

     
        /// <summary>
        /// 获取所有未上传的班组人员
        /// </summary>
        public static List<TeamMember> GetAllNotUploadTeamMember()
        {
            string sql = "SELECT * FROM TeamMember WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            List<TeamMember> list = cmd.ExecuteEntityList<TeamMember>("#DynamicParameters#");
            return list;
        }

        public static DataTable GetTeamCount()
        {
            string sql = @"select master.[TeamName],count(member.[TeamDataID]) as count from teammember as member
left join teammaster as master 
on member.[teamdataid] =master.[DataID]
where master.[status]=1 and member.[status]=1
group by member.[TeamDataID]";

            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteDataTable();
        }

        public static List<TeamMember> GetTeamMembers(IDCardType cardType, string idCardNumber)
        {
            string sql = "select IDCardType,IDCardNumber from teammember where teamdataid in( select teamdataid from teammember where idcardtype=@IDCardType and idcardnumber=@IDCardNumber)";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@IDCardType", DbType.Int32, (int)cardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, idCardNumber);
            List<TeamMember> members = cmd.ExecuteEntityList<TeamMember>();
            return members;
        }
    }
}
