using System;

namespace SYNEVAN.Utility
{
    /// <summary>
    /// A business rule failure whose message is meant for the user.
    /// </summary>
    public class BusinessException : Exception
    {
        public BusinessException(string message) : base(message)
        {
        }

        public BusinessException(string message, int code) : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// Error code given by the thrower (0 when none).
        /// </summary>
        public int Code { get; }
    }
}
