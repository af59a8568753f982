using System.Collections.Generic;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 分页查询结果
    /// </summary>
    public class QueryResult<T>
    {
        /// <summary>
        /// 当前页数据
        /// </summary>
        public List<T> data { get; set; }

        /// <summary>
        /// 总条数
        /// </summary>
        public int recordsTotal { get; set; }

        /// <summary>
        /// 页码（从0开始）
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize { get; set; }
    }
}
