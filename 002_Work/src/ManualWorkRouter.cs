/*
 * Navigates from the view's current page: going back pops that page, and opening history pushes a
 * new history page for the given status.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Work
{
    class ManualWorkRouter : IManualWorkRouter
    {
        private IManualWorkView _view;

        public ManualWorkRouter(IManualWorkView view)
        {
            _view = view;
        }

        public async Task GoBack()
        {
            await _view.CurrentPage.Navigation.PopAsync();
        }

        public async Task OpenHistoryPage(WorkStatus status)
        {
            await _view.CurrentPage.Navigation.PushAsync(new HistoryPage(status));
        }
    }
}
