/*
 * A string key-value pair that Json.NET writes as "key" and "value", with a fresh GUID text as
 * each instance's Id.
 */
using System;
using Newtonsoft.Json;

namespace Work
{
    public class RealmDictionary
    {
        public RealmDictionary()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
