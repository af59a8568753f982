/*
 * Reads and writes face records in the FaceEntity table of a SQLite database through DataCommand,
 * with one command per method and no state shared between calls. A face row is tied to a worker
 * only by UserData, which LoadFaceService matches against WorkerMaster.IDCardNumber. The ID card
 * number is therefore the link used by the lookups, the delete and the list of workers still
 * lacking a face row. Insert and update take a FaceEntity whose properties supply the
 * @-parameters.
 */
namespace SYNEVAN.Labor.DataAccess
{
    using System.Collections.Generic;
    using SYNEVAN.Labor.Entity;


    /// <summary>
    /// 人脸信息
    /// </summary>
    public class FaceInfoDA
    {
        /// <summary>
        /// 添加人脸信息
        /// </summary>
        /// <param name="entity">人脸信息实体</param>
        public static int InsertFaceService(FaceEntity entity)
        {
            // InDate is stamped by SQLite in local time rather than taken from the entity. The
            // trailing SELECT LAST_INSERT_ROWID() makes the batch yield the new row's id, which
            // ExecuteScalar reads back as the return value.
            const string Sql =
                @"INSERT INTO FaceEntity
                (
                   [FacesetId],
               [FaceId],
               [UserData],
               [FilePath],
               [InDate]

                ) 
                VALUES 
                (
                    @FacesetId,
                @FaceId,
                @UserData,
                @FilePath,
                (datetime('now', 'localtime'))

                );

                SELECT LAST_INSERT_ROWID();";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter(entity);

            var result = command.ExecuteScalar<int>();

            return result;
        }


        /// <summary>
        /// 修改人脸信息
        /// </summary>
        /// <param name="entity">人脸信息实体</param>
        public static int UpdateFaceService(FaceEntity entity)
        {
            // Rows are matched on SysNo, so the entity must carry the existing row's SysNo. InDate
            // is not in the SET list and keeps its inserted value.
            const string Sql =
                @" UPDATE FaceEntity SET 
                    [FacesetId] = @FacesetId,
                [FaceId] = @FaceId,
                [UserData] = @UserData,
                [FilePath] = @FilePath
 
            WHERE sysno = @SysNo;";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter(entity);


            return command.ExecuteNonQuery();



        }


        /// <summary>
        /// Matches UserData (the worker's ID card number) and returns one entity, so if one worker has several face
        /// rows, only one of them comes back.
        /// </summary>
        public static FaceEntity LoadFaceService(int workerSysNo)
        {
            // The subquery turns the worker's SysNo into an ID card number. An unknown worker
            // SysNo therefore yields no row, and a face stored under a different ID number is not
            // found.
            const string Sql = @"select [FacesetId],
               [FaceId],
               [UserData],
               [FilePath],
               [InDate] from FaceEntity where userdata=(select IDCardNumber from WorkerMaster where SysNo=@WorkerSysNo)";
            DataCommand command = new DataCommand(Sql);

            command.SetParameter("@WorkerSysNo", System.Data.DbType.Int32, workerSysNo);
            var result = command.ExecuteEntity<FaceEntity>();
            return result;
        }


        /// <summary>
        /// Counts every face row, including several rows that share the same UserData.
        /// </summary>
        public static int GetFaceServiceCount()
        {
            const string Sql = @"select count(1) from FaceEntity";
            DataCommand command = new DataCommand(Sql);
            var result = command.ExecuteScalar<int>();
            return result;
        }


        public static List<WorkerMaster> GetUnLoadWorker()
        {
            // Picks workers whose ID card number has no face row yet: a worker stays in this list
            // until a FaceEntity row with UserData equal to its IDCardNumber exists. The two
            // appended filters narrow the result to enabled workers with the ID2Card card type.
            string Sql = @"select * from workermaster where IDCardNumber not in (select UserData from FaceEntity)";
            // The enum values are formatted into the SQL as integers rather than bound as
            // parameters, so only these constant values reach the string.
            Sql += string.Format(" and cardType={0}", (int)WorkCardType.ID2Card);
            Sql += string.Format(" and status={0}", (int)WorkerStatus.Enabled);
            DataCommand command = new DataCommand(Sql);

            var result = command.ExecuteEntityList<WorkerMaster>();


            return result;

        }


        public static List<FaceEntity> GetAllFaceInfo()
        {
            string Sql = "select * from FaceEntity";
            var command = new DataCommand(Sql);
            var result = command.ExecuteEntityList<FaceEntity>();


            return result;
        }


        /// <summary>
        /// Looks up by the raw ID number instead of the worker's SysNo, and returns a single entity
        /// even if several rows share that UserData.
        /// </summary>
        public static FaceEntity GetFaceInfoByIdCard(string idNum)
        {
            string Sql = "select * from FaceEntity where userdata=@UserData";

            DataCommand command = new DataCommand(Sql);
            command.SetParameter("@UserData", System.Data.DbType.String, idNum);

            var result = command.ExecuteEntity<FaceEntity>();


            return result;
        }

        public static int DeleteByUserData(string userData)
        {
            // Removes every face row stored under that ID number and passes through whatever
            // ExecuteNonQuery reports.
            string Sql = "delete from FaceEntity where userdata=@UserData";
            var command = new DataCommand(Sql);
            command.SetParameter("@UserData", System.Data.DbType.String, userData);

            var result = command.ExecuteNonQuery();

            return result;
        }



    }
}
