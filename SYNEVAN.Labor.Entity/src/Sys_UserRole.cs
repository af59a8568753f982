namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 用户角色关系
    /// </summary>
    public class Sys_UserRole
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public int UserSysNo { get; set; }

        /// <summary>
        /// 角色编号
        /// </summary>
        public int RoleSysNo { get; set; }
    }
}
