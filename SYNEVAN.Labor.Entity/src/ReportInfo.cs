namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 班组进场人数统计
    /// </summary>
    public class ReportInfo
    {
        /// <summary>
        /// 班组编号
        /// </summary>
        public int TeamSysNo { get; set; }

        /// <summary>
        /// 班组名称
        /// </summary>
        public string TeamName { get; set; }

        /// <summary>
        /// 进场人数
        /// </summary>
        public int EntryCount { get; set; }
    }
}
