/*
 * Manages payroll records. Inserts and updates first pass through CheckPayRoll, which throws a
 * BusinessException with a localized message on the first broken rule. Every other call forwards
 * straight to PayRollDA. Validation runs before any database work, so a rejected entity causes no
 * write. GetAllNotUploadPayRoll lists records still to upload, and UpdatePayRollUploadFlag marks
 * one of them by its string dataID.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class PayRollService
    {
        /// <summary>
        /// 得到总数
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            return PayRollDA.GetCount();
        }
        /// <summary>
        /// 是否存在数据
        /// </summary>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public bool ExistBySysNo(int sysNo)
        {
            return PayRollDA.ExistBySysNo(sysNo);
        }
        /// <summary>
        /// 创建表的新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int InsertPayRoll(PayRoll entity)
        {
            // Passing isCreate true skips the key check, so a new record may arrive with SysNo 0.
            CheckPayRoll(entity, true);
            return PayRollDA.InsertPayRoll(entity);
        }
        /// <summary>
        /// 更新表的记录
        /// </summary>
        /// <param name="entity"></param>
        public void UpdatePayRoll(PayRoll entity)
        {
            // Passing isCreate false makes SysNo 0 an error, so an update has to name a key.
            CheckPayRoll(entity, false);
            PayRollDA.UpdatePayRoll(entity);
        }
        /// <summary>
        /// 删除表的记录
        /// </summary>
        /// <param name="sysNo"></param>
        public void DeletePayRoll(int sysNo)
        {
            // No existence check here; what happens for an unknown sysNo is decided by PayRollDA.
            PayRollDA.DeletePayRoll(sysNo);
        }

        /// <summary>
        /// 查询List
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public List<PayRoll> QueryPayRollList(Entity.QF_PayRoll filter)
        {
            return PayRollDA.QueryPayRollList(filter);
        }



        /// <summary>
        /// 只修改状态
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public void UpdatePayRollStatus(PayRoll entity)
        {
            // Skips CheckPayRoll entirely, so a status change goes through even when other fields
            // would fail validation.
            PayRollDA.UpdatePayRollStatus(entity);
        }

        /// <summary>
        /// 按主键加载
        /// </summary>
        /// <param name="sysNo"></param>
        /// <returns></returns>
        public PayRoll LoadPayRoll(int sysNo)
        {
            return PayRollDA.LoadPayRoll(sysNo);
        }
        /// <summary>
        /// 获取所有没有上传的集合
        /// </summary>
        /// <returns></returns>
        public List<PayRoll> GetAllNotUploadPayRoll()
        {
            return PayRollDA.GetAllNotUploadPayRoll();
        }
        /// <summary>
        /// 更新已上传标记
        /// </summary>
        /// <param name="dataID"></param>
        public void UpdatePayRollUploadFlag(string dataID)
        {
            PayRollDA.UpdatePayRollUploadFlag(dataID);
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="isCreate"></param>
        private void CheckPayRoll(PayRoll entity, bool isCreate)
        {
            // The rules run in this order: key present on update, subcontractor name required and
            // at most 100 characters, team name at most 100, attachment string at most 800. Blank
            // optional fields skip their length check.
            if (!isCreate && entity.SysNo == 0)
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            if (string.IsNullOrWhiteSpace(entity.SubContractorName))
                throw new BusinessException(LangHelper.GetText("分包方名称不能为空！"));

            if (!string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                // Length counts UTF-16 code units: a 100-character name passes, a 101-character
                // one throws.
                if (entity.SubContractorName.Length > 100)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("分包方名称长度不能超过100！"));


            }
            if (!string.IsNullOrWhiteSpace(entity.TeamName))
            {
                if (entity.TeamName.Length > 100)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("班组名称长度不能超过100！"));


            }
            if (!string.IsNullOrWhiteSpace(entity.AttachFiles))
            {
                // Attachment references are held as one string, capped at 800 characters in total.
                if (entity.AttachFiles.Length > 800)
                    throw new BusinessException(SYNEVAN.Utility.LangHelper.GetText("附件长度不能超过800！"));


            }

        }
    }
}
