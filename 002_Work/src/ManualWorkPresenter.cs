/*
 * Drives manual work entry. It owns the list of entries shown for today, connects the view to a
 * router for navigation and an interactor for data work, and receives the interactor's results.
 * Loading shows local data at once, then starts the server refresh; when that refresh succeeds,
 * the list is reloaded from local storage. It also checks a new time slot against the shown
 * entries and, after a successful insert, shows a notice and goes back.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Work
{
    class ManualWorkPresenter : IManualWorkInputActionPresenter, IManualWorkOutputActionPresenter
    {
        #region Lifecycle
        #region Fields
        private IManualWorkView _view;
        private IManualWorkRouter _router;
        private IManualWorkInteractor _interactor;
        #endregion

        #region Properties
        public System.Collections.Generic.List<TechnicianProjectRequest> WorkDataList { get; } = new System.Collections.Generic.List<TechnicianProjectRequest>();
        #endregion

        public ManualWorkPresenter(IManualWorkView view)
        {
            _view = view;
            _router = new ManualWorkRouter(view);
            _interactor = new ManualWorkInteractor(this);
            // The load starts in the constructor, so the view may receive UpdateStartTime while
            // the presenter is still being built.
            ActionLoadData();
        }
        #endregion

        #region Logic
        public void ActionGoBack()
        {
            _router.GoBack();
        }

        public void ActionLoadData()
        {
            ActionGetLocalData();
            _interactor.GetHistoryDataFromServer();
        }

        public void ActionGetLocalData()
        {
            var localData = SessionManager.Instance.LoadWorkData();
            var techList = Managers.DbSqliteManager.Instance.SelectTechnicianProjectRequestList(true, true);
            if (localData != null && localData.WorkSent != null && localData.WorkSent.Count() > 0)
            {
                // Only sent entries whose Date parses to today are kept, and they replace the
                // list; entries with unparsable dates are dropped.
                var list = localData.WorkSent.Where(x => x.Date.ToDate().HasValue && x.Date.ToDate().Value.Equals(DateTime.Today));
                WorkDataList.Clear();
                WorkDataList.AddRange(list);
                _view.UpdateStartTime();
            }
            else
            {
                // When the stored sent list is missing or empty, every row of the database list is
                // appended without a date filter and without clearing, but only if at least one
                // row is marked sent.
                if (localData != null && techList != null)
                {
                    if (techList.Any(x => x.Sent))
                    {
                        WorkDataList.AddRange(techList);
                        _view.UpdateStartTime();
                    }
                }
            }
        }

        public void ActionGetHistoryDataFromServerError(WorkException exception)
        {
        }

        public void ActionGetHistoryDataFromServerSuccess()
        {
            ActionGetLocalData();
        }

        public void ActionGoToHistory(WorkStatus status)
        {
            _router.OpenHistoryPage(status);
        }

        /// <summary>
        /// Returns the first shown entry whose slot overlaps the new one, or null. For example, a
        /// new 10:30–11:00 slot against 09:00–10:00 has no endpoint inside it and does not enclose
        /// it, so it is not a match.
        /// </summary>
        public TechnicianProjectRequest ActionCheckForConcurrentTimes(TimeSpan newStart, TimeSpan newEnd, TechnicianProjectRequest model)
        {
            // When either side has a server id, entries are compared by that id and the edited one
            // is excluded; when both are 0, the entry with the same local Id is excluded.
            var listToCheck = WorkDataList.Where(i => (i.IdTechnicianProject != 0 || model.IdTechnicianProject != 0) ? (i.IdTechnicianProject != model.IdTechnicianProject) : (i.Id != model.Id));
            foreach (var item in listToCheck)
            {
                var localStart = item.FromTime.ToTime();
                var localStop = item.ToTime.ToTime();

                // An overlap is found when either new endpoint falls inside an existing slot,
                // bounds included: 10:00 touching a slot ending at 10:00 counts. A new slot fully
                // enclosing an existing one, e.g. 08:00–12:00 around 09:00–10:00, is found too.
                if ((newStart >= localStart && newStart <= localStop) ||
                    (newEnd >= localStart && newEnd <= localStop) ||
                    (newStart <= localStart && newEnd >= localStop))
                {
                    return item;
                }
            }
            return null;
        }

        public void ActionInsertWork(TechnicianProjectRequest dataRequest)
        {
            _interactor.InsertWork(dataRequest);
        }

        public async void ActionInsertWorkSuccess()
        {
            // Awaiting the alert means the page is popped only after the user closes it.
            await _view.CurrentPage.DisplayAlert("Avviso", "Inserimento avvenuto con successo", "Chiudi");
            this.ActionGoBack();
        }
        #endregion
    }
}
