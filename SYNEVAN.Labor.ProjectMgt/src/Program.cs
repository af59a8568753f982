/*
 * Runs one pass of a console job. It makes sure the SQLite database exists, initialises
 * GlobalData, downloads each configured cloud data set, pulls attendance from the door
 * controllers, then uploads local records in a fixed order. Every step goes through Run, so a
 * failing step is logged and printed and the later steps still run. The database is created before
 * GlobalData.Init is called.
 */
namespace SYNEVAN.Labor.ProjectMgt
{
    using System;
    using System.Configuration;
    using System.Data.SQLite;
    using System.IO;
    using SYNEVAN.Labor.MgtService;
    using SYNEVAN.Labor.MgtService.HardwareService;
    using SYNEVAN.Labor.MgtService.OpenAPI;
    using SYNEVAN.Utility;

    /// <summary>
    /// 劳务管理程序：建库、初始化，然后执行一次云端下载、门禁下载和云端上传
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            CreateDatabaseIfMissing();
            GlobalData.Init();

            // Runs one download per entry of JobGetDataLogList, labelled by its DataKey, and
            // passes the log entry itself to GetData.
            foreach (var log in GlobalData.JobGetDataLogList)
            {
                Run("云端下载 " + log.DataKey, () => APIManageService.GetData(log));
            }
            Run("门禁下载", () => Console.WriteLine("  考勤记录: " + AttendanceService.DownloadFromDoor().Count));

            // The uploads run in the order listed. Each label is built from the method's name via
            // Method.Name, for example 云端上传 UploadPayRoll.
            Action[] uploads =
            {
                APIManageService.UploadWorkerProjectInfo, APIManageService.UploadHeadImage, APIManageService.UploadWorkerCredentials,
                APIManageService.UploadWorkerCredentialsImage, APIManageService.UploadWorkerBlackList, APIManageService.UploadTeamMaster,
                APIManageService.UploadTeamMember, APIManageService.UploadTeamReview, APIManageService.UploadTeamGoodRecords,
                APIManageService.UploadTeamBadRecords, APIManageService.UploadWorkerGoodRecords, APIManageService.UploadWorkerBadRecords,
                APIManageService.UploadWorkerReview, APIManageService.UploadProjectTraining, APIManageService.UploadPayRoll,
                APIManageService.UploadPayRollDetail, APIManageService.UploadCancelCardRecords, APIManageService.UploadWorkerAttendance,
                APIManageService.UploadWorkerLastAttendance
            };
            foreach (var upload in uploads)
            {
                Run("云端上传 " + upload.Method.Name, upload);
            }
        }

        private static void Run(string name, Action job)
        {
            Console.WriteLine(name);
            try
            {
                job();
                Console.WriteLine("  完成");
            }
            catch (Exception ex)
            {
                Logger.WriteLog(name + ": " + ex, ex);
                Console.WriteLine("  失败: " + ex.Message);
            }
        }

        /// <summary>
        /// 数据库文件不存在时按 Labor.sql 建库
        /// </summary>
        private static void CreateDatabaseIfMissing()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // The setting is stored encrypted. After decrypting, the |path| placeholder is
            // replaced with the program folder, so the connection string can point into that
            // folder.
            string connString = CryptoManager.Decrypt(ConfigurationManager.AppSettings["DBConnString"].Trim()).Replace("|path|", folder);
            string dataSource = new SQLiteConnectionStringBuilder(connString).DataSource;
            // An existing file is kept as it is, even if it is empty; Labor.sql runs only when the
            // file is absent.
            if (File.Exists(dataSource))
            {
                return;
            }
            using (var connection = new SQLiteConnection(connString))
            using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(folder, "Labor.sql")), connection))
            {
                // The whole Labor.sql script runs as a single command on this new connection.
                connection.Open();
                command.ExecuteNonQuery();
            }
            Console.WriteLine("已创建数据库 " + dataSource);
        }
    }
}
