/*
 * Same shape as ProcessingException, used for the technician project calls. It has a Types tag,
 * set to inherited when only a message and an inner exception are given. FromRemoteException gives
 * invalidData for the malformed status and generic for any other.
 */
using System;

namespace Work
{
    public class WorkException : Exception
    {
        public enum Types
        {
            invalidData,
            nointernet,
            generic,
            inherited,
            canceled
        }

        public WorkException.Types Type { get; private set; }

        protected WorkException() { }

        public WorkException(WorkException.Types type) : base($"Error type {type}")
        {
            Type = type;
        }
        public WorkException(WorkException.Types type, string message) : base(message)
        {
            Type = type;
        }
        public WorkException(string message, Exception innerException) : base(message, innerException)
        {
            Type = Types.inherited;
        }
        public WorkException(WorkException.Types type, string message, Exception innerException) : base(message, innerException)
        {
            Type = type;
        }

        public static WorkException FromRemoteException(RemoteException exception)
        {
            // Compared with the processing resource's malformed code, the same constant
            // ProcessingException uses; no separate work code is read.
            if (exception.StatusCode == ClientConstants.Processing.Resource.StatusCode.Malformed)
                return new WorkException(WorkException.Types.invalidData, exception.Message);
            return new WorkException(WorkException.Types.generic, exception.Message);
        }
    }
}
