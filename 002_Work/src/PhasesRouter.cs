/*
 * Navigates for the phases screen on the view's current page: it pops back or pushes the manual
 * work, timer work or project selector page. The manual work page gets a new request built from
 * the session's selected technician, processing, resource and project, dated today.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Work
{
    internal class PhasesRouter: IPhasesRouter
    {
        IPhasesView _view;

        public PhasesRouter(IPhasesView view)
        {
            _view = view;
        }

        public async Task GoBack()
        {
            // Pops with animation; because of ConfigureAwait(false) the rest may run off the UI
            // context.
            await _view.CurrentPage.Navigation.PopAsync(true).ConfigureAwait(false);
        }

        public async Task GoToManualWorkPage()
        {
            INavigation nav = _view.CurrentPage.Navigation;
            // Technician, processing and project must be selected; the resource is optional, and
            // its fields stay null without one.
            TechnicianProjectRequest request = new TechnicianProjectRequest
            {
                IdTechnician = SessionManager.Instance.Technician.IdTechnician,
                IdProcessing = SessionManager.Instance.SelectedProcessingData.IdProcessing,
                IdResource = SessionManager.Instance.SelectedProcessingResource?.IdResource,
                IdProject = SessionManager.Instance.SelectedProjectData.IdProject,
                CodeProcessing = SessionManager.Instance.SelectedProcessingData.Code,
                CodeResource = SessionManager.Instance.SelectedProcessingResource?.CodeResource,
                CodeProject = SessionManager.Instance.SelectedProjectData.Code,
                DescriptionProcessing = SessionManager.Instance.SelectedProcessingData.Description,
                DescriptionResource = SessionManager.Instance.SelectedProcessingResource?.DescriptionResource,
                DescriptionProject = SessionManager.Instance.SelectedProjectData.Description,
                Date = DateTime.Now.ToDbDate()
            };
            // Passing false opens the page in insert mode, so confirming there creates a new
            // entry.
            await nav.PushSingleAsync(new ManualWorkPage(request, false), true).ConfigureAwait(false);
        }

        public async Task GoToTimerWorkPage()
        {
            await _view.CurrentPage.Navigation.PushSingleAsync(new WorkPage(), true).ConfigureAwait(false);
        }

        public async Task GoToSelectProjectPage()
        {
            await _view.CurrentPage.Navigation.PushSingleAsync(new Work.Logic.ProjectSelectorPage(), true).ConfigureAwait(true);
        }

    }
}
