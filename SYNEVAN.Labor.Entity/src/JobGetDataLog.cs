using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 数据下载任务记录
    /// </summary>
    public class JobGetDataLog
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 数据键
        /// </summary>
        public string DataKey { get; set; }

        /// <summary>
        /// 数据名称
        /// </summary>
        public string DataName { get; set; }

        /// <summary>
        /// 最后下载时间
        /// </summary>
        public DateTime LastGetDataTime { get; set; }

        /// <summary>
        /// 数据条数
        /// </summary>
        public int DataCount { get; set; }

        /// <summary>
        /// 是否正在下载
        /// </summary>
        public bool IsDownloading { get; set; }
    }
}
