/*
 * Static data-access methods for the WorkTypeDict table, each building its own DataCommand from
 * fixed SQL text, binding values and running it, with no state shared between calls. Single values
 * are bound by parameter name, while insert and update bind a whole WorkTypeDict entity whose
 * properties fill the matching @ names. List adds optional filters through SetDynamicParameter and
 * passes the #DynamicParameters# marker from its SQL to ExecuteEntityList, which ties those
 * conditions to that spot in the query.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using System.Data;

namespace SYNEVAN.Labor.DataAccess
{
    public class WorkTypeDictDA
    {
        /// <summary>
        /// Looks up one work type by its WorkTypeCode and maps the selected columns onto a
        /// WorkTypeDict by name.
        /// </summary>
        public static WorkTypeDict LoadWorkTypeDict(string workTypeCode)
        {
            string sql = @"SELECT WorkTypeCode, 
                                  WorkTypeName, 
                                  Pinyin, 
                                  IsSpecial, 
                                  Note, 
                                  Status,
                                  PlatformWorkTypeCode, 
                                  Source,       
                                  InUserSysNo,       
                                  InUserName,       
                                  InDate
                           FROM WorkTypeDict
                           WHERE WorkTypeCode=@WorkTypeCode";
            
            DataCommand cmd = new DataCommand(sql);
            // The code is bound as a parameter rather than pasted into the SQL, so quotes in
            // workTypeCode cannot change the statement.
            cmd.SetParameter("@WorkTypeCode", DbType.String, workTypeCode);
            WorkTypeDict result = cmd.ExecuteEntity<WorkTypeDict>();
            return result;
        }

        /// <summary>
        /// Returns the entries tied to a platform work-type code that come from the given source,
        /// skipping inactive ones (Status 0 or below). Sorting runs from the highest code down, so
        /// if codes sort as text, "C02" comes before "C01".
        /// </summary>
        public static List<WorkTypeDict> LoadCustomWorkTypeDictsByPlatformCode(string platformCode, Source customSource)
        {
            string sql = @"SELECT WorkTypeCode, 
                                  WorkTypeName, 
                                  Pinyin, 
                                  IsSpecial, 
                                  Note, 
                                  Status,
                                  PlatformWorkTypeCode, 
                                  Source,       
                                  InUserSysNo,       
                                  InUserName,       
                                  InDate
                           FROM WorkTypeDict
                           WHERE PlatformWorkTypeCode=@PlatformWorkTypeCode
                             AND Source = @Source 
                             AND Status > 0
                           ORDER BY WorkTypeCode DESC";

            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter("@PlatformWorkTypeCode", DbType.String, platformCode);
            // The Source enum is declared as DbType.Int32, so it is compared with the Source
            // column as a number rather than by its name.
            cmd.SetParameter("@Source", DbType.Int32, customSource);
            List<WorkTypeDict> result = cmd.ExecuteEntityList<WorkTypeDict>();
            return result;
        }

        /// <summary>
        /// Inserts one work type and returns the affected-row count from ExecuteNonQuery. InDate is
        /// not taken from the entity; SQLite fills it with the current local time.
        /// </summary>
        public static int InsertWorkTypeDict(WorkTypeDict workType)
        {
            string sql = @"INSERT INTO WorkTypeDict
                                       (WorkTypeCode, 
                                       WorkTypeName, 
                                       Pinyin, 
                                       IsSpecial, 
                                       Note, 
                                       Status,
                                       PlatformWorkTypeCode, 
                                       Source,       
                                       InUserSysNo,       
                                       InUserName,       
                                       InDate)       
                                VALUES(
                                       @WorkTypeCode, 
                                       @WorkTypeName, 
                                       @Pinyin, 
                                       @IsSpecial, 
                                       @Note, 
                                       @Status,
                                       @PlatformWorkTypeCode, 
                                       @Source,       
                                       @InUserSysNo,       
                                       @InUserName,       
                                       DATETIME('now', 'localtime')
                                )";
            DataCommand cmd = new DataCommand(sql);
            // Entity properties fill the @ names in the VALUES list; no @InDate appears there, so
            // any InDate on the entity is not written.
            cmd.SetParameter(workType);

            return cmd.ExecuteNonQuery();
           
        }
       
        /// <summary>
        /// Rewrites every column of the row whose code matches workType.WorkTypeCode. Because the
        /// same parameter feeds both SET and WHERE, the code itself never changes here. InDate is
        /// reset to the current local time on each update, so it ends up holding the time of the
        /// last edit rather than the time of creation.
        /// </summary>
        public static void UpdateWorkTypeDict(WorkTypeDict workType)
        {
            string sql = @"UPDATE WorkTypeDict
                              SET WorkTypeCode = @WorkTypeCode, 
                                  WorkTypeName = @WorkTypeName, 
                                  Pinyin = @Pinyin, 
                                  IsSpecial = @IsSpecial, 
                                  Note = @Note, 
                                  Status = @Status,
                                  PlatformWorkTypeCode = @PlatformWorkTypeCode, 
                                  Source = @Source,       
                                  InUserSysNo = @InUserSysNo,       
                                  InUserName = @InUserName,       
                                  InDate = DATETIME('now', 'localtime')
                            WHERE WorkTypeCode = @WorkTypeCode";
            DataCommand cmd = new DataCommand(sql);
            cmd.SetParameter(workType);
            cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Removes the row outright instead of only changing its Status, and returns the number of
        /// rows deleted, 0 when no code matches.
        /// </summary>
        public static int Delete(string WorkTypeCode)
        {
            DataCommand cmd = new DataCommand("DELETE FROM WorkTypeDict WHERE WorkTypeCode = @WorkTypeCode");
            cmd.SetParameter("@WorkTypeCode", DbType.String, WorkTypeCode);
            return cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Returns active work types in ascending code order, narrowed by up to two optional
        /// filters. A null isSpecial or a blank name adds no condition, so List(null, "") returns
        /// every row with Status &gt; 0.
        /// </summary>
        public static List<WorkTypeDict> List(int? isSpecial,string name)
        {
            // Status > 0 stays fixed in the WHERE clause, and any dynamic conditions land after it
            // at the marker, so they can only narrow the active set.
            string sql = @"SELECT 
                                  WorkTypeCode, 
                                  WorkTypeName, 
                                  Pinyin, 
                                  IsSpecial, 
                                  Note, 
                                  Status,
                                  PlatformWorkTypeCode, 
                                  Source,       
                                  InUserSysNo,       
                                  InUserName,       
                                  InDate
                FROM WorkTypeDict WHERE Status > 0  #DynamicParameters#
                               ORDER BY WorkTypeCode ASC";

            DataCommand cmd = new DataCommand(sql);

            if (isSpecial.HasValue)
            {
                // For example, isSpecial = 1 keeps only rows whose IsSpecial equals 1.
                cmd.SetDynamicParameter("IsSpecial", ConditionOperation.Equal, DbType.Int32, isSpecial.Value);
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                // A name that is empty or only whitespace was skipped by the check above, so the
                // Like match on WorkTypeName only runs when some text was typed.
                cmd.SetDynamicParameter("WorkTypeName", ConditionOperation.Like, DbType.String, name);
            }

            // The marker string passed here must match the one in the SQL text exactly.
            List<WorkTypeDict> result = cmd.ExecuteEntityList<WorkTypeDict>("#DynamicParameters#");
            return result;
        }
    }
}
