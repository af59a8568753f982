using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人不良记录
    /// </summary>
    public class WorkerBadRecords
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 工人编号（查询列）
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
        /// 总包单位编码
        /// </summary>
        public string ContractorCode { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 不良记录类型（字典编号）
        /// </summary>
        public int BadRecordType { get; set; }

        /// <summary>
        /// 不良记录类型名称（查询列）
        /// </summary>
        public string BadRecordTypeStr { get; set; }

        /// <summary>
        /// 不良记录等级（字典编号）
        /// </summary>
        public int BadRecordLevelType { get; set; }

        /// <summary>
        /// 不良记录等级名称（查询列）
        /// </summary>
        public string BadRecordLevelTypeStr { get; set; }

        /// <summary>
        /// 发生日期
        /// </summary>
        public DateTime OccurrenceDate { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public string ProcessResult { get; set; }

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
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
