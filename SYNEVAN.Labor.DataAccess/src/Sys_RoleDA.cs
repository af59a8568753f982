/*
 * Reads and writes Sys_Role rows through DataCommand, one statement per call. Insert gets the new
 * key from SQLite's LAST_INSERT_ROWID in the same command. Delete only sets Status to -999.
 * LoadList reads every row with no status filter, so soft-deleted roles still appear in it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;
using System.Data.Common;

namespace SYNEVAN.Labor.DataAccess
{
    public class Sys_RoleDA
    {

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity">实体</param>
        public static int InsertSys_Role(Sys_Role entity)
        {
            // The SELECT runs in the same command as the INSERT, so LAST_INSERT_ROWID returns the
            // key SQLite just assigned on that connection. The statement names no SysNo column, so
            // any SysNo already set on entity is not written.
            string sqlString =  @"  INSERT INTO Sys_Role
                                (
                                    [RoleName],
                                    [RoleCode]
                                ) 
                                VALUES 
                                (
                                    @RoleName,
                                    @RoleCode
                                );

                                SELECT LAST_INSERT_ROWID();";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            int newRoleSysNo = cmd.ExecuteScalar<int>();

            return newRoleSysNo;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        public static void UpdateSys_Role(Sys_Role entity)
        {
            // Matches on SysNo, so entity must carry the key of an existing row; if no row has
            // that key, zero rows are updated.
            string sqlString = @"  UPDATE Sys_Role SET 
                                    [RoleName] = @RoleName,
                                    [RoleCode] = @RoleCode
                                WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sysNo">系统编号</param>
        public static void DeleteSys_Role(int sysNo)
        {
            // Soft delete: the row stays in the table and only its Status changes to -999.
            string sqlString = @"UPDATE Sys_Role SET Status=-999 WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 获取全部列表
        /// </summary>
        public static List<Sys_Role> LoadList()
        {
            // Has no Status filter, so roles marked -999 by DeleteSys_Role are returned as well.
            string sqlCommand = @"SELECT * FROM Sys_Role";
            DataCommand cmd = new DataCommand(sqlCommand);
            List<Sys_Role> result = cmd.ExecuteEntityList<Sys_Role>();
            return result;
        }
    }
}
