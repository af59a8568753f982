using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人考勤
    /// </summary>
    public class WorkerAttendance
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
        /// 工人姓名
        /// </summary>
        public string WorkerName { get; set; }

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
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 班组数据标识（查询列）
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 班组名称（查询列）
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 参建单位名称（查询列）
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 卡号（查询列）
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 卡状态（查询列）
        /// </summary>
        public CardStatus? CardStatus { get; set; }

        /// <summary>
        /// 卡类型（查询列）
        /// </summary>
        public CardType CardType { get; set; }

        /// <summary>
        /// 距今小时数（查询列）
        /// </summary>
        public double Hours { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 是否汉王设备
        /// </summary>
        public int IsHanvon { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
