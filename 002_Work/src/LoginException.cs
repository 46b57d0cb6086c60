/*
 * Login failure tagged with a Types category, so callers can branch on Type instead of the message
 * text.
 */
using System;

namespace Work
{
    public class LoginException : Exception
    {
        public enum Types
        {
            invalidUser,
            authFailed,
            invalidData,
            nointernet,
            generic,
            inherited,
            canceled
        }

        public LoginException.Types Type { get; private set; }

        protected LoginException() { }

        /// <summary>
        /// The message defaults to the type name, for example "Error type authFailed".
        /// </summary>
        public LoginException(LoginException.Types type) : base($"Error type {type}")
        {
            Type = type;
        }
        public LoginException(LoginException.Types type, string message) : base(message)
        {
            Type = type;
        }
        /// <summary>
        /// Without an explicit type, the error is marked inherited.
        /// </summary>
        public LoginException(string message, Exception innerException) : base(message, innerException)
        {
            Type = Types.inherited;
        }
        public LoginException(LoginException.Types type, string message, Exception innerException) : base(message, innerException)
        {
            Type = type;
        }

        /// <summary>
        /// Maps a server status to a category: 400 (Login Malformed) gives invalidData, and
        /// anything else, such as 401 or 500, gives generic; the message is kept.
        /// </summary>
        public static LoginException FromRemoteException(RemoteException exception)
        {
            if (exception.StatusCode == ClientConstants.Login.Resource.StatusCode.Malformed)
                return new LoginException(LoginException.Types.invalidData, exception.Message);
            return new LoginException(LoginException.Types.generic, exception.Message);
        }

    }
}
