/*
 * Navigates from the login view's page to a new JobSelectorPage by calling PushSingleAsync with
 * true.
 */
using System;
using Work.Logic.JobSelector;
using Xamarin.Forms;


namespace Work
{
    class LoginRouter : ILoginRouter
    {
        private ILoginView _view;

        public LoginRouter(ILoginView view)
        {
            _view = view;
        }

        public async void GoToHome()
        {
            await _view.CurrentPage.Navigation.PushSingleAsync(new JobSelectorPage(), true);
        }
    }
}
