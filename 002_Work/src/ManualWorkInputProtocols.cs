/*
 * Declares internal contracts for manual work entry. The input presenter inserts
 * TechnicianProjectRequest items, exposes a read-only WorkDataList, and checks a new start and end
 * TimeSpan against a request. The interactor fetches history and inserts work, and its output
 * presenter has success callbacks plus one that takes a WorkException. The router navigates back
 * or to history by WorkStatus.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Work.Models;

namespace Work
{
    interface IManualWorkInputActionPresenter
    {
        void ActionGoBack();
        void ActionGoToHistory(WorkStatus status);
        void ActionInsertWork(TechnicianProjectRequest dataRequest);
        TechnicianProjectRequest ActionCheckForConcurrentTimes(TimeSpan newStart, TimeSpan newEnd, TechnicianProjectRequest model);
        List<TechnicianProjectRequest> WorkDataList { get; }
    }

    interface IManualWorkInteractor
    {
        void GetHistoryDataFromServer();
        void InsertWork(TechnicianProjectRequest dataRequest);
    }

    interface IManualWorkOutputActionPresenter
    {
        void ActionGetHistoryDataFromServerError(WorkException exception);
        void ActionGetHistoryDataFromServerSuccess();
        void ActionInsertWorkSuccess();
    }

    interface IManualWorkRouter
    {
        Task GoBack();
        Task OpenHistoryPage(WorkStatus status);
    }

    interface IManualWorkView
    {
        TechnicianProjectRequest Model { get; set; }
        ManualWorkPage CurrentPage { get; }

        void UpdateStartTime();
    }
}
