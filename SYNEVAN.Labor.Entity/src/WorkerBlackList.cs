using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人黑名单
    /// </summary>
    public class WorkerBlackList
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 工人编号
        /// </summary>
        public int WorkerSysNo { get; set; }

        /// <summary>
        /// 工人姓名（查询列）
        /// </summary>
        public string WorkerName { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 参建单位名称
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 班组编号
        /// </summary>
        public int TeamSysNo { get; set; }

        /// <summary>
        /// 班组名称
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 列入黑名单原因
        /// </summary>
        public string BlackReason { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 总包单位编码
        /// </summary>
        public string ContractorCode { get; set; }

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
        /// 黑名单状态
        /// </summary>
        public EWorkerBlackStatus WorkerBlackStatus { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? ValidDate { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
