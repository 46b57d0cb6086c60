/*
 * Fetches the processing list and the project list for a technician and reports each result
 * through the output presenter's success or error callback. When the session is offline, it reads
 * the list from the local SQLite store and reports success. Otherwise, it awaits the remote
 * work-data service and dispatches on the outcome event.
 */
using System;
using System.Threading.Tasks;
using Work.Managers;

namespace Work
{
    internal class HomeInteractor : IHomeInteractor
    {
        private IHomeOutputActionPresenter _presenter;

        public HomeInteractor(IHomeOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        public async Task GetProcessingList(TechnicianModel technicianModel)
        {
            // Connectivity is checked on every call, and the offline branch has no error callback.
            if (!SessionManager.Instance.IsConnected)
            {
                var processingList = DbSqliteManager.Instance.SelectProcessingModelList();
                _presenter.ActionGetProcessingListSuccess(processingList);
                return;
            }
            var outcome = await RemoteDataManager.Instance.WorkDataService.GetProcessingList(technicianModel);
            // Outcome events other than success and error lead to no callback at all.
            switch (outcome.Event)
            {
                case OutcomeEvents.success:
                    _presenter.ActionGetProcessingListSuccess(outcome.Element);
                    break;
                case OutcomeEvents.error:
                    _presenter.ActionGetProcessingListError(outcome.Error);
                    break;
            }
        }

        public async Task GetProjectList(TechnicianModel technician, ProcessingModel processingData, ProcessingResource processingResource = null)
        {
            if (!SessionManager.Instance.IsConnected)
            {
                // Offline, the technician, processing and resource arguments are ignored, and the
                // whole stored project list is returned.
                var projectList = DbSqliteManager.Instance.SelectProjectList();
                _presenter.ActionGetProjectListSuccess(projectList);
                return;
            }
            var outcome = await RemoteDataManager.Instance.WorkDataService.GetProjectList(technician, processingData, processingResource);
            switch (outcome.Event)
            {
                case OutcomeEvents.success:
                    _presenter.ActionGetProjectListSuccess(outcome.Element);
                    break;
                case OutcomeEvents.error:
                    _presenter.ActionGetProjectListError(outcome.Error);
                    break;
            }
        }
    }
}
