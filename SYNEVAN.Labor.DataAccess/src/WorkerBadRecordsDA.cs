using System;
using System.Collections.Generic;
using System.Data;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.DataAccess
{
    public class WorkerBadRecordsDA
    {
        #region 不良记录

        /// <summary>
        /// 添加个人不良记录
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertWorkerBadRecords(WorkerBadRecords entity)
        {
            string sql = @"INSERT INTO WorkerBadRecords
                (
                [IDCardType],
                [IDCardNumber],
                [ContractorCode],
                [SubContractorSysNo],
                [BadRecordType],
                [BadRecordLevelType],
                [OccurrenceDate],
                [Reason],
                [ProcessResult],
                [Source],
                [DataID],
                [UploadFlag],
                [Status],
                [InUserName],
                [InDate]

                ) 
                VALUES 
                (
                @IDCardType,
                @IDCardNumber,
                @ContractorCode,
                @SubContractorSysNo,
                @BadRecordType,
                @BadRecordLevelType,
                @OccurrenceDate,
                @Reason,
                @ProcessResult,
                @Source,
                @DataID,
                @UploadFlag,
                @Status,
                @InUserName,
                (datetime('now', 'localtime'))

                );
                Select LAST_INSERT_ROWID();";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            int insertID = cmd.ExecuteScalar<int>();
            return insertID;
        }

        /// <summary>
        /// 修改个人不良记录
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateWorkerBadRecords(WorkerBadRecords entity)
        {
            string sql = @"UPDATE WorkerBadRecords SET 
                [IDCardType] = @IDCardType,
                [IDCardNumber] = @IDCardNumber,
                [ContractorCode] = @ContractorCode,
                [SubContractorSysNo] = @SubContractorSysNo,
                [BadRecordType] = @BadRecordType,
                [BadRecordLevelType] = @BadRecordLevelType,
                [OccurrenceDate] = @OccurrenceDate,
                [Reason] = @Reason,
                [ProcessResult] = @ProcessResult,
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
        /// 修改个人不良记录上传状态
        /// </summary>
        /// <param name="dataID"></param>
        public static void UpdateWorkerBadRecordsUploadFlag(string dataID)
        {
            string sql = @"UPDATE WorkerBadRecords SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, dataID);
            cmd.ExecuteNonQuery();
        }

        public static void DeleteWorkerBadRecords(int sysNo)
        {
            DataCommand cmd = new DataCommand("UPDATE WorkerBadRecords set Status=-999,UploadFlag=3 WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 检查是否存在相同DataID的记录
        /// </summary>
        /// <param name="DataID"></param>
        /// <returns></returns>
        public static bool ExistByDataID(string DataID)
        {
            string sql = @"SELECT SysNo FROM WorkerBadRecords WHERE DataID=@DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);
            int sysNo = cmd.ExecuteScalar<int>();
            return sysNo > 0;
        }

        /// <summary>
        /// 通过索引获得个人不良记录
        /// </summary>
        /// <returns></returns>
        public static WorkerBadRecords LoadWorkerBadRecords(int sysNo)
        {
            string sql = @"SELECT 
            wr.SysNo,wr.IDCardType,wr.IDCardNumber,wm.SysNo as WorkerSysNo,wm.WorkerName,
            wr.ContractorCode,wr.SubContractorSysNo,
            wr.BadRecordType,wr.BadRecordLevelType,
            wr.OccurrenceDate,wr.Reason,wr.ProcessResult,
            wr.Source,wr.UploadFlag,wr.DataID,wr.Status,
            wr.EditUserName,wr.EditDate,wr.InUserName,wr.InDate
            FROM WorkerBadRecords wr
            INNER JOIN WorkerMaster wm 
                   ON wm.IDCardType = wr.IDCardType                   
                  AND wm.IDCardNumber = wr.IDCardNumber
            WHERE wr.SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            return cmd.ExecuteEntity<WorkerBadRecords>();
        }

        /// <summary>
        /// 通过DataID获得个人不良记录
        /// </summary>
        /// <returns></returns>
        public static WorkerBadRecords LoadWorkerBadRecordsByDataID(string dataID)
        {
            DataCommand cmd = new DataCommand("SELECT * FROM WorkerBadRecords WHERE DataID=@DataID");
            cmd.SetParameter("@DataID", DbType.String, dataID);
            return cmd.ExecuteEntity<WorkerBadRecords>();
        }

        /// <summary>
        /// 获取个人不良记录
        /// </summary>
        /// <returns></returns>
        public static List<WorkerBadRecords> GetWorkerBadRecordsList(SYNEVAN.Labor.Entity.IDCardType idCardType, string idCardNumber)
        {
            DataCommand cmd = new DataCommand("SELECT * FROM WorkerBadRecords WHERE IDCardType=@IDCardType AND IDCardNumber=@IDCardNumber AND Status >= 0");
            cmd.SetParameter("@IDCardType", DbType.Int32, idCardType);
            cmd.SetParameter("@IDCardNumber", DbType.String, idCardNumber);
            List<WorkerBadRecords> list = cmd.ExecuteEntityList<WorkerBadRecords>();
            return list;
        }

        /// <summary>
        /// 获取个人不良记录
        /// </summary>
        /// <returns></returns>
        public static List<WorkerBadRecords> QueryWorkerBadRecordsList(WorkerBadRecords entity)
        {
            string sql = @"SELECT 
            wr.SysNo,wr.IDCardType,wr.IDCardNumber,wm.SysNo as WorkerSysNo,wm.WorkerName,
            wr.ContractorCode,wr.SubContractorSysNo,
            wr.BadRecordType,wr.BadRecordLevelType,
            wr.OccurrenceDate,wr.Reason,wr.ProcessResult,
            wr.Source,wr.UploadFlag,wr.DataID,wr.Status,
            wr.EditUserName,wr.EditDate,wr.InUserName,wr.InDate
            FROM WorkerBadRecords wr
            INNER JOIN WorkerMaster wm 
                   ON wm.IDCardType = wr.IDCardType                   
                  AND wm.IDCardNumber = wr.IDCardNumber
            WHERE wr.Status >= 0 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            if (entity != null)
            {
                if (!string.IsNullOrWhiteSpace(entity.WorkerName))
                {
                    cmd.SetDynamicParameter("wm.WorkerName", ConditionOperation.Like, DbType.String, entity.WorkerName);
                }
            }

            List<WorkerBadRecords> list = cmd.ExecuteEntityList<WorkerBadRecords>("#DynamicParameters#");
            return list;
        }

        public static List<WorkerBadRecords> GetWorkerBadRecords()
        {
            string sql = @" SELECT wb.*, wm.SysNo as WorkerSysNo, wm.*, cdl.DictName AS BadRecordLevelTypeStr, cdt.DictName AS BadRecordTypeStr 
              FROM WorkerBadRecords wb
              INNER JOIN WorkerMaster wm
              ON wm.IDCardType = wb.IDCardType                   
              AND wm.IDCardNumber = wb.IDCardNumber
              LEFT JOIN CommonDict cdl
              ON wb.BadRecordLevelType = cdl.SysNo
              LEFT JOIN CommonDict cdt
              ON wb.BadRecordType = cdt.SysNo
            WHERE wb.Status > 0
            order by wb.indate desc";

            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteEntityList<WorkerBadRecords>();
        }

        /// <summary>
        /// 获取所有未上传的个人不良记录
        /// </summary>
        /// <returns></returns>
        public static List<WorkerBadRecords> GetAllNotUploadWorkerBadRecords()
        {
            string sql = "SELECT * FROM WorkerBadRecords WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            List<WorkerBadRecords> list = cmd.ExecuteEntityList<WorkerBadRecords>("#DynamicParameters#");
            return list;
        }

        /// <summary>
        /// LoadWorkerBadRecords
        /// </summary>
        /// <returns></returns>
        public static List<WorkerBadRecords> LoadWorkerBadRecords(int subContractorSysNo, string teamDataID, int queryType, string val)
        {
            string sql = @"
            SELECT wb.*,  wm.SysNo as WorkerSysNo, wm.*, cdl.DictName AS BadRecordLevelTypeStr, cdt.DictName AS BadRecordTypeStr 
              FROM WorkerBadRecords wb
              INNER JOIN WorkerMaster wm
               ON wm.IDCardType = wb.IDCardType                   
              AND wm.IDCardNumber = wb.IDCardNumber
              LEFT JOIN CommonDict cdl
              ON wb.BadRecordLevelType = cdl.SysNo
              LEFT JOIN CommonDict cdt
              ON wb.BadRecordType = cdt.SysNo
            WHERE wb.Status > 0        
            #DynamicParameters#";

            DataCommand cmd = new DataCommand(sql);
            if (subContractorSysNo > 0)
            {
                cmd.SetDynamicParameter("wm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, subContractorSysNo);
            }

            if (!string.IsNullOrWhiteSpace(teamDataID))
            {
                cmd.SetDynamicParameter("wm.TeamDataID", ConditionOperation.Equal, DbType.String, teamDataID);
            }

            switch (queryType)
            {
                case 3:
                    cmd.SetDynamicParameter("wm.IDCardNumber", ConditionOperation.Like, DbType.String, val);
                    break;
                case 2:
                    cmd.SetDynamicParameter("wm.CardNumber", ConditionOperation.Like, DbType.String, val);
                    break;
                case 1:
                    cmd.SetDynamicParameter("wm.WorkerName", ConditionOperation.Like, DbType.String, val);
                    break;
                default:
                    break;
            }

            List<WorkerBadRecords> list = cmd.ExecuteEntityList<WorkerBadRecords>("#DynamicParameters#");
            return list;
        }
        #endregion
    }
}
