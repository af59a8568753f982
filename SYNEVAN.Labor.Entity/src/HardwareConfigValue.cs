namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 门禁硬件配置值（HardwareConfig.ConfigValue的JSON）
    /// </summary>
    public class HardwareConfigValue
    {
        /// <summary>
        /// 设备IP
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 门禁区域
        /// </summary>
        public DoorAreaType DoorArea { get; set; }
    }
}
