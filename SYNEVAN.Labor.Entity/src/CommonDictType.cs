using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 字典类型
    /// </summary>
    public class CommonDictType
    {
        /// <summary>
        /// 字典类型键
        /// </summary>
        public string DictTypeKey { get; set; }

        /// <summary>
        /// 字典类型名称
        /// </summary>
        public string DictTypeName { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 该类型下的字典名称（逗号分隔）
        /// </summary>
        public string DictDataNames { get; set; }
    }
}
