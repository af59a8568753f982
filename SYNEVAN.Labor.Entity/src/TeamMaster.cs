using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 班组
    /// </summary>
    public class TeamMaster
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 班组类型
        /// </summary>
        public int TeamType { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public int ProjectSysNo { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 参建单位名称
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 班组名称
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 班组长
        /// </summary>
        public string TeamLeader { get; set; }

        /// <summary>
        /// 班组长证件类型
        /// </summary>
        public int TeamLeaderIDCardType { get; set; }

        /// <summary>
        /// 班组长证件号码
        /// </summary>
        public string TeamLeaderIDNumber { get; set; }

        /// <summary>
        /// 联系方式
        /// </summary>
        public string Contact { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Note { get; set; }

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
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public string SK { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
