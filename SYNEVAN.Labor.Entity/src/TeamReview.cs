using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 班组评价
    /// </summary>
    public class TeamReview
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 参建单位名称
        /// </summary>
        public string SubContractorName { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 班组名称
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 评价项1
        /// </summary>
        public int Option1 { get; set; }

        /// <summary>
        /// 评价项2
        /// </summary>
        public int Option2 { get; set; }

        /// <summary>
        /// 评价项3
        /// </summary>
        public int Option3 { get; set; }

        /// <summary>
        /// 评价项4
        /// </summary>
        public int Option4 { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Note { get; set; }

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
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
