namespace SYNEVAN.Utility.WCFExtensions
{
    /// <summary>
    /// Service files import this namespace but use nothing from it; this type only makes the
    /// namespace exist.
    /// </summary>
    public static class WCFExtensionsNamespace
    {
    }
}
