namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 门禁上传结果
    /// </summary>
    public class DoorUploadResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 上传卡数
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
    }
}
