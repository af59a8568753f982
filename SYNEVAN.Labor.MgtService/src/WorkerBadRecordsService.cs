/*
 * Validates and stores workers' bad-conduct records and exposes them for upload. Two batch methods
 * merge incoming records by DataID: each record is looked up, then either inserted if new or
 * updated onto the stored SysNo. They differ in whether a stored record is always overwritten.
 * Every insert and update runs CheckWorkerBadRecords, which throws a BusinessException on the
 * first rule broken, so one bad record stops the rest of the batch. Other methods pass through to
 * WorkerBadRecordsDA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.WCFExtensions;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 工人不良记录服务
    /// </summary>
    public class WorkerBadRecordsService
    {
        /// <summary>
        /// 批量创建或修改不良记录
        /// </summary>
        /// <param name="badRecs">不良记录列表</param>
        /// <param name="workerSysNo">工人系统编号</param>
        public void InsertOrUpdateWorkerBadRecords(List<WorkerBadRecords> badRecs, int workerSysNo)
        {
            // A null or empty list does nothing.
            if (badRecs != null && badRecs.Count > 0)
            {
                // Each record is checked as a create before the lookup, so it must pass the
                // content rules even if it ends up as an update.
                foreach (WorkerBadRecords rec in badRecs)
                {
                    //数据检查
                    this.CheckWorkerBadRecords(rec, true);
                    // Every record is tied to the given worker and marked Changed, replacing any
                    // WorkerSysNo or flag it carried.
                    rec.WorkerSysNo = workerSysNo;
                    rec.UploadFlag = UploadFlag.Changed;

                    WorkerBadRecords existing = LoadWorkerBadRecordsByDataID(rec.DataID);
                    //记录已存在
                    if (existing != null)
                    {
                        // A stored record is overwritten only while its own flag is still Changed;
                        // with any other flag, the stored contents stay and the incoming record is
                        // skipped without error.
                        if (existing.UploadFlag == UploadFlag.Changed)
                        {
                            // Copying SysNo is required because the update check rejects a SysNo
                            // of 0.
                            rec.SysNo = existing.SysNo;
                            UpdateWorkerBadRecords(rec);
                        }
                    }
                    else
                    {
                        InsertWorkerBadRecords(rec);
                    }
                }
            }
        }


        /// <summary>
        /// 批量创建或修改不良记录
        /// </summary>
        /// <param name="records">工人不良记录列表</param>
        public void InsertOrUpdateWorkerBadRecords(List<WorkerBadRecords> records)
        {
            // Null or empty input returns at once.
            if (records == null || !records.Any()) return;
            // Unlike the overload above, this one sets no WorkerSysNo, runs no check before the
            // lookup, and overwrites a stored record whatever its flag.
            records.ForEach(record =>
            {
                record.UploadFlag = UploadFlag.Changed;
                WorkerBadRecords existing = LoadWorkerBadRecordsByDataID(record.DataID);
                if (existing == null)
                    InsertWorkerBadRecords(record);
                else
                {
                    // EditDate is set only on updates.
                    record.SysNo = existing.SysNo;
                    record.EditDate = DateTime.Now;
                    UpdateWorkerBadRecords(record);
                }
            });
        }

        /// <summary>
        /// 创建不良记录
        /// </summary>
        /// <param name="entity">不良记录实体实体</param>
        /// <returns>新创建的不良记录主键</returns>
        public int InsertWorkerBadRecords(WorkerBadRecords entity)
        {
            //检查不良记录
            this.CheckWorkerBadRecords(entity, true);

            return WorkerBadRecordsDA.InsertWorkerBadRecords(entity);
        }

        /// <summary>
        /// 更新不良记录
        /// </summary>
        /// <param name="entity">不良记录实体实体</param>
        public void UpdateWorkerBadRecords(WorkerBadRecords entity)
        {
            //检查不良记录
            this.CheckWorkerBadRecords(entity, false);

            WorkerBadRecordsDA.UpdateWorkerBadRecords(entity);
        }

        /// <summary>
        /// 删除不良记录
        /// </summary>
        /// <param name="sysNo">不良记录主键</param>
        public void DeleteWorkerBadRecords(int sysNo)
        {
            WorkerBadRecordsDA.DeleteWorkerBadRecords(sysNo);
        }

        /// <summary>
        /// 返回不良记录实体
        /// </summary>
        /// <param name="sysNo">不良记录主键编号</param>
        /// <returns>不良记录实体</returns>
        public WorkerBadRecords LoadWorkerBadRecords(int sysNo)
        {
            return WorkerBadRecordsDA.LoadWorkerBadRecords(sysNo);
        }

        /// <summary>
        /// 返回不良记录实体
        /// </summary>
        /// <param name="dataID">dataID主键</param>
        /// <returns>不良记录实体</returns>
        public WorkerBadRecords LoadWorkerBadRecordsByDataID(string dataID)
        {
            return WorkerBadRecordsDA.LoadWorkerBadRecordsByDataID(dataID);
        }

        /// <summary>
        /// 获取所有未上传到总包管理平台的不良记录信息
        /// </summary>
        /// <returns>不良记录列表</returns>
        public List<WorkerBadRecords> GetAllNotUploadWorkerBadRecords()
        {
            return WorkerBadRecordsDA.GetAllNotUploadWorkerBadRecords();
        }

        /// <summary>
        /// 更新已上传到总包管理平台的不良记录标志
        /// </summary>
        /// <param name="dataID">不良记录唯一标别ID</param>
        public void UpdateWorkerBadRecordsUploadFlag(string dataID)
        {
            WorkerBadRecordsDA.UpdateWorkerBadRecordsUploadFlag(dataID);
        }

        /// <summary>
        /// 获取本地不良记录列表
        /// </summary>
        /// <returns>不良记录列表</returns>
        public List<WorkerBadRecords> GetWorkerBadRecords()
        {
            return WorkerBadRecordsDA.GetWorkerBadRecords();
        }

        /// <summary>
        /// 传入角色和单位ID获取角色的不良记录
        /// </summary>
        /// <param name="subContractorSysNo"></param>
        /// <param name="teamDataID"></param>
        /// <param name="queryType">查询类型，1 指定系统编号 0或20 可能包含工人姓名或班组名称，角色对应的单位</param>
        /// <param name="val">角色对应的单位，总包分包方或班组的ID</param>
        /// <returns></returns>
        public List<WorkerBadRecords> LoadWorkerBadRecords(int subContractorSysNo, string teamDataID, int queryType, string val)
        {
            return WorkerBadRecordsDA.LoadWorkerBadRecords(subContractorSysNo,teamDataID,queryType,val);
        }

        /// <summary>
        /// 检查建不良记录实体
        /// </summary>
        /// <param name="entity">不良记录实体实体</param>
        /// <param name="isCreate">是否为创建</param>
        private void CheckWorkerBadRecords(WorkerBadRecords entity, bool isCreate)
        {
            // Null is rejected first so the later property reads cannot fail.
            if (entity == null)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据实体！"));
            }
            // Updates must carry the stored key; creates may have SysNo 0.
            if (!isCreate && (entity.SysNo == 0))
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            }
            // All three text fields are optional and checked only for length: ContractorCode up to
            // 40, Reason and ProcessResult up to 500 characters. For example, a 41-character
            // ContractorCode throws here.
            if (!string.IsNullOrWhiteSpace(entity.ContractorCode))
            {
                if (entity.ContractorCode.Length > 40)
                {
                    throw new BusinessException(LangHelper.GetText("创建进入的总包方Code长度不能超过40！"));
                }
            }
            if (!string.IsNullOrWhiteSpace(entity.Reason))
            {
                if (entity.Reason.Length > 500)
                {
                    throw new BusinessException(LangHelper.GetText("事件发详细缘由长度不能超过500！"));
                }
            }
            if (!string.IsNullOrWhiteSpace(entity.ProcessResult))
            {
                if (entity.ProcessResult.Length > 500)
                {
                    throw new BusinessException(LangHelper.GetText("事件处理结果长度不能超过500！"));
                }
            }
        }

        /// <summary>
        /// 返回本地不良记录的数量
        /// </summary>
        /// <returns>本地不良记录数量</returns>
        public int GetBadRecordsCount()
        {
            int count = 0;

            //获取本地不良记录数量
            List<WorkerBadRecords> badRecords = WorkerBadRecordsDA.GetWorkerBadRecords();
            // A null or empty list counts as 0; otherwise the count is taken from the full local
            // list loaded above.
            if (badRecords != null && badRecords.Any())
            {
                count = badRecords.Count;
            }

            return count;
        }

    }
}
