/*
 * Navigates from the home screen by pushing the phases, work or history page onto the navigation
 * of the view's current page, or by popping it.
 */
using System;
using System.Threading.Tasks;

namespace Work
{
    internal class HomeRouter : IHomeRouter
    {
        private IHomeView _view;

        public HomeRouter(IHomeView view)
        {
            _view = view;
        }
        
        public async Task GoToPhasesPage()
        {
            // The phases page is always opened in TIMETRACKER mode.
            await _view.CurrentPage.Navigation.PushSingleAsync(new PhasesPage(Work.Models.WorkTypeEnum.TIMETRACKER), true).ConfigureAwait(false);
        }

        public async Task GoToWorkPage()
        {
            await _view.CurrentPage.Navigation.PushSingleAsync(new WorkPage(), true).ConfigureAwait(false);
        }

        public async Task GoToHistoryPage(WorkStatus status)
        {
            await _view.CurrentPage.Navigation.PushSingleAsync(new HistoryPage(status), true).ConfigureAwait(false);
        }

        public async Task GoBack()
        {
           // ConfigureAwait(false) lets the code after the pop continue off the UI context.
           await _view.CurrentPage.Navigation.PopAsync().ConfigureAwait(false);
        }
    }
}
