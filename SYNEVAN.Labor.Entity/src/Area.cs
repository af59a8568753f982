using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 地区字典
    /// </summary>
    public class Area
    {
        /// <summary>
        /// 地区编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 排序编码
        /// </summary>
        public string SortCode { get; set; }

        /// <summary>
        /// 地区名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 拼音
        /// </summary>
        public string Pinyin { get; set; }

        /// <summary>
        /// 区域全称
        /// </summary>
        public string ZoneName { get; set; }

        /// <summary>
        /// 地区级别
        /// </summary>
        public int AreaType { get; set; }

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
