/*
 * Returns from the scan page by first resetting the session's selected processing id to 0, then
 * popping the current page.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Work.Logic
{
    public class ScanRouter : IScanRouter
    {
        IScanView _view;

        public ScanRouter(IScanView view)
        {
            _view = view;
        }

        public async Task GoBack()
        {
            SessionManager.Instance.SelectedIdProcessing = 0;
            await _view.CurrentPage.Navigation.PopAsync().ConfigureAwait(false);
        }        
    }
}
