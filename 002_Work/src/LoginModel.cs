/*
 * Models the PIN login exchange: LoginModelRequest adds the PIN to the shared token and app
 * fields, and the reply's toDevice object becomes a TechnicianModel whose Response text decides
 * success. The last two classes are plain id holders with no JSON names.
 */
using Newtonsoft.Json;
using System;

namespace Work
{
    public class LoginModelRequest : BaseActionModelRequest
    {
        [JsonProperty("pin")]
        public string Pin { get; set; }
    }

    public class LoginModelResponse
    {
        [JsonProperty("toDevice")]
        public TechnicianModel Root { get; set; }
    }

    public class TechnicianModel
    {
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("response")]
        public string Response { get; set; }
        [JsonProperty("lastname")]
        public string Lastname { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("birthday")]
        public string Birthday { get; set; }
        /// <summary>
        /// Succeeds when Response contains OK anywhere, compared case-sensitively; Response must be
        /// set before this is read.
        /// </summary>
        [JsonIgnore]
        public bool LoginSuccess
        {
            get
            {
                return Response.Contains("OK");
            }
        }

    }

    public class TechnicianLoginPin
    {
        public int IdTechnician { get; set; }
        public string Pin { get; set; }
    }

    public class TechnicianId
    {
        public int IdTechnician { get; set; }
    }
}
