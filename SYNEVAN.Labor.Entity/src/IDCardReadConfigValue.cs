namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 身份证阅读器配置值（ConfigValue的JSON）
    /// </summary>
    public class IDCardReadConfigValue
    {
    }
}
