/*
 * Describes a request with optional customer and agent ids, and a reply whose toDevice object
 * holds a data URL, a database file name and an MD5 value.
 */
using Newtonsoft.Json;

namespace Work
{
    public class DataModelRequest : BaseActionModelRequest
    {
        /// <summary>
        /// Null ids are left out of the JSON rather than sent as null.
        /// </summary>
        [JsonProperty("idCustomer", NullValueHandling = NullValueHandling.Ignore)]
        public int? IdCustomer { get; set; }
        [JsonProperty("idAgent", NullValueHandling = NullValueHandling.Ignore)]
        public int? IdAgent { get; set; }
    }

    public class DataModelResponse
    {
        [JsonProperty("toDevice")]
        public DataModel Root { get; set; }
    }

    public class DataModel
    {
        [JsonProperty("dataUrl")]
        public string DataUrl { get; set; }
        [JsonProperty("DBFileName")]
        public string DBFileName { get; set; }
        [JsonProperty("md5")]
        public string MD5 { get; set; }
    }
}
