/*
 * Progress data for one saved file: its number, the total count, the step text, and the server and
 * local paths.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System;

    public class UpdatingEventArgs : EventArgs
    {
        public int downLoadFileCount;
        public int currentNumber;
        public string currentUpdateStep;
        public string ServerPath;
        public string AppPath;
        public string CurrentFileName;
    }
}
