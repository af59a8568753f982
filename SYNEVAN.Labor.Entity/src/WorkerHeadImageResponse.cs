namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 图片上传返回
    /// </summary>
    public class WorkerHeadImageResponse
    {
        /// <summary>
        /// 文件地址
        /// </summary>
        public string FilePath { get; set; }
    }
}
