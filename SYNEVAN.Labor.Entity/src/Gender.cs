namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 性别
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// 男
        /// </summary>
        Male
    }
}
