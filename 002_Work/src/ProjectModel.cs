/*
 * Carries the project and time-entry traffic for a technician. ProjectRequest is filled from the
 * technician and a chosen processing and resource, and its reply lists ProjectModel entries whose
 * computed colours and lock image drive the display. TechnicianProjectRequest is a self-contained
 * time entry: it serializes only its JSON-named members, stamps itself with a new id, token, app
 * path and update time on construction, and formats its stored date and times for display. The
 * update, history and response classes reuse the shared base types.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace Work
{
    public class ProjectRequest : BaseActionModelRequest
    {
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }
        [JsonProperty("idProcessing")]
        public int IdProcessing { get; set; }
        [JsonProperty("idResource")]
        public int? IdResource { get; set; }

        //Helper methods
        public void InitializeRequest(string action, TechnicianModel technician, ProcessingModel processingData, ProcessingResource processingResource = null)
        {
            // If technician or processingData is null, the exception goes to Work.App.TrackError
            // and the method returns with no field changed; a null resource only leaves IdResource
            // null.
            try
            {
                if (technician == null) throw new ArgumentNullException(nameof(technician));
                if (processingData == null) throw new ArgumentNullException(nameof(processingData));

                this.Action = action;
                this.IdTechnician = technician.IdTechnician;
                this.IdProcessing = processingData.IdProcessing;
                this.IdResource = processingResource?.IdResource;
            }
            catch (ArgumentNullException e)
            {
                // Work.App is spelled out because inside this class App names the inherited string
                // property.
                Work.App.TrackError(e);
                return;
            }
        }
    }

    public class ProjectResponse
    {
        [JsonProperty("toDevice")]
        public ProjectResponseData Root { get; set; }
    }

    public class ProjectResponseData : BaseActionModelResponse
    {
        [JsonProperty("project")]
        public List<ProjectModel> Projects { get; set; }

        public ProjectResponseData()
        {
            // Starts empty, so a reply without a project key still gives a list.
            Projects = new List<ProjectModel>();
        }
    }

    public class ProjectModel
    {
        [JsonProperty("idProject")]
        public int IdProject { get; set; }
        [JsonProperty("idTechnician")]
        public int? Idtechnician { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("descriptionCustomer")]
        public string DescriptionCustomer { get; set; }
        [JsonProperty("active")]
        public string Active { get; set; }
        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }

        [JsonIgnore]
        public Color AssignedBackgroundColor
        {
            get
            {
                // Selection wins: a selected project always gets #006314 whatever its technician,
                // while unselected ones follow the assigned rule, Transparent for a null or
                // non-positive id.
                if (!IsSelected)
                {
                    if (Idtechnician == null || Idtechnician <= 0) return Color.Transparent;

                    return Color.FromHex("#009E20");
                }

                return Color.FromHex("#006314");
            }
        }
        [JsonIgnore]
        public Color AssignedTextColor
        {
            get
            {
                // Only IsSelected matters here; the technician id has no effect on the text
                // colour.
                if (!IsSelected) return Color.FromHex("#3B3B3B");

                return Color.FromHex("#000000");
            }
        }

        [JsonIgnore]
        public ImageSource ActiveImage
        {
            get
            {
                // Any Active value other than 0 shows the open lock, so 1 and an empty string both
                // do; Active must not be null.
                if (!Active.Equals("0", StringComparison.InvariantCultureIgnoreCase)) return ImageSource.FromFile("lock_open.png");

                return ImageSource.FromFile("lock_closed.png");
            }
        }
    }

    /// <summary>
    /// Opt-in serialization: only members marked JsonProperty reach the JSON, so Id, Sent and the
    /// computed display properties stay local.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TechnicianProjectRequest
    {
        /// <summary>
        /// Set to a new GUID in the constructor and never read from JSON, so a deserialized entry
        /// gets a fresh Id each time.
        /// </summary>
        [JsonIgnore]
        public string Id { get; set; }
        [JsonProperty("action")]
        public string Action { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("app")]
        public string App { get; set; }

        [JsonProperty("idTechnicianProject")]
        public int IdTechnicianProject { get; set; }
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }
        [JsonProperty("idProject")]
        public int IdProject { get; set; }
        [JsonProperty("idProcessing")]
        public int IdProcessing { get; set; }
        [JsonProperty("idResource")]
        public int? IdResource { get; set; }
        [JsonProperty("codeProcessing")]
        public string CodeProcessing { get; set; }
        [JsonProperty("codeResource")]
        public string CodeResource { get; set; }
        [JsonProperty("codeProject")]
        public string CodeProject { get; set; }
        [JsonProperty("descriptionProcessing")]
        public string DescriptionProcessing { get; set; }
        [JsonProperty("descriptionResource")]
        public string DescriptionResource { get; set; }
        [JsonProperty("descriptionProject")]
        public string DescriptionProject { get; set; }
        [JsonProperty("date")]
        public string Date { get; set; }
        /// <summary>
        /// Times stay as strings here, unlike the integer fromTime and toTime of
        /// TechnicianProjectUpdateRequest.
        /// </summary>
        [JsonProperty("fromTime")]
        public string FromTime { get; set; }
        [JsonProperty("toTime")]
        public string ToTime { get; set; }

        [JsonProperty("time")]
        public int Time { get; set; }
        [JsonProperty("time2")]
        public int Time2 { get; set; }
        [JsonProperty("note")]
        public string Note { get; set; }
        [JsonProperty("noteProject")]
        public string NoteProject { get; set; }
        
        [JsonProperty("break")]
        public IList<TechnicianBreakModel> Break { get; set; }

        /// <summary>
        /// Not serialized, so this flag lives only in the local copy.
        /// </summary>
        [JsonIgnore]
		public bool Sent { get; set; }

		[JsonProperty("updatedDate")]
		public string UpdatedDate { get; set; }
		[JsonProperty("updatedTime")]
		public string UpdatedTime { get; set; }
		[JsonIgnore]
		public string UpdatedAt
		{
			get
			{
				// Without an update date the current time is used, so the value changes on each
				// read.
				if(UpdatedDate == null) return DateTime.Now.ToIntString();
				return UpdatedDate.DateTimeStringConvert(UpdatedTime).ToIntString();
			}
		}

		[JsonIgnore]
        public string DateFormatted => Date.ToDateString();


        [JsonIgnore]
        public string FromTimeFormatted
        {
            get
            {
                if (!FromTime.ToTime().HasValue) return string.Empty;

                var ts = FromTime.ToTime().Value;

                // Pads single digits, so 7 hours 5 minutes becomes 07:05; only the Hours component
                // is used, so whole days in the span are dropped.
                var hours = ts.Hours < 10 ? string.Format(CultureInfo.CurrentCulture, $"0{ts.Hours}") : $"{ts.Hours}";
                var minutes = ts.Minutes < 10 ? string.Format(CultureInfo.CurrentCulture, $"0{ts.Minutes}") : $"{ts.Minutes}";

                return string.Format(CultureInfo.CurrentCulture, $"{hours}:{minutes}");
            }
        }

        [JsonIgnore]
        public string ToTimeFormatted
        {
            get
            {
                // Same formatting as FromTimeFormatted; an unparsable ToTime gives an empty
                // string.
                if (!ToTime.ToTime().HasValue) return string.Empty;

                var ts = ToTime.ToTime().Value;

                var hours = ts.Hours < 10 ? string.Format(CultureInfo.CurrentCulture, $"0{ts.Hours}") : $"{ts.Hours}";
                var minutes = ts.Minutes < 10 ? string.Format(CultureInfo.CurrentCulture, $"0{ts.Minutes}") : $"{ts.Minutes}";

                return string.Format(CultureInfo.CurrentCulture, $"{hours}:{minutes}");
            }
        }

        /// <summary>
        /// Reads as project | processing - resource, and a null description prints as empty.
        /// </summary>
        [JsonIgnore]
        public string WorkInfoText => string.Format(CultureInfo.CurrentCulture, "{0} | {1} - {2}", DescriptionProject, DescriptionProcessing, DescriptionResource);

        /// <summary>
        /// Json.NET also runs this when reading, so history entries get a new Id and the current
        /// token and app path unless the JSON supplies token, app, updatedDate and updatedTime.
        /// </summary>
        public TechnicianProjectRequest()
        {
            Id = Guid.NewGuid().ToString();
            Token = ClientConstants.BaseEndpoint.token;
            App = ClientConstants.BaseEndpoint.appPath;

            UpdatedDate = DateTime.Now.ToDbDate();
            UpdatedTime = DateTime.Now.ToDbTimeString();
        }

        /// <summary>
        /// Sets only Action; the other fields must be filled by the caller.
        /// </summary>
        public void InitializeRequest(string action)
        {
            Action = action;
        }

        /// <summary>
        /// Restamps the update date and time with the current time, in the same DB formats as the
        /// constructor.
        /// </summary>
        public void SetUpdateDate()
		{
			UpdatedDate = DateTime.Now.ToDbDate();
			UpdatedTime = DateTime.Now.ToDbTimeString();
		}
    }

    /// <summary>
    /// Opt-in like TechnicianProjectRequest, so only IdProjectRequest, time, start and end are
    /// written; Id stays local and is new for each instance.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TechnicianBreakModel
    {
        [JsonIgnore]
        public string Id { get; set; }
        [JsonProperty("IdProjectRequest")]
        public string IdProjectRequest { get; set; }
        [JsonProperty("time")]
        public int Time { get; set; }
        [JsonProperty("start")]
        public string Start { get; set; }
        [JsonProperty("end")]
        public string End { get; set; }

        public TechnicianBreakModel()
        {
            Id = Guid.NewGuid().ToString();
        }
    }

    /// <summary>
    /// Unlike TechnicianProjectRequest this inherits token and app from the base and sends fromTime
    /// and toTime as integers.
    /// </summary>
    public class TechnicianProjectUpdateRequest : BaseActionModelRequest
    {
        [JsonProperty("idTechnicianProject")]
        public int IdTechnicianProject { get; set; }
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }
        [JsonProperty("idProject")]
        public int IdProject { get; set; }
        [JsonProperty("idProcessing")]
        public int IdProcessing { get; set; }
        [JsonProperty("idResource")]
        public int? IdResource { get; set; }
        [JsonProperty("date")]
        public string Date { get; set; }
        [JsonProperty("time")]
        public int Time { get; set; }
        [JsonProperty("time2")]
        public int Time2 { get; set; }
        [JsonProperty("fromTime")]
        public int FromTime { get; set; }
        [JsonProperty("toTime")]
        public int ToTime { get; set; }
        [JsonProperty("note")]
        public string Note { get; set; }

        public void InitializeRequest(string action)
        {
            Action = action;
        }
    }

    public class TechnicianProjectHistoryRequest : BaseActionModelRequest
    {
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }
        [JsonProperty("n")]
        public int NumberOfResults { get; set; }

        public void InitializeRequest(string action)
        {
            Action = action;
        }
    }

    /// <summary>
    /// Adds nothing, so the reply is read as the base response, message and date only.
    /// </summary>
    public class TechnicianProjectResponse : BaseActionModelResponse
    {
    }

    /* DATA MODELS */
    public class TechnicianProjectHistoryResponse
    {
        [JsonProperty("toDevice")]
        public TechnicianProjectHistoryData Root { get; set; }
    }

    public class TechnicianProjectHistoryData : BaseActionModelResponse
    {
        /// <summary>
        /// Each entry is deserialized through TechnicianProjectRequest's constructor, so its Id and
        /// timestamp rules apply here too.
        /// </summary>
        [JsonProperty("technicianproject")]
        public List<TechnicianProjectRequest> TechnicianProjectsList { get; set; }
    }
}
