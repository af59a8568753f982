namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人证件类型
    /// </summary>
    public enum WorkCardType
    {
        /// <summary>
        /// 二代身份证
        /// </summary>
        ID2Card
    }
}
