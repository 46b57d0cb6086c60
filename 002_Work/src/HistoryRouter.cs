/*
 * Navigates back from the history screen by popping the view's current page off its navigation
 * stack.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;

namespace Work {
    class HistoryRouter : IHistoryRouter {

        IHistoryView _view;
        
        public HistoryRouter( IHistoryView view ) {
            _view = view;
        }
        
        public async Task GoBack()
        {
            await _view.CurrentPage.Navigation.PopAsync();
        }
    }
}
