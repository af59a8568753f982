/*
 * Validates roles and forwards create, update, delete and list calls to Sys_RoleDA. Inserts and
 * updates both pass CheckSys_Role, which throws a BusinessException with a localized message on
 * the first rule broken. Deletes and the list call skip validation.
 */
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class Sys_RoleService
    {
        public int InsertSys_Role(Sys_Role entity)
        {
            CheckSys_Role(entity, true);

            return Sys_RoleDA.InsertSys_Role(entity);
        }

        public void UpdateSys_Role(Sys_Role entity)
        {
            CheckSys_Role(entity, false);

            Sys_RoleDA.UpdateSys_Role(entity);
        }

        public void DeleteSys_Role(int sysNo)
        {
            Sys_RoleDA.DeleteSys_Role(sysNo);
        }

        public List<Sys_Role> LoadList()
        {
            return Sys_RoleDA.LoadList();
        }

        /// <summary>
        /// On update, SysNo 0 counts as a missing key and is rejected before any field check; on
        /// insert, a zero SysNo is allowed. RoleName and RoleCode are both required and capped at
        /// 50 characters, so a whitespace-only name fails as empty rather than on length.
        /// </summary>
        private void CheckSys_Role(Sys_Role entity, bool isCreate)
        {
            if (!isCreate && entity.SysNo == 0)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            }
            if (string.IsNullOrWhiteSpace(entity.RoleName))
            {
                throw new BusinessException(LangHelper.GetText("角色名称不能为空！"));
            }
            if(!string.IsNullOrWhiteSpace(entity.RoleName))
            {
                if(entity.RoleName.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("角色名称长度不能超过50！"));
                }
            }
            if (string.IsNullOrWhiteSpace(entity.RoleCode))
            {
                throw new BusinessException(LangHelper.GetText("角色编码不能为空！"));
            }
            if(!string.IsNullOrWhiteSpace(entity.RoleCode))
            {
                if(entity.RoleCode.Length>50)
                {
                    throw new BusinessException(LangHelper.GetText("角色编码长度不能超过50！"));
                }
            }
        }
    }
}
