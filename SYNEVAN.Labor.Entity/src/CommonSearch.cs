namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 通用查询条件
    /// </summary>
    public class CommonSearch
    {
        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubNo { get; set; }

        /// <summary>
        /// 参建单位名称
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string teamDataID { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status? Status { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType? IDCardType { get; set; }

        /// <summary>
        /// 黑名单状态
        /// </summary>
        public EWorkerBlackStatus? WorkerBlackStatus { get; set; }

        /// <summary>
        /// 关键字类型
        /// </summary>
        public int KeywordType { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        public string SelectVal { get; set; }
    }
}
