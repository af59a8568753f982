/*
 * Drives the update. The constructor loads ClientUpdater.xml, builds the downloader type it names,
 * parses the server manifest, and may adopt a newer updater configuration from that manifest.
 * UpdateApp downloads the PreDownload files and runs the pre-actions. It then backs up the root
 * folder and downloads the rest, finishing with either post-actions plus a saved version, or a
 * restore from the backup. StartApp and BootOldAPPWhenUpdateFail read the configuration from disk
 * rather than from memory.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml.Linq;

    public class UpdateProcessor
    {
        /// <summary>
        /// After RenewLocalConfig this may be the manifest's SmartAppUpdater element rather than
        /// the file's content.
        /// </summary>
        private XElement m_LocalConfig;
        private XElement m_ManifestDocument;
        /// <summary>
        /// Static and set only by the constructor, so StartApp relies on an instance having been
        /// created first.
        /// </summary>
        private static string m_CurrentPath;
        private IDownloadable m_FileLoader;
        public string FormUpdaterName = "自动更新";

        public event EventHandler<EventArgs> OnUpdateFailed;

        public event EventHandler<EventArgs> OnUpdateSuccessed;

        /// <summary>
        /// Raised after each file is saved, in both the pre-download step and the main step.
        /// </summary>
        public event EventHandler<UpdatingEventArgs> OnDownloading;

        /// <summary>
        /// The order is required: the downloader and DownloadLocation come from the config, the
        /// manifest needs the downloader, and the renewal needs the manifest. A renewed Downloader
        /// entry therefore only takes effect on the next run, while a renewed DownloadLocation
        /// already applies to file downloads.
        /// </summary>
        public UpdateProcessor()
        {
            m_CurrentPath = AppDomain.CurrentDomain.BaseDirectory;
            this.ReadConfigFile();
            this.InitFileDownloader();
            this.InitManifest();
            this.RenewLocalConfig();
        }

        /// <summary>
        /// Returns false when the path would leave RootPath, or when the user cancels after a
        /// download or disk error. Retry calls this method again, with no limit on attempts.
        /// </summary>
        private bool DownloadFileCore(string downloadFileName)
        {
            try
            {
                downloadFileName = downloadFileName.Replace(@"\", "/");
                // Example: the entry \bin\a.dll with Folder v2 becomes
                // <DownloadLocation>/v2/bin/a.dll.
                string serverPath = this.DownloadLocation + @"/" + this.m_ManifestDocument.Element("Folder").Value + @"/" + downloadFileName.TrimStart(@"/".ToCharArray());
                if (!System.IO.Directory.Exists(this.RootPath))
                {
                    System.IO.Directory.CreateDirectory(this.RootPath);
                }
                string localSavePath = System.IO.Path.Combine(this.RootPath, downloadFileName.TrimStart(@"/".ToCharArray())).Trim();
                localSavePath = localSavePath.Replace("/", @"\");
                // The .txt suffix is dropped locally, so bin/a.dll.txt is saved as bin\a.dll.
                if (localSavePath.Trim().ToUpper().EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
                {
                    localSavePath = localSavePath.Substring(0, localSavePath.Length - 4);
                }
                // The full path must start with RootPath plus a separator. An entry like
                // ..\App2\x.dll, which resolves beside RootPath, is therefore refused even though
                // its text begins with the root's name.
                string rootDirectory = System.IO.Path.GetFullPath(this.RootPath).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                if (!System.IO.Path.GetFullPath(localSavePath).StartsWith(rootDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                string localDirectory = localSavePath.Substring(0, localSavePath.LastIndexOf('\\'));
                if (!System.IO.Directory.Exists(localDirectory))
                {
                    System.IO.Directory.CreateDirectory(localDirectory);
                }
                this.m_FileLoader.SaveFileToLocal(serverPath, localSavePath);
                return true;
            }
            catch (FileDownLoadException)
            {
                DialogResult result = MessageBox.Show("更新程序失败，点击\"重试\"尝试重新下载,点击\"取消\"启动旧版本", "更新程序失败", MessageBoxButtons.RetryCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Retry)
                {
                    return this.DownloadFileCore(downloadFileName);
                }
                return false;
            }
            catch (System.IO.IOException exception)
            {
                DialogResult result = MessageBox.Show("无法保存下载的文件,错误详情:" + exception.Message + "\r\n请确保磁盘上有足够的空间后，点击\"重试\"尝试重新下载,或者点击\"重试\",启动旧版本程序", "保存文件失败", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Retry)
                {
                    return this.DownloadFileCore(downloadFileName);
                }
                return false;
            }
        }

        /// <summary>
        /// Downloads only the entries with PreDownload="true" and stops at the first failure. An
        /// empty selection returns true.
        /// </summary>
        private bool DownloadPreActionDLL(IEnumerable<XElement> downLoadFileList)
        {
            bool downloaded = true;
            IEnumerable<XElement> preDownloadFileList = from node in downLoadFileList
                                                        where node.HasAttributes && (node.Attribute("PreDownload").Value == "true")
                                                        select node;
            int currentNumber = 1;
            foreach (XElement file in preDownloadFileList)
            {
                downloaded = this.DownloadFileCore(file.Value);
                if (!downloaded)
                {
                    return false;
                }
                if (this.OnDownloading != null)
                {
                    string serverPath = this.DownloadLocation.TrimEnd(@"/".ToCharArray()) + @"/" + this.m_ManifestDocument.Element("Folder").Value + @"/" + file.Value;
                    string appPath = System.IO.Path.Combine(this.RootPath, file.Value);
                    this.OnDownloading(this, new UpdatingEventArgs { downLoadFileCount = preDownloadFileList.Count(), ServerPath = serverPath, AppPath = appPath, CurrentFileName = file.Value, currentNumber = currentNumber, currentUpdateStep = string.Format("第1步：下载预处理程序文件，共{0}个！", preDownloadFileList.Count()) });
                }
                currentNumber++;
            }
            return true;
        }

        /// <summary>
        /// Compares numerically with System.Version, so a server version of 1.2.10 is newer than a
        /// local 1.2.9. A string with fewer than two parts, or a non-numeric part, makes Version
        /// throw, and Program reports that as an unknown error.
        /// </summary>
        public bool HasNewVersionOnServer()
        {
            string serverVersion = this.m_ManifestDocument.Element("Version").Value;
            string localVersion = this.m_LocalConfig.Element("CurrentAppVersion").Value;
            return (new Version(serverVersion).CompareTo(new Version(localVersion)) > 0);
        }

        private void InitFileDownloader()
        {
            // Type.GetType must resolve the name, for example HttpDownloader's full name. A type
            // that does not implement IDownloadable leaves the field null.
            string typeName = this.m_LocalConfig.Element("Downloader").Value;
            Type type = Type.GetType(typeName);
            this.m_FileLoader = Activator.CreateInstance(type) as IDownloadable;
        }

        private void InitManifest()
        {
            // A new GUID makes every manifest URL different, so no cache can answer with an old
            // copy.
            string manifestFileURL = this.DownloadLocation + @"/manifest.xml?id=" + Guid.NewGuid();
            string xml = this.m_FileLoader.GetManifestString(manifestFileURL);
            this.m_ManifestDocument = XElement.Parse(xml);
        }

        /// <summary>
        /// Loads AssemblyFileName from the base directory and creates Type for each Action element,
        /// including deeper descendants. Instances that do not implement the matching interface are
        /// skipped. A missing assembly file ends the whole loop, so later actions do not run.
        /// </summary>
        private void InvokeActions(string ActionParentNodeName)
        {
            IEnumerable<XElement> actions = null;
            XElement actionParent = this.m_LocalConfig.Element(ActionParentNodeName);
            if (actionParent != null)
            {
                actions = from node in actionParent.Descendants("Action") where (node != null) select node;
                foreach (XElement action in actions)
                {
                    if (ActionParentNodeName == "PreActions")
                    {
                        if (!System.IO.File.Exists(m_CurrentPath + @"\" + action.Attribute("AssemblyFileName").Value))
                        {
                            return;
                        }
                        IPreAction preAction = Assembly.LoadFrom(m_CurrentPath + @"\" + action.Attribute("AssemblyFileName").Value).CreateInstance(action.Attribute("Type").Value) as IPreAction;
                        if (preAction != null)
                        {
                            preAction.DoAction(this);
                        }
                    }
                    else if (ActionParentNodeName == "PostActions")
                    {
                        if (!System.IO.File.Exists(m_CurrentPath + @"\" + action.Attribute("AssemblyFileName").Value))
                        {
                            return;
                        }
                        IPostAction postAction = Assembly.LoadFrom(m_CurrentPath + @"\" + action.Attribute("AssemblyFileName").Value).CreateInstance(action.Attribute("Type").Value) as IPostAction;
                        if (postAction != null)
                        {
                            postAction.DoAction(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any failure, including a missing FormUpdaterName element, becomes
        /// LoadLocalConfigException.
        /// </summary>
        private void ReadConfigFile()
        {
            try
            {
                this.m_LocalConfig = XElement.Load(m_CurrentPath + @"\ClientUpdater.xml");
                this.FormUpdaterName = this.m_LocalConfig.Element("FormUpdaterName").Value;
            }
            catch
            {
                throw new LoadLocalConfigException("读取本地配置文件失败,请联系技术部门！");
            }
        }

        /// <summary>
        /// When the server ver is newer, for example 1.1 against a local 1.0, the server element
        /// replaces the config and keeps the local CurrentAppVersion and RootPath. The change is
        /// written to disk only if UpdateCurrentAppVersion runs.
        /// </summary>
        private void RenewLocalConfig()
        {
            string serverConfigVersion = this.m_ManifestDocument.Element("ClientConfig").Element("SmartAppUpdater").Attribute("ver").Value;
            string localConfigVersion = this.m_LocalConfig.Attribute("ver").Value;
            if (new Version(serverConfigVersion).CompareTo(new Version(localConfigVersion)) > 0)
            {
                XElement currentAppVersion = this.m_LocalConfig.Element("CurrentAppVersion");
                XElement rootPath = this.m_LocalConfig.Element("RootPath");
                this.m_LocalConfig = this.m_ManifestDocument.Element("ClientConfig").Element("SmartAppUpdater");
                this.m_LocalConfig.Add(currentAppVersion);
                this.m_LocalConfig.Add(rootPath);
            }
        }

        /// <summary>
        /// Deletes RootPath, then copies the _bak folder back; if there is no backup, RootPath
        /// stays removed.
        /// </summary>
        private void RestoreOldVersion(IEnumerable<XElement> downLoadFileList)
        {
            string backupPath = this.RootPath + "_bak";
            if (System.IO.Directory.Exists(this.RootPath))
            {
                System.IO.Directory.Delete(this.RootPath, true);
            }
            if (System.IO.Directory.Exists(backupPath))
            {
                ProcessHelper.CopyDirectory(backupPath, this.RootPath);
            }
        }

        /// <summary>
        /// Replaces any earlier backup with a fresh copy of RootPath, for example ...\App to
        /// ...\App_bak. It runs after the pre-download step, so the backup already holds those
        /// files.
        /// </summary>
        private void SaveOldVersion()
        {
            string backupPath = this.RootPath + "_bak";
            if (System.IO.Directory.Exists(backupPath))
            {
                System.IO.Directory.Delete(backupPath, true);
            }
            if (System.IO.Directory.Exists(this.RootPath))
            {
                ProcessHelper.CopyDirectory(this.RootPath, backupPath);
            }
        }

        /// <summary>
        /// Stops at the first failed file. An empty list leaves downloaded true, so post-actions
        /// still run and the version is still recorded.
        /// </summary>
        private void UpdateAppFile(IEnumerable<XElement> downLoadFileList)
        {
            bool downloaded = true;
            int currentNumber = 1;
            foreach (XElement file in downLoadFileList)
            {
                downloaded = this.DownloadFileCore(file.Value);
                if (!downloaded)
                {
                    break;
                }
                if (this.OnDownloading != null)
                {
                    string serverPath = this.DownloadLocation.TrimEnd(@"/".ToCharArray()) + @"/" + this.m_ManifestDocument.Element("Folder").Value + @"/" + file.Value;
                    string appPath = System.IO.Path.Combine(this.RootPath, file.Value);
                    this.OnDownloading(this, new UpdatingEventArgs { downLoadFileCount = downLoadFileList.Count(), ServerPath = serverPath, AppPath = appPath, CurrentFileName = file.Value, currentNumber = currentNumber, currentUpdateStep = string.Format("第2步：下载程序文件，共{0}个！", downLoadFileList.Count()) });
                }
                currentNumber++;
            }
            if (downloaded)
            {
                this.InvokeActions("PostActions");
                this.UpdateCurrentAppVersion();
                if (this.OnUpdateSuccessed != null)
                {
                    this.OnUpdateSuccessed(this, new EventArgs());
                }
            }
            else
            {
                this.RestoreOldVersion(downLoadFileList);
                if (this.OnUpdateFailed != null)
                {
                    this.OnUpdateFailed(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// If the pre-download group fails, OnUpdateFailed fires and nothing is backed up or
        /// restored. Otherwise the entries not flagged PreDownload="true" form the main list.
        /// </summary>
        public void UpdateApp()
        {
            IEnumerable<XElement> downLoadFileList = from node in this.m_ManifestDocument.Element("Files").Elements("File") select node;
            if (!this.DownloadPreActionDLL(downLoadFileList))
            {
                if (this.OnUpdateFailed != null)
                {
                    this.OnUpdateFailed(this, new EventArgs());
                }
            }
            else
            {
                this.InvokeActions("PreActions");
                IEnumerable<XElement> appFileList = from node in downLoadFileList
                                                    where !node.HasAttributes || (node.Attribute("PreDownload").Value != "true")
                                                    select node;
                this.SaveOldVersion();
                this.UpdateAppFile(appFileList);
            }
        }

        /// <summary>
        /// Saves the whole in-memory config over ClientUpdater.xml, including any renewed settings.
        /// The CurrentAppDate element must exist.
        /// </summary>
        private void UpdateCurrentAppVersion()
        {
            this.m_LocalConfig.Element("CurrentAppVersion").SetValue(this.m_ManifestDocument.Element("Version").Value);
            this.m_LocalConfig.Element("CurrentAppDate").SetValue(DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            this.m_LocalConfig.Save(m_CurrentPath + @"\ClientUpdater.xml");
        }

        /// <summary>
        /// Reads ClientUpdater.xml from disk, so a version just saved by an update is used. It
        /// launches RootPath\AppImage unless a process named AppName is already running.
        /// </summary>
        public static void StartApp()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            XElement config = XElement.Load(m_CurrentPath + @"\ClientUpdater.xml");
            bool isRunning = ProcessHelper.CheckIsRunning(config.Element("AppName").Value);
            // Backslashes are trimmed because Path.Combine discards the earlier parts when a later
            // part is rooted; \App\ becomes App under the base directory.
            string appPath = System.IO.Path.Combine(baseDirectory, config.Element("RootPath").Value.TrimStart(@"\".ToCharArray()).TrimEnd(@"\".ToCharArray()), config.Element("AppImage").Value);
            if (!isRunning)
            {
                System.Diagnostics.Process.Start(appPath, string.Empty);
            }
        }

        public string CurrentAppVersion
        {
            get
            {
                return this.m_LocalConfig.Element("CurrentAppVersion").Value;
            }
        }

        /// <summary>
        /// Returns the live element, so an action that edits it changes what later steps read and
        /// what gets saved.
        /// </summary>
        public XElement UploaderConfig
        {
            get
            {
                return this.m_LocalConfig;
            }
        }

        public string DownloadLocation
        {
            get
            {
                return this.m_LocalConfig.Element("DownloadLocation").Value;
            }
        }

        public string RootPath
        {
            get
            {
                return System.IO.Path.Combine(m_CurrentPath, this.m_LocalConfig.Element("RootPath").Value.TrimStart(@"\".ToCharArray()).TrimEnd(@"\".ToCharArray()));
            }
        }

        /// <summary>
        /// Reads the file from the base directory on every call and needs no instance. A missing
        /// file or element, or a value that bool.Parse rejects, yields false.
        /// </summary>
        public static bool BootOldAPPWhenUpdateFail
        {
            get
            {
                try
                {
                    string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    XElement config = XElement.Load(baseDirectory + @"\ClientUpdater.xml");
                    return bool.Parse(config.Element("BootOldAPPWhenUpdateFail").Value);
                }
                catch
                {
                    return false;
                }
            }
        }

        public string AppName
        {
            get
            {
                return this.m_LocalConfig.Element("AppName").Value;
            }
        }

        public string AppImage
        {
            get
            {
                return this.m_LocalConfig.Element("AppImage").Value;
            }
        }
    }
}
