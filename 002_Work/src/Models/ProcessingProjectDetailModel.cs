/*
 * Holds one project as read by Newtonsoft.Json, with its processing steps nested as ScanModel rows
 * under "processing". The JsonIgnore members are computed for display only: IsSelected switches
 * the background and text to fixed hex colours, and ActiveImage turns ActiveProject into a lock
 * icon.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Work.Models
{
    public class ProcessingProjectDetailModel
    {
        [JsonProperty("idProject")]
        public int IdProject { get; set; }

        [JsonProperty("codeProject")]
        public string CodeProject { get; set; }

        [JsonProperty("descriptionProject")]
        public string DescriptionProject { get; set; }

        [JsonProperty("activeProject")]
        public string ActiveProject { get; set; }

        [JsonProperty("noteProject")]
        public string NoteProject { get; set; }

        [JsonProperty("processing")]
        public List<ScanModel> Processing { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }
        [JsonIgnore]
        public Color AssignedBackgroundColor { get { return !IsSelected ? Color.Transparent : Color.FromHex("#006314"); } }
        [JsonIgnore]
        public Color AssignedTextColor { get { return !IsSelected ? Color.FromHex("#3B3B3B") : Color.FromHex("#000000"); } }

        [JsonIgnore]
        public ImageSource ActiveImage
        {
            get
            {
                // Only the exact string "0" gives the closed lock; any other value, such as "1",
                // gives the open lock.
                return !ActiveProject.Equals("0", StringComparison.InvariantCultureIgnoreCase)
                    ? ImageSource.FromFile("lock_open.png")
                    : ImageSource.FromFile("lock_closed.png");
            }
        }
    }
}
