/*
 * Declares the asynchronous work-service contract and three enums shared across the Work
 * namespace. Processing, scan and project-list methods report failures as ProcessingException,
 * while technician project history and work submission report WorkException, so callers handle a
 * different error type per method group. Most queries take a TechnicianModel; the scan update
 * takes a ScanModel instead.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Work.Models;

namespace Work
{
    public interface IWorkService
    {
        Task<Outcome<List<ProcessingModel>, ProcessingException>> GetProcessingList(TechnicianModel technicianModel);

        Task<Outcome<ScanModelResponse, ProcessingException>> GetProcessingProjectDetailList(TechnicianModel technicianModel);

        Task<Outcome<UpdateScanModelResponse, ProcessingException>> UpdateProcessingProjectDetailList(ScanModel data);

        /// <summary>
        /// processingResource defaults to null, so callers may omit it.
        /// </summary>
        Task<Outcome<List<ProjectModel>, ProcessingException>> GetProjectList(TechnicianModel technicianModel, ProcessingModel processingData, ProcessingResource processingResource = null);

        Task<Outcome<TechnicianProjectHistoryResponse, WorkException>> GetTechnicianProjectHistory(TechnicianProjectHistoryRequest data);

        Task<Outcome<TechnicianProjectResponse, WorkException>> SendTechnicianProjectWork(TechnicianProjectRequest projectData);

        Task<Outcome<TechnicianProjectResponse, WorkException>> UpdateTechnicianProjectWork(TechnicianProjectUpdateRequest data);
    }

    public enum OutcomeDataEvents
    {
        onlineSuccess,
        backupSuccess,
        error,
    }

    public enum OutcomeEvents
    {
        success,
        error
    }

    public enum WorkStatus
    {
        ACTIVE,
        CLOSED,
    }
}
