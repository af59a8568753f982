namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 上传图片类型
    /// </summary>
    public enum WorkerHeadImageType
    {
        /// <summary>
        /// 头像
        /// </summary>
        HeadImage,

        /// <summary>
        /// 证书图片
        /// </summary>
        Credential
    }
}
