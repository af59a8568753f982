using System;
using System.Collections.Generic;
using System.Data;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.DataAccess
{
    public class WorkerBlackListDA
    {

        #region  劳务工黑名单

        /// <summary>
        /// 添加个人黑名单
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertWorkerBlackList(WorkerBlackList entity)
        {
            string sql = @"INSERT INTO WorkerBlackList
                (
                [IDCardType],
                [IDCardNumber],
                [WorkerSysNo],
                [SubContractorSysNo],
                [SubContractorName],
                [TeamSysNo],
                [TeamName],
                [BlackReason],
                [Note],
                [ContractorCode],
                [Source],
                [DataID],
                [UploadFlag],
                [Status],
                [InUserName],
                [InDate],
                [WorkerBlackStatus],
                [ValidDate]
                ) 
                VALUES 
                (
                @IDCardType,
                @IDCardNumber,
                @WorkerSysNo,
                @SubContractorSysNo,
                @SubContractorName,
                @TeamSysNo,
                @TeamName,
                @BlackReason,
                @Note,
                @ContractorCode,
                @Source,
                @DataID,
                0,
                @Status,
                @InUserName,
                (datetime('now', 'localtime')),
                @WorkerBlackStatus,
                @ValidDate
                );
            Select LAST_INSERT_ROWID();";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            int insertID = cmd.ExecuteScalar<int>();
            return insertID;
        }

        /// <summary>
        /// 修改个人黑名单
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateWorkerBlackList(WorkerBlackList entity)
        {
            string sql = @"UPDATE WorkerBlackList SET 
                [IDCardType] = @IDCardType,
                [IDCardNumber] = @IDCardNumber,
                [WorkerSysNo] = @WorkerSysNo,
                [SubContractorSysNo] = @SubContractorSysNo,
                [SubContractorName] = @SubContractorName,
                [TeamSysNo] = @TeamSysNo,
                [TeamName] = @TeamName,
                [BlackReason] = @BlackReason,
                [Note] = @Note,
                [Status] = @Status,
                [ContractorCode] = @ContractorCode,
                [DataID] = @DataID,
                [UploadFlag] = 2,
                [EditUserName] = @EditUserName,
                [EditDate] = (datetime('now', 'localtime')),
                [WorkerBlackStatus]=@WorkerBlackStatus,
                [ValidDate]=@ValidDate
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 修改个人黑名单上传状态
        /// </summary>
        /// <param name="dataID"></param>
        public static void UpdateWorkerBlackListUploadFlag(string dataID)
        {
            string sql = @"UPDATE WorkerBlackList SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, dataID);
            cmd.ExecuteNonQuery();
        }

        public static void DeleteWorkerBlackList(int sysNo)
        {
            string sql = @"UPDATE WorkerBlackList set Status=-999,UploadFlag=3  WHERE SysNo = @SysNo;
            UPDATE WorkerBlackList_Attrachments set Status=-999,UploadFlag=3  WHERE WorkerBlackSysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取所有未上传的个人黑名单
        /// </summary>
        /// <returns></returns>
        public static List<WorkerBlackList> GetAllNotUploadWorkerBlackList()
        {
            string sql = "SELECT * FROM WorkerBlackList WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            List<WorkerBlackList> list = cmd.ExecuteEntityList<WorkerBlackList>("#DynamicParameters#");
            return list;
        }

        /// <summary>
        /// 通过DataID获得个人黑名单
        /// </summary>
        /// <returns></returns>
        public static WorkerBlackList LoadWorkerBlackListByDataID(string dataID)
        {
            string sql = @"SELECT * FROM WorkerBlackList 
            WHERE DataID = @DataID";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, dataID);
            return cmd.ExecuteEntity<WorkerBlackList>();
        }


        /// <summary>
        /// 通过IDCardNumber获得个人黑名单
        /// </summary>
        /// <returns></returns>
        public static WorkerBlackList LoadWorkerBlackListByIDCardNumber(string iDCardNumber, int iDCardType)
        {
            string sql = @"SELECT * FROM WorkerBlackList 
            WHERE IDCardNumber = @IDCardNumber and IDCardType=@IDCardType and Status=1 and  WorkerBlackStatus=1";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@IDCardNumber", DbType.String, iDCardNumber.Trim());
            cmd.SetParameter("@IDCardType", DbType.Int32, iDCardType);

            return cmd.ExecuteEntity<WorkerBlackList>();
        }

        //黑名单筛选
        public static List<WorkerBlackList> LoadList(CommonSearch filter)
        {
            string sql = @"SELECT wbl.*,wm.[WorkerName] 
                                FROM WorkerBlackList AS wbl
                                    INNER JOIN workermaster AS wm ON wbl.IDCardNumber = wm.IDCardNumber and wbl.IDCardType=wm.IDCardType
                                WHERE 1=1
                                #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            if (filter != null)
            {
                if (filter.SubNo > 0)
                {
                    cmd.SetDynamicParameter("wm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, filter.SubNo);
                }
                if (!string.IsNullOrWhiteSpace(filter.SubContractorName))
                {
                    //分包商筛选
                    cmd.SetDynamicParameter("wm.SubContractorName", ConditionOperation.Like, DbType.String, filter.SubContractorName);
                }
                if (!string.IsNullOrWhiteSpace(filter.DataID))
                {
                    //数据ID筛选
                    cmd.SetDynamicParameter("wbl.DataID", ConditionOperation.Equal, DbType.String, filter.DataID);
                }
                if (!string.IsNullOrWhiteSpace(filter.teamDataID))
                {
                    //所属分队筛选
                    cmd.SetDynamicParameter("wm.TeamDataID", ConditionOperation.Equal, DbType.String, filter.teamDataID);
                }
                if (filter.Status.HasValue)
                {
                    //记录状态筛选
                    cmd.SetDynamicParameter("wbl.Status", ConditionOperation.Equal, DbType.Int32, filter.Status);
                }
                if (!string.IsNullOrWhiteSpace(filter.IDCardNumber))
                {
                    //身份证号码筛选
                    cmd.SetDynamicParameter("wm.IDCardNumber", ConditionOperation.Equal, DbType.String, filter.IDCardNumber);
                    cmd.SetDynamicParameter("wm.IDCardType", ConditionOperation.Equal, DbType.Int32, filter.IDCardType);
                }

                if (filter.WorkerBlackStatus.HasValue)
                {
                    //黑名单状态筛选
                    cmd.SetDynamicParameter("wbl.WorkerBlackStatus", ConditionOperation.Equal, DbType.Int32, filter.WorkerBlackStatus);
                }

                switch (filter.KeywordType)
                {
                    case 3:
                        //身份证筛选
                        cmd.SetDynamicParameter("wm.IDCardNumber", ConditionOperation.Like, DbType.String, filter.SelectVal);
                        cmd.SetDynamicParameter("wm.IDCardType", ConditionOperation.Equal, DbType.Int32, filter.IDCardType);
                        break;
                    case 2:
                        //统一编号筛选
                        cmd.SetDynamicParameter("wm.CardNumber", ConditionOperation.Like, DbType.String, filter.SelectVal);
                        break;
                    case 1:
                        //名称筛选
                        cmd.SetDynamicParameter("wm.WorkerName", ConditionOperation.Like, DbType.String, filter.SelectVal);
                        break;
                    default:
                        break;
                }
            }
            List<WorkerBlackList> list = cmd.ExecuteEntityList<WorkerBlackList>("#DynamicParameters#");
            return list;
        }
        #endregion

        #region  劳务工黑名单附件
        /// <summary>
        /// 添加劳务工黑名单附件
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertWorkerBlackList_Attrachments(WorkerBlackList_Attrachments entity)
        {
            string sql = @"INSERT INTO WorkerBlackList_Attrachments
                (
                [WorkerBlackSysNo],
                [AttachmentFileName],
                [AttachmentFileUrl],
                [AttachmentDesc],
                [UploadFlag],
                [Status],
                [DataID]
                ) 
                VALUES 
                (
                @WorkerBlackSysNo,
                @AttachmentFileName,
                @AttachmentFileUrl,
                @AttachmentDesc,
                0,
                1,
                @DataID
                );
                Select LAST_INSERT_ROWID();";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            int insertID = cmd.ExecuteScalar<int>();
            return insertID;
        }

        /// <summary>
        /// 修改劳务工黑名单附件上传状态
        /// </summary>
        /// <param name="SysNo"></param>
        public static void UpdateWorkerBlackList_AttrachmentsUploadFlag(int SysNo)
        {
            string sql = @"UPDATE WorkerBlackList_Attrachments SET 
                [UploadFlag] = 1
            WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@SysNo", DbType.Int32, SysNo);
            cmd.ExecuteNonQuery();
        }

        public static void DeleteWorkerBlackList_Attrachments(int sysNo)
        {
            DataCommand cmd = new DataCommand("UPDATE WorkerBlackList_Attrachments set Status=-999,UploadFlag=3 WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 检查是否存在相同DataID的劳务工黑名单附件
        /// </summary>
        /// <param name="DataID"></param>
        /// <returns></returns>
        public static bool ExistByDataIDWorkerBlackListAtt(string DataID)
        {
            string sql = @"SELECT SysNo FROM WorkerBlackList_Attrachments WHERE DataID=@DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);
            int sysNo = cmd.ExecuteScalar<int>();
            return sysNo > 0;
        }

        /// <summary>
        /// 通过个人黑名单SysNo获取个人黑名单附件
        /// </summary>
        /// <param name="workerBlackSysNo"></param>
        /// <returns></returns>
        public static List<WorkerBlackList_Attrachments> GetWorkerBlackList_Attrachments(int workerBlackSysNo)
        {
            DataCommand cmd = new DataCommand("SELECT * FROM WorkerBlackList_Attrachments WHERE WorkerBlackSysNo = @WorkerBlackSysNo");
            cmd.SetParameter("@WorkerBlackSysNo", DbType.Int32, workerBlackSysNo);
            List<WorkerBlackList_Attrachments> list = cmd.ExecuteEntityList<WorkerBlackList_Attrachments>();
            return list;
        }
        #endregion
    }
}
