/*
 * Manages blacklist entries for workers and their attachments, handing storage to
 * WorkerBlackListDA. InsertOrUpdateWorkerBlackList decides by DataID whether to insert or update.
 * Both paths first run CheckWorkerBlackList, which throws a BusinessException on the first rule
 * broken. The count and LoadList queries restrict results to Status.Available, and the count also
 * requires the Lock black status. The GetAllNotUpload and UpdateWorkerBlackListUploadFlag methods
 * return pending entries and mark an entry once it has been uploaded.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.WCFExtensions;
namespace SYNEVAN.Labor.MgtService
{
    public class WorkerBlackListService
    {
        #region --黑名单信息
        /// <summary>
        /// 返回有效且已锁定的黑名单数量
        /// </summary>
        public int GetWorkerBlackListCount()
        {
            // Only entries that are both Available and in the Lock black status are counted; other
            // filter fields keep their defaults.
            List<WorkerBlackList> list =  WorkerBlackListDA.LoadList(new CommonSearch { Status =  Status.Available, WorkerBlackStatus = EWorkerBlackStatus.Lock});
            // A null list counts as 0.
            if (list != null)
            {
                return list.Count;
            }
            else
                return 0;
        }

        /// <summary>
        /// 创建或修改黑名单信息
        /// </summary>
        /// <param name="entity"></param>
        public void InsertOrUpdateWorkerBlackList(WorkerBlackList entity)
        {
            //查询数据是否存在
            WorkerBlackList existing =LoadWorkerBlackList(entity.DataID);
            // The stored record only chooses the path; the incoming entity is written as received,
            // with nothing copied from the stored one.
            if (existing != null)
            {
                UpdateWorkerBlackList(entity);
            }
            else
            {
                InsertWorkerBlackList(entity);
            }
        }

        /// <summary>
        /// 创建黑名单信息
        /// </summary>
        /// <param name="entity">黑名单信息实体实体</param>
        /// <returns>新创建的黑名单信息实体主键</returns>
        public int InsertWorkerBlackList(WorkerBlackList entity)
        {
            //检查黑名单信息实体
            this.CheckWorkerBlackList(entity, true);

            return WorkerBlackListDA.InsertWorkerBlackList(entity);
        }

        /// <summary>
        /// 更新黑名单信息
        /// </summary>
        /// <param name="entity">黑名单信息实体实体</param>
        public void UpdateWorkerBlackList(WorkerBlackList entity)
        {
            //检查黑名单信息实体
            this.CheckWorkerBlackList(entity, false);

            WorkerBlackListDA.UpdateWorkerBlackList(entity);
        }


        /// <summary>
        /// 删除黑名单信息
        /// </summary>
        /// <param name="sysNo">黑名单信息实体主键</param>
        public void DeleteWorkerBlackList(int sysNo)
        {
            WorkerBlackListDA.DeleteWorkerBlackList(sysNo);
        }

        /// <summary>
        /// 返回黑名单信息实体
        /// </summary>
        /// <param name="dataID">黑名单信息DataID主键编号</param>
        /// <returns>黑名单信息实体</returns>
        public WorkerBlackList LoadWorkerBlackList(string dataID)
        {
            return WorkerBlackListDA.LoadWorkerBlackListByDataID(dataID);
        }

        /// <summary>
        /// 获取所有未上传到总包管理平台的黑名单信息
        /// </summary>
        /// <returns>黑名单信息列表</returns>
        public List<WorkerBlackList> GetAllNotUploadWorkerBlackList()
        {
            return WorkerBlackListDA.GetAllNotUploadWorkerBlackList();
        }

        /// <summary>
        /// 更新已上传到总包管理平台的黑名单信息标志
        /// </summary>
        /// <param name="dataID">黑名单信息唯一标别ID</param>
        public void UpdateWorkerBlackListUploadFlag(string dataID)
        {
            WorkerBlackListDA.UpdateWorkerBlackListUploadFlag(dataID);
        }


        /// <summary>
        /// 检查建黑名单信息实体
        /// </summary>
        /// <param name="entity">黑名单信息实体实体</param>
        /// <param name="isCreate">是否为创建</param>
        private void CheckWorkerBlackList(WorkerBlackList entity, bool isCreate)
        {
            // Card number and blacklist reason are required. Subcontractor name, team name, note
            // and contractor code are optional and checked only for length.
            if (string.IsNullOrWhiteSpace(entity.IDCardNumber))
            {
                throw new BusinessException(LangHelper.GetText("证件编号不能为空！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.IDCardNumber))
            {
                // Card numbers may have up to 50 characters; a 51-character number throws here.
                if (entity.IDCardNumber.Length > 50)
                {
                    throw new BusinessException(LangHelper.GetText("证件编号长度不能超过50！"));
                }
            }
            if (!string.IsNullOrWhiteSpace(entity.SubContractorName))
            {
                if (entity.SubContractorName.Length > 100)
                {
                    throw new BusinessException(LangHelper.GetText("分包方企业名称长度不能超过100！"));
                }
            }
            if (!string.IsNullOrWhiteSpace(entity.TeamName))
            {
                if (entity.TeamName.Length > 100)
                {
                    throw new BusinessException(LangHelper.GetText("班组名称长度不能超过100！"));
                }
            }
            if (string.IsNullOrWhiteSpace(entity.BlackReason))
            {
                throw new BusinessException(LangHelper.GetText("黑名单原因不能为空！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.BlackReason))
            {
                // The reason may have up to 500 characters. It is checked after the card number
                // and name rules, so those failures are reported first.
                if (entity.BlackReason.Length > 500)
                {
                    throw new BusinessException(LangHelper.GetText("黑名单原因长度不能超过500！"));
                }
            }
            if (!string.IsNullOrWhiteSpace(entity.Note))
            {
                if (entity.Note.Length > 500)
                {
                    throw new BusinessException(LangHelper.GetText("备注信息长度不能超过500！"));
                }
            }
            // The contractor code is limited to 40 characters, the same limit used for bad-conduct
            // records.
            if (!string.IsNullOrWhiteSpace(entity.ContractorCode))
            {
                if (entity.ContractorCode.Length > 40)
                {
                    throw new BusinessException(LangHelper.GetText("创建进入的总包方Code长度不能超过40！"));
                }
            }
        }

        #endregion

        #region WorkerBlackList_Attrachments附件文件信息

        /// <summary>
        /// 创建黑名单附件
        /// </summary>
        /// <param name="entity">黑名单附件实体</param>
        /// <returns>新创建的黑名单附件主键</returns>
        public static int InsertWorkerBlackList_Attrachments(WorkerBlackList_Attrachments entity)
        {
            // Static, like the delete below, so it is called on the type without an instance; no
            // content check is run on the attachment.
            return WorkerBlackListDA.InsertWorkerBlackList_Attrachments(entity);
        }


        /// <summary>
        /// 删除黑名单附件
        /// </summary>
        /// <param name="sysNo">黑名单附件主键</param>
        public static void DeleteWorkerBlackList_Attrachments(int sysNo)
        {
            WorkerBlackListDA.DeleteWorkerBlackList_Attrachments(sysNo);
        }

        /// <summary>
        /// 返回黑名单附件实体列表
        /// </summary>
        /// <param name="workerBlackSysNo">黑名单信息编号</param>
        /// <returns>黑名单附件实体列表</returns>
        public List<WorkerBlackList_Attrachments> GetWorkerBlackList_Attrachments(int workerBlackSysNo)
        {
            // Attachments are looked up by the blacklist entry's SysNo, not its DataID.
            return WorkerBlackListDA.GetWorkerBlackList_Attrachments(workerBlackSysNo);
        }

        /// <summary>
        /// 根据查询条件获取有效的黑名单信息
        /// </summary>
        /// <param name="filter">查询条件</param>
        /// <returns>黑名单信息列表</returns>
        public List<WorkerBlackList> LoadList(CommonSearch filter)
        {
            // The caller's filter object is changed in place: its Status is forced to Available,
            // replacing any other status it asked for.
            filter.Status = Status.Available;
            return WorkerBlackListDA.LoadList(filter);
        }
        #endregion
    }
}
