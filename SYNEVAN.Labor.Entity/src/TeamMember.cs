using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 班组成员
    /// </summary>
    public class TeamMember
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public int IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 班组人员类型
        /// </summary>
        public TeamWorkerType TeamWorkerType { get; set; }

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

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
