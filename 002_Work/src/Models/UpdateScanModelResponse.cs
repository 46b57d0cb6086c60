/*
 * Response whose "toDevice" field is read as one message string.
 */
using Newtonsoft.Json;

namespace Work.Models
{
    public class UpdateScanModelResponse : BaseActionModelResponse
    {
        [JsonProperty("toDevice")]
        public string ResponseMessage { get; set; }
    }
}
