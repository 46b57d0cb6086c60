/*
 * Carries the HTTP status of a rejected reply so the typed exceptions can map it to a category.
 */
using System;

namespace Work
{
    public class RemoteException : Exception
    {

        public int StatusCodeException;
        /// <summary>
        /// The parameterless constructor leaves the code at 0.
        /// </summary>
        protected RemoteException() { }

        public RemoteException(int code) : base($"Error code {code}")
        {
            StatusCodeException = code;
        }

        public RemoteException(int code, string message) : base(message)
        {
            StatusCodeException = code;
        }
 
        public RemoteException(int code, string message, Exception innerException) : base(message, innerException)
        {
            StatusCodeException = code;
        }

        /// <summary>
        /// Read-only view of StatusCodeException, which every public constructor sets.
        /// </summary>
        public int StatusCode
        {
            get
            {
                return StatusCodeException;
            }
        }
    }
}
