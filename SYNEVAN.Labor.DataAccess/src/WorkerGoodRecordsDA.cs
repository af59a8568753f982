using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 劳务工人 - 良好行为记录 - DA层
    /// </summary>
    public class WorkerGoodRecordsDA
    {
        /// <summary>
        /// 新增劳务工人 - 良好行为记录
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertWorkerGoodRecords(WorkerGoodRecords entity)
        {
            string strSQL = @"INSERT INTO WorkerGoodRecords
                (
                [IDCardType],
                [IDCardNumber],
                [ContractorCode],
                [SubContractorSysNo],
                [GoodRecordType],
                [GoodRecordLevelType],
                [OccurrenceDate],
                [Details],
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
                @GoodRecordType,
                @GoodRecordLevelType,
                @OccurrenceDate,
                @Details,
                @Source,
                @DataID,
                @UploadFlag,
                @Status,
                @InUserName,
                (datetime('now', 'localtime'))
                );

                SELECT LAST_INSERT_ROWID();";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter(entity);

            return command.ExecuteScalar<int>();
        }

        /// <summary>
        /// 更新劳务工人 - 良好行为记录
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateWorkerGoodRecords(WorkerGoodRecords entity)
        {
            string strSQL = @"UPDATE WorkerGoodRecords SET 
                [IDCardType] = @IDCardType,
                [IDCardNumber] = @IDCardNumber,
                [ContractorCode] = @ContractorCode,
                [SubContractorSysNo] = @SubContractorSysNo,
                [GoodRecordType] = @GoodRecordType,
                [GoodRecordLevelType] = @GoodRecordLevelType,
                [OccurrenceDate] = @OccurrenceDate,
                [Details] = @Details,
                [UploadFlag] = @UploadFlag,
                [DataID] = @DataID,
                [Status] = @Status,
                [EditUserName] = @EditUserName,
                [EditDate] = datetime('now', 'localtime')
            WHERE DataID = @DataID";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter(entity);

            command.ExecuteNonQuery();
        }

        public static void UpdateWorkerGoodRecordsUploadFlag(string dataID)
        {
            string strSQL = @"UPDATE WorkerGoodRecords SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter("@DataID", DbType.String, dataID);

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除劳务工人-良好行为记录
        /// </summary>
        /// <param name="sysNo"></param>
        public static void DeleteWorkerGoodRecords(int sysNo)
        {
            DataCommand command = new DataCommand("UPDATE WorkerGoodRecords set Status=-999,UploadFlag=3 WHERE SysNo=@SysNo");
            command.SetParameter("@SysNo", DbType.Int32, sysNo);

            command.ExecuteNonQuery();
        }

        public static bool ExistByDataID(string DataID)
        {
            string strSQL = "SELECT SysNo FROM WorkerGoodRecords WHERE DataID=@DataID";

            DataCommand command = new DataCommand(strSQL);
            command.SetParameter("@DataID", DbType.String, DataID);

            int count = command.ExecuteScalar<int>();
            return count > 0;
        }
        public static WorkerGoodRecords LoadWorkerGoodRecords(int sysNo)
        {
            string strSQL = @"SELECT 
            wr.SysNo,wr.IDCardType,wr.IDCardNumber,wm.SysNo as WorkerSysNo,wm.WorkerName,
            wr.ContractorCode,wr.SubContractorSysNo,
            wr.GoodRecordType,wr.GoodRecordLevelType,
            wr.OccurrenceDate,wr.Details,wr.Source,
            wr.UploadFlag,wr.DataID,wr.Status,
            wr.EditUserName,wr.EditDate,wr.InUserName,wr.InDate
            FROM WorkerGoodRecords wr
            INNER JOIN WorkerMaster wm 
                   ON wm.IDCardType = wr.IDCardType                   
                  AND wm.IDCardNumber = wr.IDCardNumber
            WHERE wr.SysNo = @SysNo";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter("@SysNo", DbType.Int32, sysNo);

            return command.ExecuteEntity<WorkerGoodRecords>();
        }

        public static WorkerGoodRecords LoadWorkerGoodRecordsByDataID(string dataID)
        {
            DataCommand command = new DataCommand("SELECT * FROM WorkerGoodRecords WHERE DataID=@DataID");

            command.SetParameter("@DataID", DbType.String, dataID);

            return command.ExecuteEntity<WorkerGoodRecords>();
        }

        public static List<WorkerGoodRecords> GetWorkerGoodRecordsList(IDCardType idCardType, string idCardNumber)
        {
            DataCommand command = new DataCommand("SELECT * FROM WorkerGoodRecords WHERE IDCardType=@IDCardType AND IDCardNumber=@IDCardNumber AND Status >= 0");

            command.SetParameter("@IDCardType", DbType.Int32, idCardType);
            command.SetParameter("@IDCardNumber", DbType.String, idCardNumber);

            return command.ExecuteEntityList<WorkerGoodRecords>();
        }

        public static List<WorkerGoodRecords> QueryWorkerGoodRecordsList(WorkerGoodRecords entity)
        {
            string strSQL = @"SELECT 
            wr.SysNo,wr.IDCardType,wr.IDCardNumber,wm.SysNo as WorkerSysNo,wm.WorkerName,
            wr.ContractorCode,wr.SubContractorSysNo,
            wr.GoodRecordType,wr.GoodRecordLevelType,
            wr.OccurrenceDate,wr.Details,wr.Source,
            wr.UploadFlag,wr.DataID,wr.Status,
            wr.EditUserName,wr.EditDate,wr.InUserName,wr.InDate
            FROM WorkerGoodRecords wr
            INNER JOIN WorkerMaster wm 
                   ON wm.IDCardType = wr.IDCardType                   
                  AND wm.IDCardNumber = wr.IDCardNumber
            WHERE wr.Status >= 0 #DynamicParameters#";

            var command = new DataCommand(strSQL);

            if (entity != null && !string.IsNullOrWhiteSpace(entity.WorkerName))
            {
                command.SetDynamicParameter("wm.WorkerName", ConditionOperation.Like, DbType.String, entity.WorkerName);
            }

            return command.ExecuteEntityList<WorkerGoodRecords>("#DynamicParameters#");
        }

        public static List<WorkerGoodRecords> GetWorkerGoodRecords()
        {
            string strSQL = @" SELECT wg.*, wm.SysNo as WorkerSysNo, wm.*, cdl.DictName AS GoodRecordLevelTypeStr, cdt.DictName AS GoodRecordTypeStr 
              FROM WorkerGoodRecords wg
              INNER JOIN WorkerMaster wm
                  ON wg.IDCardType = wm.IDCardType                   
                  AND wg.IDCardNumber = wm.IDCardNumber
              LEFT JOIN CommonDict cdl
                  ON wg.GoodRecordLevelType = cdl.SysNo
              LEFT JOIN CommonDict cdt
                  ON wg.GoodRecordType = cdt.SysNo
            WHERE wg.Status > 0  
order by wg.indate desc";

            DataCommand command = new DataCommand(strSQL);

            return command.ExecuteEntityList<WorkerGoodRecords>();
        }

        public static List<WorkerGoodRecords> GetAllNotUploadWorkerGoodRecords()
        {
            string strSQL = @"SELECT * FROM WorkerGoodRecords WHERE UploadFlag <> 1 #DynamicParameters#";

            DataCommand command = new DataCommand(strSQL);

            return command.ExecuteEntityList<WorkerGoodRecords>("#DynamicParameters#");
        }

        public static List<WorkerGoodRecords> LoadWorkerGoodRecords(int subContractorSysNo, string teamDataID, int queryType, string val)
        {
            string strSQL = @"
            SELECT wg.*, wm.SysNo as WorkerSysNo, wm.*, cdl.DictName AS GoodRecordLevelTypeStr, cdt.DictName AS GoodRecordTypeStr 
              FROM WorkerGoodRecords wg
              INNER JOIN WorkerMaster wm
              ON wg.IDCardType = wm.IDCardType                   
              AND wg.IDCardNumber = wm.IDCardNumber
              LEFT JOIN CommonDict cdl
              ON wg.GoodRecordLevelType = cdl.SysNo
              LEFT JOIN CommonDict cdt
              ON wg.GoodRecordType = cdt.SysNo
            WHERE wg.Status > 0        
            #DynamicParameters#";

            DataCommand command = new DataCommand(strSQL);
            if (subContractorSysNo > 0)
            {
                command.SetDynamicParameter("wm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, subContractorSysNo);
            }
            if (!string.IsNullOrWhiteSpace(teamDataID))
            {
                command.SetDynamicParameter("wm.TeamDataID", ConditionOperation.Equal, DbType.String, teamDataID);
            }

            if (queryType == 3)// 身份证号
            {
                command.SetDynamicParameter("wm.IDCardNumber", ConditionOperation.Like, DbType.String, val);
            }
            else if (queryType == 2)// 卡号
            {
                command.SetDynamicParameter("wm.CardNumber", ConditionOperation.Like, DbType.String, val);
            }
            else if (queryType == 1)// 姓名
            {
                command.SetDynamicParameter("wm.WorkerName", ConditionOperation.Like, DbType.String, val);
            }

            return command.ExecuteEntityList<WorkerGoodRecords>("#DynamicParameters#");
        }
    }
}
