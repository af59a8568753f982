/*
 * Static data-access methods for the WorkerReview table, with reads that join WorkerMaster on the
 * ID card type and number pair. UploadFlag follows each row's upload state: inserts take the
 * entity's value, updates force 2, deletes force 3, UpdateWorkerReviewUploadFlag sets 1, and
 * GetAllNotUploadWorkerReview picks up every row whose flag is not 1. Deletion is soft, setting
 * Status to -999, and the list queries filter on Status > 0 to hide such rows. Queries with
 * optional filters add them through SetDynamicParameter and pass the #DynamicParameters# marker to
 * ExecuteEntityList.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    public class WorkerReviewDA
    {
        /// <summary>
        /// 插入信用评价
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static int InsertWorkerReview(WorkerReview entity)
        {
            // Two statements run in one command: the INSERT, then SELECT LAST_INSERT_ROWID(),
            // which returns the rowid SQLite gave the new row on this connection. InDate is filled
            // by SQLite rather than taken from the entity.
            var sql = @"INSERT INTO WorkerReview
                (
                [IDCardType],
                [IDCardNumber],
                [ContractorCode],
                [SubContractorSysNo],
                [SubContractorName],
                [Option1],
                [Option2],
                [Option3],
                [Option4],
                [Note],
                [UploadFlag],
                [Status],
                [DataID],
                [InUserName],
                [InDate]
                ) 
                VALUES 
                (
                @IDCardType,
                @IDCardNumber,
                @ContractorCode,
                @SubContractorSysNo,
                @SubContractorName,
                @Option1,
                @Option2,
                @Option3,
                @Option4,
                @Note,
                @UploadFlag,
                @Status,
                @DataID,
                @InUserName,
                (datetime('now', 'localtime'))
                );
            SELECT LAST_INSERT_ROWID();";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            // ExecuteScalar reads the single value from the trailing SELECT, so the caller gets
            // the new row's number rather than an affected-row count.
            var reviewSysNo = cmd.ExecuteScalar<Int32>();
            return reviewSysNo;
        }

        /// <summary>
        /// 更新信用评价
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateWorkerReview(WorkerReview entity)
        {
            // Rows are matched by SysNo, so entity.SysNo must hold an existing review number.
            // UploadFlag is forced to 2 whatever the entity holds, which puts the row back into
            // the not-uploaded set. InUserName and InDate are left unchanged.
            var sql = @"UPDATE WorkerReview SET 
                [IDCardType] = @IDCardType,
                [IDCardNumber] = @IDCardNumber,
                [ContractorCode] = @ContractorCode,
                [SubContractorSysNo] = @SubContractorSysNo,
                [SubContractorName] = @SubContractorName,
                [Option1] = @Option1,
                [Option2] = @Option2,
                [Option3] = @Option3,
                [Option4] = @Option4,
                [Note] = @Note,
                [UploadFlag] = 2,
                [Status] = @Status,
                [DataID] = @DataID
            WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新UploadFlag
        /// </summary>
        /// <param name="dataID"></param>
        public static void UpdateWorkerReviewUploadFlag(String dataID)
        {
            // Marks every row carrying this DataID as uploaded (flag 1), which takes them out of
            // GetAllNotUploadWorkerReview's results.
            var sql = @"UPDATE WorkerReview SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除信用评价
        /// </summary>
        /// <param name="sysNo"></param>
        public static void DeleteWorkerReview(Int32 sysNo)
        {
            // The row stays in the table: Status -999 hides it from the Status > 0 queries, and
            // UploadFlag 3 (not 1) keeps it in GetAllNotUploadWorkerReview's results.
            DataCommand cmd = new DataCommand("UPDATE WorkerReview set Status=-999,UploadFlag=3  WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 根据DataID判断是否存在
        /// </summary>
        /// <param name="DataID"></param>
        /// <returns></returns>
        public static bool ExistByDataID(String DataID)
        {
            // Checks every row regardless of Status, so a soft-deleted review still counts as
            // existing for its DataID.
            var sql = @"SELECT SysNo FROM WorkerReview WHERE DataID=@DataID";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);

            var sysNo = cmd.ExecuteScalar<Int32>();
            // Existence is read as the returned SysNo being above zero.
            return sysNo > 0;
        }

        /// <summary>
        /// 加载信用评价
        /// </summary>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public static WorkerReview LoadWorkerReview(Int32 sysNo)
        {
            // Fetches one review by number with no Status filter, so deleted reviews load as well.
            // The LEFT JOIN keeps the review even when no WorkerMaster row matches, leaving
            // WorkerSysNo, TeamName and WorkerName null.
            var sql = @"SELECT 
            wr.SysNo,
            wm.SysNo as WorkerSysNo,
            wm.TeamName,
            wm.WorkerName,
            wr.IDCardType,
            wr.IDCardNumber,
            wr.ContractorCode,
            wr.SubContractorSysNo,
            wr.SubContractorName,
            wr.Option1,
            wr.Option2,
            wr.Option3,
            wr.Option4,
            wr.Note,wr.UploadFlag,
            wr.DataID,
            wr.Status,
            wr.InUserName,
            wr.InDate
            FROM WorkerReview wr
            LEFT JOIN WorkerMaster wm 
                   ON wm.IDCardType = wr.IDCardType
                  AND wm.IDCardNumber = wr.IDCardNumber
            WHERE wr.SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);

            var reviewEntity = cmd.ExecuteEntity<WorkerReview>();
            return reviewEntity;
        }

        /// <summary>
        /// 获取信用评价
        /// </summary>
        /// <param name="sysNo"></param>
        /// <param name="teamDataID"></param>
        /// <param name="querytype"></param>
        /// <param name="val"></param>
        /// <param name="hasReview"></param>
        /// <param name="cardType"></param>
        /// <returns></returns>
        public static List<WorkerReview> LoadWorkerReview(Int32 sysNo, String teamDataID, int querytype, String val, HasReview? hasReview, CardType? cardType)
        {
           // Driven from WorkerMaster, so every active worker appears once per matching active
           // review, or once with null review columns if it has none. Keeping wr.Status > 0 in the
           // ON clause means a worker whose only review is deleted still appears, just without
           // review data. In SQLite NULLs sort lowest, so under InDate DESC the unreviewed workers
           // come last.
           var sql = @"SELECT 
            wr.SysNo,
            wm.SysNo as WorkerSysNo,
            wm.TeamName,
            wm.WorkerName,
            wm.IDCardType,
            wm.IDCardNumber,
            wr.ContractorCode,
            wm.SubContractorSysNo,
            wm.SubContractorName,
            wr.Option1,
            wr.Option2,
            wr.Option3,
            wr.Option4,
            wr.Note,
            wr.UploadFlag,
            wr.DataID,
            wr.Status,
            wr.InUserName,
            wr.InDate
            FROM WorkerMaster wm
            LEFT JOIN WorkerReview wr
                   ON wm.IDCardType = wr.IDCardType
                  AND wm.IDCardNumber = wr.IDCardNumber
                  AND wr.Status > 0
            WHERE 1=1 #DynamicParameters#
              AND wm.Status > 0
         ORDER BY wr.InDate DESC";

            DataCommand cmd = new DataCommand(sql);
            

            // The sysNo argument filters wm.SubContractorSysNo, not a review number; 0 or a
            // negative value adds no condition.
            if (sysNo > 0)
            {
                cmd.SetDynamicParameter("wm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, sysNo);
            }

            if (!string.IsNullOrWhiteSpace(teamDataID))
            {
                cmd.SetDynamicParameter("wm.TeamDataID", ConditionOperation.Equal, DbType.String, teamDataID);
            }

            if (hasReview.HasValue)
            {
                if (hasReview == HasReview.是)
                {
                    // Under the LEFT JOIN a matched review has a positive SysNo, so wr.SysNo > 0
                    // keeps only workers who have an active review.
                    cmd.SetDynamicParameter("wr.SysNo", ConditionOperation.MoreThan, DbType.Int32, 0);
                }
                else
                {
                    // Workers with no review have a NULL wr.SysNo under the LEFT JOIN.
                    cmd.QuerySetCondition("AND wr.SysNo IS NULL");
                }
            }
            // querytype selects which worker field val is matched against with Like: 1 is
            // WorkerName, 2 is CardNumber and 3 is IDCardNumber. Any other value adds no text
            // filter, so val is ignored.
            switch (querytype)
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

            if (cardType.HasValue)
            {
                // The nullable enum itself is passed, declared as DbType.Int32, so it is compared
                // with wm.CardType as a number.
                cmd.SetDynamicParameter("wm.CardType", ConditionOperation.Equal, DbType.Int32, cardType);
            }

            List<WorkerReview> reviewList = cmd.ExecuteEntityList<WorkerReview>("#DynamicParameters#");

            return reviewList;
        }

        /// <summary>
        /// 查询信用评价
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static List<WorkerReview> QueryWorkerReview(WorkerReview entity)
        {
            // Starts from active reviews (Status > 0), so reviews with no matching worker still
            // appear, with null worker fields. With a null entity or a blank WorkerName no filter
            // is added and every active review is returned. There is no ORDER BY, so row order is
            // not fixed.
            var sql = @"SELECT 
            wr.SysNo,
            wm.SysNo as WorkerSysNo,
            wm.WorkerName,
            wm.TeamName,
            wr.IDCardType,
            wr.IDCardNumber,
            wr.ContractorCode,
            wr.SubContractorSysNo,
            wr.SubContractorName,
            wr.Option1,
            wr.Option2,
            wr.Option3,
            wr.Option4,
            wr.Note,wr.UploadFlag,
            wr.DataID,
            wr.Status,
            wr.InUserName,
            wr.InDate
            FROM WorkerReview wr
            LEFT JOIN WorkerMaster wm
                   ON wm.IDCardType = wr.IDCardType
                  AND wm.IDCardNumber = wr.IDCardNumber
            WHERE wr.Status > 0 #DynamicParameters#";

            DataCommand cmd = new DataCommand(sql);

            if (entity != null && !string.IsNullOrWhiteSpace(entity.WorkerName))
            {
                cmd.SetDynamicParameter("wm.WorkerName", ConditionOperation.Like, DbType.String, entity.WorkerName);
            }

            List<WorkerReview> reviewList = cmd.ExecuteEntityList<WorkerReview>("#DynamicParameters#");

            return reviewList;
        }

        /// <summary>
        /// 获取全部未上传的信用评价
        /// </summary>
        /// <returns></returns>
        public static List<WorkerReview> GetAllNotUploadWorkerReview()
        {
            // Picks every column of every row whose flag is not 1, including rows soft-deleted by
            // DeleteWorkerReview, which carry 3. A NULL UploadFlag makes "<> 1" evaluate to NULL,
            // so such rows are left out.
            var sql = @"SELECT * FROM WorkerReview WHERE UploadFlag <> 1 #DynamicParameters#";

            DataCommand cmd = new DataCommand(sql);

            // No conditions are added, so the marker contributes nothing and only the UploadFlag
            // test applies.
            List<WorkerReview> reviewList = cmd.ExecuteEntityList<WorkerReview>("#DynamicParameters#");

            return reviewList;
        }
    }
}
