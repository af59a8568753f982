/*
 * Manages the Sys_UserRole rows that link a user SysNo to a role SysNo; Sys_UserDA joins on these
 * rows to load users and to check logins. Deletion here removes the row outright, unlike the soft
 * delete used for users and roles. Removing a user's only link therefore hides that user from
 * LoadSys_User, LoadList and Login.
 */
using System;
using System.Data;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.DataAccess
{
    public class Sys_UserRoleDA
    {
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity">实体</param>
        public static int InsertSys_UserRole(Sys_UserRole entity)
        {
            // The new key is read back with LAST_INSERT_ROWID in the same command. Nothing here
            // prevents a second identical user-role pair, which would make the user appear twice
            // in Sys_UserDA.LoadList.
            string sqlString =  @"  INSERT INTO Sys_UserRole
                                (
                                    [UserSysNo],
                                    [RoleSysNo]
                                ) 
                                VALUES 
                                (
                                    @UserSysNo,
                                    @RoleSysNo
                                );

                                SELECT LAST_INSERT_ROWID();";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            int newUserRoleSysNo = cmd.ExecuteScalar<int>();
            return newUserRoleSysNo;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        public static void UpdateSys_UserRole(Sys_UserRole entity)
        {
            // Repoints an existing link by its SysNo; changing RoleSysNo changes the RoleCode that
            // Login returns for that user.
            string sqlString = @"  UPDATE Sys_UserRole 
                                SET [UserSysNo] = @UserSysNo,
                                    [RoleSysNo] = @RoleSysNo
                                WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sysNo">系统编号</param>
        public static void DeleteSys_UserRole(int sysNo)
        {
            string sqlString = @"  DELETE FROM Sys_UserRole 
                                WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Reads a link by its key only, with no status filter.
        /// </summary>
        public static Sys_UserRole LoadSys_UserRole(int sysNo)
        {
            DataCommand cmd = new DataCommand(@"SELECT * FROM Sys_UserRole WHERE SysNo = @SysNo");
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            return cmd.ExecuteEntity<Sys_UserRole>();
        }
    }
}
