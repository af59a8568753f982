using System.Collections.Generic;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 工人查询条件
    /// </summary>
    public class QF_WorkerMaster : QueryFilter
    {
        /// <summary>
        /// 工人姓名
        /// </summary>
        public string WorkerName { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string CellPhone { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 班组数据标识
        /// </summary>
        public string TeamDataID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// 参建单位编号
        /// </summary>
        public int? SubContractorSysNo { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public Gender? Gender { get; set; }

        /// <summary>
        /// 在场状态
        /// </summary>
        public CurrentStatus? CurrentStatus { get; set; }

        /// <summary>
        /// 是否加入工会
        /// </summary>
        public int? IsJoined { get; set; }

        /// <summary>
        /// 卡类型
        /// </summary>
        public CardType? CardType { get; set; }

        /// <summary>
        /// 在场时间（此时间之后仍在场）
        /// </summary>
        public string InProjectTime { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public List<int> Status { get; set; }

        /// <summary>
        /// 排除的状态
        /// </summary>
        public List<int> ExceptStatus { get; set; }
    }
}
