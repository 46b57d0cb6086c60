/*
 * Maps the backend's version record, including an update message, a link and a flag for whether
 * the update is mandatory.
 */
using System;
using Newtonsoft.Json;

namespace Work
{
    public class VersionModel
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("build")]
        public int Build { get; set; }
        [JsonProperty("os")]
        public string OS { get; set; }
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("mandatory_upd")]
        public string mandatory_upd { get; set; }
        [JsonProperty("message_upd")]
        public string Message { get; set; }
        [JsonProperty("url_upd")]
        public string Url { get; set; }

        /// <summary>
        /// True only for exactly 1; null, empty, 0 or true all give false.
        /// </summary>
        public bool Mandatory
        {
            get
            {
                if (!string.IsNullOrEmpty(mandatory_upd) && mandatory_upd == "1") return true;
                return false;
            }
        }
    }
}
