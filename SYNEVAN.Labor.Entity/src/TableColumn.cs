namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 数据表列信息（PRAGMA table_info）
    /// </summary>
    public class TableColumn
    {
        /// <summary>
        /// 列序号
        /// </summary>
        public int cid { get; set; }

        /// <summary>
        /// 列名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 是否非空
        /// </summary>
        public int notnull { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string dflt_value { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public int pk { get; set; }
    }
}
