using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人证书
    /// </summary>
    public class WorkerCredentials
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 工人编号
        /// </summary>
        public int WorkerSysNo { get; set; }

        /// <summary>
        /// 工人姓名（查询列）
        /// </summary>
        public string WorkerName { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 证书类型（字典编号）
        /// </summary>
        public int CredentialType { get; set; }

        /// <summary>
        /// 证书类型名称（查询列）
        /// </summary>
        public string CredentialTypeStr { get; set; }

        /// <summary>
        /// 证书名称
        /// </summary>
        public string CredentialName { get; set; }

        /// <summary>
        /// 证书编号
        /// </summary>
        public string CredentialNo { get; set; }

        /// <summary>
        /// 有效期开始
        /// </summary>
        public DateTime? ValidBeginDate { get; set; }

        /// <summary>
        /// 有效期结束
        /// </summary>
        public DateTime? ValidEndDate { get; set; }

        /// <summary>
        /// 证书等级（字典编号）
        /// </summary>
        public int CredentialLevelType { get; set; }

        /// <summary>
        /// 证书等级名称（查询列）
        /// </summary>
        public string CredentialLevelTypeStr { get; set; }

        /// <summary>
        /// 附件（AttachmentFiles列表的JSON）
        /// </summary>
        public string AttachmentFiles { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        public Source Source { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 附件图片上传标识
        /// </summary>
        public UploadFlag ImageUploadFlag { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string EditUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public ActionType Action { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
