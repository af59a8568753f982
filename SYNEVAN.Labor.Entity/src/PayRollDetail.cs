using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工资单明细
    /// </summary>
    public class PayRollDetail
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int? SysNo { get; set; }

        /// <summary>
        /// 工资单编号
        /// </summary>
        public int PayRollSysNo { get; set; }

        /// <summary>
        /// 工人姓名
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
        /// 工资卡号
        /// </summary>
        public string PayRollBankCardNumber { get; set; }

        /// <summary>
        /// 工资卡开户行
        /// </summary>
        public string PayRollBankName { get; set; }

        /// <summary>
        /// 应发金额
        /// </summary>
        public decimal EstimatedCheckingAmount { get; set; }

        /// <summary>
        /// 核定金额
        /// </summary>
        public decimal CheckingAmount { get; set; }

        /// <summary>
        /// 借支金额
        /// </summary>
        public decimal BorrowingAmount { get; set; }

        /// <summary>
        /// 代扣金额
        /// </summary>
        public decimal WithHoldingAmount { get; set; }

        /// <summary>
        /// 实发金额
        /// </summary>
        public decimal TotalPayAmount { get; set; }

        /// <summary>
        /// 出勤天数
        /// </summary>
        public decimal Days { get; set; }

        /// <summary>
        /// 工时
        /// </summary>
        public decimal WorkHours { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }
    }
}
