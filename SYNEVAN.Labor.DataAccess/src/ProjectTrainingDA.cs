/*
 * Stores training sessions in ProjectTraining and uses UploadFlag to track which still need
 * sending. Local inserts start at 0, local edits set 2, and soft deletes set Status -999 with flag
 * 3. UpdateProjectTrainingUploadFlag sets 1, the only value that keeps a row out of
 * GetAllNotUploadProjectTraining. InserDownloadData brings rows in the other direction: it matches
 * on DataID, then inserts or updates through the Entity/ByEntity variants, which keep the caller's
 * UploadFlag and Status. Attending workers are held as a JSON list in the Workers column, which
 * GetAQJYTrainging parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.DataAccess
{
    public class ProjectTrainingDA
    {
        /// <summary>
        /// 插入一条记录
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertProjectTraining(ProjectTraining entity)
        {
            // Every new local row gets UploadFlag 0, Status 1 and InDate from SQLite's local
            // clock. The trailing SELECT returns the new rowid through LAST_INSERT_ROWID.
            string sql = @"INSERT INTO ProjectTraining
                (
                [TrainingTime],
                [TrainingDuration],
                [TrainingName],
                [TrainingTypeSysNo],
                [Trainer],
                [Description],
                [Workers],
                [UploadFlag],
                [Status],
                [DataID],
                [InUserName],
                [InDate]
                ) 
                VALUES 
                (
                @TrainingTime,
                @TrainingDuration,
                @TrainingName,
                @TrainingTypeSysNo,
                @Trainer,
                @Description,
                @Workers,
                0,
                1,
                @DataID,
                @InUserName,
                (datetime('now', 'localtime'))  
                );
Select LAST_INSERT_ROWID(); ";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            return cmd.ExecuteScalar<int>();
        }


        /// <summary>
        /// 插入一条记录，保留实体的上传标志和状态
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertProjectTrainingEntity(ProjectTraining entity)
        {
            // Same columns as InsertProjectTraining, but UploadFlag and Status come from the
            // entity. InserDownloadData relies on this to store server rows as already uploaded.
            string sql = @"INSERT INTO ProjectTraining
                (
                [TrainingTime],
                [TrainingDuration],
                [TrainingName],
                [TrainingTypeSysNo],
                [Trainer],
                [Description],
                [Workers],
                [UploadFlag],
                [Status],
                [DataID],
                [InUserName],
                [InDate]
                ) 
                VALUES 
                (
                @TrainingTime,
                @TrainingDuration,
                @TrainingName,
                @TrainingTypeSysNo,
                @Trainer,
                @Description,
                @Workers,
                @UploadFlag,
                @Status,
                @DataID,
                @InUserName,
                (datetime('now', 'localtime'))  
                );
Select LAST_INSERT_ROWID(); ";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            return cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 修改一条记录
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateProjectTraining(ProjectTraining entity)
        {
            // A local edit always sets UploadFlag to 2, whatever the entity holds, so a row
            // previously marked 1 returns to the not-uploaded list. DataID is also rewritten from
            // the entity, which changes the key the DataID-based methods use to find the row.
            string sql = @"UPDATE ProjectTraining SET 
                [TrainingTime] = @TrainingTime,
                [TrainingDuration] = @TrainingDuration,
                [TrainingName] = @TrainingName,
                [TrainingTypeSysNo] = @TrainingTypeSysNo,
                [Trainer] = @Trainer,
                [Description] = @Description,
                [Workers] = @Workers,
                [UploadFlag] = 2,
                [Status] = @Status,
                [DataID] = @DataID 
            WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        ///  修改上传标志
        /// </summary>
        /// <param name="dataID"></param>
        public static void UpdateProjectTrainingUploadFlag(string dataID)
        {
            // Affects every row with this DataID, and an unmatched DataID changes nothing.
            string sql = @"UPDATE ProjectTraining SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }



        /// <summary>
        ///  修改工人参训记录
        /// </summary>
        /// <param name="dataID"></param>
        /// <param name="workerJson"></param>
        public static void UpdateProjectTrainingWorker(string dataID, string workerJson)
        {
            // Replaces the whole Workers JSON rather than merging into it, and sets flag 2 as
            // UpdateProjectTraining does.
            string sql = @"UPDATE ProjectTraining SET 
                [Workers] = @Workers,
                [UploadFlag] = 2
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter("@Workers", DbType.String, workerJson);
            cmd.SetParameter("@DataID", DbType.String, dataID);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除安全教育记录
        /// </summary>
        /// <param name="sysNo"></param>
        public static void DeleteProjectTraining(int sysNo)
        {
            // QueryProjectTraining hides the row through Status >= 0.
            // GetAllNotUploadProjectTraining still returns it with flag 3, and ExistByDataID and
            // LoadProjectTraining(dataID) still find it.
            DataCommand cmd = new DataCommand("UPDATE ProjectTraining SET Status=-999,UploadFlag=3 WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取最近几天的对应的培训课程
        /// </summary>
        /// <param name="day"></param>
        /// <param name="dictCode"></param>
        /// <returns></returns>
        public static List<WorkerTrainingImport> GetAQJYTrainging(int day, string dictCode)
        {
            List<WorkerTrainingImport> results = new List<WorkerTrainingImport>();
            // Picks trainings whose type has the given DictCode, held within the last @Day days,
            // measured in fractional days. For example, with day 7, a training 7.5 days old is
            // excluded. Future-dated trainings give a negative difference and are included.
            string sql = @"select pt.workers from ProjectTraining as pt
                                inner join commondict as dic on pt.[trainingtypesysno] = dic.[SysNo] 
                              where dic.dictcode=@DictCode and (julianday(datetime('now', 'localtime'))-julianday(pt.trainingtime)<=@Day)";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@Day", DbType.Int32, day);
            cmd.SetParameter("@DictCode", DbType.String, dictCode);
            // Only the workers column is selected, so each entity here carries just its Workers
            // JSON. Soft-deleted trainings are not excluded.
            var trainings = cmd.ExecuteEntityList<ProjectTraining>();

            foreach (ProjectTraining trainingItem in trainings)
            {
                // Trainings with a null or empty Workers value are skipped instead of being
                // parsed.
                if (string.IsNullOrEmpty(trainingItem.Workers))
                {
                    continue;
                }
                List<WorkerTrainingImport> trainingWorkerList
                    = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WorkerTrainingImport>>(trainingItem.Workers);
                foreach (WorkerTrainingImport trainingWork in trainingWorkerList)
                {
                    // Duplicates across trainings are dropped with List.Contains, which uses
                    // WorkerTrainingImport's Equals. Whether two parsed workers count as the same
                    // depends on how that type defines equality.
                    if (!results.Contains(trainingWork))
                        results.Add(trainingWork);
                }
            }
            return results;
        }

        /// <summary>
        /// 判断工地培训是否已经存在
        /// </summary>
        /// <param name="DataID"></param>
        /// <returns></returns>
        public static bool ExistByDataID(string DataID)
        {
            string sql = "SELECT SysNo FROM ProjectTraining WHERE DataID=@DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, DataID);
            int result = cmd.ExecuteScalar<int>();

            // Existence means the returned SysNo is above 0. Status is not checked, so
            // soft-deleted trainings count.
            return result > 0;
        }

        /// <summary>
        /// 加载一条记录
        /// </summary>
        /// <param name="dataID"></param>
        /// <returns></returns>
        public static ProjectTraining LoadProjectTraining(string dataID)
        {
            // Returns the row for this DataID whatever its Status. InserDownloadData treats a null
            // result as the signal to insert rather than update.
            DataCommand cmd = new DataCommand(@"SELECT *  FROM  ProjectTraining WHERE DataID=@DataID");

            cmd.SetParameter("@DataID", DbType.String, dataID);

            return cmd.ExecuteEntity<ProjectTraining>();
        }

        /// <summary>
        /// 查询培训记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static List<ProjectTraining> QueryProjectTraining(ProjectTraining entity)
        {
            // Status >= 0 hides soft-deleted rows. The LEFT JOIN keeps trainings whose type has no
            // CommonDict entry, with TrainingTypeSysNoStr left empty. A null entity or a blank
            // TrainingName returns all such rows, newest InDate first.
            string sql = @"SELECT t. *,c.DictName as 'TrainingTypeSysNoStr' 
                             FROM ProjectTraining t
                        LEFT JOIN CommonDict c on t.TrainingTypeSysNo=c.SysNo 
                            WHERE t.Status >= 0 
                            #DynamicParameters#
                         ORDER BY InDate DESC";

            DataCommand cmd = new DataCommand(sql);
            if (entity != null && !string.IsNullOrWhiteSpace(entity.TrainingName))
            {
                cmd.SetDynamicParameter("TrainingName", ConditionOperation.Like, DbType.String, entity.TrainingName);
            }
            return cmd.ExecuteEntityList<ProjectTraining>("#DynamicParameters#");
        }

        /// <summary>
        /// 获取所有未上传的培训记录
        /// </summary>
        /// <returns></returns>
        public static List<ProjectTraining> GetAllNotUploadProjectTraining()
        {
            // No dynamic condition is set, so this returns every row whose UploadFlag is not 1,
            // soft-deleted ones included.
            string sql = "SELECT * FROM ProjectTraining WHERE UploadFlag <> 1 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteEntityList<ProjectTraining>("#DynamicParameters#");
        }

        /// <summary>
        ///  接收下载数据
        /// </summary>
        /// <param name="items"></param>
        public static void InserDownloadData(List<ProjectTraining> items)
        {
            // A null or empty list returns at once with nothing written.
            if (items == null || !items.Any())
            {
                return;
            }

            // Items are matched on DataID one at a time, and the passed items are changed in
            // place: UploadFlag is set on each, and on the update path SysNo is replaced.
            items.ForEach(item =>
            {
                ProjectTraining entity = LoadProjectTraining(item.DataID);
                if (entity == null)
                {
                    // New rows go through InsertProjectTrainingEntity, so the incoming Status and
                    // the Uploaded flag are stored as given rather than the fixed 0 and 1 of
                    // InsertProjectTraining.
                    item.UploadFlag = UploadFlag.Uploaded;
                    InsertProjectTrainingEntity(item);
                }
                else
                {
                    // An existing DataID keeps its local SysNo. The server copy overwrites all
                    // fields, including Status, so local unsent edits are lost; it is stored as uploaded.
                    item.SysNo = entity.SysNo;
                    item.UploadFlag = UploadFlag.Uploaded;
                    UpdateProjectTrainingByEntity(item);
                }
            });
        }

        /// <summary>
        /// 获取培训项目列表
        /// </summary>
        /// <param name="status">记录状态</param>
        /// <returns>记录列表</returns>
        public static List<ProjectTraining> LoadProjectTraining(Status status = Status.Normal)
        {
            // The enum is cast to its integer and written into the SQL text. The default,
            // Status.Normal, limits the list to that one status.
            string sql = "select * from projecttraining where status=" + (int)status;

            DataCommand cmd = new DataCommand(sql);
            return cmd.ExecuteEntityList<ProjectTraining>();
        }

        /// <summary>
        /// Unlike UpdateProjectTraining, UploadFlag comes from the entity instead of being forced
        /// to 2, so InserDownloadData can store the row as uploaded.
        /// </summary>
        public static void UpdateProjectTrainingByEntity(ProjectTraining entity)
        {
            string sql = @"UPDATE ProjectTraining SET 
                [TrainingTime] = @TrainingTime,
                [TrainingDuration] = @TrainingDuration,
                [TrainingName] = @TrainingName,
                [TrainingTypeSysNo] = @TrainingTypeSysNo,
                [Trainer] = @Trainer,
                [Description] = @Description,
                [Workers] = @Workers,
                [UploadFlag] = @UploadFlag,
                [Status] = @Status,
                [DataID] = @DataID 
            WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sql);

            cmd.SetParameter(entity);

            cmd.ExecuteNonQuery();
        }
    }
}
