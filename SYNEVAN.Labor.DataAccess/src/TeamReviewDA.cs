/*
 * Stores team evaluations, each holding four option values and a note for one team, and tracks
 * upload state as team records do: UploadFlag 1 once reported, Status -999 with UploadFlag 3 when
 * deleted. Updates, deletes and loads address a review by SysNo, while existence checks and upload
 * marking use DataID. QueryTeamReview starts from the team table rather than the review table, so
 * it can list teams that have no review yet and filter them by whether one exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public class TeamReviewDA
    {
        /// <summary>
        /// 插入劳务组考评信息
        /// </summary>
        /// <param name="entity">插入TeamReview类</param>
        /// <returns>插入记录SysNO</returns>
        public static int InsertTeamReview(TeamReview entity)
        {
            // InDate is set from SQLite's local time, and the trailing LAST_INSERT_ROWID() in the
            // same command returns the new rowid, which the method hands back as the record's
            // SysNo.
            string sql = @"INSERT INTO TeamReview
                (
                [SubContractorSysNo],
                [SubContractorName],
                [TeamDataID],
                [TeamName],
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
                @SubContractorSysNo,
                @SubContractorName,
                @TeamDataID,
                @TeamName,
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
                Select LAST_INSERT_ROWID();";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            int result = cmd.ExecuteScalar<int>();
            return result;
        }


        /// <summary>
        /// 修改劳务组考评信息
        /// </summary>
        /// <param name="entity">修改TeamReview类</param>
        public static void UpdateTeamReview(TeamReview entity)
        {
            // Rows are matched by SysNo while DataID itself is overwritten from the entity, so the
            // entity must carry both; InUserName and InDate keep their stored values.
            string sql = @"UPDATE TeamReview SET 
                [SubContractorSysNo] = @SubContractorSysNo,
                [SubContractorName] = @SubContractorName,
                [TeamDataID] = @TeamDataID,
                [TeamName] = @TeamName,
                [Option1] = @Option1,
                [Option2] = @Option2,
                [Option3] = @Option3,
                [Option4] = @Option4,
                [Note] = @Note,
                [UploadFlag] = @UploadFlag,
                [Status] = @Status,
                [DataID] = @DataID 
            WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// 修改上传标志
        /// </summary>
        /// <param name="dataID">团队考评的DataID</param>
        public static void UpdateTeamReviewUploadFlag(string dataID)
        {
            // Setting the flag to 1 removes the row from GetAllNotUploadTeamReview.
            string sql = @"UPDATE TeamReview SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";
            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// 删除劳务组考评信息
        /// </summary>
        /// <param name="sysNo">主键值</param>
        public static void DeleteTeamReview(int sysNo)
        {
            // Soft delete keyed by SysNo: Status -999 keeps the row out of QueryTeamReview's join,
            // and UploadFlag 3 keeps it in the not-uploaded list.
            DataCommand cmd = new DataCommand(@"UPDATE TeamReview set Status=-999,UploadFlag=3 WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 根据DataID,检查劳务组考评是否存在。
        /// </summary>
        /// <param name="DataID">DataID</param>
        /// <returns>True, False</returns>
        public static bool ExistByDataID(string DataID)
        {
            string sql = "SELECT SysNo FROM TeamReview WHERE DataID=@DataID";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);
            // A positive SysNo from the first matching row means the review exists; Status is not
            // checked, so deleted reviews count.
            int result = cmd.ExecuteScalar<int>();
            return result > 0;
        }


        /// <summary>
        /// 载入劳务组考评信息
        /// </summary>
        /// <param name="sysNo">主键值</param>
        public static TeamReview LoadTeamReview(int sysNo)
        {
            // No Status filter, so a deleted review still loads by its SysNo.
            DataCommand cmd = new DataCommand(@"SELECT *  FROM TeamReview WHERE SysNo = @SysNo");

            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);

            TeamReview entity = cmd.ExecuteEntity<TeamReview>();

            return entity;
        }

        /// <summary>
        /// 根据参数查找劳务组考评
        /// </summary>
        /// <param name="entity">TeamReview 查询参数</param>
        /// <param name="hasReview">是否有考评</param>
        /// <returns>劳务组考评列表</returns>
        public static List<TeamReview> QueryTeamReview(TeamReview entity, HasReview? hasReview)
        {
            // Team columns come from TeamMaster, so every active team appears, with null review
            // columns when it has no review. The tr.Status > 0 test sits in the ON clause so a
            // deleted review is treated like no review instead of dropping the team; placed in
            // WHERE it would remove every unreviewed team. SQLite sorts NULL lowest, so under DESC
            // unreviewed teams with a null InDate come after reviewed ones.
            string sql = @"SELECT 
                                  tr.SysNo,  
                                  tm.DataID AS TeamDataID,
                                  tm.TeamName,
                                  tm.SubContractorSysNo,
                                  tm.SubContractorName,
                                  tr.Option1,
                                  tr.Option2,
                                  tr.Option3,
                                  tr.Option4,
                                  tr.Note,
                                  tr.UploadFlag,
                                  tr.Status,
                                  tr.DataID,
                                  tr.InUserName,
                                  tr.InDate
                             FROM TeamMaster tm
                        LEFT JOIN TeamReview tr
                               ON tm.DataID = tr.TeamDataID
                              AND tr.Status > 0
                            WHERE tm.Status > 0 
                                  #DynamicParameters#
                         ORDER BY tr.InDate DESC";

            DataCommand cmd = new DataCommand(sql);

            // SubContractorSysNo 0 adds no filter; the column is qualified with tm because
            // TeamReview has a column of the same name.
            if (entity != null && entity.SubContractorSysNo != 0)
            {
                cmd.SetDynamicParameter("tm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, entity.SubContractorSysNo);
            }

            // A null hasReview lists all active teams; 是 keeps teams joined to a live review by
            // requiring tr.SysNo above 0, and any other value keeps only unmatched teams by
            // appending a raw IS NULL condition.
            if (hasReview.HasValue)
            {
                if (hasReview == HasReview.是)
                    cmd.SetDynamicParameter("tr.SysNo", ConditionOperation.MoreThan, DbType.Int32, 0);
                else
                    cmd.QuerySetCondition("AND tr.SysNo IS NULL");
            }

            List<TeamReview> result = cmd.ExecuteEntityList<TeamReview>("#DynamicParameters#");

            return result;
        }

        /// <summary>
        /// 获取所有未上传的劳务组考评
        /// </summary>
        public static List<TeamReview> GetAllNotUploadTeamReview()
        {
            // No dynamic conditions are set, so every review whose UploadFlag is not 1 is
            // returned, deleted ones included.
            string sql = "SELECT * FROM TeamReview WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);

            List<TeamReview> list = cmd.ExecuteEntityList<TeamReview>("#DynamicParameters#");
            return list;
        }


    }
}
