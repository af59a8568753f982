/*
 * Reads and writes Sys_User rows and checks logins, sending SQL through DataCommand. Queries that
 * return users join Sys_UserRole and Sys_Role, so a user comes back only if it has at least one
 * role link and its status is exactly 1. Login encrypts both the login name and the password with
 * Sym_DES before matching, so those columns must hold values in that encrypted form. Deletion only
 * sets Status to -999, which the status filters then exclude.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SYNEVAN.Utility;
using SYNEVAN.Labor.Entity;
using System.Data.Common;

namespace SYNEVAN.Labor.DataAccess
{
    /// <summary>
    /// 用户表数据操作层
    /// </summary>
    public class Sys_UserDA
    {
        /// <summary>
        /// 是否已存在登录名
        /// </summary>
        public static bool CheckLoginName(string loginName)
        {
            // Counts users of any status, so the login name of a soft-deleted user still counts as
            // taken. The name is compared exactly as passed, without the encryption step that
            // Login applies.
            string sqlCommand = @"select count(*) from sys_user where LoginName=@LoginName";           
            DataCommand cmd = new DataCommand(sqlCommand);
            cmd.SetParameter("@LoginName", DbType.String, loginName);
            return cmd.ExecuteScalar<int>() > 0;
        }

        /// <summary>
        /// 查看 是否存在管理员权限的账号
        /// </summary>
        public static bool CheckMgtFlog(int sysno)
        {
            // Uses status>0 rather than status = 1, so any positive status counts. It returns true
            // only for the given SysNo with mgtflag 1.
            string sqlCommand = @"select count(*) from sys_user where status>0 and mgtflag=1 and sysno=@SysNo";
            DataCommand cmd = new DataCommand(sqlCommand);
            cmd.SetParameter("@SysNo", DbType.Int32, sysno);
            return cmd.ExecuteScalar<int>() > 0;
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity">实体</param>
        public static int InsertSys_User(Sys_User entity)
        {
            // Values are stored exactly as the entity holds them, including InDate. For Login to
            // match, Pwd and LoginName must already be in the encrypted form. LAST_INSERT_ROWID
            // runs in the same command and returns the key SQLite assigned.
            string sqlString =  @"  INSERT INTO Sys_User
                                (
                                    [UserName],
                                    [LoginName],
                                    [IDCardNumber],
                                    [Pwd],
                                    [Tel],
                                    [Note],
                                    [InUserSysNo],
                                    [InUserName],
                                    [InDate],
                                    [Status],
                                    [DataID]
                                ) 
                                VALUES 
                                (
                                    @UserName,
                                    @LoginName,
                                    @IDCardNumber,
                                    @Pwd,
                                    @Tel,
                                    @Note,
                                    @InUserSysNo,
                                    @InUserName,
                                    @InDate,
                                    @Status,
                                    @DataID
                                );

                                SELECT LAST_INSERT_ROWID();";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            int sysNo = cmd.ExecuteScalar<int>();

            return sysNo;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        public static void UpdateSys_User(Sys_User entity)
        {
            // Overwrites every listed column, including Pwd and Status, so the caller must carry
            // over any values that should stay the same. Storing an unencrypted password here
            // would stop Login from matching this user.
            string sqlString = @"  UPDATE Sys_User 
                                SET [UserName] = @UserName,
                                    [LoginName] = @LoginName,
                                    [IDCardNumber] = @IDCardNumber,
                                    [Pwd] = @Pwd,
                                    [Tel] = @Tel,
                                    [Note] = @Note,
                                    [EditUserSysNo] = @EditUserSysNo,
                                    [EditUserName] = @EditUserName,
                                    [EditDate] = @EditDate,
                                    [Status] = @Status,
                                    [DataID] = @DataID
                                WHERE SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter(entity);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sysNo">系统编号</param>
        public static void DeleteSys_User(int sysNo)
        {
            // Soft delete: the user's Sys_UserRole rows are kept, but the status = 1 filters in
            // the queries below hide the user.
            string sqlString = @"UPDATE Sys_User SET Status=-999 WHERE SysNo = @SysNo";
            DataCommand cmd = new DataCommand(sqlString);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            cmd.ExecuteNonQuery();
        }



        /// <summary>
        /// 获取单个实体
        /// </summary>
        /// <param name="sysNo">系统编号</param>
        public static Sys_User LoadSys_User(int sysNo)
        {
            // Because of the INNER JOINs, a user with no role link returns nothing, and a user
            // with several roles yields one row per role.
            string sqlCommand = @"  SELECT u.*,r.[RoleName] 
                                FROM sys_user as u
                                    INNER JOIN sys_userrole as ur ON u.sysno = ur.[usersysno]
                                    INNER JOIN sys_role as r ON ur.[rolesysno]=r.sysno
                                WHERE u.status = 1 AND u.SysNo = @SysNo";

            DataCommand cmd = new DataCommand(sqlCommand);
            cmd.SetParameter("@SysNo", DbType.Int32, sysNo);
            Sys_User result = cmd.ExecuteEntity<Sys_User>();
            return result;
        }

        /// <summary>
        /// 获取全部有效的列表
        /// </summary>
        public static List<Sys_User> LoadList()
        {
            // Returns one entry per user-role pair, carrying the link's key as URSysNo along with
            // its RoleSysNo, so a user with two roles appears twice.
            string sqlCommand = @"  SELECT u.*,ur.[RoleSysNo],ur.sysno as URSysNo,r.rolename 
                                FROM sys_user as u
                                    INNER JOIN sys_userrole as ur ON u.sysno = ur.[usersysno]
                                    INNER JOIN sys_role as r ON ur.[rolesysno]=r.sysno
                                WHERE u.status = 1";

            DataCommand cmd = new DataCommand(sqlCommand);
            List<Sys_User> result = cmd.ExecuteEntityList<Sys_User>();
            return result;
        }

        /// <summary>
        /// 登录验证
        /// </summary>
        /// <param name="loginName">登录名</param>
        /// <param name="pwd">密码</param>
        public static Sys_User Login(string loginName, string pwd)
        {
            Sym_DES des = new Sym_DES();
            // Both inputs are encrypted before the comparison: login name "a" is matched against
            // des.Encrypt("a"), not "a". The password check is an equality test in SQL, so a wrong
            // password and an unknown name give the same empty result.
            string sqlCommand = @"  SELECT u.*,r.RoleCode 
                                FROM sys_user as u
                                    INNER JOIN sys_userrole as ur ON u.sysno = ur.[usersysno]
                                    INNER JOIN sys_role as r ON ur.[rolesysno]=r.sysno 
                                WHERE u.LoginName=@LoginName and u.Pwd=@Pwd and u.status = 1";

            DataCommand cmd = new DataCommand(sqlCommand);
            cmd.SetParameter("@LoginName", DbType.String, des.Encrypt(loginName));
            cmd.SetParameter("@Pwd", DbType.String, des.Encrypt(pwd));
            Sys_User result = cmd.ExecuteEntity<Sys_User>();
            return result;
        }

    }
}
