/*
 * Keeps up the schema and bulk data of the local SQLite database: it sets its password, creates
 * tables, adds columns on demand and runs one-shot UPDATE or INSERT...SELECT statements over whole
 * tables. SetKey builds its own SQLiteConnection from the configured string and changes the file's
 * password to DataCommand.Key. Every other method builds a DataCommand and runs it. The CREATE
 * TABLE statements have no IF NOT EXISTS, and ALTER TABLE ADD COLUMN fails on a duplicate column,
 * so TableExist and IsColumnsExist are the checks to run before them. The class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using System.Configuration;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 表DA
    /// </summary>
    public class TableDA
    {
        /// <summary>
        /// 设置密钥
        /// </summary>
        public static void SetKey()
        {
            // The configured value goes through CryptoManager.Decrypt before use, and it is
            // trimmed first. If the DBConnString key is missing, connString is null, so Trim
            // throws before any connection is made.
            string connString = ConfigurationManager.AppSettings["DBConnString"];
            connString = CryptoManager.Decrypt(connString.Trim());

            string strCurDir = AppDomain.CurrentDomain.BaseDirectory;
            // The |path| token is replaced with the application's base directory, so a data source
            // such as |path|data.db resolves next to the executable, e.g. C:\app\data.db when the
            // base directory is C:\app\.
            connString = connString.Replace("|path|", strCurDir);
            SQLiteConnection conn = new SQLiteConnection(connString);

            try
            {
                // ChangePassword works only on an open connection, so Open must come first.
                // Opening uses whatever password the connection string carries, and the file is
                // then re-keyed to DataCommand.Key.
                conn.Open();
                conn.ChangePassword(DataCommand.Key);
                conn.Close();
            }
            catch (SQLiteException ex)
            {
                // Only SQLiteException is caught, and it is logged but not rethrown, so a failed
                // open or re-key returns normally to the caller. Other exception types still
                // propagate, and finally disposes the connection in both cases.
                Logger.WriteLog(ex.Message);
            }
            finally
            {
                conn.Dispose();
            }
        }

        /// <summary>
        /// 根据持证上岗卡编号更新卡片状态
        /// </summary>
        public static void UpdateCardStatus()
        {
            // There is no WHERE clause, so every WorkerMaster row is recomputed, and CASE takes
            // the first branch that matches. CompleteCardType 5 with CardNumber '' gives 2.
            // CompleteCardType NULL with CardNumber '' or NULL gives NULL. CompleteCardType NULL
            // with CardNumber 'A1' gives 0.
            string sql =
            @"UPDATE WorkerMaster
                SET  CardStatus = CASE
                WHEN CompleteCardType IS NOT NULL THEN
	                  2
                WHEN CardNumber IS  NULL or CardNumber='' THEN
	                NULL
                ELSE
	                 0
                END;";

            var cmd = new DataCommand(sql);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新班组工人的信息被修改过数据标识
        /// </summary>
        public static void UpdateIsTeamUpdate()
        {
            // Clears IsTeamUpdate on all WorkerMaster rows at once; there is no per-worker filter.
            string sql = "UPDATE WorkerMaster SET IsTeamUpdate=0;";

            var cmd = new DataCommand(sql);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 检查table是否存在
        /// </summary>
        public static bool TableExist(String tableName)
        {
            // type='table' means a view or index with the same name does not count. The name is
            // bound as a parameter and compared with =, which is case-sensitive under SQLite's
            // default collation.
            string sql = @"SELECT Count(1) 
                             FROM sqlite_master 
                            WHERE type='table' 
                              AND name = @TableName";

            var cmd = new DataCommand(sql);
            cmd.SetParameter("@TableName", DbType.String, tableName);

            // COUNT(1) yields 0 or a positive count, so any match gives true.
            return cmd.ExecuteScalar<int>() > 0;
        }

        /// <summary>
        /// 创建工作门禁access表
        /// </summary>
        public static void CreateWorkerDoorArea()
        {
            // This throws if WorkerDoorArea already exists. ExecuteScalar only runs the statement,
            // and its result is discarded.
            string sql = @"CREATE TABLE [WorkerDoorArea] (
                                 [SysNo] INTEGER PRIMARY KEY   AUTOINCREMENT ,
                                 [IDCardType] INT  NOT NULL ,
                                 [IDCardNumber] VARCHAR(50)  NOT NULL ,
                                 [DoorAreaType] INT  NOT NULL ,
                                 [UploadFlag] INT  NOT NULL ,
                                 [Status] INT  NOT NULL ,
                                 [DataID] Varchar(50)  NULL ,
                                 [InUserSysNo] INT  NULL ,
                                 [InUserName] NVARCHAR(40)  NULL ,
                                 [InDate] DATETIME NULL 

                            )";
            var cmd = new DataCommand(sql);
            cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 初始化门区信息
        /// </summary>
        public static void InitDataToWorkerDoorArea()
        {
            // Inserts one row per WorkerMaster record with DoorAreaType 0, UploadFlag 0 and Status
            // 1. InUserSysNo and InUserName stay NULL, and InDate is SQLite's current local time.
            string sql = @"INSERT INTO WorkerDoorArea
                                      (IDCardType, 
                                       IDCardNumber, 
                                       DoorAreaType, 
                                       UploadFlag, 
                                       Status,
                                       DataID,
                                       InDate)
                                SELECT IDCardType, 
                                       IDCardNumber, 
                                       0,
                                       0, 
                                       1,
                                       @DataID,
                                       datetime('now', 'localtime')
                                  FROM WorkerMaster";

            var cmd = new DataCommand(sql);
            // The GUID is generated once and bound as a single parameter, so every row this
            // statement inserts gets the same DataID.
            cmd.SetParameter("@DataID", DbType.String, Guid.NewGuid().ToString());

            cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 获取表列
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static List<TableColumn> GetTableColumns(String tableName)
        {
            String strSql = "PRAGMA table_info(" + QuoteIdentifier(tableName) + ")";

            var cmd = new DataCommand(strSql);

            return cmd.ExecuteEntityList<TableColumn>();
        }

        /// <summary>
        /// 查询列是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static bool IsColumnsExist(String tableName, String columnName)
        {
            List<TableColumn> columns = GetTableColumns(tableName);

            // Matching uses C# == on the name column, which is ordinal and case-sensitive, so
            // "Status" does not match a column stored as "status".
            TableColumn find = columns.Find(c => c.name == columnName);

            return find != null;
        }

        /// <summary>
        /// 添加表列
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columnName">列名</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static void AddColumn(String tableName, String columnName, String type)
        {
            // Both identifiers are quoted, but type is appended as given, so it must be valid
            // SQLite column-definition text. For example, ("WorkerMaster", "X", "INT NULL")
            // produces ALTER TABLE "WorkerMaster" ADD COLUMN "X" INT NULL.
            String strSql = @"ALTER TABLE " + QuoteIdentifier(tableName) + " ADD COLUMN " + QuoteIdentifier(columnName) + " " + type;

            var cmd = new DataCommand(strSql);

            cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 转义标识符
        /// </summary>
        private static String QuoteIdentifier(String name)
        {
            // Wraps the name in double quotes and doubles any embedded quote, so my"col becomes
            // "my""col". A null name is treated as empty rather than throwing.
            return "\"" + (name ?? String.Empty).Replace("\"", "\"\"") + "\"";
        }


        /// <summary>
        /// 创建人脸信息数据表
        /// 
        /// </summary>
        public static void CreateFaceInfo()
        {
            string sql = @"CREATE TABLE [FaceEntity] (
      [SysNo] INTEGER PRIMARY KEY   AUTOINCREMENT,
     [FacesetId] VARCHAR(50)  NOT NULL ,
     [FaceId] VARCHAR(50)  NOT NULL ,
     [UserData] VARCHAR(50)  NOT NULL ,
     [FilePath] VARCHAR(200)  NOT NULL ,
     [InDate] DATETIME  NULL 

)";
            var cmd = new DataCommand(sql);
            cmd.ExecuteScalar<int>();
        }



        /// <summary>
        /// 创建工人最后一次考勤表
        /// </summary>
        public static void CreateWorkerLastAttendance()
        {
            // SQLite ignores size arguments in a declared type, so VARCHAR(50,0) is accepted and
            // gives the column TEXT affinity.
            string sql = @"CREATE TABLE [WorkerLastAttendance] (
        [SysNo] INTEGER PRIMARY KEY   AUTOINCREMENT,
        [WorkerSysNo] INT NOT NULL,
        [IDCardType] INT NOT NULL, 
        [IDCardNumber] VARCHAR(50,0) NOT NULL, 
        [CheckTime] DATETIME NOT NULL, 
        [CheckType] INT NOT NULL, 
        [CheckChannel] NVARCHAR(100) NOT NULL, 
        [UploadFlag] INT NOT NULL

)";
            var cmd = new DataCommand(sql);
            cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 插入新的下载任务
        /// </summary>
        public static void AddDownloadTask()
        {
            // Registers eight download jobs by calling JobGetDataLogDA.AddJobGetDataLog once per
            // job, in this order, each with a job name and a display label.
            JobGetDataLogDA.AddJobGetDataLog("GetProjectTraining", "项目培训记录");//项目培训
            JobGetDataLogDA.AddJobGetDataLog("GetWorkerBadRecords", "工人不良记录");//工人不良记录
            JobGetDataLogDA.AddJobGetDataLog("GetWorkerGoodRecords", "工人奖励记录");//工人奖励记录
            JobGetDataLogDA.AddJobGetDataLog("GetTeamBadRecords", "班组不良记录");//班组不良记录
            JobGetDataLogDA.AddJobGetDataLog("GetTeamGoodRecords", "班组奖励记录");//班组奖励记录
            JobGetDataLogDA.AddJobGetDataLog("GetCancelCardRecords", "销卡记录");//销卡记录
            JobGetDataLogDA.AddJobGetDataLog("GetProjectSubContractor", "项目分包商记录");//项目分包商记录
            JobGetDataLogDA.AddJobGetDataLog("GetProject", "所有项目信息");
        }

        /// <summary>
        /// 创建销卡记录表
        /// </summary>
        public static void CreateCancelCardRecords()
        {
            string sql = @"CREATE TABLE [CancelCardRecords] (
                                 [SysNo] INTEGER PRIMARY KEY   AUTOINCREMENT ,
                                 [IDCardType] INT  NOT NULL ,
                                 [IDCardNumber] VARCHAR(50)  NOT NULL ,
                                 [Reason] INT  NOT NULL ,
                                 [CardNumber] Varchar(20)  NOT NULL ,
                                 [DataID] Varchar(50)  NULL ,
                                 [UploadFlag] INT  NOT NULL ,
                                 [InDate] DATETIME NULL,
                                 [InUserName] Varchar(50)  NULL,
                                 [EditDate] DATETIME NULL,
                                 [EditUserName] Varchar(50)  NULL
                            )";
            var cmd = new DataCommand(sql);
            cmd.ExecuteScalar<int>();
        }

        /// <summary>
        /// 创建承包商项目表
        /// </summary>
        public static void CreateProjectSubContractor()
        {
            string sql = @"CREATE TABLE [ProjectSubContractor] (
                                 [SysNo] INTEGER PRIMARY KEY   AUTOINCREMENT ,
                                 [ProjectSysNo] INT  NOT NULL ,
                                 [SubContractorSysNo] INT  NOT NULL ,
                                 [ContractorType] INT  NOT NULL 
                            )";
            var cmd = new DataCommand(sql);
            cmd.ExecuteScalar<int>();
        }



        /// <summary>
        /// 创建项目短表
        /// </summary>
        public static void CreateProject()
        {
            string sql = @"CREATE TABLE [Project] (
                                 [SysNo] INTEGER PRIMARY KEY   AUTOINCREMENT ,
                                 [ProjectCode] VARCHAR(16) NULL ,
                                 [ContractorName] VARCHAR(50)   NULL ,
                                 [ProjectSysNo] INT NOT NULL ,
                                 [ContractorCode] VARCHAR(40)  NULL ,
                                 [ProjectName] VARCHAR(100)   NULL ,
                                 [ParentContractorCode] VARCHAR(40)  NULL ,
                                 [ParentProjectSysNo] INT NOT NULL 
                            )";
            var cmd = new DataCommand(sql);
            cmd.ExecuteScalar<int>();
        }



        /// <summary>
        /// 初始化工人黑名单状态
        /// </summary>
        public static void UpdateWorkerBlackStatus()
        {
            // Copies Status into WorkerBlackStatus on every WorkerBlackList row, overwriting
            // whatever WorkerBlackStatus held.
            string sql = "UPDATE WorkerBlackList SET WorkerBlackStatus=Status;";

            var cmd = new DataCommand(sql);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// 初始化有效截止期
        /// </summary>
        public static void UpdateValidDate()
        {
            // Sets ValidDate to each row's own InDate across the whole WorkerBlackList table, so a
            // row with a NULL InDate gets a NULL ValidDate.
            string sql = "UPDATE WorkerBlackList SET ValidDate=InDate;";

            var cmd = new DataCommand(sql);
            cmd.ExecuteNonQuery();
        }

    }
}
