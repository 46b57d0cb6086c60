/*
 * Declares the project selector contracts. The data presenter holds an observable ScanModel list
 * with a selected item and a flag for whether one is selected. The input presenter's back,
 * set-project and go-to-scan actions sit beside the router's two navigation Tasks. The interactor
 * and output presenter declare no members.
 */
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Work.Models;

namespace Work.Logic
{
    public interface IProjectSelectorDataPresenter
    {
        ObservableCollection<ScanModel> ProjectList { get; set; }
        bool IsProjectSelected { get; set; }
        ScanModel SelectedProcessingProject { get; set;}
    }

    public interface IProjectSelectorInputActionPresenter
    {
        void ActionGoBack();
        void ActionSetProject(ScanModel item);
        void ActionGoToScanWorkPage();
    }

    public interface IProjectSelectorInteractor
    {
    }

    public interface IProjectSelectorOutputActionPresenter
    {
    }

    public interface IProjectSelectorRouter
    {
        Task GoBack();
        Task GoToScanPage();
    }

    public interface IProjectSelectorView
    {
        ProjectSelectorPage CurrentPage { get; }
    }
}
