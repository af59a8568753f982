namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工资单明细查询条件
    /// </summary>
    public class QF_PayRollDetail
    {
        /// <summary>
        /// 工资单编号
        /// </summary>
        public int PayRollSysNo { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string teamDataID { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        public string SelectVal { get; set; }

        /// <summary>
        /// 关键字类型（1姓名 2卡号 3证件号）
        /// </summary>
        public int KeywordType { get; set; }
    }
}
