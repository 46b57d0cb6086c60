/*
 * Loads the technician's processing-project details from the remote work service and reports the
 * result to the presenter. On success it replaces the session's project details, clears the
 * selected scans and resets the selected processing id to 0 before notifying; on error it passes
 * the error on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Work.Models;
using Xamarin.Forms.Internals;

namespace Work
{
    internal class PhasesInteractor: IPhasesInteractor
    {
        private IPhasesOutputActionPresenter _presenter;

        public PhasesInteractor(IPhasesOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        public async void GetProjectData()
        {
            // ConfigureAwait(true) resumes on the captured context, so the presenter callbacks
            // below run there.
            Outcome<ScanModelResponse, ProcessingException> response = await RemoteDataManager.Instance.WorkDataService.GetProcessingProjectDetailList(SessionManager.Instance.Technician).ConfigureAwait(true);

            switch (response.Event)
            {
                case OutcomeEvents.success:
                    SessionManager.Instance.ProjectDetails.Clear();
                    SessionManager.Instance.ProjectDetails.AddRange(response.Element.Root.Data);
                    SessionManager.Instance.SelectedProjectScans.Clear();
                    SessionManager.Instance.SelectedIdProcessing = 0;
                    _presenter.ActionGetProjectDataCompleted(response.Element);
                    break;
                case OutcomeEvents.error:
                    _presenter.ActionGetProjectDataCompleted(response.Error);
                    break;
            }
        }


    }
}
