namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 证书附件
    /// </summary>
    public class AttachmentFiles
    {
        /// <summary>
        /// 本地文件名
        /// </summary>
        public string LocalName { get; set; }

        /// <summary>
        /// 平台地址
        /// </summary>
        public string Url { get; set; }
    }
}
