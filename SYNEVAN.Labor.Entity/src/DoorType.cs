namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 门禁类型（数据库中按整数保存）
    /// </summary>
    public enum DoorType
    {
        /// <summary>
        /// 微耕门禁
        /// </summary>
        WiegandDoor,

        /// <summary>
        /// 奥普门禁
        /// </summary>
        Aopu,

        /// <summary>
        /// 微耕2002门禁
        /// </summary>
        Wiegand2002,

        /// <summary>
        /// UDP门禁
        /// </summary>
        WCommUdp,

        /// <summary>
        /// 汉王门禁
        /// </summary>
        Hanvon,

        /// <summary>
        /// 硬件模式（汉王）
        /// </summary>
        HardWare = Hanvon,

        /// <summary>
        /// 磊盛闸机
        /// </summary>
        Leisheng,

        /// <summary>
        /// 磊盛闸机
        /// </summary>
        VidwayBarrier = Leisheng,

        /// <summary>
        /// 富聪ZJT100
        /// </summary>
        FucongZJT100,

        /// <summary>
        /// 未配置时的默认类型（无对应处理器）
        /// </summary>
        HK
    }
}
