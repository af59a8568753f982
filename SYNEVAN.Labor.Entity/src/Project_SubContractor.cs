using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 项目参建单位
    /// </summary>
    public class Project_SubContractor
    {
        /// <summary>
        /// 项目编号
        /// </summary>
        public int ProjectSysNo { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int SubContractorSysNo { get; set; }

        /// <summary>
        /// 参建类型
        /// </summary>
        public int ContractorType { get; set; }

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
