using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人门禁区域
    /// </summary>
    public class WorkerDoorArea
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 门禁区域
        /// </summary>
        public DoorAreaType DoorAreaType { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 创建人编号
        /// </summary>
        public int InUserSysNo { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 工人姓名（查询列）
        /// </summary>
        public string WorkerName { get; set; }

        /// <summary>
        /// 班组数据标识（查询列）
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 班组名称（查询列）
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 参建单位编号（查询列）
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 参建单位名称（查询列）
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 卡类型（查询列）
        /// </summary>
        public CardType CardType { get; set; }

        /// <summary>
        /// 卡号（查询列）
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 在场状态（查询列）
        /// </summary>
        public CurrentStatus CurrentStatus { get; set; }

        /// <summary>
        /// 工人状态（查询列）
        /// </summary>
        public int WM_Status { get; set; }

        /// <summary>
        /// 区域状态（查询列）
        /// </summary>
        public int WDA_Status { get; set; }

        /// <summary>
        /// 卡状态（查询列）
        /// </summary>
        public CardStatus? CardStatus { get; set; }

        /// <summary>
        /// 是否有施工区权限（查询列）
        /// </summary>
        public int WorkerArea { get; set; }

        /// <summary>
        /// 是否有生活区权限（查询列）
        /// </summary>
        public int LifeArea { get; set; }

        /// <summary>
        /// 是否有办公区权限（查询列）
        /// </summary>
        public int OfficeArea { get; set; }
    }
}
