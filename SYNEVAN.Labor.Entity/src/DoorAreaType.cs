namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 门禁区域（0施工区 1生活区 2办公区）
    /// </summary>
    public enum DoorAreaType
    {
        /// <summary>
        /// 施工区
        /// </summary>
        Worker = 0,

        /// <summary>
        /// 施工区
        /// </summary>
        WorkArea = 0,

        /// <summary>
        /// 门禁区（施工区）
        /// </summary>
        DoorArea = 0,

        /// <summary>
        /// 门禁控制器（施工区）
        /// </summary>
        门禁控制器 = 0,

        /// <summary>
        /// 生活区
        /// </summary>
        Life = 1,

        /// <summary>
        /// 生活区
        /// </summary>
        LifeArea = 1,

        /// <summary>
        /// 办公区
        /// </summary>
        Office = 2,

        /// <summary>
        /// 办公区
        /// </summary>
        OfficeArea = 2
    }
}
