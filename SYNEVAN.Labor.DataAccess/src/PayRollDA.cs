namespace SYNEVAN.Labor.DataAccess
{
    using System.Collections.Generic;
    using System.Data;
    using SYNEVAN.Labor.Entity;

    public class PayRollDA
    {

        public static int GetCount()
        {
            const string Sql = @"  select count(*) as total from payroll ";
            DataCommand command = new DataCommand(Sql);


            var result = command.ExecuteScalar<int>();
            return result;
        }

        /// <summary>
        /// 添加工资单
        /// </summary>
        /// <param name="entity">工资单实体</param>
        public static int InsertPayRoll(PayRoll entity)
        {
            const string Sql =
                @"INSERT INTO PayRoll
                (
                  SysNo,  
                [SubContractorSysNo],
                [SubContractorName],
                [PayMonth],
                [InUserName],
                [InDate],
                [AttachFiles],
                [PayRollStatus],
                [Source],
                [UploadFlag],
                [DataID]

                ) 
                VALUES 
                ( 
                @SysNo,
                @SubContractorSysNo,
                @SubContractorName,
                @PayMonth,
                @InUserName,
                (datetime('now', 'localtime')) ,
                @AttachFiles,
                @PayRollStatus,
                @Source,
                0,
                @DataID
                );
Select LAST_INSERT_ROWID();
";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter(entity);

            var result = command.ExecuteScalar<int>();

            return result;
        }



        /// <summary>
        /// 修改工资单审核状态
        /// </summary>
        /// <param name="entity">工资单实体</param>
        public static void UpdatePayRollStatus(PayRoll entity)
        {
            const string Sql = @"UPDATE PayRoll SET  
                [PayRollStatus] = @PayRollStatus,
                [UploadFlag] = 2
            WHERE SysNo = @SysNo";
            DataCommand command = new DataCommand(Sql);

            command.SetParameter("@PayRollStatus", System.Data.DbType.Int32, entity.PayRollStatus);
            command.SetParameter("@SysNo", System.Data.DbType.Int32, entity.SysNo);

            command.ExecuteNonQuery();

        }


        /// <summary>
        /// 修改工资单
        /// </summary>
        /// <param name="entity">工资单实体</param>
        public static void UpdatePayRoll(PayRoll entity)
        {
            const string Sql = @"UPDATE PayRoll SET  
                [SubContractorSysNo] = @SubContractorSysNo,
                [SubContractorName] = @SubContractorName,
                [PayMonth] = @PayMonth,
                [AttachFiles] = @AttachFiles,
                [PayRollStatus] = @PayRollStatus,
                [UploadFlag] = 2,
                [DataID] = @DataID 
            WHERE SysNo = @SysNo";
            DataCommand command = new DataCommand(Sql);

            command.SetParameter(entity);

            command.ExecuteNonQuery();

        }


        /// <summary>
        /// 作业工资单上传成功后将上传标志更新掉
        /// </summary>
        /// <param name="dataID">工资单数据ID</param>
        public static void UpdatePayRollUploadFlag(string dataID)
        {
            const string Sql = @"UPDATE PayRoll SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";
            DataCommand command = new DataCommand(Sql);

            command.SetParameter("@DataID", System.Data.DbType.String, dataID);
            command.ExecuteNonQuery();

        }


        /// <summary>
        /// 删除工资单（工资单为上传标志为待删除状态由作业上传时删除）
        /// </summary>
        /// <param name="sysNo">工资单系统编号</param>
        public static void DeletePayRoll(int sysNo)
        {
            const string Sql = @"UPDATE PayRoll SET PayRollStatus=-999,UploadFlag=3 WHERE SysNo = @SysNo;
                UPDATE PayRollDetail SET Status=-999,UploadFlag=3 WHERE PayRollSysNo = @SysNo";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@SysNo", System.Data.DbType.Int32, sysNo);
            command.ExecuteNonQuery();

        }

        /// <summary>
        /// 工资单是否存在
        /// </summary>
        /// <param name="sysNo">工资单系统编号</param>
        public static bool ExistBySysNo(int sysNo)
        {
            const string Sql = @"SELECT SysNo FROM PayRoll WHERE sysNo=@sysNo";
            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@sysNo", System.Data.DbType.Int32, sysNo);
            var result = command.ExecuteScalar<int>();
            return result>0;

        }

        /// <summary>
        /// 按照数据交换主键数据ID判段是否存在
        /// </summary>
        /// <param name="DataID">工资单数据ID</param>
        public static bool ExistByDataID(string DataID)
        {
            const string Sql = @"SELECT SysNo FROM PayRoll WHERE DataID=@DataID";
            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@DataID", System.Data.DbType.String, DataID);
            var result = command.ExecuteScalar<int>();
            return result > 0;

        }


        /// <summary>
        /// 查询工资单
        /// </summary>
        public static List<PayRoll> QueryPayRollList(QF_PayRoll filter)
        {
            const string Sql = @" SELECT PR.*,PRD.TotalAmount
                            FROM PayRoll as PR
                                INNER JOIN (SELECT PayRollSysNo,sum(TotalPayAmount) AS TotalAmount FROM PayRollDetail WHERE Status <> -999 GROUP BY PayRollSysNo) AS PRD ON PR.[Sysno]=PRD.PayRollSysNo
                            WHERE PayRollStatus <> -999
                                  #DynamicParameters#";

            DataCommand command = new DataCommand(Sql);

            if (filter.SubContractorSysNo > 0 &&filter.SubContractorSysNo!=null)
            {
                command.SetDynamicParameter("SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, filter.SubContractorSysNo);
            }
            if (filter.Status != 0)
            {
                command.SetDynamicParameter("PayRollStatus", ConditionOperation.Equal, DbType.Int32, filter.Status);
            }
            if (!string.IsNullOrEmpty(filter.PayMonthFrom))
            {
                command.SetDynamicParameter("PayMonth", ConditionOperation.MoreThanEqual, DbType.DateTime, filter.PayMonthFrom);
            }
            if (!string.IsNullOrEmpty(filter.PayMonthTo))
            {
                command.SetDynamicParameter("PayMonth", ConditionOperation.LessThan, DbType.DateTime, filter.PayMonthTo);
            }
            var list = command.ExecuteEntityList<PayRoll>("#DynamicParameters#");

            return list;
        }


        /// <summary>
        /// 获取工资单
        /// </summary>
        /// <param name="sysNo">工资单系统编号</param>
        public static PayRoll LoadPayRoll(int sysNo)
        {
            DataCommand command = new DataCommand(@"SELECT * FROM PayRoll  WHERE SysNo = @SysNo");

            command.SetParameter("@SysNo", System.Data.DbType.Int32, sysNo);

            PayRoll entity = command.ExecuteEntity<PayRoll>();

            return entity;
        }

        /// <summary>
        /// 获取工资单所有没有上传的记录
        /// </summary>
        public static List<PayRoll> GetAllNotUploadPayRoll()
        {
            const string Sql = @"SELECT * FROM PayRoll WHERE UploadFlag <> 1 #DynamicParameters#";

            DataCommand command = new DataCommand(Sql);

            var list = command.ExecuteEntityList<PayRoll>("#DynamicParameters#");

            return list;
        }




    }
}
