/*
 * An ApplicationException for download failures that carries a message and, optionally, the
 * exception that caused it.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System;

    public class FileDownLoadException : ApplicationException
    {
        public FileDownLoadException(string msg) : base(msg)
        {
        }

        public FileDownLoadException(string msg, Exception innerException) : base(msg, innerException)
        {
        }
    }
}
