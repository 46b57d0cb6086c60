/*
 * Backs the project-selection screen: built from the view, it creates a router on that view and an
 * interactor wired back to itself, holds bindable list and selection state, and turns user actions
 * into session changes or navigation.
 */
using System.Collections.ObjectModel;

using Work.Models;

namespace Work.Logic
{
    public class ProjectSelectorPresenter : IProjectSelectorInputActionPresenter, IProjectSelectorOutputActionPresenter, IProjectSelectorDataPresenter
    {
        private IProjectSelectorView _view;
        private IProjectSelectorRouter _router;
        private IProjectSelectorInteractor _interactor;

        public ProjectSelectorPresenter(IProjectSelectorView view)
        {
            _view = view;
            _router = new ProjectSelectorRouter(view);
            // Passing this gives the interactor the output side of this same presenter.
            _interactor = new ProjectSelectorInteractor(this);

            ProjectModel = new ProcessingProjectDetailModel();
            ProjectList = new ObservableCollection<ScanModel>();
        }

        public ProcessingProjectDetailModel ProjectModel { get; set; }

        public ObservableCollection<ScanModel> ProjectList { get; set; }

        public bool IsProjectSelected { get; set; }

        public ScanModel SelectedProcessingProject { get; set; }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void ActionSetProject(ScanModel item)
        {
            // Only the processing id is stored in the session, not the item; a null item throws
            // here.
            SessionManager.Instance.SelectedIdProcessing = item.IdProcessing;
        }

        public void ActionGoToScanWorkPage()
        {
            _router.GoToScanPage();
        }
    }
}
