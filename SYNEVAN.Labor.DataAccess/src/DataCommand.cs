/*
 * Wraps one SQL text together with its named parameters and appended WHERE conditions, and runs it
 * against SQLite. Callers first bind values: explicitly, from an entity's properties, or as
 * dynamic conditions, each of which adds a numbered parameter and appends " AND field op @cN" to
 * QueryConditionString. They then call one execute method, and the placeholder and paging variants
 * first splice that condition string into CommandText. Each run opens a fresh connection built
 * from an encrypted app setting, attaches copies of the stored parameters and disposes both
 * afterwards. Rows become entities by matching column names to writable properties
 * case-insensitively, with values coerced through ConvertValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 数据命令：一条SQL文本、它的参数和动态条件，每次执行使用一个新的SQLite连接
    /// </summary>
    public class DataCommand
    {
        /// <summary>
        /// The always-true clause lets every appended condition begin with " AND " wherever it
        /// lands.
        /// </summary>
        private const string ConditionStart = " WHERE 1=1 ";
        private readonly Dictionary<string, SQLiteParameter> parameters = new Dictionary<string, SQLiteParameter>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 数据库密钥（此SQLite版本不支持加密，连接字符串从不带密码）
        /// </summary>
        public static string Key = string.Empty;

        public DataCommand(string commandText)
        {
            CommandText = commandText;
            // With no conditions added, #STRWHERE# still receives " WHERE 1=1 ", which filters
            // nothing.
            QueryConditionString = ConditionStart;
        }

        /// <summary>
        /// SQL文本
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// 动态条件，以 " WHERE 1=1 " 开头
        /// </summary>
        public string QueryConditionString { get; set; }

        #region 参数

        public void SetParameter(string name, DbType dbType, object value)
        {
            // A later call with the same name overwrites the earlier value; null is stored as
            // DBNull and enums as Int32 through ToDbValue.
            parameters[name] = new SQLiteParameter(name, dbType) { Value = ToDbValue(value) };
        }

        public void SetParameter<T>(string name, DbType dbType, T value)
        {
            SetParameter(name, dbType, (object)value);
        }

        /// <summary>
        /// 按SQL中的 @名称 绑定实体的同名属性（手工设置过的参数不覆盖）
        /// </summary>
        public void SetParameter<T>(T entity, Action<DataCommand, T> manual = null) where T : class
        {
            // Runs before the scan so the parameters it sets are skipped by the ContainsKey check
            // and are not overwritten from the entity.
            manual?.Invoke(this, entity);
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Every @word in the text is a candidate; a name repeated in the SQL is bound once,
            // because the second occurrence is already in the dictionary.
            foreach (Match match in Regex.Matches(CommandText, @"@(\w+)"))
            {
                string name = match.Value;
                if (parameters.ContainsKey(name))
                {
                    continue;
                }
                // For example "@userName" binds property UserName; names with no matching property
                // stay unbound.
                var property = properties.FirstOrDefault(p => string.Equals(p.Name, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    SetParameter(name, GetDbType(property.PropertyType), property.GetValue(entity, null));
                }
            }
        }

        public void SetDynamicParameter(string field, ConditionOperation operation, DbType dbType, object value)
        {
            QuerySetCondition(field, operation, dbType, value);
        }

        public void SetDynamicParameter<T>(string field, ConditionOperation operation, DbType dbType, T value)
        {
            QuerySetCondition(field, operation, dbType, value);
        }

        /// <summary>
        /// 追加一个条件，值作为参数绑定；值为空时不加条件
        /// </summary>
        public void QuerySetCondition(string field, ConditionOperation operation, DbType dbType, object value)
        {
            // Null, empty or whitespace values add no condition, so optional search fields can be
            // passed unchecked.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return;
            }
            string condition;
            if (operation == ConditionOperation.In || operation == ConditionOperation.NotIn)
            {
                // A string counts as one item even though it is enumerable; other collections
                // expand, e.g. new[] {3, 5} gives two items.
                var items = value is string || !(value is IEnumerable list) ? new List<object> { value } : list.Cast<object>().ToList();
                if (items.Count == 0)
                {
                    return;
                }
                // Each item gets its own parameter, bound as Int64 if numeric and otherwise as
                // String, whatever dbType says; the lazy Select runs while string.Join below
                // enumerates it, so names stay sequential.
                var names = items.Select(item => AddConditionParameter(item, IsNumber(item) ? DbType.Int64 : DbType.String));
                condition = (operation == ConditionOperation.In ? " IN (" : " NOT IN (") + string.Join(",", names) + ")";
            }
            else if (operation == ConditionOperation.Like || operation == ConditionOperation.LikeLeft || operation == ConditionOperation.LikeRight)
            {
                // LikeLeft drops the leading % and LikeRight the trailing one: "ab" becomes
                // "%ab%", "ab%" or "%ab" respectively.
                string pattern = (operation == ConditionOperation.LikeLeft ? string.Empty : "%") + Convert.ToString(value)
                    + (operation == ConditionOperation.LikeRight ? string.Empty : "%");
                condition = " LIKE " + AddConditionParameter(pattern, DbType.String);
            }
            else
            {
                condition = GetOperator(operation) + AddConditionParameter(value, dbType);
            }
            // The field is inserted as written and only the value is a parameter; e.g. "t.Status",
            // Equal, 1 with no prior parameters appends " AND t.Status = @c0".
            QueryConditionString += " AND " + field + condition;
        }

        /// <summary>
        /// 追加调用方自己写好的条件（含 AND）
        /// </summary>
        public void QuerySetCondition(string condition)
        {
            // Appended verbatim after a space; the caller supplies its own AND and binds any
            // parameters it names.
            QueryConditionString += " " + condition;
        }

        #endregion

        #region 执行

        public int ExecuteNonQuery()
        {
            return Run(command =>
            {
                // The transaction is committed only after the statement returns; if it throws,
                // disposal leaves nothing committed.
                using (var transaction = command.Connection.BeginTransaction())
                {
                    command.Transaction = transaction;
                    int count = command.ExecuteNonQuery();
                    transaction.Commit();
                    return count;
                }
            });
        }

        public T ExecuteScalar<T>()
        {
            object value = Run(command => command.ExecuteScalar());
            // No row (null) or a NULL value yields default(T), e.g. 0 for int.
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            // SQLite integers arrive as long, so a COUNT read as int goes through ConvertValue.
            return (T)ConvertValue(value, typeof(T));
        }

        public T ExecuteScalar<T>(string placeholder)
        {
            // Rewrites CommandText in place; a second call finds no placeholder and runs the
            // already spliced text.
            ReplacePlaceholder(placeholder);
            return ExecuteScalar<T>();
        }

        public T ExecuteEntity<T>(Action<DataRow, T> map = null) where T : class, new()
        {
            // The whole result is mapped and only the first entity kept; null when there are no
            // rows.
            return ExecuteEntityList(map).FirstOrDefault();
        }

        public T ExecuteEntity<T>(string placeholder, Action<DataRow, T> map = null) where T : class, new()
        {
            ReplacePlaceholder(placeholder);
            return ExecuteEntity(map);
        }

        public List<T> ExecuteEntityList<T>(Action<DataRow, T> map = null) where T : class, new()
        {
            return ToList(ExecuteDataTable(), map);
        }

        public List<T> ExecuteEntityList<T>(string placeholder, Action<DataRow, T> map = null) where T : class, new()
        {
            ReplacePlaceholder(placeholder);
            return ExecuteEntityList(map);
        }

        public DataRow ExecuteDataRow()
        {
            var table = ExecuteDataTable();
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        public DataTable ExecuteDataTable()
        {
            var dataSet = Fill();
            // A statement returning no result set yields an empty table instead of null.
            return dataSet.Tables.Count > 0 ? dataSet.Tables[0] : new DataTable();
        }

        /// <summary>
        /// 分页查询：第一条语句返回总数，第二条返回当前页
        /// </summary>
        public QueryResult<T> Query<T>(QueryFilter filter, string defaultSortBy) where T : class, new()
        {
            // Tables[1] and Tables[0].Rows[0] are indexed directly, so the SQL must return the
            // count query first and the page query second.
            var dataSet = _queryExecute(filter, defaultSortBy);
            return new QueryResult<T>
            {
                data = ToList<T>(dataSet.Tables[1], null),
                recordsTotal = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]),
                PageIndex = filter.PageIndex,
                PageSize = filter.PageSize
            };
        }

        public DataSet _queryExecute(QueryFilter filter, string defaultSortBy)
        {
            string sortBy = string.IsNullOrWhiteSpace(filter.SortFields) ? defaultSortBy : filter.SortFields;
            // The sort text is substituted literally, not bound; #STRWHERE# receives the full
            // string including " WHERE 1=1 ".
            CommandText = CommandText.Replace("@SortFields", sortBy).Replace("#STRWHERE#", QueryConditionString);
            // Bound as Int32, overwriting any same-named parameter; how they become an offset
            // depends on the SQL text.
            SetParameter("@PageSize", DbType.Int32, filter.PageSize);
            SetParameter("@PageIndex", DbType.Int32, filter.PageIndex);
            return Fill();
        }

        #endregion

        #region 内部

        private void ReplacePlaceholder(string placeholder)
        {
            // The prefix is removed only while it still leads the string, which holds unless a
            // caller has reassigned QueryConditionString.
            string conditions = QueryConditionString.StartsWith(ConditionStart) ? QueryConditionString.Substring(ConditionStart.Length) : QueryConditionString;
            CommandText = CommandText.Replace(placeholder, conditions);
        }

        private DataSet Fill()
        {
            return Run(command =>
            {
                var dataSet = new DataSet();
                using (var adapter = new SQLiteDataAdapter(command))
                {
                    adapter.Fill(dataSet);
                }
                return dataSet;
            });
        }

        private TResult Run<TResult>(Func<SQLiteCommand, TResult> action)
        {
            // A new connection for every execution; results must be materialised inside the action
            // because the connection is disposed on return.
            using (var connection = new SQLiteConnection(GetConnectionString()))
            using (var command = new SQLiteCommand(CommandText, connection))
            {
                foreach (var parameter in parameters.Values)
                {
                    // Only clones are attached, so the stored set stays intact and the same
                    // DataCommand can run again.
                    command.Parameters.Add(parameter.Clone());
                }
                connection.Open();
                return action(command);
            }
        }

        private static string GetConnectionString()
        {
            // A missing DBConnString setting fails here with a NullReferenceException from Trim.
            string connString = CryptoManager.Decrypt(ConfigurationManager.AppSettings["DBConnString"].Trim());
            // Guarantees exactly one trailing separator, so "Data Source=|path|labor.db" becomes
            // the base directory followed by labor.db.
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return connString.Replace("|path|", folder);
        }

        private static List<T> ToList<T>(DataTable table, Action<DataRow, T> map) where T : class, new()
        {
            // Read-only properties and indexers are excluded, since SetValue needs a setter.
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0).ToList();
            var columns = new List<KeyValuePair<DataColumn, PropertyInfo>>();
            foreach (DataColumn column in table.Columns)
            {
                // The column-to-property pairing is computed once per table, and columns with no
                // matching property are ignored.
                var property = properties.FirstOrDefault(p => string.Equals(p.Name, column.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (property != null)
                {
                    columns.Add(new KeyValuePair<DataColumn, PropertyInfo>(column, property));
                }
            }
            var list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var entity = new T();
                foreach (var pair in columns)
                {
                    object value = row[pair.Key];
                    // DBNull leaves the property at its default value.
                    if (value != DBNull.Value)
                    {
                        pair.Value.SetValue(entity, ConvertValue(value, pair.Value.PropertyType), null);
                    }
                }
                // Runs after the automatic fill, so it can override mapped values or set computed
                // ones.
                map?.Invoke(row, entity);
                list.Add(entity);
            }
            return list;
        }

        private static object ConvertValue(object value, Type type)
        {
            // A Nullable<T> target is converted to T; the boxed result assigns to the nullable
            // property.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                // Goes through Int64 because SQLite integers are read as long, e.g. 2L becomes the
                // enum member with value 2.
                return Enum.ToObject(type, Convert.ToInt64(value));
            }
            if (type == typeof(string))
            {
                // Dates use the same "yyyy-MM-dd HH:mm:ss" text that AddConditionParameter binds.
                return value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value);
            }
            if (type == typeof(bool) && value is string text)
            {
                // "1" gives true; anything else goes to bool.Parse, so "False" works but "0"
                // throws FormatException.
                return text == "1" || bool.Parse(text);
            }
            // Remaining cases use the current culture; a long too large for int throws
            // OverflowException.
            return Convert.ChangeType(value, type);
        }

        private static object ToDbValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            return value is Enum ? Convert.ToInt32(value) : value;
        }

        private static DbType GetDbType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum || type == typeof(int) || type == typeof(short) || type == typeof(byte) || type == typeof(bool))
            {
                return DbType.Int32;
            }
            if (type == typeof(long))
            {
                return DbType.Int64;
            }
            if (type == typeof(decimal))
            {
                return DbType.Decimal;
            }
            if (type == typeof(double) || type == typeof(float))
            {
                return DbType.Double;
            }
            // Everything unmatched, including Guid and byte[], is bound as String.
            return type == typeof(DateTime) ? DbType.DateTime : DbType.String;
        }

        private static bool IsNumber(object value)
        {
            // float is not listed, so a float item in an IN list is bound as String.
            return value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is decimal || value is double || value is Enum;
        }

        /// <summary>
        /// 条件值作为新参数（@c0、@c1…）加入，返回参数名；数字按数字、时间按数据库中的文本格式绑定
        /// </summary>
        private string AddConditionParameter(object value, DbType dbType)
        {
            // Named from the current count: after two explicit parameters the first condition
            // becomes @c2.
            string name = "@c" + parameters.Count;
            if (value is Enum)
            {
                SetParameter(name, DbType.Int32, Convert.ToInt32(value));
                return name;
            }
            switch (dbType)
            {
                case DbType.Int16:
                case DbType.Int32:
                case DbType.Int64:
                case DbType.UInt16:
                case DbType.UInt32:
                case DbType.UInt64:
                case DbType.Byte:
                    // Invariant culture makes "12" parse the same on every machine; non-numeric
                    // text throws FormatException.
                    SetParameter(name, DbType.Int64, Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case DbType.Decimal:
                case DbType.Double:
                    SetParameter(name, DbType.Double, Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case DbType.DateTime:
                case DbType.Date:
                    // Dates are bound as text in the format ConvertValue produces, so the database
                    // compares them as strings.
                    SetParameter(name, DbType.String, Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss"));
                    break;
                default:
                    SetParameter(name, DbType.String, Convert.ToString(value));
                    break;
            }
            return name;
        }

        private static string GetOperator(ConditionOperation operation)
        {
            switch (operation)
            {
                case ConditionOperation.NotEqual: return " <> ";
                case ConditionOperation.MoreThan: return " > ";
                case ConditionOperation.MoreThanEqual: return " >= ";
                case ConditionOperation.LessThan: return " < ";
                case ConditionOperation.LessThanEqual: return " <= ";
                // Equal and any operation not listed map to " = ".
                default: return " = ";
            }
        }

        #endregion
    }
}
