namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工资单查询条件
    /// </summary>
    public class QF_PayRoll
    {
        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int? SubContractorSysNo { get; set; }

        /// <summary>
        /// 工资单状态（0为不限）
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 发放月份起
        /// </summary>
        public string PayMonthFrom { get; set; }

        /// <summary>
        /// 发放月份止
        /// </summary>
        public string PayMonthTo { get; set; }
    }
}
