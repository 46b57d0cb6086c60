/*
 * Home-screen presenter that links the view, a HomeInteractor and a HomeRouter. Input actions
 * start the view's activity indicator and ask the interactor for data. The interactor then calls
 * back the success or error methods here, which stop the indicator. On success, these methods
 * replace the view's processing list or the session's project list, and the project path then
 * navigates to the phases page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Work.Managers;

namespace Work
{
    #region Home View Presenter

    internal class HomePresenter : IHomeInputActionPresenter, IHomeOutputActionPresenter, IHomeDataPresenter
    {
        private IHomeView _view;
        private IHomeRouter _router;
        private IHomeInteractor _interactor;

        public HomePresenter(IHomeView view)
        {
            _view = view;
            _router = new HomeRouter(view);
            // The interactor is given this instance, so its result callbacks return here.
            _interactor = new HomeInteractor(this);
        }

        public ObservableCollection<ProcessingModel> ProcessingList { get; set; }
        public ObservableCollection<ProcessingResource> ProcessingResourceList { get; set; }
        public bool IsProcessingActivitySelected { get; set; }
        public bool IsResourceSelectionVisible { get; set; }
        public string SelectedInfoText { get; set; }

        #region Input Actions

        public void ActionGetProcessingList()
        {
            _view.StartActivityIndicator();
            // The returned task is not awaited, so this method returns at once and the result
            // arrives only through the callbacks.
            _interactor.GetProcessingList(SessionManager.Instance.Technician);
        }
        
        public void ActionGetProcessingListSuccess(List<ProcessingModel> processingModelList)
        {
            // The view receives a new collection instead of an edited copy of its old one.
            _view.ProcessingList = new ObservableCollection<ProcessingModel>(processingModelList);
            _view.StopActivityIndicator();
        }

        public void ActionGetProcessingListError(ProcessingException error)
        {
            // On error, the indicator is stopped and nothing is shown to the user.
            _view.StopActivityIndicator();
        }

        public void ActionGetProjectList()
        {
            // As for the processing list, the indicator runs until the success or error callback
            // stops it.
            _view.StartActivityIndicator();
            _interactor.GetProjectList(SessionManager.Instance.Technician, SessionManager.Instance.SelectedProcessingData, SessionManager.Instance.SelectedProcessingResource);
        }

        public void ActionGetProjectListSuccess(List<ProjectModel> projectList)
        {
            // The session list is cleared and refilled in place, so any holder of that same list
            // object sees the new projects before navigation happens.
            SessionManager.Instance.CurrentProjectsList.Clear();
            SessionManager.Instance.CurrentProjectsList.AddRange(projectList);
            _view.StopActivityIndicator();
            _router.GoToPhasesPage();
        }

        public void ActionGetProjectListError(ProcessingException e)
        {
            _view.StopActivityIndicator();
        }

        public void ActionOpenPhasePage()
        {
            // No fetch happens here; the phases page uses whatever CurrentProjectsList already
            // holds.
            _router.GoToPhasesPage();
        }

        public void ActionOpenHistoryPage(WorkStatus status)
        {
            _router.GoToHistoryPage(status);
        }

        public void ActionBack()
        {
            _router.GoBack();
        }

        #endregion
    }

    #endregion
}
