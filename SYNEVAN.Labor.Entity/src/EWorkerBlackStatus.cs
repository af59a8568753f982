namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 黑名单状态（1锁定）
    /// </summary>
    public enum EWorkerBlackStatus
    {
        /// <summary>
        /// 锁定
        /// </summary>
        Lock = 1
    }
}
