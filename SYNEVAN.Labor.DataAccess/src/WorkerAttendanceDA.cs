/*
 * Records worker check-ins and check-outs in WorkerAttendance and keeps WorkerLastAttendance,
 * which holds the latest time per worker and check type. InsertWorkerAttendance skips a punch that
 * repeats an existing worker, type and second, inserts the rest with UploadFlag 0, and then
 * updates the last-attendance row. Upload jobs read rows whose UploadFlag is not 1 from each
 * table, leaving out smart-card workers, and mark them with the two UpdateUploadFlag methods.
 * Other queries build reports: paged history, distinct counts, who is on site now, the last punch
 * per day, and workers whose latest punch is older than a limit. Rows are linked to WorkerMaster
 * by ID card type and number, or by worker SysNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;


namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// All methods are static, and the only state they share is the SQLite tables they read and
    /// write.
    /// </summary>
    public class WorkerAttendanceDA
    {
        #region 新增
        /// <summary>
        /// 插入考勤记录     
        /// </summary>
        public static int InsertWorkerAttendance(WorkerAttendance entity)
        {
            // A duplicate punch returns 0 without inserting anything and without touching
            // WorkerLastAttendance.
            var exist = IsExistRecord(entity);
            if (exist)
            {
                return 0;
            }

            // Status is fixed at 1 and UploadFlag at 0 here, whatever the entity holds, so each
            // new punch counts as active and still to be uploaded.
            string sql = @"INSERT INTO WorkerAttendance
                (
                [WorkerSysNo],
                [IDCardType],
                [IDCardNumber],
                [CheckTime],
                [CheckType],
                [CheckChannel],
                [Status],
                [UploadFlag],
                [DataID]
                ) 
                VALUES 
                (
                @WorkerSysNo,
                @IDCardType,
                @IDCardNumber,
                @CheckTime,
                @CheckType,
                @CheckChannel,
                1,
                0,
                @DataID
                );

                Select LAST_INSERT_ROWID();";

            var cmd = new DataCommand(sql);
            cmd.SetParameter(entity);
            // The detail row is written before the last-attendance upsert. If the upsert throws,
            // the detail row is already stored.
            int sysNo = cmd.ExecuteScalar<int>();

            //插入最后考勤记录
            InsertOrUpdateWorkerLastAttendance(EntityConverter<WorkerAttendance, WorkerLastAttendance>.Convert(entity));

            return sysNo;
        }

        /// <summary>
        /// Keeps one row per WorkerSysNo and CheckType. It returns the WorkerSysNo when a row
        /// already exists, or the new rowid after an insert.
        /// </summary>
        public static int InsertOrUpdateWorkerLastAttendance(WorkerLastAttendance entity)
        {
            var result = 0;
            var exist = IsExistLastRecord(entity);
            if (exist)
            {
                // This value is returned even when the time condition below leaves the row
                // unchanged.
                result = entity.WorkerSysNo;
                //直接更新最后考勤记录
                string sql = @"UPDATE WorkerLastAttendance SET 
                                [UploadFlag] = 0,
                                [CheckTime] = @CheckTime,
                                [CheckType] = @CheckType,
                                [CheckChannel] = @CheckChannel
                            WHERE WorkerSysNo = @WorkerSysNo and CheckType = @CheckType and @CheckTime > CheckTime";
                // Only a later time replaces the stored one. For a stored in-time of 08:00, a new
                // in-punch at 07:50 changes nothing and one at 12:00 overwrites it. A successful
                // update sets UploadFlag back to 0 so the row is sent again.
                var cmd = new DataCommand(sql);

                cmd.SetParameter("@WorkerSysNo", DbType.Int32, entity.WorkerSysNo);
                cmd.SetParameter("@CheckChannel", DbType.String, entity.CheckChannel);
                cmd.SetParameter("@CheckType", DbType.Int32, entity.CheckType);
                cmd.SetParameter("@CheckTime", DbType.DateTime, entity.CheckTime);

                cmd.ExecuteNonQuery();
            }
            else
            {
                //插入最后考勤记录
                string sql = @"INSERT INTO WorkerLastAttendance
                (
                    [WorkerSysNo],
                    [IDCardType],
                    [IDCardNumber],
                    [CheckTime],
                    [CheckType],
                    [CheckChannel],
                    [UploadFlag]
                ) 
                VALUES 
                (
                    @WorkerSysNo,
                    @IDCardType,
                    @IDCardNumber,
                    @CheckTime,
                    @CheckType,
                    @CheckChannel,
                    0
                );

                Select LAST_INSERT_ROWID();";
                var cmd = new DataCommand(sql);
                cmd.SetParameter(entity);
                result = cmd.ExecuteScalar<int>();
            }
            return result;
        }


        /// <summary>
        /// Marks every last-attendance row of the worker, both the in row and the out row, as
        /// uploaded.
        /// </summary>
        public static void UpdateWorkerLastAttendanceUploadFlag(int workerSysNo)
        {
            string sql = @"UPDATE WorkerLastAttendance SET 
                [UploadFlag] = 1
            WHERE WorkerSysNo = @WorkerSysNo";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@WorkerSysNo", DbType.Int32, workerSysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Marks only the single detail row with this DataID. The last-attendance table is updated
        /// separately.
        /// </summary>
        public static void UpdateWorkerAttendanceUploadFlag(string dataID)
        {
            string sql = @"UPDATE WorkerAttendance SET 
                [UploadFlag] = 1
            WHERE DataID = @DataID";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@DataID", DbType.String, dataID);
            cmd.ExecuteNonQuery();
        }
        #endregion

        /// <summary>
        /// 删除考勤记录
        /// </summary>
        /// <param name="sysNo"></param>
        public static void DeleteWorkerAttendance(int sysNo)
        {
            // Soft delete, as in the team records: Status -999 drops the row from the queries that
            // need status > 0, and UploadFlag 3 keeps it in the not-uploaded list.
            // WorkerLastAttendance is not adjusted.
            string sql = @"UPDATE WorkerAttendance set Status=-999,UploadFlag=3 WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取所有未上传的考勤记录
        /// </summary>
        /// <returns></returns>
        public static List<WorkerAttendance> GetAllNotUploadWorkerAttendance()
        {
            // The INNER JOIN drops punches without a matching WorkerMaster row and adds the
            // worker's TeamDataID. Smart-card workers are left out, and rows with flag 3 (deleted)
            // are included.
            string sql = @"SELECT wa.*, wm.TeamDataID
                             FROM WorkerAttendance wa
                       INNER JOIN WorkerMaster wm 
                               ON wa.IDCardType = wm.IDCardType
                              AND wa.IDCardNumber = wm.IDCardNumber
                            WHERE wa.UploadFlag <> 1
                              AND wm.CardType <> @CardType";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@CardType", DbType.Int32, Entity.CardType.SmartCard);
            List<WorkerAttendance> workerAttendanceList = cmd.ExecuteEntityList<WorkerAttendance>();
            return workerAttendanceList;
        }

        /// <summary>
        /// 获取所有未上传的最后考勤记录
        /// </summary>
        /// <returns></returns>
        public static List<WorkerLastAttendance> GetAllNotUploadLastWorkerAttendance()
        {
            // CheckTime is returned a second time as FinalAttendance, so the entity can fill that
            // property from the same value.
            string sql = @"SELECT wa.*,wa.CheckTime as FinalAttendance
                             FROM WorkerLastAttendance wa
                       INNER JOIN WorkerMaster wm 
                               ON wa.IDCardType = wm.IDCardType
                              AND wa.IDCardNumber = wm.IDCardNumber
                            WHERE wa.UploadFlag <> 1
                              AND wm.CardType <> @CardType";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@CardType", DbType.Int32, Entity.CardType.SmartCard);
            List<WorkerLastAttendance> workerAttendanceList = cmd.ExecuteEntityList<WorkerLastAttendance>();
            return workerAttendanceList;
        }

        public static List<WorkerTrainingImport> GetOverTimeAttendance(int day)
        {
            // For each worker with CurrentStatus 1, the subquery finds the latest check time among
            // active punches (status > 0), and EntryTime is used when the worker has none. The
            // test is strict: with day 7, a gap of 8.5 days is returned and a gap of exactly 7.0
            // is not.
            var sqlQueryWhere = @"select * from 
                            (
                                select wm.[IDCardNumber], wm.[IDCardType] ,ifnull(wr.checktime, wm.[entrytime]) as checktime,wm.[CardStatus],wm.[CardNumber],wm.[CardType] 
                                from WorkerMaster wm
                                left join 
                                (
                                select  wa.[IDCardNumber],wa.[IDCardType],max(checktime) as checktime
                                                                            from WorkerAttendance as wa                                            
                                                                            where wa.status>0 
                                                                            group by wa.[IDCardNumber],wa.[IDCardType]                                            
                                ) wr
                                on wr.[IDCardType] = wm.[IDCardType]                                            
                                and wr.[IDCardNumber] = wm.[IDCardNumber]
                                where wm.CurrentStatus = 1     
                            )
                            where julianday(datetime('now', 'localtime'))-julianday(checktime)>@Day ";
            var cmd = new DataCommand(sqlQueryWhere);
            cmd.SetParameter("@Day", DbType.Int32, day);
            return cmd.ExecuteEntityList<WorkerTrainingImport>();
        }

        public static int GetWorkerAttendanceTotalByDay(string dayFrom, string dayTo)
        {
            // Counts distinct ID card numbers, so a worker who punched many times in the range
            // counts once.
            string sqlQueryWhere = @"  select count(distinct IDCardNumber) as total 
                                from workerattendance 
                                where status>0 #DynamicParameters#";
            DataCommand cmd = new DataCommand(sqlQueryWhere);
            // Both bounds are exclusive by their operators, and the date strings are bound as
            // DateTime.
            cmd.SetDynamicParameter("checktime", ConditionOperation.MoreThan, DbType.DateTime, dayFrom);
            cmd.SetDynamicParameter("checktime", ConditionOperation.LessThan, DbType.DateTime, dayTo);
            int count = cmd.ExecuteScalar<int>("#DynamicParameters#");
            return count;
        }

        public static List<WorkerAttendance> QueryWorkerAttendance(QF_WorkerAttendance filter)
        {
            // Two statements share one WHERE built from #STRWHERE#, so the count and the page
            // apply the same filters. LIMIT takes an offset of PageIndex*PageSize, so PageIndex
            // starts at 0: page 2 with size 20 skips 40 rows and returns 20.
            string sqlQueryWhere = @"SELECT COUNT(1) AS TotalCount
              FROM WorkerAttendance wa 
              left join WorkerMaster wm
                 on wa.IDCardNumber = wm.IDCardNumber and wa.IDCardType = wm.IDCardType
              #STRWHERE# ;   
        
    
              SELECT wa.*, wm.[WorkerName], wm.[SubContractorName], wm.[TeamName], wm.[CardNumber],wm.[TeamDataID]
              FROM WorkerAttendance wa 
              left join WorkerMaster wm
                 on wa.IDCardNumber = wm.IDCardNumber and wa.IDCardType = wm.IDCardType
             #STRWHERE#   
             order by @SortFields 
             LIMIT (@PageIndex * @PageSize),(@PageSize) ";
            DataCommand cmd = new DataCommand(sqlQueryWhere);
            // Conditions on wm columns act on the LEFT JOIN, so any of them also removes punches
            // that have no WorkerMaster row.
            cmd.QuerySetCondition("wm.SubContractorSysNo", ConditionOperation.Equal, DbType.Int32, filter.SubNo);
            cmd.QuerySetCondition("wm.TeamDataID", ConditionOperation.Equal, DbType.AnsiString, filter.TeamDataID);
            cmd.QuerySetCondition("wm.IDCardNumber", ConditionOperation.Equal, DbType.AnsiString, filter.IDCardNumber);
            cmd.QuerySetCondition("wm.CardNumber", ConditionOperation.Like, DbType.String, filter.CardNumber);
            cmd.QuerySetCondition("wa.WorkerSysNo", ConditionOperation.In, DbType.Int32, filter.WorkerSysNo);
            cmd.QuerySetCondition("wm.WorkerName", ConditionOperation.Like, DbType.AnsiString, filter.WorkerName);
            cmd.QuerySetCondition("wa.[CheckTime]", ConditionOperation.MoreThanEqual, DbType.DateTime, filter.DatetimeForm);
            cmd.QuerySetCondition("wa.[CheckTime]", ConditionOperation.LessThan, DbType.DateTime, filter.DatetimeTo);
            // " wa.[CheckTime] DESC" is the sort passed to Query. Only result.data is returned,
            // and the total from the first statement is not passed on.
            QueryResult<WorkerAttendance> result = cmd.Query<WorkerAttendance>(filter, " wa.[CheckTime] DESC");
            return result.data;
        }

        /// <summary>
        /// 根据 WorkerSysNo和CheckType检查记录是否存在
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool IsExistRecord(WorkerAttendance entity)
        {
            // Values are formatted straight into the SQL. Both times are compared as text down to
            // the second, so two punches that differ only in milliseconds count as the same
            // record.
            string sql = String.Format(@"select count(1) from workerattendance where workersysno={0} and checktype={1} and strftime('%Y-%m-%d %H:%M:%S',checktime)='{2}'",
                entity.WorkerSysNo, (int)entity.CheckType,entity.CheckTime.ToString("yyyy-MM-dd HH:mm:ss"));

            DataCommand cmd = new DataCommand(sql);
            int count = cmd.ExecuteScalar<int>();
            return count > 0;
        }

        public static bool IsExistLastRecord(WorkerLastAttendance entity)
        {
           // Checks only worker and check type, which matches the one-row-per-type rule the upsert
           // keeps.
           string sql = String.Format(@"select count(1) from workerlastattendance where workersysno={0} and checktype = {1}",
                entity.WorkerSysNo, (int)entity.CheckType);

            DataCommand cmd = new DataCommand(sql);
            int count = cmd.ExecuteScalar<int>();
            return count > 0;
        }

        public static WorkerLastAttendance GetLastRecord(string cardNumber)
        {
            // A worker with both an in row and an out row matches twice, so which row is mapped
            // depends on ExecuteEntity. A worker with no last attendance still matches and maps
            // only the WorkerMaster columns.
            string sql = @"select * from WorkerMaster wm 
                        left join WorkerLastAttendance wla on wm.SysNo=wla.WorkerSysNo
                        where wm.CardNumber=@CardNumber";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@CardNumber", DbType.String, cardNumber);
            var model = cmd.ExecuteEntity<WorkerLastAttendance>();
            return model;
        }

        /// <summary>
        /// 获取超期未归还的考勤记录
        /// </summary>
        /// <returns></returns>
        public static List<WorkerAttendance> GetWorkerByTimeOut()
        {
            // Takes the latest active punch per worker and check type, so a worker can appear
            // twice, once for in and once for out. Hours is the fractional time since that punch:
            // a punch 30 hours ago gives 30. No limit is applied, and the longest gaps come first.
            string sql = @"select * from 
                            (
                                select wm.[IDCardNumber], wm.[IDCardType] ,wr.checktime,wm.[CardStatus],wm.[CardNumber],wm.[CardType],wr.CheckType,wm.WorkerName,(julianday(datetime('now', 'localtime'))-julianday(checktime))*24 as Hours
                                from WorkerMaster wm
                                join 
                                (
                               select  wa.[IDCardNumber],wa.[IDCardType],max(checktime) as checktime,wa.CheckType
                                                                            from WorkerAttendance as wa                                            
                                                                            where wa.status>0 
                                                                            group by wa.[IDCardNumber],wa.[IDCardType],wa.CheckType                                     
                                ) wr
                                on wr.[IDCardType] = wm.[IDCardType]                                            
                                and wr.[IDCardNumber] = wm.[IDCardNumber]
                               where  wm.status=1 
                                    and wm.CardType=@CardType and wm.CardStatus=@CardStatus and wm.Entrytime is not null and wm.exittime  is null  
                            )
                            order by Hours desc
                           ";

            var cmd = new DataCommand(sql);
            // Only workers with a magnetic-stripe card and a valid card status who have entered
            // and not exited are included, along with the status=1 check.
            cmd.SetParameter("@CardType", DbType.Int32, Entity.CardType.MagneticStripeCard);
            cmd.SetParameter("@CardStatus", DbType.Int32, Entity.CardStatus.Valid);
            List<WorkerAttendance> workerAttendance = cmd.ExecuteEntityList<WorkerAttendance>();
            return workerAttendance;
        }

        /// <summary>
        /// 获取在场人数信息
        /// </summary>
        /// <returns></returns>
        public static  List<WorkerAttendance> GetWorkingCount()
        {
            List<WorkerAttendance> list = null;
            // The SQL keeps the latest time per worker and check type, and HAVING compares it with
            // today's date formatted as yyyy-MM-dd.
            string sql = String.Format("select IDCardNumber,max(checktime) as CheckTime,CheckType from workerattendance group by workersysno,checktype having checktime >='{0:yyyy-MM-dd}' ", DateTime.Now);
            var cmd = new DataCommand(sql);
            List<WorkerAttendance> lastAttendance= cmd.ExecuteEntityList<WorkerAttendance>();
            // With no rows the method returns null, not an empty list, so callers must check for
            // null.
            if (lastAttendance.Any())
            {
                list=new List<WorkerAttendance>();
                var groups = lastAttendance.GroupBy(x => x.IDCardNumber);
                foreach (var group in groups)
                {
                    var checkTime = group.Max(x => x.CheckTime);
                    // A worker is on site only when their latest punch today is an in-punch. With
                    // in at 07:30 and out at 17:00 the worker is left out, and with only the 07:30
                    // in-punch the worker is added.
                    var att = group.FirstOrDefault(x => x.CheckTime == checkTime&&x.CheckType==CheckType.In);
                    if (att != null)
                        list.Add(att);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static  List<WorkerAttendance> GetWorkerAttendance(DateTime dt)
        {
            // The window runs from midnight of dt's date, inclusive, to midnight of the next day,
            // exclusive, because only the yyyy-MM-dd part of each bound is used.
            var toDt=dt.AddDays(1);
            // Although the join is LEFT, the cardtype test in WHERE drops punches with no
            // WorkerMaster row as well as those of smart-card workers. The outer query then keeps
            // each ID card's latest time in the day.
            string sql = String.Format(@"select IDCardNumber,max(checktime) as CheckTime
from (
select att.IDCardNumber,att.checktime from workerattendance att
left join workermaster ma 
on (att.idcardnumber=ma.[IDCardNumber] and att.idcardtype=ma.idcardtype)
where ma.cardtype<>{2} and att.checktime>='{0:yyyy-MM-dd}' 
and att.checktime < '{1:yyyy-MM-dd}'
) group by IDCardNumber ", dt, toDt, (int)CardType.SmartCard);

            DataCommand cmd = new DataCommand(sql);
            List<WorkerAttendance> attendances= cmd.ExecuteEntityList<WorkerAttendance>();
            return attendances;
        }
    }
}
