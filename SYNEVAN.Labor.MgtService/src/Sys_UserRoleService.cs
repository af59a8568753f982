/*
 * Forwards user-role link records to Sys_UserRoleDA for insert, update, delete and load by key.
 * The only validation is in CheckSys_UserRole: an update with SysNo 0 throws a BusinessException,
 * while inserts reach the data layer with no checks.
 */
using SYNEVAN.Labor.Entity;
using SYNEVAN.Labor.DataAccess;
using SYNEVAN.Utility;

namespace SYNEVAN.Labor.MgtService
{
    public class Sys_UserRoleService
    {
        public int InsertSys_UserRole(Sys_UserRole entity)
        {
            CheckSys_UserRole(entity, true);

            return Sys_UserRoleDA.InsertSys_UserRole(entity);
        }

        public void UpdateSys_UserRole(Sys_UserRole entity)
        {
            CheckSys_UserRole(entity, false);

            Sys_UserRoleDA.UpdateSys_UserRole(entity);
        }

        public void DeleteSys_UserRole(int sysNo)
        {
            Sys_UserRoleDA.DeleteSys_UserRole(sysNo);
        }

        public Sys_UserRole LoadSys_UserRole(int sysNo)
        {
            return Sys_UserRoleDA.LoadSys_UserRole(sysNo);
        }

        /// <summary>
        /// Only SysNo is examined here, so every other field on the link passes to the data layer
        /// as given.
        /// </summary>
        private void CheckSys_UserRole(Sys_UserRole entity, bool isCreate)
        {
            if (!isCreate && entity.SysNo == 0)
            {
                throw new BusinessException(LangHelper.GetText("请传入数据主键！"));
            }
        }
    }
}
