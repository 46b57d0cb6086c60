/*
 * Defines the shared request and response fields for the JSON action calls. Each request derived
 * from BaseActionModelRequest takes its token and app path from ClientConstants.BaseEndpoint when
 * it is constructed, so callers only set Action.
 */
using System;
using Newtonsoft.Json;

namespace Work
{
    public class BaseActionModelRequest
    {
        [JsonProperty("action")]
        public string Action { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("app")]
        public string App { get; set; }

        public BaseActionModelRequest()
        {
            Token = ClientConstants.BaseEndpoint.token;
            App = ClientConstants.BaseEndpoint.appPath;
        }
    }
    public class BaseActionModelResponse
    {
        [JsonProperty("response")]
        public string Response { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("date")]
        public int? DateInt { get; set; }
        [JsonProperty("time")]
        public int? Time { get; set; }
        [JsonIgnore]
        public DateTime? Date
        {
            get
            {
                // A missing date yields null; otherwise the integer's decimal text goes to
                // DateTimeExtensions.ToDate.
                if (DateInt == null) return null;
                return DateTimeExtensions.ToDate(DateInt.ToString());
            }
        }
    }
}
