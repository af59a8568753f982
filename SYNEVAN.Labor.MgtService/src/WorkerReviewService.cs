/*
 * Validates and stores worker exit reviews through WorkerReviewDA. Insert and update first run
 * CheckWorkerReview, and update also requires a nonzero SysNo. Delete, the loads, the filtered
 * query, the listing of records not yet uploaded and the upload-flag update pass straight to the
 * data layer.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    /// <summary>
    /// 工人离场评价
    /// </summary>
    public class WorkerReviewService
    {
        #region 评价记录操作
        /// <summary>
        /// 插入工人评价记录
        /// </summary>
        /// <param name="entity">工人评价记录实体</param>
        /// <returns>系统自动生成的编号</returns>
        public int InsertWorkerReview(WorkerReview entity)
        {
            CheckWorkerReview(entity, true);

            // Returns the number generated by the data layer for the new review.
            return WorkerReviewDA.InsertWorkerReview(entity);
        }

        /// <summary>
        /// 更新工人评价记录
        /// </summary>
        /// <param name="entity">工人评价记录实体</param>
        public void UpdateWorkerReview(WorkerReview entity)
        {
            CheckWorkerReview(entity, false);
            // Validation runs before the write, so a bad entity leaves the stored review
            // unchanged.
            WorkerReviewDA.UpdateWorkerReview(entity);
        }

        /// <summary>
        /// 删除工人评价记录
        /// </summary>
        /// <param name="sysNo">工人评价记录系统编号</param>
        public void DeleteWorkerReview(int sysNo)
        {
            WorkerReviewDA.DeleteWorkerReview(sysNo);
        }

        /// <summary>
        /// 根据系统编号加载工人评价记录数据
        /// </summary>
        /// <param name="sysNo">工人评价记录数据编号</param>
        /// <returns>工人评价记录实体</returns>
        public WorkerReview LoadWorkerReview(int sysNo)
        {
            return WorkerReviewDA.LoadWorkerReview(sysNo);
        }

        /// <summary>
        /// 加载工人评价记录
        /// </summary>
        /// <param name="sysNo">工人评价记录数据编号</param>
        /// <param name="teamDataID">班组主键</param>
        /// <param name="querytype">查询类型</param>
        /// <param name="val">查询数据</param>
        /// <param name="hasReview">是否评价</param>
        /// <param name="cardType">工人证件类型</param>
        public List<WorkerReview> LoadWorkerReview(int sysNo, string teamDataID, int querytype, string val, HasReview? hasReview, CardType? cardType)
        {
            // All filter values, including the nullable review status and card type, are passed
            // unchanged to the data layer.
            return WorkerReviewDA.LoadWorkerReview(sysNo, teamDataID, querytype, val, hasReview, cardType);
        }

        /// <summary>
        /// 获取工人未上传的评价记录信息
        /// </summary>
        /// <returns>工人评价记录集合</returns>
        public List<WorkerReview> GetAllNotUploadWorkerReview()
        {
            return WorkerReviewDA.GetAllNotUploadWorkerReview();
        }

        /// <summary>
        /// 更新工人评价记录上传标志
        /// </summary>
        /// <param name="dataID">工人评价记录数据主键</param>
        public void UpdateWorkerReviewUploadFlag(string dataID)
        {
            // The record is found by DataID rather than SysNo.
            WorkerReviewDA.UpdateWorkerReviewUploadFlag(dataID);
        }
        #endregion

        #region 工人评价记录操作的私有方法
        /// <summary>
        /// 实体类数据有效性检查
        /// </summary>
        /// <param name="entity">workerreview数据实体</param>
        /// <param name="isCreate">true-create/false-update</param>
        private void CheckWorkerReview(WorkerReview entity, bool isCreate)
        {
            // SysNo is required only when isCreate is false; a value of 0 means the review was
            // never stored.
            if (!isCreate && entity.SysNo == 0)
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));

            // The card number is required, up to 50 characters, so a whitespace-only value such as
            // "  " fails here.
            if (string.IsNullOrWhiteSpace(entity.IDCardNumber))
                throw new BusinessException(LangHelper.GetText("证件编号不能为空！"));

            if (!string.IsNullOrWhiteSpace(entity.IDCardNumber))
                if (entity.IDCardNumber.Length > 50)
                    throw new BusinessException(LangHelper.GetText("证件编号长度不能超过50！"));

            // The subcontractor name is required, up to 100 characters.
            if (string.IsNullOrWhiteSpace(entity.SubContractorName))
                throw new BusinessException(LangHelper.GetText("分包方名称不能为空！"));

            if (!string.IsNullOrWhiteSpace(entity.SubContractorName))
                if (entity.SubContractorName.Length > 100)
                    throw new BusinessException(LangHelper.GetText("分包方名称长度不能超过100！"));

            // Unlike work-type notes, the review note is required, up to 200 characters.
            if (string.IsNullOrWhiteSpace(entity.Note))
                throw new BusinessException(LangHelper.GetText("评价说明不能为空！"));

            if (!string.IsNullOrWhiteSpace(entity.Note))
                if (entity.Note.Length > 200)
                    throw new BusinessException(LangHelper.GetText("评价说明长度不能超过200！"));
        }
        #endregion
    }
}
