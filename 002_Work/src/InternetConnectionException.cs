/*
 * Exception that carries the connectivity message; the remote services attach it as the inner
 * exception of their typed errors.
 */
using System;

namespace Work
{
    public class InternetConnectionException : Exception
    {
        protected InternetConnectionException() { }

        public InternetConnectionException(string message) : base(message) { }
        public InternetConnectionException(string message, Exception innerException) : base(message, innerException) { }

    }
}
