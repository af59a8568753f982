namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人在场状态（1在场）
    /// </summary>
    public enum CurrentStatus
    {
        /// <summary>
        /// 未进场
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// 在场
        /// </summary>
        InProject = 1,

        /// <summary>
        /// 在场
        /// </summary>
        On = 1,

        /// <summary>
        /// 在场
        /// </summary>
        Worksite = 1,

        /// <summary>
        /// 已退场
        /// </summary>
        Invaid = 2,

        /// <summary>
        /// 已退场
        /// </summary>
        OnProject = 2
    }
}
