using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 人脸信息
    /// </summary>
    public class FaceEntity
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 人脸库编号
        /// </summary>
        public string FacesetId { get; set; }

        /// <summary>
        /// 人脸编号
        /// </summary>
        public string FaceId { get; set; }

        /// <summary>
        /// 用户数据
        /// </summary>
        public string UserData { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }
    }
}
