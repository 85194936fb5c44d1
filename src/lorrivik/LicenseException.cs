/*
 * Internal exception type that holds a message and, optionally, the exception that caused it.
 */
using System;

namespace lorrivik
{
    internal class LicenseException : Exception
    {
        public LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        /// <summary>
        /// Passes null, so InnerException stays null.
        /// </summary>
        public LicenseException(string message)
            : base(message, null)
        {
        }
    }
}
