namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 当天考勤状态（1当天已考勤 0未考勤）
    /// </summary>
    public enum CurrentDayStatus
    {
    }
}
