/*
 * Forwards the job selector's user actions to a router built from the same view, and creates an
 * interactor that gets this presenter back as its output. Each action method awaits one router
 * call and returns nothing to its caller.
 */
using Work.Models;
using Xamarin.Essentials;
using System;
using Rg.Plugins.Popup.Services;
using Microsoft.AppCenter.Analytics;

namespace Work.Logic.JobSelector
{
    public class JobSelectorPresenter : IJobSelectorInputActionPresenter, IJobSelectorOutputActionPresenter, IJobSelectorDataPresenter
    {
        private JobSelectorInteractor _interactor;
        private IJobSelectorRouter _router;
        private IJobSelectorView _view;

        public JobSelectorPresenter(IJobSelectorView view)
        {
            _view = view;
            // The router shares the view so it can navigate from the view's current page.
            _router = new JobSelectorRouter(view);
            _interactor = new JobSelectorInteractor(this);
        }

        public async void ActionLogout()
        {
            await _router.Logout();
        }

        public async void ActionOpenJobsPage()
        {
            await _router.GoToJobsPage();
        }

        public async void ActionOpenScanPage()
        {
            await _router.GoToScanPage();
        }

        public async void ActionOpenProjectSelectorPage()
        {
            await _router.GoToProjectSelectorPage();
        }
    }
}
