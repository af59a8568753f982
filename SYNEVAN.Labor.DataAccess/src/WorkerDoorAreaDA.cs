using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using System.Data;
using System.Data.SQLite;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// WorkerDoorArea DA
    /// </summary>
    public class WorkerDoorAreaDA
    {
        /// <summary>
        /// 读取工人门区统计
        /// </summary>
        /// <param name="filter">查询条件</param>
        /// <returns></returns>
        public static List<WorkerDoorArea> QueryWorkerDoorAreaSummary(WorkerDoorAreaFilter filter)
        {
            String strSQL = @"
                      SELECT * 
                        FROM    
                          (SELECT 
                                  WM.WorkerName, 
                                  WM.TeamDataID, 
                                  WM.TeamName,
                                  WM.SubContractorSysNo,
                                  WM.SubContractorName,    
                                  WM.IDCardType,                              
                                  WM.IDCardNumber,
                                  WM.CardType,
                                  WM.CardNumber,
                                  WM.CurrentStatus,
                                  WM.Status AS WM_Status,
                                  WDA.UploadFlag,                   
                                  WDA.Status AS WDA_Status,     
                                  WDA.DataID,
                                  WM.CardStatus,
                                  WDA.InUserSysNo,
                                  WDA.InUserName,
                                  WDA.InDate,
                                  MAX(CASE WHEN WDA.DoorAreaType = 0 THEN 1 ELSE 0 END) AS WorkerArea,                                  
                                  MAX(CASE WHEN WDA.DoorAreaType = 1 THEN 1 ELSE 0 END) AS LifeArea,                                  
                                  MAX(CASE WHEN WDA.DoorAreaType = 2 THEN 1 ELSE 0 END) AS OfficeArea
                             FROM WorkerMaster WM                    
                       LEFT JOIN WorkerDoorArea WDA                          
                               ON WDA.IDCardType = WM.IDCardType                                     
                              AND WDA.IDCardNumber = WM.IDCardNumber    
                         GROUP BY WM.IDCardType, WM.IDCardNumber
                         )
                       WHERE 1=1
                         AND WM_Status == 1
                             #DynamicParameters#
                    ";

            var cmd = new DataCommand(strSQL);
            //动态参数
            if (filter != null)
            {

                if (filter.DoorArea != null)
                {
                    switch (filter.DoorArea)
                    {
                        case DoorAreaType.Worker:
                            cmd.SetDynamicParameter("WorkerArea", ConditionOperation.Equal, DbType.Int32, 1);
                            break;
                        case DoorAreaType.Life:
                            cmd.SetDynamicParameter("LifeArea", ConditionOperation.Equal, DbType.Int32, 1);
                            break;
                        case DoorAreaType.Office:
                            cmd.SetDynamicParameter("OfficeArea", ConditionOperation.Equal, DbType.Int32, 1);
                            break;
                    }
                }

                //工人
                if (!String.IsNullOrEmpty(filter.WorkerName))
                {
                    cmd.SetDynamicParameter("WorkerName", ConditionOperation.Like, DbType.String, filter.WorkerName);
                }

                //证件类型
                if (filter.IDCardType != null)
                {
                    cmd.SetDynamicParameter("IDCardType", ConditionOperation.Equal, DbType.Int32, filter.IDCardType.Value);
                }

                //证件号码
                if (!String.IsNullOrEmpty(filter.IDCardNumber))
                {
                    cmd.SetDynamicParameter("IDCardNumber", ConditionOperation.Equal, DbType.String, filter.IDCardNumber);
                }

                //承包商
                if (filter.SubContractorSysNo > 0)
                {
                    cmd.SetDynamicParameter("SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, filter.SubContractorSysNo);
                }

                //班组
                if (!String.IsNullOrWhiteSpace(filter.TeamDataID))
                {
                    cmd.SetDynamicParameter("TeamDataID", ConditionOperation.Equal, DbType.String, filter.TeamDataID);
                }

                //工人状态
                if (filter.CurrentStatus != null)
                {
                    cmd.SetDynamicParameter("CurrentStatus", ConditionOperation.Equal, DbType.Int32, filter.CurrentStatus);
                }

                //卡片状态
                if (filter.CardStatus != null)
                {
                    cmd.SetDynamicParameter("CardStatus", ConditionOperation.Equal, DbType.Int32, filter.CardStatus);
                }

                //关键词
                switch (filter.WorkerKeywordType)
                {
                    case WorkerKeywordType.IDCardNumber:
                        cmd.SetDynamicParameter("IDCardNumber", ConditionOperation.Like, DbType.String, filter.Keyword);
                        cmd.SetDynamicParameter("IDCardType", ConditionOperation.Equal, DbType.Int32, filter.IDCardType);
                        break;
                    case WorkerKeywordType.CardNumber:
                        cmd.SetDynamicParameter("CardNumber", ConditionOperation.Like, DbType.String, filter.Keyword);
                        break;
                    case WorkerKeywordType.WorkerName:
                        cmd.SetDynamicParameter("WorkerName", ConditionOperation.Like, DbType.String, filter.Keyword);
                        break;
                    default:
                        break;
                }
            }

            List<WorkerDoorArea> entityList = cmd.ExecuteEntityList<WorkerDoorArea>("#DynamicParameters#");

            return entityList;
        }

        /// <summary>
        /// 插入工人门区数据
        /// </summary>
        public static void InsertWorkerDoorArea(WorkerDoorArea entity)
        {
            string sql = @"INSERT INTO WorkerDoorArea
                                        (
                                            [IDCardType],
                                            [IDCardNumber],
                                            [DoorAreaType],
                                            [UploadFlag],
                                            [Status],
                                            [DataID],
                                            [InUserSysNo],
                                            [InUserName],
                                            [InDate]
                                        ) 
                                        VALUES 
                                        (
                                            @IDCardType,
                                            @IDCardNumber,
                                            @DoorAreaType,
                                            @UploadFlag,
                                            1,
                                            @DataID,
                                            @InUserSysNo,
                                            @InUserName,
                                            datetime('now', 'localtime')
                                        )";

            var cmd = new DataCommand(sql);

            entity.DataID = Guid.NewGuid().ToString();
            entity.UploadFlag = UploadFlag.NotUpload;

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }
        //通过持证上岗卡，证件获取匹配的工人门禁
        public static List<WorkerDoorArea> QueryWorkerDoorArea(WorkerDoorAreaFilter filter)
        {
            string strSQL = @"SELECT 
                                  WM.WorkerName, 
                                  WM.TeamDataID, 
                                  WM.TeamName,    
                                  WM.IDCardType,                              
                                  WM.IDCardNumber,
                                  WDA.DoorAreaType,
                                  WDA.UploadFlag,                   
                                  WDA.Status,
                                  WDA.DataID,
                                  WDA.InUserSysNo,
                                  WDA.InUserName,
                                  WDA.InDate
                             FROM WorkerDoorArea WDA                  
                        LEFT JOIN WorkerMaster WM                       
                               ON WDA.IDCardType = WM.IDCardType                                     
                              AND WDA.IDCardNumber = WM.IDCardNumber         
                            WHERE 1=1
                                  #DynamicParameters#";

            var cmd = new DataCommand(strSQL);
            //动态参数
            if (filter != null)
            {
                //门区类型
                if (filter.DoorArea != null)
                {
                    cmd.SetDynamicParameter("WDA.DoorAreaType", ConditionOperation.Equal, DbType.Int32, filter.DoorArea.Value);
                }

                //工人
                if (!String.IsNullOrEmpty(filter.WorkerName))
                {
                    cmd.SetDynamicParameter("WM.WorkerName", ConditionOperation.Like, DbType.String, filter.WorkerName);
                }

                //证件类型
                if (filter.IDCardType != null)
                {
                    cmd.SetDynamicParameter("WM.IDCardType", ConditionOperation.Equal, DbType.Int32, filter.IDCardType.Value);
                }

                //证件号码
                if (!String.IsNullOrEmpty(filter.IDCardNumber))
                {
                    cmd.SetDynamicParameter("WM.IDCardNumber", ConditionOperation.Equal, DbType.String, filter.IDCardNumber);
                }
            }

            List<WorkerDoorArea> entityList = cmd.ExecuteEntityList<WorkerDoorArea>("#DynamicParameters#");

            return entityList;
        }

        /// <summary>
        /// 修改工人门区数据
        /// </summary>
        public static void UpdateWorkerDoorArea(WorkerDoorArea entity)
        {
            string sql = @" UPDATE WorkerDoorArea 
                               SET [IDCardType] = @IDCardType,
                                   [IDCardNumber] = @IDCardNumber,
                                   [DoorAreaType] = @DoorAreaType,
                                   [UploadFlag] = @UploadFlag,
                                   [Status] = @Status,
                                   [DataID] = @DataID
                             WHERE SysNo = @SysNo";

            var cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// 删除工人门区数据
        /// </summary>
        public static void DeleteWorkerDoorArea(WorkerDoorArea entity)
        {
            string sql = @"DELETE 
                             FROM WorkerDoorArea 
                            WHERE IDCardType = @IDCardType
                              AND IDCardNumber = @IDCardNumber
                              AND DoorAreaType = @DoorAreaType";
            var cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }
    }
}
