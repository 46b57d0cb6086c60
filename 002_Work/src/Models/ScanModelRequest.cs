/*
 * Request carrying a technician id and an action; InitializeRequest sets only the inherited Action
 * and leaves IdTechnician as it is.
 */
using Newtonsoft.Json;

namespace Work.Models
{
    public class ScanModelRequest : BaseActionModelRequest
    {
        [JsonProperty("idTechnician")]
        public int IdTechnician { get; set; }

        #region Methods
        public void InitializeRequest(string action)
        {
            Action = action;
        }
        #endregion
    }
}
