using System;
using System.Data.SQLite;
using System.IO;

namespace SYNEVAN.Labor.Tests
{
    /// <summary>
    /// A fresh SQLite database built from the shipped schema (002 Database/Labor.sql), at the path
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

        public static object Scalar(string sql, string database = null)
        {
            using (var connection = new SQLiteConnection("Data Source=" + (database ?? FilePath)))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public static void Execute(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + FilePath))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
