namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人门禁区域查询条件
    /// </summary>
    public class WorkerDoorAreaFilter
    {
        /// <summary>
        /// 门禁区域
        /// </summary>
        public DoorAreaType? DoorArea { get; set; }

        /// <summary>
        /// 工人姓名
        /// </summary>
        public string WorkerName { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType? IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 在场状态
        /// </summary>
        public CurrentStatus? CurrentStatus { get; set; }

        /// <summary>
        /// 卡状态
        /// </summary>
        public CardStatus? CardStatus { get; set; }

        /// <summary>
        /// 关键字类型
        /// </summary>
        public WorkerKeywordType WorkerKeywordType { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword { get; set; }
    }
}
