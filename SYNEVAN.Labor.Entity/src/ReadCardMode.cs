namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 读卡模式
    /// </summary>
    public enum ReadCardMode
    {
        /// <summary>
        /// 卡号模式
        /// </summary>
        CardNo,

        /// <summary>
        /// 设备号模式
        /// </summary>
        DeviceNO
    }
}
