using System.ComponentModel;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 日志类别
    /// </summary>
    public enum LogCategory
    {
        /// <summary>
        /// 异常日志
        /// </summary>
        [Description("异常日志")]
        ExceptionLog,

        /// <summary>
        /// 门禁操作
        /// </summary>
        [Description("门禁操作")]
        门禁操作
    }
}
