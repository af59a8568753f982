namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 身份证阅读器类型（0二代证 1居住证 2移动护照 3港澳通行证）
    /// </summary>
    public enum IDCardReaderType
    {
    }
}
