namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 查询
        /// </summary>
        Query,

        /// <summary>
        /// 新增
        /// </summary>
        Create,

        /// <summary>
        /// 修改
        /// </summary>
        Modify,

        /// <summary>
        /// 删除
        /// </summary>
        Delete
    }
}
