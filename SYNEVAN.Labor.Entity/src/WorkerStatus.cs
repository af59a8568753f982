namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人状态
    /// </summary>
    public enum WorkerStatus
    {
        /// <summary>
        /// 启用
        /// </summary>
        Enabled = 1
    }
}
