namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 卡状态（0有效 2已退卡作废，空为未发卡）
    /// </summary>
    public enum CardStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 有效
        /// </summary>
        Valid = 0,

        /// <summary>
        /// 已归还
        /// </summary>
        HadbeenReturned = 1,

        /// <summary>
        /// 出场退卡
        /// </summary>
        出场退卡 = HadbeenReturned,

        /// <summary>
        /// 作废
        /// </summary>
        Invaid = 2,

        /// <summary>
        /// 从未考勤
        /// </summary>
        从未考勤 = 3
    }
}
