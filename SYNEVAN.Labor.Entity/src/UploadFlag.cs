namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 上传标识（0未上传 1已上传 2已修改；待上传的数据为UploadFlag<>1）
    /// </summary>
    public enum UploadFlag
    {
        /// <summary>
        /// 未上传
        /// </summary>
        None = 0,

        /// <summary>
        /// 未上传
        /// </summary>
        NotUpload = 0,

        /// <summary>
        /// 未上传
        /// </summary>
        NotUploaded = 0,

        /// <summary>
        /// 未上传
        /// </summary>
        UnUpload = 0,

        /// <summary>
        /// 未上传
        /// </summary>
        NoUpload = 0,

        /// <summary>
        /// 已上传
        /// </summary>
        Uploaded = 1,

        /// <summary>
        /// 已上传
        /// </summary>
        Already = 1,

        /// <summary>
        /// 已上传
        /// </summary>
        YES = 1,

        /// <summary>
        /// 无需上传
        /// </summary>
        NoNeed = 1,

        /// <summary>
        /// 平台下载的只读数据，不再上传
        /// </summary>
        Readonly = 1,

        /// <summary>
        /// 已修改，待上传
        /// </summary>
        Updated = 2,

        /// <summary>
        /// 已修改，待上传
        /// </summary>
        Changed = 2
    }
}
