using System;
using System.Collections.Generic;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 考勤查询条件
    /// </summary>
    public class QF_WorkerAttendance : QueryFilter
    {
        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int? SubNo { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 工人编号
        /// </summary>
        public List<int> WorkerSysNo { get; set; }

        /// <summary>
        /// 工人姓名
        /// </summary>
        public string WorkerName { get; set; }

        /// <summary>
        /// 考勤时间起
        /// </summary>
        public DateTime? DatetimeForm { get; set; }

        /// <summary>
        /// 考勤时间止
        /// </summary>
        public DateTime? DatetimeTo { get; set; }
    }
}
