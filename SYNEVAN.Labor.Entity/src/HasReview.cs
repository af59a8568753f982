namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 是否已评价
    /// </summary>
    public enum HasReview
    {
        /// <summary>
        /// 否
        /// </summary>
        否,

        /// <summary>
        /// 是
        /// </summary>
        是
    }
}
