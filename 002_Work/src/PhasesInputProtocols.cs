/*
 * Declares internal contracts for the phases screen. The data presenter keeps ProjectModel and
 * ProcessingProjectDetailModel collections plus selection state, and ActionSetProject and the
 * view's ReloadData each have one overload for each of these model types. The interactor's
 * GetProjectData has a matching output presenter method, ActionGetProjectDataCompleted, overloaded
 * for an Exception or a ScanModelResponse.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Work.Models;

namespace Work
{
    interface IPhasesDataPresenter
    {
        ObservableCollection<ProjectModel> ProjectsList { get; set; }
        ObservableCollection<ProcessingProjectDetailModel> ProcessingProjectsList { get; set; }
        /// <summary>
        /// Same element type as ProcessingProjectsList but a distinct property, so implementers can
        /// keep both lists at once.
        /// </summary>
        ObservableCollection<ProcessingProjectDetailModel> UnfilteredProcessingProjectsList { get; set; }
        bool IsProjectSelected { get; set; }
        ProcessingProjectDetailModel SelectedProcessingProject { get; set; }
    }

    interface IPhasesInputActionPresenter
    {
        void ActionGoBack();
        void ActionGoToTimerWorkPage();
        void ActionGoToManualWorkPage();
        void ActionGoToScanWorkPage();
        void ActionSetProject(ProjectModel item);
        void ActionSetProject(ProcessingProjectDetailModel item);
        void ActionGetProjectData();
        void ActionSetProjectData(ObservableCollection<ProjectModel> data);
    }

    interface IPhasesInteractor
    {
        void GetProjectData();
    }

    interface IPhasesOutputActionPresenter
    {
        void ActionGetProjectDataCompleted(Exception e);
        void ActionGetProjectDataCompleted(ScanModelResponse data);
    }

    interface IPhasesRouter
    {
        Task GoBack();
        Task GoToManualWorkPage();
        Task GoToTimerWorkPage();
        Task GoToSelectProjectPage();
    }

    interface IPhasesView
    {
        void ReloadData(ObservableCollection<ProjectModel> projects);
        void ReloadData(ObservableCollection<ProcessingProjectDetailModel> projects);
        PhasesPage CurrentPage { get; }
    }
}
