/*
 * Drives the history screen by creating its own router and interactor. Loading first shows today's
 * sent work from the locally stored data, then starts a server refresh whose success reloads that
 * same local list. A server error is ignored, so the view keeps whatever was last shown.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace Work {
    public class HistoryPresenter : IHistoryInputActionPresenter, IHistoryOutputActionPresenter, IHistoryDataPresenter {
        IHistoryView _view;
        IHistoryRouter _router;
        IHistoryInteractor _interactor;

        public HistoryPresenter( IHistoryView view ) {
            _view = view;
            _router = new HistoryRouter(view);
            _interactor = new HistoryInteractor(this);

            // Starts empty so the bound list is never null before the first load.
            WorkDataList = new ObservableCollection<TechnicianProjectRequest> { };
        }
        
        public void ActionLoadData()
        {
            // The local list comes first so the view has cached data while the asynchronous server
            // call is still pending.
            ActionGetLocalData();

            ActionGetHistoryDataFromServer();
        }

        public void ActionGetLocalData()
        {
            var workdata = SessionManager.Instance.LoadWorkData();

            // With no stored data or no sent list, the view is not updated and keeps its previous
            // list.
            if(workdata != null && workdata.WorkSent != null)
            {
                // Entries whose Date does not convert with ToDate are dropped, as are those not
                // equal to DateTime.Today.
                var data = workdata.WorkSent.Where(d => d.Date.ToDate().HasValue && d.Date.ToDate().Value.Equals(DateTime.Today));

                // A new collection replaces the old one, so the view receives the new instance
                // through UpdateWorkList.
                WorkDataList = new ObservableCollection<TechnicianProjectRequest>(data);

                _view.UpdateWorkList(WorkDataList);
            }
        }

        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public ObservableCollection<TechnicianProjectRequest> WorkDataList { get; set; }
        
        public bool IsModifyActive { get; set; }

        public void ActionUpdateTimes()
        {
        }
        
        public void ActionGetHistoryDataFromServer()
        {
            _interactor.GetHistoryDataFromServer();
        }

        public void ActionGetHistoryDataFromServerSuccess()
        {
            ActionGetLocalData();
        }

        public void ActionGetHistoryDataFromServerError( WorkException e )
        {
        }
    }
}
