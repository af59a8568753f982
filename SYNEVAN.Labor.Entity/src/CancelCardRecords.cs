using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 退卡记录
    /// </summary>
    public class CancelCardRecords
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public IDCardType IDCardType { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public string IDCardNumber { get; set; }

        /// <summary>
        /// 退卡原因
        /// </summary>
        public Reason Reason { get; set; }

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 数据标识
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 上传标识
        /// </summary>
        public UploadFlag UploadFlag { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? EditDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string EditUserName { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string ProjectCode { get; set; }
    }
}
