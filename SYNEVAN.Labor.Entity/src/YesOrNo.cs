namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 是否
    /// </summary>
    public enum YesOrNo
    {
        /// <summary>
        /// 否
        /// </summary>
        否 = 0,

        /// <summary>
        /// 是
        /// </summary>
        是 = 1,

        /// <summary>
        /// 是
        /// </summary>
        Yes = 1
    }
}
