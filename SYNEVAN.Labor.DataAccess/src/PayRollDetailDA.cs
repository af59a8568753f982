/*
 * Reads and writes pay-roll detail rows in the PayRollDetail table through DataCommand, one static
 * method per SQL statement. Each method builds its SQL, binds values from the whole entity with
 * SetParameter(entity) or one at a time, and then runs a scalar, non-query or entity read. Rows
 * are never removed: DeletePayRollDetail sets Status to -999 and UploadFlag to 3.
 * GetPayRollDetailList hides such rows, but GetAllNotUploadPayRollDetail still returns them.
 * UploadFlag is 0 on insert and becomes 1 only through UpdatePayRollDetailUploadFlag, which takes
 * the row off the not-uploaded list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public class PayRollDetailDA
    {
        /// <summary>
        /// 获取总数
        /// </summary>
        public static int GetCount()
        {
            // Counts every row, including those soft-deleted with Status -999.
            string sql = @"  select count(*) as total from payrolldetail ";

            DataCommand cmd = new DataCommand(sql);

            return cmd.ExecuteScalar<int>();
        }
        /// <summary>
        /// 插入一条发放明细记录
        /// </summary>
        public static int InsertPayRollDetail(PayRollDetail entity)
        {
            // SysNo comes from the entity rather than being left to the database. UploadFlag is
            // fixed at 0 and Status at 1 for every new row. The trailing SELECT returns SQLite's
            // LAST_INSERT_ROWID as the method's result.
            string sql = @"INSERT INTO PayRollDetail
                (
                SysNo,
                [PayRollSysNo],
                [WorkerName],
                IDCardType,
                [IDCardNumber],
                PayRollBankCardNumber,
                PayRollBankName,
                EstimatedCheckingAmount,
                [CheckingAmount],
                [BorrowingAmount],
                [WithHoldingAmount],
                [TotalPayAmount],
                [Days],
                [WorkHours],
                [UploadFlag],
                [DataID],
                [Status]
                ) 
                VALUES 
                (
                @SysNo,
                @PayRollSysNo,
                @WorkerName,
                @IDCardType,
                @IDCardNumber,
                @PayRollBankCardNumber,
                @PayRollBankName,
                @EstimatedCheckingAmount,
                @CheckingAmount,
                @BorrowingAmount,
                @WithHoldingAmount,
                @TotalPayAmount,
                @Days,
                @WorkHours,
                0,
                @DataID,
                1
                );
Select LAST_INSERT_ROWID();";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            int lastInsertRowID = cmd.ExecuteScalar<int>();

            return lastInsertRowID;
        }

        /// <summary>
        ///  修改一条发放明细记录
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdatePayRollDetail(PayRollDetail entity)
        {
            // Only the descriptive and amount columns change. UploadFlag, DataID and Status keep
            // their stored values, so a row already marked 1 stays off the not-uploaded list after
            // an edit.
            string sql = @"UPDATE PayRollDetail SET 
                PayRollSysNo=@PayRollSysNo,
                WorkerName= @WorkerName,
                IDCardType=@IDCardType,
                IDCardNumber=@IDCardNumber,
                PayRollBankCardNumber=@PayRollBankCardNumber,
                PayRollBankName=@PayRollBankName,
                EstimatedCheckingAmount=@EstimatedCheckingAmount,
                [CheckingAmount] = @CheckingAmount,
                [BorrowingAmount] = @BorrowingAmount,
                [WithHoldingAmount] = @WithHoldingAmount,
                [TotalPayAmount] = @TotalPayAmount,
                Days=@Days,
                WorkHours= @WorkHours
            WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        ///  修改上传标志状态
        /// </summary>
        /// <param name="dataID"></param>
        public static void UpdatePayRollDetailUploadFlag(string dataID)
        {
            // Matches on DataID, so every row sharing that DataID is marked, and an unmatched
            // DataID changes nothing.
            string sql = @"UPDATE PayRollDetail SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除一条发放明细记录
        /// </summary>
        public static void DeletePayRollDetail(int sysNo)
        {
            // The row stays in the table. GetAllNotUploadPayRollDetail (UploadFlag <> 1) still
            // returns it with flag 3, while GetPayRollDetailList skips it through its Status <>
            // -999 test.
            DataCommand cmd = new DataCommand("UPDATE PayRollDetail set Status=-999,UploadFlag=3 WHERE SysNo=@SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 判断某个明细是否已经存在
        /// </summary>
        public static bool ExistBySysNo(int sysNo)
        {
            string sql = "SELECT SysNo FROM PayRollDetail WHERE sysNo=@sysNo";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@sysNo", DbType.Int32, sysNo);
            // Existence is judged by the returned SysNo being above 0, so a row whose SysNo is 0
            // or negative counts as absent.
            int result = cmd.ExecuteScalar<int>();

            return result > 0;
        }

        /// <summary>
        /// 判断某个明细是否已经存在
        /// </summary>
        public static bool ExistByDataID(string DataID)
        {
            string sql = "SELECT SysNo FROM PayRollDetail WHERE DataID=@DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);
            // Same test as ExistBySysNo, keyed on DataID. Status is not checked, so soft-deleted
            // rows still count as existing.
            int result = cmd.ExecuteScalar<int>();

            return result > 0;
        }

        /// <summary>
        /// 加载一条发放明细记录
        /// </summary>
        /// <param name="sysNo"></param>
        public static PayRollDetail LoadPayRollDetail(int sysNo)
        {
            // Loads by key whatever the Status, so a soft-deleted row is returned too.
            DataCommand cmd = new DataCommand("SELECT * FROM PayRollDetail WHERE SysNo=@SysNo");

            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);

            return cmd.ExecuteEntity<PayRollDetail>();
        }

        /// <summary>
        ///  根据发放明细查询条件获取发放明细列表
        /// </summary>
        /// <returns></returns>
        public static List<PayRollDetail> GetPayRollDetailList(QF_PayRollDetail filter)
        {
            // The LEFT joins to workermaster and TeamMember can repeat a detail row when one ID
            // card matches several workers or teams. DISTINCT removes those copies.
            string sql = @"SELECT distinct PRD.*
                                                FROM PayRollDetail as PRD
                                                     LEFT join workermaster as WM on PRD.[IDCardNumber]=WM.[IDCardNumber] and PRD.[IDCardType]=WM.[IDCardType]
                                                     INNER JOIN PayRoll as PR ON PRD.PayRollSysNo = PR.[SysNo]     
                                                     LEFT JOIN TeamMember  AS TM ON PRD.[IDCardNumber] = TM.[IDCardNumber] AND PRD.[IDCardType]=TM.[IDCardType]
                                                 WHERE  PR.PayRollStatus<>-999 AND PRD.Status<>-999  #DynamicParameters#";

            DataCommand cmd = new DataCommand(sql);
            // A PayRollSysNo of 0 or less adds no pay-roll condition, so details from every
            // pay-roll whose status is not -999 are returned. The filter itself must not be null,
            // since its members are read without a check.
            if (filter.PayRollSysNo > 0)
            {
                cmd.SetDynamicParameter("PRD.PayRollSysNo", ConditionOperation.Equal, DbType.Int32, filter.PayRollSysNo);
            }
            if (!string.IsNullOrWhiteSpace(filter.teamDataID))
            {
                // A condition on a TeamMember column drops detail rows that have no matching
                // TeamMember, even though the LEFT JOIN alone would keep them with nulls.
                cmd.SetDynamicParameter("TM.TeamDataID", ConditionOperation.Equal, DbType.String, filter.teamDataID);
            }

            if (!string.IsNullOrEmpty(filter.SelectVal))
            {
                // A KeywordType other than 1, 2 or 3 adds no keyword condition even when SelectVal
                // is set. Type 2 searches CardNumber through the workermaster join, not the
                // PayRollBankCardNumber stored on the detail.
                switch (filter.KeywordType)
                {
                    case 3://身份证
                        {
                            cmd.SetDynamicParameter("PRD.IDCardNumber", ConditionOperation.Like, DbType.String, filter.SelectVal);
                            break;
                        }
                    case 2://卡号
                        {
                            cmd.SetDynamicParameter("WM.CardNumber", ConditionOperation.Like, DbType.String, filter.SelectVal);
                            break;
                        }
                    case 1://姓名
                        {
                            cmd.SetDynamicParameter("PRD.WorkerName", ConditionOperation.Like, DbType.String, filter.SelectVal);
                            break;
                        }
                }
            }

            // The placeholder token is passed with the SQL so the conditions gathered above can
            // follow the fixed WHERE terms. With none set, only the fixed terms apply.
            List<PayRollDetail> results = cmd.ExecuteEntityList<PayRollDetail>("#DynamicParameters#");
            return results;
        }

        /// <summary>
        /// 获取所有未上传的发放明细
        /// </summary>
        /// <returns></returns>
        public static List<PayRollDetail> GetAllNotUploadPayRollDetail()
        {
            // No dynamic condition is added, so this returns every row whose UploadFlag is not 1,
            // new rows (0) and soft-deleted ones (3) alike. A NULL UploadFlag would not match,
            // since NULL <> 1 is not true in SQL.
            string sql = "SELECT * FROM PayRollDetail WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteEntityList<PayRollDetail>("#DynamicParameters#");
        }
    }
}
