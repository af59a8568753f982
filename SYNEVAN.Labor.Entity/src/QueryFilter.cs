namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 分页查询条件
    /// </summary>
    public class QueryFilter
    {
        /// <summary>
        /// 页码（从0开始）
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        public string SortFields { get; set; }
    }
}
