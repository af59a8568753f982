using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工资单
    /// </summary>
    public class PayRoll
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 参建单位名称
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 班组名称
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 发放月份
        /// </summary>
        public DateTime PayMonth { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 附件
        /// </summary>
        public string AttachFiles { get; set; }

        /// <summary>
        /// 工资单状态（-999为删除）
        /// </summary>
        public int PayRollStatus { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        public Source Source { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 实发总额
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
