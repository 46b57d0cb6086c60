/*
 * Navigates for the job selector by pushing pages onto the navigation stack of the view's current
 * page, and logs out after a confirmation dialog. Each method reads CurrentPage when called.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Work.Logic.JobSelector
{
    public class JobSelectorRouter : IJobSelectorRouter
    {
        private IJobSelectorView _view;

        public JobSelectorRouter(IJobSelectorView view)
        {
            _view = view;
        }

        public async Task GoToJobsPage()
        {
            await _view.CurrentPage.Navigation.PushAsync(new HomePage()).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task GoToScanPage()
        {
            await _view.CurrentPage.Navigation.PushAsync(new PhasesPage(Models.WorkTypeEnum.SCAN)).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task GoToProjectSelectorPage()
        {
            await _view.CurrentPage.Navigation.PushAsync(new ProjectSelectorPage()).ConfigureAwait(continueOnCapturedContext: false);
        }

        public async Task Logout()
        {
            // The dialog returns true only for the confirm button, so cancelling leaves the
            // session and page untouched.
            if (await _view.CurrentPage.DisplayAlert("Attenzione", "Vuoi effettuare il logout?", "Conferma", "Annulla").ConfigureAwait(false))
            {
                // ConfigureAwait(false) above lets the continuation run off the UI thread, so
                // clearing the session and swapping the root page are posted back to the main
                // thread.
                Device.BeginInvokeOnMainThread(() => {
                    SessionManager.Instance.ClearSavedData();
                    // Replacing MainPage discards the whole navigation stack, so back navigation
                    // cannot reach the logged-in pages.
                    Application.Current.MainPage = new NavigationPage(new LoginPageView());
                });
            }
        }
    }
}
