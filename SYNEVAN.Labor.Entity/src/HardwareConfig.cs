using System;

namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 门禁硬件配置
    /// </summary>
    public class HardwareConfig
    {
        /// <summary>
        /// 系统编号
        /// </summary>
        public int SysNo { get; set; }

        /// <summary>
        /// 门禁类型
        /// </summary>
        public DoorType HardwareType { get; set; }

        /// <summary>
        /// 设备序列号
        /// </summary>
        public string HardwareSN { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public YesOrNo IsEnable { get; set; }

        /// <summary>
        /// 配置值（HardwareConfigValue的JSON）
        /// </summary>
        public string ConfigValue { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime InDate { get; set; }

        /// <summary>
        /// 是否主机
        /// </summary>
        public YesOrNo IsHost { get; set; }

        /// <summary>
        /// 配置值对象，由ConfigValue解析
        /// </summary>
        public HardwareConfigValue HardwareConfigValue { get; set; }

        /// <summary>
        /// 读卡模式
        /// </summary>
        public ReadCardMode ReadCardMode { get; set; }

        /// <summary>
        /// 是否反潜回
        /// </summary>
        public bool AntiPassback { get; set; }

        /// <summary>
        /// 设备IP（取自HardwareConfigValue）
        /// </summary>
        public string IP => HardwareConfigValue?.IP;

        /// <summary>
        /// 设备名称（取自HardwareConfigValue）
        /// </summary>
        public string DeviceName => HardwareConfigValue?.DeviceName;

        /// <summary>
        /// 门禁区域（取自HardwareConfigValue）
        /// </summary>
        public DoorAreaType AreaType => HardwareConfigValue?.DoorArea ?? default(DoorAreaType);
    }
}
