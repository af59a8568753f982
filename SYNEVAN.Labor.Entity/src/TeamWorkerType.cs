namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 班组人员类型
    /// </summary>
    public enum TeamWorkerType
    {
        /// <summary>
        /// 操作工
        /// </summary>
        操作工,

        /// <summary>
        /// 班组成员
        /// </summary>
        Member = 操作工,

        /// <summary>
        /// 队长
        /// </summary>
        队长,

        /// <summary>
        /// 班组长
        /// </summary>
        Leader = 队长
    }
}
