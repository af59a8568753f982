/*
 * Manages training sessions and the workers attached to them. Inserts and updates pass
 * CheckProjectTraining first. UpdateProjectTrainingWorker reads the stored worker list as JSON
 * and, optionally, merges it with an incoming JSON list. It then drops duplicate ID cards, keeps
 * only workers that WorkerMasterService finds by ID card, writes the result back and reports how
 * many workers were added. Other calls forward to ProjectTrainingDA, including an upload-flag pair
 * keyed by a string dataID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;
using Newtonsoft.Json;

namespace SYNEVAN.Labor.MgtService
{
    public class ProjectTrainingService
    {
        /// <summary>
        /// 创建表的新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int InsertProjectTraining(ProjectTraining entity)
        {
            CheckProjectTraining(entity, true);
            return ProjectTrainingDA.InsertProjectTraining(entity);
        }
        /// <summary>
        /// 更新表的记录
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateProjectTraining(ProjectTraining entity)
        {
            CheckProjectTraining(entity, false);
            // Runs only after CheckProjectTraining(entity, false) passes, so a SysNo of 0 never
            // reaches the data layer from here.
            ProjectTrainingDA.UpdateProjectTraining(entity);
        }
        /// <summary>
        /// 删除表的记录
        /// </summary>
        /// <param name="sysNo"></param>
        public void DeleteProjectTraining(int sysNo)
        {
            ProjectTrainingDA.DeleteProjectTraining(sysNo);
        }
        /// <summary>
        /// 更新已上传标记
        /// </summary>
        /// <param name="dataID"></param>
        public void UpdateProjectTrainingUploadFlag(string dataID)
        {
            // Keyed by the string dataID rather than the integer sysNo that DeleteProjectTraining
            // takes.
            ProjectTrainingDA.UpdateProjectTrainingUploadFlag(dataID);
        }

        /// <summary>
        /// 更新工人
        /// </summary>
        /// <param name="dataID">记录ID</param>
        /// <param name="workerJson">工人是Json</param>
        /// <returns>返回新增工人数</returns>
        public int UpdateProjectTrainingWorker(string dataID, string workerJson,bool needMerge)
        {
            int addCount = 0;//新增工人数
            //原信息
            ProjectTraining projectTraining = LoadProjectTraining(dataID);
            List<WorkerTrainingImport> oldWoker = new List<WorkerTrainingImport>();
            if (projectTraining != null && !string.IsNullOrWhiteSpace(projectTraining.Workers))
            {
                oldWoker = JsonConvert.DeserializeObject<List<WorkerTrainingImport>>(projectTraining.Workers);
            }
            //新信息
            List<WorkerTrainingImport> ImportWorker = JsonConvert.DeserializeObject<List<WorkerTrainingImport>>(workerJson);

            if (ImportWorker != null && ImportWorker.Count >= 0)
            {
                #region 工人数据的合并与去重
                // Without needMerge the stored list is replaced by the import, yet oldWoker still
                // enters the added-count below.
                if (oldWoker.Count > 0 && needMerge)
                {//需要合并
                    // Incoming workers come ahead of stored ones, so for a duplicate ID card type
                    // and number the imported entry is the one First() keeps.
                    ImportWorker.AddRange(oldWoker);
                }//合并后去重，由于主键是dataID，合并后可能会出现重复的
                //按照身份证去重
                List<WorkerTrainingImport> needInsertWoker
                   = ImportWorker.GroupBy(w => new { w.IDCardType, w.IDCardNumber }).Select(w => w.First()).ToList();
                #endregion
                #region 如果保存的数据里有不是本项目的工人，就不保存
                // Each remaining worker costs one lookup by ID card type (cast to int) and number;
                // workers not found are dropped silently rather than raising an error.
                List<WorkerTrainingImport> needSaveWoker =
                    needInsertWoker.Where(w =>
                        ServiceHelper.GetService<WorkerMasterService>()
                        .LoadWorkerMasterByIDCard((int)w.IDCardType, w.IDCardNumber) != null
                    ).ToList();


                #endregion
                // Worked example: 3 stored and 4 imported with merge, one shared ID card and all
                // found gives 6 kept, so 6 - 3 = 3 added. Without merge, 2 imported replacing 3
                // stored gives -1, which the return clamps to 0.
                addCount = needSaveWoker.Count() - oldWoker.Count();
                if (needSaveWoker != null)
                {
                    // What gets stored is the re-serialized filtered list, not the raw JSON the
                    // caller passed in.
                    workerJson = JsonConvert.SerializeObject(needSaveWoker);
                }
                // Written even when no worker survived filtering, in which case the stored list
                // becomes an empty JSON array.
                ProjectTrainingDA.UpdateProjectTrainingWorker(dataID, workerJson);
            }
            return addCount > 0 ? addCount : 0;
        }

        /// <summary>
        /// 按主键加载数据
        /// </summary>
        /// <param name="dataID"></param>
        /// <returns></returns>
        public ProjectTraining LoadProjectTraining(string dataID)
        {
            return ProjectTrainingDA.LoadProjectTraining(dataID);
        }

        /// <summary>
        /// 按条件查询数据
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public List<ProjectTraining> QueryProjectTraining(ProjectTraining entity)
        {
            return ProjectTrainingDA.QueryProjectTraining(entity);
        }
        /// <summary>
        /// 获取还没有上传的数据集合
        /// </summary>
        /// <returns></returns>
        public List<ProjectTraining> GetAllNotUploadProjectTraining()
        {
            return ProjectTrainingDA.GetAllNotUploadProjectTraining();
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="isCreate"></param>
        private void CheckProjectTraining(ProjectTraining entity, bool isCreate)
        {
            // The rules run in this order: key present on update, training name required and at
            // most 100 characters, trainer at most 40, description at most 400. Blank optional
            // fields skip their length check.
            if (!isCreate && entity.SysNo == 0)
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            if (string.IsNullOrWhiteSpace(entity.TrainingName))
                throw new BusinessException(LangHelper.GetText("培训名称不能为空！"));

            if (!string.IsNullOrWhiteSpace(entity.TrainingName))
            {
                if (entity.TrainingName.Length > 100)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("培训名称长度不能超过100！"));


            }
            if (!string.IsNullOrWhiteSpace(entity.Trainer))
            {
                if (entity.Trainer.Length > 40)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("培训人长度不能超过40！"));


            }
            if (!string.IsNullOrWhiteSpace(entity.Description))
            {
                if (entity.Description.Length > 400)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("培训简述长度不能超过400！"));


            }

        }
        /// <summary>
        /// 新增同步数据
        /// </summary>
        /// <param name="items"></param>
        public void InserDownloadData(List<ProjectTraining> items)
        {
            // The batch of downloaded records goes to the data layer in one call, without
            // CheckProjectTraining.
            ProjectTrainingDA.InserDownloadData(items);
        }
        /// <summary>
        /// 按状态加载记录
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<ProjectTraining> LoadProjectTraining(Status status = Status.Enabled)
        {
            // Overload of LoadProjectTraining by status, defaulting to Status.Enabled. Calling
            // LoadProjectTraining() with no argument reaches this one, while a string argument
            // picks the dataID overload.
            return ProjectTrainingDA.LoadProjectTraining(status);
        }
    }
}
