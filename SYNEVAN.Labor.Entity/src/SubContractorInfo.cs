using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 参建单位
    /// </summary>
    public class SubContractorInfo
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 参建单位名称
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 拼音
        /// </summary>
        public string Pinyin { get; set; }

        /// <summary>
        /// 参建单位类型
        /// </summary>
        public int SubContractorTypeSysNo { get; set; }

        /// <summary>
        /// 参建单位类型名称（查询列）
        /// </summary>
        public string SubContractorTypeName { get; set; }

        /// <summary>
        /// 组织机构代码
        /// </summary>
        public string OrganizationCode { get; set; }

        /// <summary>
        /// 营业执照注册号
        /// </summary>
        public string BizRegisterCode { get; set; }

        /// <summary>
        /// 所在地编码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 所在地名称（查询列）
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 邮编
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// 法人姓名
        /// </summary>
        public string RepresentPeopleName { get; set; }

        /// <summary>
        /// 法人证件类型
        /// </summary>
        public int RepresentPeopleIDCardType { get; set; }

        /// <summary>
        /// 法人证件号码
        /// </summary>
        public string RepresentPeopleIDCardNumber { get; set; }

        /// <summary>
        /// 注册资本
        /// </summary>
        public decimal RegisterMoney { get; set; }

        /// <summary>
        /// 注册资本币种
        /// </summary>
        public string RegisterMoneyCurrency { get; set; }

        /// <summary>
        /// 成立日期
        /// </summary>
        public string EstablishDate { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// 传真
        /// </summary>
        public string FaxNumber { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactPeopleName { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string ContactPeoplePhone { get; set; }

        /// <summary>
        /// 联系人手机
        /// </summary>
        public string ContactPeopleCellPhone { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 网址
        /// </summary>
        public string HomeWebsiteUrl { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// 进退场状态
        /// </summary>
        public int EntryExitStatus { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 总包单位编码
        /// </summary>
        public string ContractorCode { get; set; }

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
    }
}
