/*
 * Parameter-loading failure tagged with a Types category; FromRemoteException maps server statuses
 * the same way LoginException does.
 */
using System;

namespace Work
{
    public class ParameterException : Exception
    {
        public enum Types
        {
            registerFailed,
            invalidData,
            generic,
            inherited,
            canceled
        }

        public ParameterException.Types Type { get; private set; }

        protected ParameterException() { }

        /// <summary>
        /// The message defaults to the type name.
        /// </summary>
        public ParameterException(ParameterException.Types type) : base($"Error type {type}")
        {
            Type = type;
        }
        public ParameterException(ParameterException.Types type, string message) : base(message)
        {
            Type = type;
        }
        /// <summary>
        /// ParameterRemote uses this constructor for connectivity failures, so those arrive as
        /// inherited, since Types has no internet category.
        /// </summary>
        public ParameterException(string message, Exception innerException) : base(message, innerException)
        {
            Type = Types.inherited;
        }

        /// <summary>
        /// 400 (Parameter Malformed) gives invalidData; any other status, such as 500, gives
        /// generic.
        /// </summary>
        public static ParameterException FromRemoteException(RemoteException exception)
        {
            if (exception.StatusCode == ClientConstants.Parameter.Resource.StatusCode.Malformed)
                return new ParameterException(ParameterException.Types.invalidData, exception.Message);
            return new ParameterException(ParameterException.Types.generic, exception.Message);
        }

    }
}
