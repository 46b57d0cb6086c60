/*
 * Request that sends one row's verified quantity; InitializeRequest fills the action, the
 * session's technician id and the row's IdProcessingProjectDetail.
 */
using Newtonsoft.Json;

namespace Work.Models
{
    public class UpdateScanModelRequest : BaseActionModelRequest
    {
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }

        [JsonProperty("idProcessingProjectDetail")]
        public int IdProcessingProjectDetail { get; set; }

        [JsonProperty("qtVerified")]
        public int QtVerified { get; set; }

        #region Methods
        public void InitializeRequest(string action, ScanModel model)
        {
            Action = action;
            IdTechnician = SessionManager.Instance.TechnicianId;
            IdProcessingProjectDetail = model.IdProcessingProjectDetail;
            // A row whose QuantityVerified is still null is sent as 0.
            QtVerified = model.QuantityVerified.HasValue ? model.QuantityVerified.Value : 0;
        }
        #endregion
    }
}
