namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 黑名单规则结果
    /// </summary>
    public enum EnumBlackList
    {
        /// <summary>
        /// 不限制
        /// </summary>
        NotStop,

        /// <summary>
        /// 禁止
        /// </summary>
        Stop,

        /// <summary>
        /// 提醒后禁止
        /// </summary>
        AlertStop
    }
}
