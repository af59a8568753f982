namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 证件类型
    /// </summary>
    public enum IDCardType
    {
    }
}
