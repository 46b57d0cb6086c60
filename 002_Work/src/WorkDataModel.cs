/*
 * Groups the session's technician with the entries to send, the sent entries and a working flag.
 * The constructor takes the technician from SessionManager.Instance and sets a new GUID Id; Id is
 * never serialized, and both lists start null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Work
{
    public class WorkDataModel
    {
        [JsonIgnore]
        public string Id { get; set; }

        [JsonProperty("technician")]
        public TechnicianModel Technician { get; set; }
        [JsonProperty("workToSend")]
        public IList<TechnicianProjectRequest> WorkToSend { get; set; }
        [JsonProperty("workSent")]
        public IList<TechnicianProjectRequest> WorkSent { get; set; }

        [JsonProperty("isWorking")]
        public bool IsWorking { get; set; }

        public WorkDataModel()
        {
            Id = Guid.NewGuid().ToString();
            Technician = SessionManager.Instance.Technician;
        }
    }
}
