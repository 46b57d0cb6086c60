/*
 * Internal contracts for the timed work screen: the interactor submits a WorkTimerModel with
 * notes, and its output presenter has a success callback and one that takes a WorkException. The
 * router's ConfirmWork and ContinueWork return bool Tasks, and the view can pause, complete or
 * refresh texts.
 */
using System.Threading.Tasks;
using Work.Models;

namespace Work
{
    interface IWorkInputActionPresenter
    {
        void ActionGoBack();
        void ActionConfirmData(string notes);
        void ActionContinueWork();

    }

    interface IWorkInteractor
    {
        void ConfirmWorkTime(WorkTimerModel timer, string notes);
    }

    interface IWorkOutputActionPresenter
    {
        void ActionSendDataSuccess();
        void ActionSendDataError(WorkException e);
    }

    interface IWorkPageView
    {
        WorkPage CurrentPage { get; }

        void Pause();
        void CompletedWork();
        void UpdateTexts();
    }

    interface IWorkRouter
    {
        Task GoBack();
        Task<bool> ConfirmWork();
        Task<bool> ContinueWork();
    }
}
