namespace SYNEVAN.Labor.MgtService.Labor.MgtService
{
    /// <summary>
    /// AttendanceService imports this namespace but uses nothing from it; this type only makes the
    /// namespace exist.
    /// </summary>
    public static class MgtServiceNamespace
    {
    }
}
