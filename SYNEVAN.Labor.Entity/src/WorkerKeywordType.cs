namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人查询关键字类型
    /// </summary>
    public enum WorkerKeywordType
    {
        /// <summary>
        /// 姓名
        /// </summary>
        WorkerName = 1,

        /// <summary>
        /// 卡号
        /// </summary>
        CardNumber = 2,

        /// <summary>
        /// 证件号码
        /// </summary>
        IDCardNumber = 3
    }
}
