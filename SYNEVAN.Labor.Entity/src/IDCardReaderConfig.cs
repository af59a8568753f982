using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 身份证阅读器配置
    /// </summary>
    public class IDCardReaderConfig
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 阅读器类型
        /// </summary>
        public IDCardReaderType IDCardReaderType { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public YesOrNo IsEnable { get; set; }

        /// <summary>
        /// 配置值（JSON）
        /// </summary>
        public string ConfigValue { get; set; }

        /// <summary>
        /// 配置值对象，由ConfigValue解析
        /// </summary>
        public IDCardReadConfigValue IDCardReadConfigValue { get; set; }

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
    }
}
