namespace SYNEVAN.Labor.Entity
{
    /// <summary>
    /// 异常信息
    /// </summary>
    public static class ExceptionMSG
    {
        /// <summary>
        /// 参数为空的异常信息
        /// </summary>
        /// <param name="parameterName">参数名</param>
        public static string ParameterNullOrEmpty(string parameterName)
        {
            return string.Format("参数{0}不能为空", parameterName);
        }
    }
}
