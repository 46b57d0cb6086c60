namespace Work
{
    /// <summary>
    /// DataQueueInfo
    /// </summary>
    public static class DataQueueInfo
    {
        /// <summary>
        /// Action to perform with the request
        /// </summary>
        public enum EN_DATAQUEUE_REQUEST_ACTION
        {
            /// <summary>
            /// Send operation
            /// </summary>
            SEND = 0,

            /// <summary>
            /// Wait operation
            /// </summary>
            WAIT = 1,

            /// <summary>
            /// Send a new technician work entry
            /// </summary>
            TECHNICIANPROJECT_UPDATE = 2
        }

        /// <summary>
        /// Status of the request
        /// </summary>
        public enum EN_DATAQUEUE_REQUEST_STATE
        {
            /// <summary>
            /// request to be send
            /// </summary>
            TOSEND = 0,

            /// <summary>
            /// request sending in progress
            /// </summary>
            SENDING = 1,

            /// <summary>
            /// request successfully sent
            /// </summary>
            SENTOK = 2,

            /// <summary>
            /// failed in send request
            /// </summary>
            ERRSENT = 3,

            WORKING = SENDING,
            COMPLETED = SENTOK,
            ERROR = ERRSENT
        }
    }
}
