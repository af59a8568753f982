namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 退卡原因
    /// </summary>
    public enum Reason
    {
        /// <summary>
        /// 作废
        /// </summary>
        Invalid
    }
}
