using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SYNEVAN.Utility
{
    /// <summary>
    /// Writes log lines to Log\yyyyMMdd.log under the application folder, one file per day.
    /// </summary>
    public static class Logger
    {
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Appends one line: the time, the message, then the exception and category and each
        /// property as name=value when given. Logging never throws.
        /// </summary>
        public static void WriteLog(string message, Exception exception = null, string category = null, List<KeyValuePair<string, object>> properties = null)
        {
            try
            {
                StringBuilder line = new StringBuilder();
                line.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append(' ').Append(message);
                if (!string.IsNullOrEmpty(category))
                {
                    line.Append(" | Category=").Append(category);
                }
                if (properties != null)
                {
                    foreach (KeyValuePair<string, object> property in properties)
                    {
                        line.Append(" | ").Append(property.Key).Append('=').Append(property.Value);
                    }
                }
                if (exception != null)
                {
                    line.Append(" | ").Append(exception);
                }

                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                string file = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log");
                lock (SyncRoot)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(file, line.ToString() + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                // A failed log write must not break the caller.
            }
        }
    }
}
