/*
 * Navigates from the project selector using the page the view currently shows, pushing the scan
 * page or popping back.
 */
using System.Threading.Tasks;

using Xamarin.Forms;

namespace Work.Logic
{
    public class ProjectSelectorRouter : IProjectSelectorRouter
    {
        private IProjectSelectorView _view;

        public ProjectSelectorRouter(IProjectSelectorView view)
        {
            _view = view;
        }

        public async Task GoBack()
        {
            // Cleared before the pop starts, so the selected project detail is already null when
            // the previous page shows.
            SessionManager.Instance.SelectedProjectDetail = null;

            await _view.CurrentPage.Navigation.PopAsync(true).ConfigureAwait(false);
        }

        public async Task GoToScanPage()
        {
            await _view.CurrentPage.Navigation.PushSingleAsync(new ScanPage(), true).ConfigureAwait(false);
        }
    }
}
