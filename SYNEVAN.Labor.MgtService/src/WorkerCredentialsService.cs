/*
 * Stores workers' certificates, with separate write paths for the app API, the back office and the
 * PC side, all ending in WorkerCredentialsDA. The API batch method validates each certificate,
 * ties it to the worker, and marks both the record and its image as Changed. It then inserts the
 * certificate, or updates it by DataID. The back-office list method dispatches on each item's
 * Action with no validation. The single-item insert and update methods run CheckWorkerCredentials
 * first, which throws a BusinessException on the first rule broken, and then each makes its own
 * data-access call.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.WCFExtensions;

namespace SYNEVAN.Labor.MgtService
{
    public class WorkerCredentialsService
    {
        /// <summary>
        /// API更新证书信息
        /// </summary>
        /// <param name="credentials">工人证件列表</param>
        /// <param name="workerSysNo">工人系统编号</param>
        public void InsertOrUpdateAPIWorkerCredentials(List<WorkerCredentials> credentials, int workerSysNo)
        {
            // A null or empty list does nothing.
            if (credentials != null && credentials.Count > 0)
            {
                foreach (WorkerCredentials cre in credentials)
                {
                    //数据检查
                    this.CheckWorkerCredentials(cre, true);
                    // Each certificate has already been checked as a create. Here it is bound to
                    // the given worker and flagged Changed for both data and image, replacing what
                    // it carried.
                    cre.WorkerSysNo = workerSysNo;
                    cre.UploadFlag = UploadFlag.Changed;
                    cre.ImageUploadFlag = UploadFlag.Changed;

                    WorkerCredentials existing = WorkerCredentialsDA.LoadWorkerCredentialsByDataID(cre.DataID);
                    //证书已存在
                    if (existing != null)
                    {
                        // A stored certificate is overwritten only while its flag is still
                        // Changed; otherwise the incoming one is dropped without error.
                        if (existing.UploadFlag == UploadFlag.Changed)
                        {
                            // The update check needs a non-empty DataID, which the lookup above
                            // has already used.
                            UpdateWorkerCredentialsRawWithStatus(cre);
                        }
                    }
                    else
                    {
                        InsertWorkerCredentialsWithStatus(cre);
                    }
                }
            }
        }

        /// <summary>
        /// 后台修改保存证书
        /// </summary>
        /// <param name="credentials"></param>
        public void InsertOrUpdateWorkerCredentialsList(List<WorkerCredentials> credentials)
        {
            // These calls go straight to WorkerCredentialsDA, so CheckWorkerCredentials is not run
            // for back-office edits.
            foreach (WorkerCredentials r in credentials)
            {
                // Each item carries its own Action. Query items are skipped, and Action values
                // other than the four listed do nothing. Delete passes the item's ImageUploadFlag
                // along with its DataID.
                if (r.Action == ActionType.Query)
                {
                }
                else if (r.Action == ActionType.Create)
                    WorkerCredentialsDA.InsertWorkerCredentialsRaw(r);
                else if (r.Action == ActionType.Modify)
                    WorkerCredentialsDA.UpdateWorkerCredentialsRaw(r);
                else if (r.Action == ActionType.Delete)
                    WorkerCredentialsDA.DeleteWorkerCredentials(r.DataID, r.ImageUploadFlag);
            }
        }

        /// <summary>
        /// 创建工人证书
        /// </summary>
        /// <param name="entity">工人证书实体</param>
        /// <returns>新创建的工人证书主键</returns>
        public int InsertWorkerCredentials(WorkerCredentials entity, UploadFlag imgChanged)
        {
            //检查工人证书
            this.CheckWorkerCredentials(entity, true);
            // The image flag is passed as a separate argument rather than read from the entity.
            return WorkerCredentialsDA.InsertWorkerCredentials(entity, imgChanged);
        }

        /// <summary>
        /// PC端上传证书后变动状态
        /// </summary>
        public int InsertWorkerCredentialsRaw(WorkerCredentials entity)
        {
            //检查工人证书
            this.CheckWorkerCredentials(entity, true);

            return WorkerCredentialsDA.InsertWorkerCredentialsRaw(entity);
        }

        /// <summary>
        /// App上传证书指定状态
        /// </summary>
        public int InsertWorkerCredentialsWithStatus(WorkerCredentials entity)
        {
            //检查工人证书
            this.CheckWorkerCredentials(entity, true);

            return WorkerCredentialsDA.InsertWorkerCredentialsWithStatus(entity);
        }

        /// <summary>
        /// 更新工人证书
        /// </summary>
        /// <param name="entity">工人证书实体</param>
        public void UpdateWorkerCredentials(WorkerCredentials entity, UploadFlag imgChanged)
        {
            //检查工人证书
            this.CheckWorkerCredentials(entity, false);

            WorkerCredentialsDA.UpdateWorkerCredentials(entity, imgChanged);
        }

        /// <summary>
        /// PC端更新工人证书
        /// </summary>
        public void UpdateWorkerCredentialsRaw(WorkerCredentials entity)
        {
            //检查工人证书
            this.CheckWorkerCredentials(entity, false);

            WorkerCredentialsDA.UpdateWorkerCredentialsRaw(entity);
        }

        /// <summary>
        /// App更新证书指定状态
        /// </summary>
        public void UpdateWorkerCredentialsRawWithStatus(WorkerCredentials entity)
        {
            //检查工人证书
            this.CheckWorkerCredentials(entity, false);

            WorkerCredentialsDA.UpdateWorkerCredentialsRawWithStatus(entity);
        }

        /// <summary>
        /// 返回工人证书实体
        /// </summary>
        /// <param name="sysNo">工人证书主键编号</param>
        /// <returns>工人证书实体</returns>
        public WorkerCredentials LoadWorkerCredentials(int sysNo)
        {
            return WorkerCredentialsDA.LoadWorkerCredentials(sysNo);
        }

        /// <summary>
        /// 根据证件编号查询工人证书实体
        /// </summary>
        /// <param name="IDCardNumber">证件编号</param>
        /// <param name="idCardType">证件类型</param>
        /// <returns>工人证书实体列表</returns>
        public List<WorkerCredentials> LoadWorkerCredentialsByIDCardNumber(string IDCardNumber, IDCardType idCardType)
        {
            return WorkerCredentialsDA.LoadWorkerCredentialsByIDCardNumber(IDCardNumber, idCardType);
        }

        /// <summary>
        /// 获取所有未上传到总包管理平台的工人证书信息
        /// </summary>
        /// <returns>工人证书列表</returns>
        public List<WorkerCredentials> GetAllNotUploadWorkerCredentials()
        {
            return WorkerCredentialsDA.GetAllNotUploadWorkerCredentials();
        }

        /// <summary>
        /// 更新已上传到总包管理平台的工人证书标志
        /// </summary>
        /// <param name="dataID">工人证书唯一标别ID</param>
        public void UpdateWorkerCredentialsUploadFlag(string dataID)
        {
            WorkerCredentialsDA.UpdateWorkerCredentialsUploadFlag(dataID);
        }

        /// <summary>
        /// 检查建工人证书实体
        /// </summary>
        /// <param name="entity">工人证书实体实体</param>
        /// <param name="isCreate">是否为创建</param>
        private void CheckWorkerCredentials(WorkerCredentials entity, bool isCreate)
        {
            // Null is rejected first so the later property reads cannot fail.
            if (entity == null)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据实体！"));
            }
            // Here an update is identified by DataID rather than SysNo; an empty DataID is
            // rejected only when updating.
            if (!isCreate && (entity.DataID.Length == 0))
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            }
            // The certificate name is required and limited to 50 characters. Attachment paths are
            // optional but limited to 400, so a 401-character AttachmentFiles throws.
            if (string.IsNullOrWhiteSpace(entity.CredentialName))
            {
                throw new BusinessException(LangHelper.GetText("证书名称不能为空！"));
            }
            if (!string.IsNullOrWhiteSpace(entity.CredentialName))
            {
                if (entity.CredentialName.Length > 50)
                {
                    throw new BusinessException(LangHelper.GetText("证书名称长度不能超过50！"));
                }
            }
            if (!string.IsNullOrWhiteSpace(entity.AttachmentFiles))
            {
                if (entity.AttachmentFiles.Length > 400)
                {
                    throw new BusinessException(LangHelper.GetText("附件地址长度不能超过400！"));
                }
            }
        }


        /// <summary>
        /// 求照片对应的证书
        /// </summary>
        public List<WorkerCredentials> GetAllNotUploadWorkerCredentialsImage()
        {
            // Returns certificates whose images are still pending; UpdateWorkerCredentialsImage is
            // the matching call once an image has been uploaded.
            return WorkerCredentialsDA.GetAllNotUploadWorkerCredentialsImage();
        }

        /// <summary>
        ///上传照片后更新证书状态
        /// </summary>
        public void UpdateWorkerCredentialsImage(WorkerCredentials entity)
        {
            // No validation runs on this path; the entity goes straight to WorkerCredentialsDA.
            WorkerCredentialsDA.UpdateWorkerCredentialsImage(entity);
        }
    }
}
