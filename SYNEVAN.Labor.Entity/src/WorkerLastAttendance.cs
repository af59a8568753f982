using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人最后考勤
    /// </summary>
    public class WorkerLastAttendance
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 工人编号
        /// </summary>
        public int WorkerSysNo { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 考勤时间
        /// </summary>
        public DateTime CheckTime { get; set; }

        /// <summary>
        /// 进出方向
        /// </summary>
        public CheckType CheckType { get; set; }

        /// <summary>
        /// 考勤通道
        /// </summary>
        public string CheckChannel { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 最后考勤时间（查询列）
        /// </summary>
        public DateTime FinalAttendance { get; set; }

        /// <summary>
        /// 最后进场时间
        /// </summary>
        public DateTime? FinalEntryTime { get; set; }

        /// <summary>
        /// 最后出场时间
        /// </summary>
        public DateTime? FinalExitTime { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
