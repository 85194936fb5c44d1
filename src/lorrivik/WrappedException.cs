/*
 * Internal exception type whose two-argument constructor nests another exception beneath a new
 * message.
 */
using System;

namespace lorrivik
{
    internal class WrappedException : Exception
    {
        public WrappedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// InnerException is null with this constructor.
        /// </summary>
        public WrappedException(string message)
            : base(message, null)
        {
        }
    }
}
