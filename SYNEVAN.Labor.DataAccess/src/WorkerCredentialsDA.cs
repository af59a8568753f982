/*
 * Stores, edits, soft-deletes and reads worker credential rows in a SQLite table, and tracks
 * whether each row and its images still need syncing. Inserts pass through layered wrappers: the
 * outer method sets the upload flags, the Raw method forces Audited status, and the WithStatus
 * method writes whatever status the entity already carries. The UploadFlag and ImageUploadFlag
 * columns hold sync state. Updates reset UploadFlag to NotUploaded,
 * UpdateWorkerCredentialsUploadFlag writes 1, and deletion writes 3 with Status -999. The
 * pending-upload queries pick rows whose flag is not 1. Updates and deletes find rows by DataID,
 * while the joined load uses SysNo.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 劳务工人 - 证书 - DA层
    /// </summary>
    public class WorkerCredentialsDA
    {
        /// <summary>
        /// 新增劳务工人 - 证书
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertWorkerCredentials(WorkerCredentials entity, UploadFlag imgChanged)
        {
            // A new row starts with UploadFlag.None, unlike updates, which use NotUploaded. The
            // image flag comes from the caller, so image sync state is set apart from record sync
            // state.
            entity.UploadFlag = UploadFlag.None;
            entity.ImageUploadFlag = imgChanged;

            // This goes through the Raw method, which overwrites the entity's Status with Audited
            // before the insert.
            return InsertWorkerCredentialsRaw(entity);
        }

        /// <summary>
        /// 新增劳务工人 - 证书（服务器用）
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertWorkerCredentialsRaw(WorkerCredentials entity)
        {
            // Any status the entity carried is discarded here. Callers that must keep the incoming
            // status, such as app sync, call InsertWorkerCredentialsWithStatus directly.
            entity.Status = Status.Audited;
            return InsertWorkerCredentialsWithStatus(entity);
        }

        /// <summary>
        /// 新增劳务工人 - 证书(状态要随entity带入,用于APP同步用)
        /// </summary>
        /// <param name="entity"></param>
        public static int InsertWorkerCredentialsWithStatus(WorkerCredentials entity)
        {
            // SysNo is not in the column list, so SQLite assigns it. InDate comes from the
            // database clock in local time, not from the entity. The trailing SELECT
            // LAST_INSERT_ROWID() returns the new key from the same command.
            string strSQL = @"INSERT INTO WorkerCredentials
                (
                [IDCardNumber],
                IDCardType,
                [CredentialType],
                [CredentialName],
                CredentialNo,
                [ValidBeginDate],
                [ValidEndDate],
                [CredentialLevelType],
                [AttachmentFiles],
                [Source],
                [DataID],
                [UploadFlag],
                ImageUploadFlag,
                [Status],
                [InUserName],
                [InDate]
                ) 
                VALUES 
                (
                @IDCardNumber,
                @IDCardType,
                @CredentialType,
                @CredentialName,
                @CredentialNo,
                @ValidBeginDate,
                @ValidEndDate,
                @CredentialLevelType,
                @AttachmentFiles,
                @Source,
                @DataID,
                @UploadFlag,
                @ImageUploadFlag,
                @Status,
                @InUserName,
                (datetime('now', 'localtime'))
                );

                SELECT LAST_INSERT_ROWID();";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter(entity);

            // The scalar read is the result of the final SELECT, so the method returns the new
            // row's SysNo.
            return command.ExecuteScalar<int>();
        }

        /// <summary>
        /// 更新劳务工人证书
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateWorkerCredentials(WorkerCredentials entity, UploadFlag imgChange)
        {
            // Every edit resets the record sync flag to NotUploaded. It stays that way until
            // UpdateWorkerCredentialsUploadFlag writes 1 for this DataID.
            entity.UploadFlag = UploadFlag.NotUploaded;
            entity.ImageUploadFlag = imgChange;
            UpdateWorkerCredentialsRaw(entity);
        }

        /// <summary>
        /// 更新劳务工人证书
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateWorkerCredentialsRaw(WorkerCredentials entity)
        {
            // Status, Source, InUserName and InDate are left out of the SET list, so an update
            // keeps the row's status and creation details. DataID is both assigned and used in
            // WHERE, so it is rewritten with the same value. If no row has that DataID, the
            // statement changes nothing.
            string strSQL = @"UPDATE WorkerCredentials SET 
                IDCardNumber=@IDCardNumber,
                IDCardType=@IDCardType,
                [CredentialType] = @CredentialType,
                [CredentialName] = @CredentialName,
                CredentialNo = @CredentialNo,
                [ValidBeginDate] = @ValidBeginDate,
                [ValidEndDate] = @ValidEndDate,
                [CredentialLevelType] = @CredentialLevelType,
                [AttachmentFiles] = @AttachmentFiles,
                [DataID] = @DataID,
                [UploadFlag] = @UploadFlag,
                ImageUploadFlag = @ImageUploadFlag,
                [EditUserName] = @EditUserName,
                [EditDate] = (datetime('now', 'localtime'))
            WHERE DataID = @DataID";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter(entity);

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// 更新劳务工人证书(状态要随entity带入,用于APP同步用)
        /// </summary>
        /// <param name="entity"></param>
        public static void UpdateWorkerCredentialsRawWithStatus(WorkerCredentials entity)
        {
            // This matches UpdateWorkerCredentialsRaw but also writes Status from the entity. No
            // flags are set here, so the caller must fill UploadFlag and ImageUploadFlag first.
            string strSQL = @"UPDATE WorkerCredentials SET 
                IDCardNumber=@IDCardNumber,
                IDCardType=@IDCardType,
                [CredentialType] = @CredentialType,
                [CredentialName] = @CredentialName,
                CredentialNo = @CredentialNo,
                [ValidBeginDate] = @ValidBeginDate,
                [ValidEndDate] = @ValidEndDate,
                [CredentialLevelType] = @CredentialLevelType,
                [AttachmentFiles] = @AttachmentFiles,
                [DataID] = @DataID,
                [UploadFlag] = @UploadFlag,
                [Status] = @Status,
                ImageUploadFlag = @ImageUploadFlag,
                [EditUserName] = @EditUserName,
                [EditDate] = (datetime('now', 'localtime'))
            WHERE DataID = @DataID";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter(entity);

            command.ExecuteNonQuery();
        }

        public static void UpdateWorkerCredentialsUploadFlag(string dataID)
        {
            // Writing 1 takes the row out of GetAllNotUploadWorkerCredentials, which selects
            // UploadFlag <> 1. ImageUploadFlag is left unchanged, so image sync is tracked on its
            // own.
            string strSQL = @"UPDATE WorkerCredentials SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter("@DataID", DbType.String, dataID);

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除劳务工人-证书
        /// </summary>
        /// <param name="dataID"></param>
        public static void DeleteWorkerCredentials(string dataID, UploadFlag imgFlag)
        {
            // The delete is soft, so the row stays. With Status -999 it drops out of
            // LoadWorkerCredentialsByIDCardNumber, which needs status > 0. UploadFlag 3 is not 1,
            // so GetAllNotUploadWorkerCredentials still returns the row and the deletion can be
            // synced.
            DataCommand command = new DataCommand("UPDATE WorkerCredentials set Status=-999,UploadFlag=3,ImageUploadFlag=@ImageUploadFlag WHERE DataID = @DataID");
            command.SetParameter("@ImageUploadFlag", DbType.Int32, imgFlag);
            command.SetParameter("@DataID", DbType.String, dataID);

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// With the LEFT JOIN, a credential whose ID card matches no worker still loads, with
        /// an empty WorkerName.
        /// </summary>
        public static WorkerCredentials LoadWorkerCredentials(int sysNo)
        {
            // The worker's key is aliased as WorkerSysNo so that it does not collide with the
            // credential's own SysNo. The join needs both IDCardType and IDCardNumber to match.
            string strSQL = @"SELECT 
            wr.SysNo,wm.SysNo as WorkerSysNo,wm.WorkerName,wr.IDCardNumber,wr.IDCardType,
            wr.CredentialType,wr.CredentialName,wr.CredentialNo,wr.ImageUploadFlag,
            wr.ValidBeginDate,wr.ValidEndDate,
            wr.CredentialLevelType,wr.AttachmentFiles,
            wr.Source,wr.UploadFlag,wr.DataID,wr.Status,
            wr.EditUserName,wr.EditDate,wr.InUserName,wr.InDate
            FROM WorkerCredentials wr
            LEFT JOIN WorkerMaster wm ON wm.IDCardType = wr.IDCardType AND wm.IDCardNumber = wr.IDCardNumber
            WHERE wr.SysNo = @SysNo";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter("@SysNo", DbType.Int32, sysNo);

            return command.ExecuteEntity<WorkerCredentials>();
        }

        public static WorkerCredentials LoadWorkerCredentialsByDataID(string DataID)
        {
            // There is no join to WorkerMaster here, so WorkerName and WorkerSysNo are not filled
            // from this query.
            string strSQL = @" SELECT WC.*
                            FROM WorkerCredentials as WC
                            WHERE WC.DataID=@DataID";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter("@DataID", DbType.String, DataID);

            return command.ExecuteEntity<WorkerCredentials>();
        }
        public static List<WorkerCredentials> LoadWorkerCredentialsByIDCardNumber(string IDCardNumber,IDCardType idCardType)
        {
            // The inner joins drop any credential whose CredentialType or CredentialLevelType has
            // no CommonDict row. The status > 0 filter excludes soft-deleted rows (-999).
            string strSQL = @" SELECT WC.*,dic1.[DictName] as CredentialTypeStr,dic2.[DictName] as CredentialLevelTypeStr
                            FROM WorkerCredentials as WC
                                 inner join commondict as dic1 on WC.CredentialType=dic1.SysNo     
                                 inner join commondict as dic2 on WC.CredentialLevelType=dic2.SysNo
                            WHERE WC.status>0 and WC.IDCardType=@IDCardType and WC.IDCardNumber=@IDCardNumber";

            DataCommand command = new DataCommand(strSQL);
            // The enum is cast to int to match the Int32 column type. The delete method passes its
            // enum without a cast.
            command.SetParameter("@IDCardType",DbType.Int32,(int)idCardType);
            command.SetParameter("@IDCardNumber", DbType.String, IDCardNumber);

            return command.ExecuteEntityList<WorkerCredentials>();
        }

        public static List<WorkerCredentials> GetAllNotUploadWorkerCredentials()
        {
            // Status is not filtered, so soft-deleted rows (UploadFlag 3) and rows of any status
            // come back. No dynamic condition is set on the command before the placeholder name is
            // passed on.
            string strSQL = @"SELECT * FROM WorkerCredentials WHERE UploadFlag <> 1 #DynamicParameters#";

            DataCommand command = new DataCommand(strSQL);

            return command.ExecuteEntityList<WorkerCredentials>("#DynamicParameters#");
        }
        public static List<WorkerCredentials> GetAllNotUploadWorkerCredentialsImage()
        {
            // This selects only by image state, so it includes rows whose record flag is already
            // 1, as well as soft-deleted rows.
            string strSQL = @"SELECT * FROM WorkerCredentials WHERE ImageUploadFlag <> 1";

            DataCommand command = new DataCommand(strSQL);

            return command.ExecuteEntityList<WorkerCredentials>();
        }

        public static void UpdateWorkerCredentialsImage(WorkerCredentials entity)
        {
            // After new attachments are stored, ImageUploadFlag becomes 1 and UploadFlag becomes
            // 2. Since 2 is not 1, the record returns to the pending list of
            // GetAllNotUploadWorkerCredentials.
            string strSQL = @"UPDATE WorkerCredentials SET 
                                [AttachmentFiles] = @AttachmentFiles,
                                [UploadFlag] = 2,
                                ImageUploadFlag = 1,
                                [EditUserName] = @EditUserName,
                                [EditDate] = (datetime('now', 'localtime'))
                            WHERE DataID = @DataID";

            DataCommand command = new DataCommand(strSQL);

            command.SetParameter(entity);

            command.ExecuteNonQuery();
        }
    }
}
