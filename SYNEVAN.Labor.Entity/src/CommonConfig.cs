using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 通用配置
    /// </summary>
    public class CommonConfig
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 配置名称
        /// </summary>
        public string KeyName { get; set; }

        /// <summary>
        /// 配置键
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 配置值（规则为XML）
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 管理标识
        /// </summary>
        public int MgtFlag { get; set; }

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
