/*
 * Holds process-wide client state as static members: the current project and user, the photo and
 * backup folders, application settings, and live door and ID-card-reader queries. Init must run at
 * start-up. It loads the project info and the job log list through ServiceHelper, creates folders
 * under the application base directory, and copies settings with fallback defaults into privately
 * set properties. CloudUrl and Version read ProjectInfo, so they reflect project values only after
 * Init. The hardware properties query their services on every access.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SYNEVAN.Labor.Entity;
using System.IO;
using SYNEVAN.Utility;
using System.Configuration;

namespace SYNEVAN.Labor.MgtService
{
    public static class GlobalData
    {
        public static string OpenAPIFast;
        public static string OPenAPINormal;
        public static string OpenAPISlow;

        /// <summary>
        /// Returned by Version only when ProjectInfo has no version of its own.
        /// </summary>
        private static string _Version;

        private static Sys_User _CurrentUserInfo;
        /// <summary>
        /// Init does not assign this, so it stays null until a caller sets it.
        /// </summary>
        public static Sys_User CurrentUserInfo
        {
            get { return _CurrentUserInfo; }
            set { _CurrentUserInfo = value; }
        }

        /// <summary>
        /// Re-reads the file on every access; any failure, such as a missing or malformed file,
        /// gives null instead of an exception.
        /// </summary>
        public static System.Xml.Linq.XElement CurrentAppInfo
        {
            get
            {
                try
                {
                    string binPath = AppDomain.CurrentDomain.BaseDirectory; //获取和设置当前目录(即该属性)的完全限定目录

                    DirectoryInfo binfo = new DirectoryInfo(binPath);
                    // The XML is read one level above the base directory: a base of C:\App\bin\
                    // resolves to C:\App\ClientUpdater.xml.
                    DirectoryInfo dinfo = binfo.Parent;
                    XElement currentApp = XElement.Load(dinfo.FullName + "\\ClientUpdater.xml");
                    return currentApp;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 填充ReadCard命令的SendData，根据刷卡器的模式
        /// </summary>
        /// <param name="readCardMode"></param>
        /// <returns></returns>
        public static int GetCardLength(ReadCardMode readCardMode)
        {
            // CardNo, and every mode other than DeviceNO, gives 8; DeviceNO gives 10.
            switch (readCardMode)
            {
                case ReadCardMode.CardNo:
                    return 8;
                case ReadCardMode.DeviceNO:
                    return 10;
                default:
                    return 8;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // ProjectInfo is loaded first, so CloudUrl, Version and other readers see the project
            // values for the rest of the run.
            ProjectInfo = ServiceHelper.GetService<ProjectMasterService>().LoadProjectMaster();

            JobGetDataLogList = ServiceHelper.GetService<JobGetDataLogService>().GetAllLogList();

            // Each folder is created only when it is absent; PhotoPathBase is set before the
            // sub-folders because their paths are built from it.
            PhotoPathBase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Photo");
            if (!Directory.Exists(PhotoPathBase))
            {
                Directory.CreateDirectory(PhotoPathBase);
            }

            PhotoIDCardPath = Path.Combine(PhotoPathBase, "IDCard");
            if (!Directory.Exists(PhotoIDCardPath))
            {
                Directory.CreateDirectory(PhotoIDCardPath);
            }

            PhotoEntryPath = Path.Combine(PhotoPathBase, "Entry");
            if (!Directory.Exists(PhotoEntryPath))
            {
                Directory.CreateDirectory(PhotoEntryPath);
            }

            PhotoCredential = Path.Combine(PhotoPathBase, "Credential");
            if (!Directory.Exists(PhotoCredential))
            {
                Directory.CreateDirectory(PhotoCredential);
            }

            // Directory.CreateDirectory also creates the intermediate Camera folder, so that
            // folder needs no separate step.
            CameraIdentityPath = Path.Combine(PhotoPathBase, @"Camera\Identity");
            if (!Directory.Exists(CameraIdentityPath))
            {
                Directory.CreateDirectory(CameraIdentityPath);
            }

            AutoCameraPath = Path.Combine(PhotoPathBase, @"Camera\AutoCamera");
            if (!Directory.Exists(AutoCameraPath))
            {
                Directory.CreateDirectory(AutoCameraPath);
            }

            #region 人脸识别
            // A missing or non-numeric setting leaves the out value at 0.
            int.TryParse(ConfigurationManager.AppSettings["FaceServiceEnable"], out int faceServiceEnable);
            FaceServiceEnable = faceServiceEnable;
            LocalFaceServiceUrl = ConfigurationManager.AppSettings["LocalFaceServiceUrl"];
            // 人脸按门禁规则工作（不反潜还是反潜）（读取人脸证件后工作）   	1：反潜 0：不反潜
            int.TryParse(ConfigurationManager.AppSettings["AntiPassback"], out int antiPassback);
            // Only the exact value 1 turns it on; 0, 2, text or a missing key all leave it off.
            AntiPassback = antiPassback == 1;
            #endregion

            #region 数据备份
            // Backups go under the application base directory itself, not under the Photo folder.
            BackUpPath = Path.Combine(BasePath, "Backup");
            if (!Directory.Exists(BackUpPath))
            {
                Directory.CreateDirectory(BackUpPath);
            }
            int.TryParse(ConfigurationManager.AppSettings["BackUpRate"], out int backUpRate);
            // Values below 1, including the 0 left by a failed parse, fall back to a default: "0"
            // or "abc" becomes 8 and "3" stays 3. BackUpCount below follows the same rule with a
            // default of 6.
            BackUpRate = backUpRate < 1 ? 8 : backUpRate;
            int.TryParse(ConfigurationManager.AppSettings["BackUpCount"], out int backUpCount);
            BackUpCount = backUpCount < 1 ? 6 : backUpCount;
            #endregion 

            #region 门禁语音
            // Only a missing key is skipped, which leaves the property at its previous value (null
            // until it is set); an empty string is still assigned.
            var enterWords = ConfigurationManager.AppSettings["EnterWords"];
            if (enterWords != null)
            {
                GlobalData.EnterWords = enterWords;
            }
            var leaveWords = ConfigurationManager.AppSettings["LeaveWords"];
            if (leaveWords != null)
            {
                GlobalData.LeaveWords = leaveWords;
            }
            #endregion

            decimal workerTimeOut = 12;
            // TryParse sets the value to 0 when it fails, so the default of 12 has to be assigned again.
            if (!decimal.TryParse(ConfigurationManager.AppSettings["WorkerTimeOut"], out workerTimeOut))
            {
                workerTimeOut = 12;
            }
            // Zero or negative stores null, so "0" gives null, "abc" gives the default 12, and
            // "1.5" gives 1.5.
            if (workerTimeOut <= 0)
            {
                WorkerTimeOut = null;
            }
            else
            {
                WorkerTimeOut = workerTimeOut;
            }

            #region 成都门禁传送抓拍参数
            // Parsed as a boolean, so anything other than "true" leaves snapshots off.
            bool.TryParse(ConfigurationManager.AppSettings["OpenSnapShot"], out bool openSnapShot);
            OpenSnapShot = openSnapShot;
            #endregion
        }

        /// <summary>
        /// 劳务员云端地址
        /// </summary>
        public static string CloudUrl
        {
            // This is evaluated on every read. While ProjectInfo is null, as it is until Init or a
            // caller sets it, the LaborCloudUrl app setting is returned.
            get
            {
                if (ProjectInfo != null && !string.IsNullOrWhiteSpace(ProjectInfo.CloudUrl))//如果本地项目没有配置项目信息就从配置文件读取云端地址
                {
                    return ProjectInfo.CloudUrl;
                }
                else
                {
                    return System.Configuration.ConfigurationManager.AppSettings["LaborCloudUrl"];
                }
            }
        }

        public static string Version
        {
            get
            {
                // A non-blank project version wins over a value written through the setter, which
                // only changes _Version; setting Version has no visible effect while ProjectInfo
                // carries a version.
                if (ProjectInfo != null && !string.IsNullOrWhiteSpace(ProjectInfo.Version))
                {
                    return ProjectInfo.Version;
                }
                else
                {
                    return _Version;
                }
            }
            set
            {
                _Version = value;
            }
        }

        /// <summary>
        /// 文件存放的根目录
        /// </summary>
        public static string BasePath
        {
            get
            {
                // Read from the AppDomain on each access; Init derives PhotoPathBase and
                // BackUpPath from this same directory.
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }


        private static ProjectMaster _ProjectInfo;

        /// <summary>
        /// 当前的项目信息
        /// </summary>
        public static ProjectMaster ProjectInfo
        {
            get
            {
                // Init sets this from ProjectMasterService; the public setter lets callers replace
                // it, which changes CloudUrl and Version at once.
                return _ProjectInfo;
            }
            set
            {
                _ProjectInfo = value;
            }
        }

        private static string _PhotoPathBase;

        /// <summary>
        /// 存放当前系统所有照片的根目录，使用绝对路径
        /// </summary>
        public static string PhotoPathBase
        {
            get { return GlobalData._PhotoPathBase; }
            // Reassigning this after Init does not move the sub-folder paths, because those were
            // combined from the old value.
            set { GlobalData._PhotoPathBase = value; }
        }


        private static string _PhotoIDCardPath;
        /// <summary>
        /// 存放身份证照片地址的路径，使用绝对路径
        /// </summary>
        public static string PhotoIDCardPath
        {
            get { return GlobalData._PhotoIDCardPath; }
            set { GlobalData._PhotoIDCardPath = value; }
        }


        private static string _CameraIdentityPath;
        /// <summary>
        /// 摄像头拍摄照片路径
        /// </summary>
        public static string CameraIdentityPath
        {
            get { return GlobalData._CameraIdentityPath; }
            // The private setter limits assignment to GlobalData itself, where Init sets it.
            private set { GlobalData._CameraIdentityPath = value; }
        }

        private static string _AutoCameraPath;
        /// <summary>
        /// 摄像头拍摄照片路径(木塑)
        /// </summary>
        public static string AutoCameraPath
        {
            get { return GlobalData._AutoCameraPath; }
            private set { GlobalData._AutoCameraPath = value; }
        }

        private static string _PhotoCredential;
        /// <summary>
        /// 存放从证件识别仪读取到的头像照片路径，使用绝对路径
        /// </summary>
        public static string PhotoCredential
        {
            get { return GlobalData._PhotoCredential; }
            set { GlobalData._PhotoCredential = value; }
        }

        private static string _PhotoEntryPath;
        /// <summary>
        /// 存放门禁照片的绝对路径
        /// </summary>
        public static string PhotoEntryPath
        {
            get { return _PhotoEntryPath; }
            set { _PhotoEntryPath = value; }
        }

        public static string ImageHost
        {
            get
            {
                // Read from the ImageServerHost app setting on each access; it is null when the
                // key is absent.
                return System.Configuration.ConfigurationManager.AppSettings["ImageServerHost"];
            }
        }



        private static List<JobGetDataLog> _JobGetDataLogList;
        /// <summary>
        /// Init fills this once from JobGetDataLogService, and the public setter lets callers
        /// replace the list.
        /// </summary>
        public static List<JobGetDataLog> JobGetDataLogList
        {
            get { return GlobalData._JobGetDataLogList; }
            set { GlobalData._JobGetDataLogList = value; }
        }

        #region 门禁设置

        public static List<HardwareConfig> DoorConfigs
        {
            get
            {
                // Each read runs a fresh service query that passes the current AntiPassback value,
                // so Init must run first for that setting to apply.
                return ServiceHelper.GetService<HardwareConfigService>().QueryEnabledHardwareConfig(AntiPassback);
            }
        }

        /// <summary>
        /// 现场生活园区门禁专用，返回值类型改为该类，只包含现场门禁
        /// </summary>
        public static List<HardwareConfig> WorkerAreaDoorConfigs
        {
            get
            {
                List<HardwareConfig> hardWareConfigList = ServiceHelper.GetService<HardwareConfigService>().QueryEnabledHardwareConfig(AntiPassback);
                // Filters the anti-passback-aware query down to worker-area doors.
                return hardWareConfigList.FindAll(x => x.AreaType == DoorAreaType.Worker);
            }
        }

        public static List<HardwareConfig> LifeAreaDoorConfigs
        {
            get
            {
                // Life and office areas always query with false, whatever the AntiPassback setting
                // is.
                List<HardwareConfig> hardWareConfigList = ServiceHelper.GetService<HardwareConfigService>().QueryEnabledHardwareConfig(false);
                return hardWareConfigList.FindAll(x => x.AreaType == DoorAreaType.Life);
            }
        }

        public static List<HardwareConfig> OfficeAreaDoorConfigs
        {
            get
            {
                List<HardwareConfig> hardWareConfigList = ServiceHelper.GetService<HardwareConfigService>().QueryEnabledHardwareConfig(false);
                return hardWareConfigList.FindAll(x => x.AreaType == DoorAreaType.Office);
            }
        }

        /// <summary>
        /// 门禁配置类型:　0   INBIOPRO  1 TCP/IP(WELVAVEX)  2 TCP/IP( SF1008)  3 USB(H100)
        /// </summary>
        public static DoorType? DoorConfigType
        {
            get
            {
                // DoorConfigs is read up to three times here, and each read is a separate query;
                // the type of the first enabled door is returned, or null when none is enabled.
                if (DoorConfigs != null && DoorConfigs.Count > 0)
                {
                    return DoorConfigs[0].HardwareType;
                }
                return null;
            }
        }

        /// <summary>
        /// 得到硬件序列号配置的门ID列表
        /// </summary>
        public static List<int> DoorConfigIDs
        {
            get
            {
                List<int> ids = new List<int>();
                DoorConfigs.ForEach(c =>
                {
                    int doorid = 0;
                    // HardwareSN values that are not whole numbers are skipped silently: "12" adds
                    // 12 and "A12" adds nothing.
                    if (int.TryParse(c.HardwareSN, out doorid))
                    {
                        ids.Add(doorid);
                    }
                });
                return ids;
            }
        }


        #endregion

        #region 身份证阅读器
        public static IDCardReaderConfig IDCardReaderConfig
        {
            get
            {
                // Queries the service on every read.
                return ServiceHelper.GetService<IDCardReaderConfigService>().LoadEnabledIDCardReaderConfig();
            }
        }

        /// <summary>
        /// 身份证阅读器类型:0: 二代证阅读器 1:居住证阅读器  2：移动护照阅读器  3:港澳通行证阅读器
        /// </summary>
        public static IDCardReaderType? IDCardReaderConfigType
        {
            get
            {
                // IDCardReaderConfig is read twice here, so the null check and the returned type
                // come from separate queries.
                if (IDCardReaderConfig != null)
                {
                    return IDCardReaderConfig.IDCardReaderType;
                }
                return null;
            }
        }
        #endregion

        private static int _CameraIndex;
        public static int CameraIndex
        {
            get { return _CameraIndex; }
            set { _CameraIndex = value; }
        }

        #region 人脸识别

        /// <summary>人脸引擎是否启动</summary>
        private static int _FaceServiceEnable;
        /// <summary>
        /// 人脸引擎是否启动
        /// </summary>
        public static int FaceServiceEnable
        {
            // Holds the raw integer from the FaceServiceEnable setting, which is 0 when the key is
            // missing or not a number.
            get { return _FaceServiceEnable; }
            private set { _FaceServiceEnable = value; }
        }

        /// <summary>
        /// Stays false until Init reads the AntiPassback setting.
        /// </summary>
        private static bool _AntiPassback = false;
        /// <summary>
        /// 反潜
        /// </summary>
        public static bool AntiPassback
        {
            get { return _AntiPassback; }
            private set { _AntiPassback = value; }
        }

        private static string _LocalFaceServiceUrl;
        /// <summary>
        /// 人脸引擎的服务器
        /// </summary>
        public static string LocalFaceServiceUrl
        {
            get
            {
                // Init takes this as is from the LocalFaceServiceUrl setting, so it is null if the
                // key is absent.
                return _LocalFaceServiceUrl;
            }

            private set
            {
                _LocalFaceServiceUrl = value;
            }
        }

        #endregion

        #region 数据备份

        private static string _BackUpPath;
        /// <summary>
        /// 数据库备份文件存放根目录
        /// </summary>
        public static string BackUpPath
        {
            get { return _BackUpPath; }
            private set { _BackUpPath = value; }
        }
        private static int _BackUpRate;
        /// <summary>
        /// 备份间隔时间
        /// </summary>
        public static int BackUpRate
        {
            // At least 1 after Init, because values below 1 are replaced with 8.
            get { return _BackUpRate; }
            private set { _BackUpRate = value; }
        }
        private static int _BackUpCount;
        /// <summary>
        /// 本地保留备份数量
        /// </summary>
        public static int BackUpCount
        {
            // At least 1 after Init, with a default of 6.
            get { return _BackUpCount; }
            private set { _BackUpCount = value; }
        }
        #endregion

        /// <summary>
        /// 语音播报内容
        /// </summary>
        public static string EnterWords { get; private set; }
        /// <summary>
        /// Follows the same rule as EnterWords: it is assigned only when its key is present.
        /// </summary>
        public static string LeaveWords { get; private set; }

        /// <summary>
        /// Null when the configured value is zero or negative; otherwise it holds the parsed hours,
        /// 12 by default.
        /// </summary>
        private static decimal? _WorkerTimeOut;
        /// <summary>
        /// 定义人员超时时长(单位/小时)，默认值12H
        /// </summary>
        public static decimal? WorkerTimeOut
        {
            get { return _WorkerTimeOut; }
            private set { _WorkerTimeOut = value; }
        }

        /// <summary>
        /// Starts as an empty dictionary, so readers never see null unless a caller assigns null.
        /// </summary>
        private static Dictionary<string, bool> ruleInputValidate = new Dictionary<string, bool>();
        /// <summary>
        /// 需要验证规则的输入锁定控件集合 2019-11
        /// </summary>
        public static Dictionary<string, bool> RuleInputValidate
        {
            get { return ruleInputValidate; }
            // Assigns only when the new reference differs, which has the same effect as a plain
            // assignment.
            set { if (ruleInputValidate != value) ruleInputValidate = value; }
        }

        /// <summary>
        /// 成都门禁传输的抓拍图片本地存储地址
        /// </summary>
        public static string SnapShot
        {
            get
            {
                // The path is built on each read and is not created on disk; Path.Combine throws
                // ArgumentNullException while PhotoPathBase is still null, that is, before Init.
                return Path.Combine(PhotoPathBase, "SnapShot");
            }
        }

        /// <summary>
        /// 是否开启接收成都门禁发送的抓拍图
        /// </summary>
        public static bool OpenSnapShot { get; private set; }
    }
}
