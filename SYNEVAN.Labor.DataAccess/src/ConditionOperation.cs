/*
 * Lists the comparison kinds that SetDynamicParameter calls take when adding optional filter
 * conditions to a query.
 */
using System.Data.SQLite;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 数据操作条件
    /// </summary>
    public enum ConditionOperation
    {
        Equal,
        NotEqual,
        MoreThan,
        MoreThanEqual,
        LessThan,
        LessThanEqual,
        Like,
        LikeRight,
        LikeLeft,
        In,
        NotIn
    }
}
