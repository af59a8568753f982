namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 数据状态（1有效 -999删除）
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 正常
        /// </summary>
        Approved = 1,

        /// <summary>
        /// 已审核
        /// </summary>
        Audited = 1,

        /// <summary>
        /// 可用
        /// </summary>
        Available = 1,

        /// <summary>
        /// 启用
        /// </summary>
        Enabled = 1,

        /// <summary>
        /// 删除
        /// </summary>
        Delete = -999
    }
}
