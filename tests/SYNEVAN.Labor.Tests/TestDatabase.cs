using System;
using System.Data.SQLite;
using System.IO;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// A fresh SQLite database built from the shipped schema (SYNEVAN.Labor.DataAccess/Database/Labor.sql), at the path
    /// that the test settings' DBConnString names (Labor.db in the test output folder).
    /// </summary>
    public static class TestDatabase
    {
        public static readonly string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labor.db");

        public static void Reset()
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(FilePath);
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labor.sql")));
        }

        /// <summary>The first value that sql gives on the test database; values are bound in order to @p0, @p1, ...</summary>
        public static object Scalar(string sql, params object[] values) => Run(FilePath, sql, values, command => command.ExecuteScalar());

        /// <summary>As Scalar, on another database file.</summary>
        public static object ScalarIn(string database, string sql, params object[] values) => Run(database, sql, values, command => command.ExecuteScalar());

        public static void Execute(string sql, params object[] values) => ExecuteIn(FilePath, sql, values);

        public static void ExecuteIn(string database, string sql, params object[] values) => Run(database, sql, values, command => command.ExecuteNonQuery());

        private static object Run(string database, string sql, object[] values, Func<SQLiteCommand, object> action)
        {
            using (var connection = new SQLiteConnection("Data Source=" + database))
            using (var command = new SQLiteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return action(command);
            }
        }
    }
}
