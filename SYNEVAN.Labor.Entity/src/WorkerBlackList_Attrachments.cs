namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 黑名单附件
    /// </summary>
    public class WorkerBlackList_Attrachments
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 黑名单编号
        /// </summary>
        public int WorkerBlackSysNo { get; set; }

        /// <summary>
        /// 附件名称
        /// </summary>
        public string AttachmentFileName { get; set; }

        /// <summary>
        /// 附件地址
        /// </summary>
        public string AttachmentFileUrl { get; set; }

        /// <summary>
        /// 附件描述
        /// </summary>
        public string AttachmentDesc { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }
    }
}
