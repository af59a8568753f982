namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System;
    using System.Diagnostics;
    using System.IO;

    public class ProcessHelper
    {
        public static bool CheckIsRunning(string processorName)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName.ToUpper() == processorName.ToUpper().Trim())
                {
                    return true;
                }
            }
            return false;
        }

        public static void CopyDirectory(string srcDir, string tgtDir)
        {
            DirectoryInfo info = new DirectoryInfo(srcDir);
            DirectoryInfo info2 = new DirectoryInfo(tgtDir);
            string strB = info2.FullName + @"\";
            string strA = info.FullName + @"\";
            if (strB.StartsWith(strA, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new Exception("父目录不能拷贝到子目录！");
            }
            if (info.Exists)
            {
                if (!info2.Exists)
                {
                    info2.Create();
                }
                foreach (FileInfo info3 in info.GetFiles())
                {
                    File.Copy(info3.FullName, info2.FullName + @"\" + info3.Name, true);
                }
                foreach (DirectoryInfo info4 in info.GetDirectories())
                {
                    CopyDirectory(info4.FullName, info2.FullName + @"\" + info4.Name);
                }
            }
        }
    }
}
