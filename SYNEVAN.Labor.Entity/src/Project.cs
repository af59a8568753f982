using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 项目
    /// </summary>
    public class Project
    {
        /// <summary>
        /// 平台项目编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public int ProjectSysNo { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }

        /// <summary>
        /// 承包商编码
        /// </summary>
        public string ContractorCode { get; set; }

        /// <summary>
        /// 承包商名称
        /// </summary>
        public string ContractorName { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 上级承包商编码
        /// </summary>
        public string ParentContractorCode { get; set; }

        /// <summary>
        /// 上级项目编号
        /// </summary>
        public int ParentProjectSysNo { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }
    }
}
