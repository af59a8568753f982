namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 考勤方向
    /// </summary>
    public enum CheckType
    {
        /// <summary>
        /// 进场
        /// </summary>
        In,

        /// <summary>
        /// 进场
        /// </summary>
        Entry = In,

        /// <summary>
        /// 进场
        /// </summary>
        CheckIn = In,

        /// <summary>
        /// 出场
        /// </summary>
        Out,

        /// <summary>
        /// 出场
        /// </summary>
        CheckOut = Out
    }
}
