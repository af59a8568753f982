using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人档案
    /// </summary>
    public class WorkerMaster
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 工人姓名
        /// </summary>
        public string WorkerName { get; set; }

        /// <summary>
        /// 拼音
        /// </summary>
        public string Pinyin { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public Gender Gender { get; set; }

        /// <summary>
        /// 籍贯编码
        /// </summary>
        public string BirthPlaceCode { get; set; }

        /// <summary>
        /// 籍贯
        /// </summary>
        public string BirthPlaceName { get; set; }

        /// <summary>
        /// 民族
        /// </summary>
        public string Nation { get; set; }

        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime? Birthday { get; set; }

        /// <summary>
        /// 头像地址
        /// </summary>
        public string HeadImagePath { get; set; }

        /// <summary>
        /// 头像文件名
        /// </summary>
        public string HeadImageName { get; set; }

        /// <summary>
        /// 住址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 政治面貌
        /// </summary>
        public int? PoliticsType { get; set; }

        /// <summary>
        /// 是否加入工会
        /// </summary>
        public int? IsJoined { get; set; }

        /// <summary>
        /// 加入工会时间
        /// </summary>
        public DateTime? JoinedTime { get; set; }

        /// <summary>
        /// 职称
        /// </summary>
        public string JobTitle { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string CellPhone { get; set; }

        /// <summary>
        /// 文化程度
        /// </summary>
        public int? CultureLevelType { get; set; }

        /// <summary>
        /// 特长
        /// </summary>
        public string Specialty { get; set; }

        /// <summary>
        /// 紧急联系人
        /// </summary>
        public string UrgentContractName { get; set; }

        /// <summary>
        /// 紧急联系电话
        /// </summary>
        public string UrgentContractCellphone { get; set; }

        /// <summary>
        /// 开始工作日期
        /// </summary>
        public DateTime? WorkDate { get; set; }

        /// <summary>
        /// 工种编码
        /// </summary>
        public string WorkTypeCode { get; set; }

        /// <summary>
        /// 工种名称（查询列）
        /// </summary>
        public string WorkTypeName { get; set; }

        /// <summary>
        /// 在场状态
        /// </summary>
        public CurrentStatus CurrentStatus { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 班组名称
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 参建单位名称
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 发卡时间
        /// </summary>
        public DateTime? IssueCardTime { get; set; }

        /// <summary>
        /// 进场时间
        /// </summary>
        public DateTime? EntryTime { get; set; }

        /// <summary>
        /// 退场时间
        /// </summary>
        public DateTime? ExitTime { get; set; }

        /// <summary>
        /// 退卡时间
        /// </summary>
        public DateTime? CompleteCardTime { get; set; }

        /// <summary>
        /// 发卡照片
        /// </summary>
        public string IssueCardPic { get; set; }

        /// <summary>
        /// 退卡方式
        /// </summary>
        public CompleteCardType? CompleteCardType { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public CardType CardType { get; set; }

        /// <summary>
        /// 工资卡号
        /// </summary>
        public string PayRollBankCardNumber { get; set; }

        /// <summary>
        /// 工资卡开户行
        /// </summary>
        public string PayRollBankName { get; set; }

        /// <summary>
        /// 是否体检
        /// </summary>
        public int? IsPhysicalExamed { get; set; }

        /// <summary>
        /// 最近体检日期
        /// </summary>
        public DateTime? LastMedicalCheckDate { get; set; }

        /// <summary>
        /// 是否有重大病史
        /// </summary>
        public int? HasBadMedicalHistory { get; set; }

        /// <summary>
        /// 是否有职业禁忌病史
        /// </summary>
        public int? HasTabooMedicalHistory { get; set; }

        /// <summary>
        /// 是否签订劳动合同
        /// </summary>
        public int? HasContract { get; set; }

        /// <summary>
        /// 是否购买保险
        /// </summary>
        public int? HasBuyInsurance { get; set; }

        /// <summary>
        /// 住宿类型
        /// </summary>
        public int? WorkerAccommodationType { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        public Source Source { get; set; }

        /// <summary>
        /// 头像上传标识
        /// </summary>
        public UploadFlag UploadFlagHeadImage { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string EditUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 工资卡银行编号
        /// </summary>
        public int? PayRollTopBankSysNo { get; set; }

        /// <summary>
        /// 工资卡银行名称
        /// </summary>
        public string PayRollTopBankName { get; set; }

        /// <summary>
        /// 宿舍
        /// </summary>
        public string Dormitory { get; set; }

        /// <summary>
        /// 床位号
        /// </summary>
        public string BedNo { get; set; }

        /// <summary>
        /// 卡状态
        /// </summary>
        public CardStatus? CardStatus { get; set; }

        /// <summary>
        /// 班组信息是否修改过
        /// </summary>
        public int IsTeamUpdate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public string SK { get; set; }

        /// <summary>
        /// 当天是否考勤（1是 0否）
        /// </summary>
        public CurrentDayStatus CurrentDayStatus { get; set; }

        /// <summary>
        /// 所在班组（上传用）
        /// </summary>
        public TeamMaster TeamMaster { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
