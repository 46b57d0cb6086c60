/*
 * Response whose "toDevice" object holds a "processingprojectdetail" list, each entry a project
 * with its nested ScanModel rows.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Work.Models
{
    public class ScanModelResponse : BaseActionModelResponse
    {
        [JsonProperty("toDevice")]
        public ScanModelData Root { get; set; }  
    }
    
    public class ScanModelData
    {
        [JsonProperty("processingprojectdetail")]
        public List<ProcessingProjectDetailModel> Data { get; set; }
    }
}
