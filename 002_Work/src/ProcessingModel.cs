/*
 * Models the processing lookup for a technician. GenerateProcessingRequest builds the request from
 * an action and a technician id, and the reply's toDevice object lists processing entries, each
 * with its resources. The entry and resource classes both derive a display colour from whether a
 * technician id is assigned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace Work
{
    public class ProcessingModelsRequest : BaseActionModelRequest
    {
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }

        /// <summary>
        /// Only Action and IdTechnician are set here; the token and app path come from the base
        /// constructor.
        /// </summary>
        public static ProcessingModelsRequest GenerateProcessingRequest(string action, int idTechnician)
        {
            return new ProcessingModelsRequest()
            {
                Action = action,
                IdTechnician = idTechnician
            };
        }
    }

    public class ProcessingModelResponse
    {
        [JsonProperty("toDevice")]
        public ProcessingRootModel Root { get; set; }
    }

    public class ProcessingRootModel
    {
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("response")]
        public string Response { get; set; }

        [JsonProperty("processing")]
        public List<ProcessingModel> ProcessingModelList { get; set; }

        public ProcessingRootModel()
        {
            // Created up front, so a reply without a processing key leaves an empty list rather
            // than null.
            ProcessingModelList = new List<ProcessingModel>();
        }
    }

    public class ProcessingModel
    {
        [JsonProperty("idProcessing")]
        public int IdProcessing { get; set; }
        [JsonProperty("idTechnician")]
        public int? Idtechnician { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// Has no setter, so Json.NET adds the resource items into the list made by the
        /// constructor.
        /// </summary>
        [JsonProperty("resource")]
        public IList<ProcessingResource> Resource { get; }

        public ProcessingModel()
        {
            Resource = new List<ProcessingResource>();
        }

        [JsonIgnore]
        public Color AssignedColor
        {
            get
            {
                // Null, zero or negative ids mean unassigned and give Transparent; any positive
                // id, for example 7, gives the fixed hex colour.
                if (Idtechnician == null || Idtechnician <= 0) return Color.Transparent;

                return Color.FromHex("#009E20");
            }
        }
    }

    public class ProcessingResource
    {
        [JsonProperty("idResource")]
        public int? IdResource { get; set; }
        [JsonProperty("idTechnician")]
        public int? Idtechnician { get; set; }
        [JsonProperty("codeResource")]
        public string CodeResource { get; set; }
        [JsonProperty("descriptionResource")]
        public string DescriptionResource { get; set; }

        [JsonIgnore]
        public Color AssignedColor
        {
            get
            {
                // Same rule as ProcessingModel.AssignedColor, applied to the resource's own
                // technician id.
                if (Idtechnician == null || Idtechnician <= 0) return Color.Transparent;

                return Color.FromHex("#009E20");
            }
        }
    }
}
