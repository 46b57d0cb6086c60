using System;

namespace Work
{
    public class DataQueueRequest
    {
        public string Id { get; set; }
        public TechnicianProjectRequest Data { get; set; }
        public int Action { get; set; }
        public int State { get; set; }
        /// <summary>
        /// COMPLETED and ERROR both count as finished; SetError sets ERROR, so a failed send is also
        /// completed and is not retried by state alone.
        /// </summary>
        public bool Completed => State == (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.COMPLETED || State == (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.ERROR;
        public string SendException { get; set; }

        public DataQueueRequest()
        {
            // A fresh GUID per entry gives each queued item a unique key even before it has been
            // sent.
            Id = Guid.NewGuid().ToString();
        }

        public void SetError(Exception e)
        {
            SendException = e.Message;
            State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.ERROR;
        }
        /// <summary>
        /// Action is stored as an int; SaveEnum and GetEnum convert between it and the enum.
        /// </summary>
        public int SaveEnum(DataQueueInfo.EN_DATAQUEUE_REQUEST_ACTION val)
        {
            return (int)val;
        }
        public DataQueueInfo.EN_DATAQUEUE_REQUEST_ACTION GetEnum()
        {
            return (DataQueueInfo.EN_DATAQUEUE_REQUEST_ACTION)Action;
        }
    }
}
