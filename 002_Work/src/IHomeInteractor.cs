using System.Threading.Tasks;

namespace Work
{
    /// <summary>
    /// IHomeInteractor
    /// </summary>
    internal interface IHomeInteractor
    {
        /// <summary>
        /// Get processing list from server
        /// </summary>
        /// <param name="technicianModel">info related to technician</param>
        /// <returns></returns>
        Task GetProcessingList(TechnicianModel technicianModel);
        
        /// <summary>
        /// Get processing project list
        /// </summary>
        /// <param name="technician">info related to technician</param>
        /// <param name="processingData">info related to selected processing</param>
        /// <param name="processingResource"></param>
        /// <returns></returns>
        Task GetProjectList(TechnicianModel technician, ProcessingModel processingData, ProcessingResource processingResource = null);
    }
}
