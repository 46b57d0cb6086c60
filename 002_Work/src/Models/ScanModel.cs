/*
 * Carries one processing row of a project, read from JSON with the generic detail1 to detail6
 * fields mapped to named properties. QuantityVerified stays null until set; the computed members
 * compare it with Quantity and turn IsSelected and JobOrder into colours and labels for display.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Work.Models
{
    public class ScanModel
    {
        [JsonProperty("idProcessingProjectDetail")]
        public int IdProcessingProjectDetail { get; set; }

        [JsonProperty("idProcessing")]
        public int IdProcessing { get; set; }

        [JsonProperty("codeProcessing")]
        public string CodeProcessing { get; set; }

        [JsonProperty("descriptionProcessing")]
        public string DescriptionProcessing { get; set; }

        [JsonProperty("order")]
        public int JobOrder { get; set; }

        [JsonProperty("detail1")]
        public string DetailCode { get; set; }

        [JsonProperty("detail2")]
        public string DetailPart { get; set; }

        [JsonProperty("detail3")]
        public string DetailWidth { get; set; }

        [JsonProperty("detail4")]
        public string DetailMaterial { get; set; }

        [JsonProperty("detail5")]
        public string DetailExtra1 { get; set; }

        [JsonProperty("detail6")]
        public string DetailExtra2 { get; set; }

        [JsonProperty("qt")]
        public int Quantity { get; set; }

        [JsonProperty("qtVerified")]
        public int? QuantityVerified { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// Has no JsonIgnore, so it is also written when the model is serialized; it is true only
        /// while QuantityVerified is null.
        /// </summary>
        public bool JobOrderNeedsSelection { get { return QuantityVerified == null ? true : false; } }

        [JsonIgnore]
        public bool IsSelected { get; set; }
        [JsonIgnore]
        public Color AssignedBackgroundColor { get { return !IsSelected ? Color.Transparent : Color.FromHex("#006314"); } }
        [JsonIgnore]
        public Color AssignedTextColor { get { return !IsSelected ? Color.FromHex("#3B3B3B") : Color.FromHex("#000000"); } }

        [JsonIgnore]
        public Color ScanBackgroundColor
        {
            get
            {
                // Worked cases with Quantity 10: null gives Transparent, 10 gives ForestGreen, 12
                // gives OrangeRed and 7 gives Orange.
                if (QuantityVerified == null)
                    return Color.Transparent;
                else
                {
                    if (QuantityVerified == Quantity)
                        return Color.ForestGreen;
                    else if (QuantityVerified > Quantity)
                        return Color.OrangeRed;
                    else
                        return Color.Orange;
                }
            }
        }
        /// <summary>
        /// A new five-item list is built on each read.
        /// </summary>
        [JsonIgnore]
        public List<string> JobOrderNames { get { return new List<string>() { "Prima", "Seconda", "Terza", "Quarta", "Quinta" }; } }

        /// <summary>
        /// JobOrder 1 to 5 maps to index JobOrder - 1, so 3 gives "Terza"; 0, negatives and
        /// anything above 5 give "N/A".
        /// </summary>
        [JsonIgnore]
        public string JobOrderName { get { return JobOrder > 0 && JobOrder <= JobOrderNames.Count ? JobOrderNames[JobOrder - 1] : "N/A"; } }
    }
}
