/*
 * Sits between the phases view, its router and its interactor. View actions either change the
 * session's selection, route to another page, or start a data load whose result comes back through
 * one of the ActionGetProjectDataCompleted overloads. The presenter creates its router and
 * interactor itself and keeps the full and filtered project lists the view shows.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Work.Models;

namespace Work
{
    internal class PhasesPresenter : IPhasesInputActionPresenter, IPhasesOutputActionPresenter, IPhasesDataPresenter
    {
        IPhasesView _view;
        IPhasesRouter _router;
        IPhasesInteractor _interactor;

        public PhasesPresenter(IPhasesView view)
        {
            _view = view;
            _router = new PhasesRouter(view);
            _interactor = new PhasesInteractor(this);
            ProjectsList = new ObservableCollection<ProjectModel>();
            ProcessingProjectsList = new ObservableCollection<ProcessingProjectDetailModel>();
            UnfilteredProcessingProjectsList = new ObservableCollection<ProcessingProjectDetailModel>();
        }

        public ObservableCollection<ProjectModel> ProjectsList { get; set; }
        public ObservableCollection<ProcessingProjectDetailModel> ProcessingProjectsList { get; set; }

        public ObservableCollection<ProcessingProjectDetailModel> UnfilteredProcessingProjectsList { get; set; }

        public bool IsProjectSelected { get; set; }

        public ProcessingProjectDetailModel SelectedProcessingProject { get; set; }
        
        public void ActionGoBack()
        {
            // Clears the selected project before popping, so the previous page starts without a
            // selection.
            SessionManager.Instance.SelectedProjectData = null;
            _router.GoBack();
        }

        public void ActionGoToManualWorkPage()
        {
            _router.GoToManualWorkPage();
        }

        public void ActionGoToTimerWorkPage()
        {
            _router.GoToTimerWorkPage();
        }

        public void ActionGoToScanWorkPage()
        {
            // Scan work goes through the project selector page.
            _router.GoToSelectProjectPage();
        }

        public void ActionSetProject(ProjectModel item)
        {
            SessionManager.Instance.SelectedProjectData = item;
        }

        public void ActionSetProject(ProcessingProjectDetailModel item)
        {
            // Sets the selected detail and replaces the session's scans with its processing items,
            // copied into a list.
            SessionManager.Instance.SelectedProjectDetail = item;
            SessionManager.Instance.SelectedProjectScans.Clear();
            SessionManager.Instance.SelectedProjectScans.AddRange(item.Processing.ToList());
        }

        public void ActionSetProjectData(ObservableCollection<ProjectModel> data)
        {
            _view.ReloadData(data);
        }

        public void ActionGetProjectData()
        {
            _interactor.GetProjectData();
        }

        /// <summary>
        /// Keeps the whole list for the search and shows its active projects.
        /// </summary>
        public void ActionGetProjectDataCompleted(ScanModelResponse data)
        {
            // Both lists are replaced with new instances rather than refilled, and the view
            // receives the filtered one through ReloadData; only items whose ActiveProject is "1"
            // are kept.
            UnfilteredProcessingProjectsList = new ObservableCollection<ProcessingProjectDetailModel>(data.Root.Data);
            ProcessingProjectsList = new ObservableCollection<ProcessingProjectDetailModel>(UnfilteredProcessingProjectsList.Where(p => p.ActiveProject.Equals("1", StringComparison.InvariantCultureIgnoreCase)));
            _view.ReloadData(ProcessingProjectsList);
        }

        public void ActionGetProjectDataCompleted(Exception e)
        {
            // Errors are only written to the console, and the view is not reloaded.
            Console.WriteLine(e.Message);
        }
    }
}
