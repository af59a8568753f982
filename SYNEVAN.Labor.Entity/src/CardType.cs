namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 卡类型
    /// </summary>
    public enum CardType
    {
        /// <summary>
        /// 正式卡
        /// </summary>
        Standard,

        /// <summary>
        /// 临时卡
        /// </summary>
        Temporary,

        /// <summary>
        /// 临时卡
        /// </summary>
        TemporaryCard = Temporary,

        /// <summary>
        /// 智能卡
        /// </summary>
        SmartCard,

        /// <summary>
        /// 磁条卡
        /// </summary>
        MagneticStripeCard
    }
}
