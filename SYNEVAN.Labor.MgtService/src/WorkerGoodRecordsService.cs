/*
 * Manages worker reward and penalty records through WorkerGoodRecordsDA, found either by system
 * number or by DataID. InsertOrUpdateWorkerGoodRecords attaches each record to a worker and marks
 * it uploaded. It then updates a stored record with the same DataID only if that record is already
 * marked uploaded, and inserts when there is no match. DownloadWorkerGoodRecords also marks
 * records uploaded and merges them by DataID, but it writes straight to the data layer with no
 * validation and no worker assignment. The other methods pass straight through for loading,
 * listing records not yet uploaded, and setting the upload flag by DataID.
 */
using System.Collections.Generic;
using System.Linq;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 工人奖惩记录模块相关操作
    /// </summary>
    public class WorkerGoodRecordsService
    {
        #region 工人奖惩记录操作
        /// <summary>
        /// 更新或插入奖励记录
        /// 并设置记录上传标志为已上传
        /// </summary>
        /// <param name="goodRecs">奖惩记录集合</param>
        /// <param name="workerSysNo">工人系统编号</param>
        public void InsertOrUpdateWorkerGoodRecords(List<WorkerGoodRecords> goodRecs, int workerSysNo)
        {
            // A null or empty list does nothing.
            if (goodRecs != null && goodRecs.Count > 0)
            {
                foreach (WorkerGoodRecords rec in goodRecs)
                {
                    // Checked as a create because SysNo is not known yet. If the record turns out
                    // to be an update, UpdateWorkerGoodRecords checks it again with the key
                    // required.
                    CheckWorkerGoodRecords(rec, true);

                    rec.WorkerSysNo = workerSysNo;
                    rec.UploadFlag = UploadFlag.Already;//设置上传标志为已经上传,只有延期记录需要上传，恶意投诉不需要

                    // DataID is the matching key, so two incoming records with the same DataID hit
                    // the same stored row.
                    WorkerGoodRecords goodRec = LoadWorkerGoodRecordsByDataID(rec.DataID);
                    if (goodRec != null)
                    {
                        //2016.03.09修改为更新正常退场的惩罚记录
                        if (goodRec.UploadFlag == UploadFlag.Already)
                        {
                            // The stored SysNo is copied so the update targets the existing row
                            // and passes the key check in CheckWorkerGoodRecords.
                            rec.SysNo = goodRec.SysNo;
                            UpdateWorkerGoodRecords(rec);
                        }
                    }
                    else
                        InsertWorkerGoodRecords(rec);
                }
            }
        }

        /// <summary>
        /// 插入工人奖惩记录
        /// </summary>
        /// <param name="entity">工人奖惩记录实体</param>
        /// <returns>系统自动生成的编号</returns>
        public int InsertWorkerGoodRecords(WorkerGoodRecords entity)
        {
            // Create validation does not need SysNo; the data layer returns the generated number.
            CheckWorkerGoodRecords(entity, true);
            return WorkerGoodRecordsDA.InsertWorkerGoodRecords(entity);
        }

        /// <summary>
        /// 更新工人奖惩记录
        /// </summary>
        /// <param name="entity">工人奖惩记录实体</param>
        public void UpdateWorkerGoodRecords(WorkerGoodRecords entity)
        {
            // Requires a nonzero SysNo, so an update on an unsaved entity throws before the data
            // layer is called.
            CheckWorkerGoodRecords(entity, false);
            WorkerGoodRecordsDA.UpdateWorkerGoodRecords(entity);
        }

        /// <summary>
        /// 删除工人奖惩记录
        /// </summary>
        /// <param name="sysNo">工人奖惩记录系统编号</param>
        public void DeleteWorkerGoodRecords(int sysNo)
        {
            WorkerGoodRecordsDA.DeleteWorkerGoodRecords(sysNo);
        }

        /// <summary>
        /// 根据系统编号加载工人奖惩记录数据
        /// </summary>
        /// <param name="sysNo">工人奖惩记录数据编号</param>
        /// <returns>工人奖惩记录实体</returns>
        public WorkerGoodRecords LoadWorkerGoodRecords(int sysNo)
        {
            return WorkerGoodRecordsDA.LoadWorkerGoodRecords(sysNo);
        }

        /// <summary>
        /// 根据主键加载工人奖惩记录数据
        /// </summary>
        /// <param name="dataID">数据ID主键</param>
        /// <returns>工人奖惩记录实体</returns>
        public WorkerGoodRecords LoadWorkerGoodRecordsByDataID(string dataID)
        {
            return WorkerGoodRecordsDA.LoadWorkerGoodRecordsByDataID(dataID);
        }
        #endregion


        #region 数据清洗需要的方法
        /// <summary>
        /// 获取工人奖惩记录
        /// </summary>
        /// <returns>工人奖惩记录集合</returns>
        public List<WorkerGoodRecords> GetWorkerGoodRecords()
        {
            return WorkerGoodRecordsDA.GetWorkerGoodRecords();
        }


        /// <summary>
        /// 获取工人未上传奖惩记录
        /// 需要上传的跨省/跨市恶意投诉 & 非正常离场延期的记录
        /// </summary>
        /// <returns>工人未上传记录集合</returns>
        public List<WorkerGoodRecords> GetAllNotUploadWorkerGoodRecords()
        {
            return WorkerGoodRecordsDA.GetAllNotUploadWorkerGoodRecords();
        }

        /// <summary>
        /// 加载工人奖惩记录
        /// </summary>
        /// <param name="subContractorSysNo">参建单位系统编号</param>
        /// <param name="teamDataID">班组主键</param>
        /// <param name="queryType">查询类型</param>
        /// <param name="val">查询数据</param>
        /// <returns>工人奖惩记录集合</returns>
        public List<WorkerGoodRecords> LoadWorkerGoodRecords(int subContractorSysNo, string teamDataID, int queryType, string val)
        {
            return WorkerGoodRecordsDA.LoadWorkerGoodRecords(subContractorSysNo, teamDataID, queryType, val);
        }

        /// <summary>
        /// 更新工人奖惩记录上传标志
        /// </summary>
        /// <param name="dataID">工人奖惩记录数据主键</param>
        public void UpdateWorkerGoodRecordsUploadFlag(string dataID)
        {
            // The flag is set by DataID, not by SysNo.
            WorkerGoodRecordsDA.UpdateWorkerGoodRecordsUploadFlag(dataID);
        }

        #endregion

        #region 数据下载
        /// <summary>
        /// 下载工人奖惩记录
        /// </summary>
        /// <param name="records">工人奖惩记录集合</param>
        public void DownloadWorkerGoodRecords(List<WorkerGoodRecords> records)
        {
            if (records == null || !records.Any())
                return;

            // Records are processed in list order. If one write throws, the rest are not
            // processed, and records already written stay written.
            records.ForEach(DownloadWorkerGoodRecord);
        }

        /// <summary>
        /// 下载工人奖惩记录
        /// </summary>
        /// <param name="record">工人奖惩记录实体</param>
        private void DownloadWorkerGoodRecord(WorkerGoodRecords record)
        {
            // The lookup happens before the flag is set. Update or insert is chosen only by
            // whether a record with this DataID exists, whatever flag it carries.
            var existing = LoadWorkerGoodRecordsByDataID(record.DataID);
            record.UploadFlag = UploadFlag.Already;
            if (existing != null)
                WorkerGoodRecordsDA.UpdateWorkerGoodRecords(record);
            else
                WorkerGoodRecordsDA.InsertWorkerGoodRecords(record);
        }
        #endregion
        #region 工人奖惩记录操作的私有方法
        /// <summary>
        /// 工人奖惩记录必输内容的检查
        /// </summary>
        /// <param name="entity">工人奖惩记录实体</param>
        /// <param name="isCreate">是否是新建</param>
        private void CheckWorkerGoodRecords(WorkerGoodRecords entity, bool isCreate)
        {
            // An entity is required. For updates a nonzero SysNo is also required. ContractorCode
            // is optional, up to 40 characters, and Details is optional, up to 500 characters.
            if (entity == null)
                throw new BusinessException(LangHelper.GetText("请传入数据实体！"));

            if (!isCreate && entity.SysNo == 0)
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));



            if (!string.IsNullOrWhiteSpace(entity.ContractorCode))
                if (entity.ContractorCode.Length > 40)
                    throw new BusinessException(LangHelper.GetText("创建进入的总包方Code长度不能超过40！"));

            if (!string.IsNullOrWhiteSpace(entity.Details))
                if (entity.Details.Length > 500)
                    throw new BusinessException(LangHelper.GetText("奖项长度不能超过500！"));
        }
        #endregion
    }
}
