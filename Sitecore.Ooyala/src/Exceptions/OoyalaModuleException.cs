/*
 * Defines an exception that carries a message and, optionally, the exception that caused it.
 */
namespace Sitecore.Ooyala.Exceptions
{
    using System;

    public class OoyalaModuleException : Exception
    {
        /// <summary>
        /// Passes the caught exception on as InnerException, so its details and stack trace stay
        /// available.
        /// </summary>
        public OoyalaModuleException(string message, Exception ex)
            : base(message, ex)
        {
        }

        public OoyalaModuleException(string message)
            : base(message)
        {
        }
    }
}
