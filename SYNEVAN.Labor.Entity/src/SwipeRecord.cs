using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 刷卡记录
    /// </summary>
    public class SwipeRecord
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public long f_CardNO { get; set; }

        /// <summary>
        /// 控制器序列号
        /// </summary>
        public string f_ControllerSN { get; set; }

        /// <summary>
        /// 刷卡时间
        /// </summary>
        public DateTime f_ReadDate { get; set; }

        /// <summary>
        /// 进出方向（0进 1出）
        /// </summary>
        public int f_InOut { get; set; }

        /// <summary>
        /// 是否无效卡
        /// </summary>
        public bool f_IsInvalidCard { get; set; }

        /// <summary>
        /// 门号
        /// </summary>
        public int f_DoorNO { get; set; }

        /// <summary>
        /// 记录索引
        /// </summary>
        public int f_Index { get; set; }

        /// <summary>
        /// 读头号
        /// </summary>
        public string f_ReaderNO { get; set; }

        /// <summary>
        /// 原因代码
        /// </summary>
        public int f_ReasonNo { get; set; }
    }
}
