namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 退卡方式
    /// </summary>
    public enum CompleteCardType
    {
        /// <summary>
        /// 按通用规则作废
        /// </summary>
        SetInvaildByCommonConfig
    }
}
