using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工种字典
    /// </summary>
    public class WorkTypeDict
    {
        /// <summary>
        /// 工种编码
        /// </summary>
        public string WorkTypeCode { get; set; }

        /// <summary>
        /// 工种名称
        /// </summary>
        public string WorkTypeName { get; set; }

        /// <summary>
        /// 拼音
        /// </summary>
        public string Pinyin { get; set; }

        /// <summary>
        /// 是否特殊工种
        /// </summary>
        public int IsSpecial { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 平台工种编码
        /// </summary>
        public string PlatformWorkTypeCode { get; set; }

        /// <summary>
        /// 数据来源
        /// </summary>
        public Source Source { get; set; }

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
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }
    }
}
