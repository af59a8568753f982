/*
 * Validates user accounts and passes them to Sys_UserDA. It also forwards the login-name check,
 * the CheckMgtFlog query, listing and login. Only InsertSys_User and UpdateSys_User run
 * CheckSys_User, which throws a BusinessException with a localized message on the first broken
 * rule. Login, CheckLoginName and the other reads hand their arguments straight to the data layer.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class Sys_UserService
    {

        /// <summary>
        /// Returns whatever the data layer reports for the name. InsertSys_User does not call it,
        /// so any check on the login name has to be made by calling this before the insert.
        /// </summary>
        public bool CheckLoginName(string loginName)
        {
            return Sys_UserDA.CheckLoginName(loginName); 
        }

        public bool CheckMgtFlog(int sysno)
        {
            return Sys_UserDA.CheckMgtFlog(sysno);
        }

        public int InsertSys_User(Sys_User entity)
        {
            CheckSys_User(entity, true);

            return Sys_UserDA.InsertSys_User(entity);
        }

        public void UpdateSys_User(Sys_User entity)
        {
            CheckSys_User(entity, false);

            Sys_UserDA.UpdateSys_User(entity);
        }

        public void DeleteSys_User(int sysNo)
        {
            Sys_UserDA.DeleteSys_User(sysNo);
        }

        public Sys_User LoadSys_User(int sysNo)
        {
            return Sys_UserDA.LoadSys_User(sysNo);
        }

        /// <summary>
        /// UserName, LoginName, IDCardNumber, Pwd and Tel are required. Only UserName and Tel carry
        /// a length cap, 50 each. LoginName, IDCardNumber and Pwd are checked for presence only, so
        /// a whitespace-only password fails while a long one passes here.
        /// </summary>
        private void CheckSys_User(Sys_User entity, bool isCreate)
        {
            if (!isCreate && entity.SysNo == 0)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            }
            if (string.IsNullOrWhiteSpace(entity.UserName))
            {
                throw new BusinessException(LangHelper.GetText("用户名称不能为空！"));
            }
            if(!string.IsNullOrWhiteSpace(entity.UserName))
            {
                if(entity.UserName.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("用户名称长度不能超过50！"));
                }
            }
            if (string.IsNullOrWhiteSpace(entity.LoginName))
            {
                throw new BusinessException(LangHelper.GetText("登陆名不能为空！"));
            }
            if (string.IsNullOrWhiteSpace(entity.IDCardNumber))
            {
                throw new BusinessException(LangHelper.GetText("身份证号不能为空！"));
            }
            if (string.IsNullOrWhiteSpace(entity.Pwd))
            {
                throw new BusinessException(LangHelper.GetText("密码不能为空！"));
            }
            if (string.IsNullOrWhiteSpace(entity.Tel))
            {
                throw new BusinessException(LangHelper.GetText("联系电话不能为空！"));
            }
            if(!string.IsNullOrWhiteSpace(entity.Tel))
            {
                if(entity.Tel.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("联系电话长度不能超过50！"));
                }
            }
            // Note and DataID are optional and capped at 50 characters when they have content.
            if(!string.IsNullOrWhiteSpace(entity.Note))
            {
                if(entity.Note.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("备注长度不能超过50！"));
                }
            }
            if(!string.IsNullOrWhiteSpace(entity.DataID))
            {
                if(entity.DataID.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("数据ID长度不能超过50！"));
                }
            }
        }


        public List<Sys_User> LoadList()
        {
            return Sys_UserDA.LoadList();
        }

        /// <summary>
        /// Both values go to Sys_UserDA.Login unchanged. No trimming or empty check is done here,
        /// and the data layer decides what comes back when no user matches.
        /// </summary>
        public Sys_User Login(string loginName, string pwd)
        {
            return Sys_UserDA.Login(loginName, pwd);
        }
    }
}
