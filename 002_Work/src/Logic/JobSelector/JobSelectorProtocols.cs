/*
 * Declares the job selector contracts: each of the presenter's four input actions has a matching
 * router navigation Task (logout, jobs, scan, project selector), and the view exposes its
 * JobSelectorPage. The interactor, output presenter and data presenter interfaces declare no
 * members.
 */
using System.Threading.Tasks;

namespace Work.Logic.JobSelector
{
    public interface IJobSelectorInputActionPresenter
    {
        void ActionLogout();
        void ActionOpenJobsPage();
        void ActionOpenScanPage();
        void ActionOpenProjectSelectorPage();
    }

    public interface IJobSelectorInteractor
    {
    }

    public interface IJobSelectorOutputActionPresenter
    {
    }

    public interface IJobSelectorDataPresenter
    {
    }

    public interface IJobSelectorRouter
    {
        Task Logout();
        Task GoToScanPage();
        Task GoToJobsPage();
        Task GoToProjectSelectorPage();
    }

    public interface IJobSelectorView
    {
        JobSelectorPage CurrentPage { get; }
    }
}
