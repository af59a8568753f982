using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 系统用户
    /// </summary>
    public class Sys_User
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 身份证号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Pwd { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 管理员标识
        /// </summary>
        public int MgtFlag { get; set; }

        /// <summary>
        /// 创建人编号
        /// </summary>
        public int InUserSysNo { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 修改人编号
        /// </summary>
        public int? EditUserSysNo { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string EditUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 角色编号
        /// </summary>
        public int RoleSysNo { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 角色编码
        /// </summary>
        public string RoleCode { get; set; }

        /// <summary>
        /// 用户角色关系编号
        /// </summary>
        public int URSysNo { get; set; }
    }
}
