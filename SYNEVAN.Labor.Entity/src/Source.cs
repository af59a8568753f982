namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 数据来源
    /// </summary>
    public enum Source
    {
        /// <summary>
        /// 自定义
        /// </summary>
        Custom,

        /// <summary>
        /// 平台数据
        /// </summary>
        BaiDuHe
    }
}
