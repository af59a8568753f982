/*
 * Signals that ClientUpdater.xml could not be loaded or read.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System;

    public class LoadLocalConfigException : ApplicationException
    {
        public LoadLocalConfigException(string msg) : base(msg)
        {
        }
    }
}
