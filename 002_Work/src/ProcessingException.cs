/*
 * Exception for processing calls that carries a Types tag callers can switch on. Constructors
 * given a type keep it. The one given only a message and an inner exception marks it inherited.
 * FromRemoteException maps the malformed processing status to invalidData and any other status to
 * generic, keeping the remote message.
 */
using System;

namespace Work
{
    public class ProcessingException : Exception
    {
        public enum Types
        {
            invalidData,
            nointernet,
            generic,
            inherited,
            canceled
        }

        public ProcessingException.Types Type { get; private set; }

        /// <summary>
        /// Leaves Type at its default, the first member, invalidData.
        /// </summary>
        protected ProcessingException() { }

        public ProcessingException(ProcessingException.Types type) : base($"Error type {type}")
        {
            Type = type;
        }
        public ProcessingException(ProcessingException.Types type, string message) : base(message)
        {
            Type = type;
        }
        public ProcessingException(string message, Exception innerException) : base(message, innerException)
        {
            Type = Types.inherited;
        }
        public ProcessingException(ProcessingException.Types type, string message, Exception innerException) : base(message, innerException)
        {
            Type = type;
        }

        public static ProcessingException FromRemoteException(RemoteException exception)
        {
            if (exception.StatusCode == ClientConstants.Processing.Resource.StatusCode.Malformed)
                return new ProcessingException(ProcessingException.Types.invalidData, exception.Message);
            return new ProcessingException(ProcessingException.Types.generic, exception.Message);
        }
    }
}
