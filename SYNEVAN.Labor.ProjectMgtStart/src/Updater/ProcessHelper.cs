/*
 * Helpers for the launcher. One checks by process name whether a program is already running, and
 * is used both before updating and before launching. The other copies a directory tree
 * recursively, for backup and rollback.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;

    public class ProcessHelper
    {
        /// <summary>
        /// Matches ProcessName case-insensitively, and ProcessName carries no .exe extension, so
        /// the argument must be the bare name: App matches the process of app.exe. Only the
        /// argument is trimmed.
        /// </summary>
        public static bool CheckIsRunning(string processorName)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                string processName;
                try
                {
                    // Mono 到这里才读取进程名，其间已退出的进程抛出异常，跳过；Mono 下托管程序的进程名是 mono-sgen，改取命令行中程序集的文件名
                    processName = process.ProcessName;
                    if (processName.StartsWith("mono") && File.Exists("/proc/" + process.Id + "/cmdline"))
                    {
                        // /proc/<pid>/cmdline separates arguments with NUL. After the runtime
                        // itself is skipped, the first argument not starting with - is taken, so
                        // mono --debug App.exe yields App. If there is no such argument, the mono
                        // name is kept.
                        processName = Path.GetFileNameWithoutExtension(File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0').Skip(1).FirstOrDefault(arg => !arg.StartsWith("-")) ?? processName);
                    }
                }
                catch (SystemException)
                {
                    continue;
                }
                if (processName.ToUpper() == processorName.ToUpper().Trim())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the files, overwriting existing ones, then recurses into subfolders. Files
        /// already in the target that the source lacks are kept, and a missing source does nothing.
        /// </summary>
        public static void CopyDirectory(string srcDir, string tgtDir)
        {
            DirectoryInfo source = new DirectoryInfo(srcDir);
            DirectoryInfo target = new DirectoryInfo(tgtDir);
            // The trailing separators prevent a false match between siblings such as App and App2.
            // A target equal to or inside the source throws.
            string targetPath = target.FullName + @"\";
            string sourcePath = source.FullName + @"\";
            if (targetPath.StartsWith(sourcePath, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new Exception("父目录不能拷贝到子目录！");
            }
            if (source.Exists)
            {
                if (!target.Exists)
                {
                    target.Create();
                }
                foreach (FileInfo file in source.GetFiles())
                {
                    File.Copy(file.FullName, target.FullName + @"\" + file.Name, true);
                }
                foreach (DirectoryInfo directory in source.GetDirectories())
                {
                    CopyDirectory(directory.FullName, target.FullName + @"\" + directory.Name);
                }
            }
        }
    }
}
