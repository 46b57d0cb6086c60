/*
 * Four thin services forward each call unchanged to the matching remote and return its Outcome as
 * given. WorkService adds one step for the processing list and the project list. On a success
 * outcome it deletes the stored table in the local SQLite database and inserts the new list, so
 * the database holds the last list the server returned. On an error outcome the database is left
 * untouched.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Work.Managers;
using Work.Models;

namespace Work
{
    /// <summary>
    /// Login calls, handed on to the remote.
    /// </summary>
    public class LoginDataService : ILoginDataService
    {
        private readonly ILoginDataService _remote;

        /// <summary>
        /// Takes the concrete remote, which implements the same interface, and keeps it behind that
        /// interface, so each method is a one-line forward.
        /// </summary>
        public LoginDataService(LoginRemote remote)
        {
            _remote = remote;
        }

        public Task<Outcome<TechnicianModel, LoginException>> DoLogin(LoginViewModel loginAuthModel) => _remote.DoLogin(loginAuthModel);
    }

    /// <summary>
    /// Parameter and app information calls, handed on to the remote.
    /// </summary>
    public class ParameterDataService : IParameterDataService
    {
        private readonly IParameterDataService _remote;

        public ParameterDataService(ParameterRemote remote)
        {
            _remote = remote;
        }

        public Task<Outcome<List<ParameterDataModel>, ParameterException>> GetParameter() => _remote.GetParameter();
        public Task<Outcome<AppDataModel, ParameterException>> GetAppInfo() => _remote.GetAppInfo();
    }

    /// <summary>
    /// Version calls, handed on to the remote.
    /// </summary>
    public class VersionDataService : IVersionDataService
    {
        private readonly IVersionDataService _remote;

        public VersionDataService(VersionRemote remote)
        {
            _remote = remote;
        }

        public Task<Outcome<VersionModel, ParameterException>> GetVersionData() => _remote.GetVersionData();
    }

    /// <summary>
    /// Work calls, handed on to the remote. The activities and projects that come back are kept
    /// in the local database, where they are read while offline.
    /// </summary>
    public class WorkService : IWorkService
    {
        private readonly IWorkService _remote;

        public WorkService(WorkRemote remote)
        {
            _remote = remote;
        }

        public async Task<Outcome<List<ProcessingModel>, ProcessingException>> GetProcessingList(TechnicianModel technicianModel)
        {
            var outcome = await _remote.GetProcessingList(technicianModel);
            // Only success replaces the stored rows; an error outcome, such as no connection,
            // keeps what the previous successful call stored.
            if (outcome.Event == OutcomeEvents.success)
            {
                // Delete runs before insert, so the new list is not appended to the old one.
                DbSqliteManager.Instance.DeleteProcessingModelList();
                DbSqliteManager.Instance.InsertProcessingModelList(outcome.Element);
            }
            return outcome;
        }

        /// <summary>
        /// Scan and technician project results are not stored locally; only the processing and
        /// project lists are.
        /// </summary>
        public Task<Outcome<ScanModelResponse, ProcessingException>> GetProcessingProjectDetailList(TechnicianModel technicianModel) => _remote.GetProcessingProjectDetailList(technicianModel);
        public Task<Outcome<UpdateScanModelResponse, ProcessingException>> UpdateProcessingProjectDetailList(ScanModel data) => _remote.UpdateProcessingProjectDetailList(data);

        public async Task<Outcome<List<ProjectModel>, ProcessingException>> GetProjectList(TechnicianModel technicianModel, ProcessingModel processingData, ProcessingResource processingResource = null)
        {
            // processingResource is passed through as given, null when the caller leaves it out.
            var outcome = await _remote.GetProjectList(technicianModel, processingData, processingResource);
            if (outcome.Event == OutcomeEvents.success)
            {
                // Same replace-on-success step as the processing list, applied to the project
                // table.
                DbSqliteManager.Instance.DeleteProjectModelList();
                DbSqliteManager.Instance.InsertProjectModelList(outcome.Element);
            }
            return outcome;
        }

        public Task<Outcome<TechnicianProjectHistoryResponse, WorkException>> GetTechnicianProjectHistory(TechnicianProjectHistoryRequest data) => _remote.GetTechnicianProjectHistory(data);
        public Task<Outcome<TechnicianProjectResponse, WorkException>> SendTechnicianProjectWork(TechnicianProjectRequest projectData) => _remote.SendTechnicianProjectWork(projectData);
        public Task<Outcome<TechnicianProjectResponse, WorkException>> UpdateTechnicianProjectWork(TechnicianProjectUpdateRequest data) => _remote.UpdateTechnicianProjectWork(data);
    }
}
