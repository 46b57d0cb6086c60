/*
 * Fetches the technician's project history from the server, mirrors it into the local SQLite
 * store, and reports the outcome to the presenter; it also queues newly entered work. On success,
 * the previously sent entries are removed locally and replaced by the server list, each marked as
 * sent. A reply with no list clears them and is reported as an invalid-data error. A server error
 * is forwarded unchanged.
 */
using System;

namespace Work
{
    class ManualWorkInteractor : IManualWorkInteractor
    {
        private IManualWorkOutputActionPresenter _presenter;

        public ManualWorkInteractor(IManualWorkOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// This method is async void, so callers cannot await it and results arrive only through
        /// the presenter callbacks.
        /// </summary>
        public async void GetHistoryDataFromServer()
        {
            TechnicianProjectHistoryRequest dataRequest = new TechnicianProjectHistoryRequest
            {
                IdTechnician = SessionManager.Instance.TechnicianId,
                NumberOfResults = 50,
            };

            var outcome = await RemoteDataManager.Instance.WorkDataService.GetTechnicianProjectHistory(dataRequest);

            switch (outcome.Event)
            {
                case OutcomeEvents.success:
                    // A null list means the server has nothing, so every locally stored sent entry
                    // is deleted before the error is reported.
                    if (outcome.Element.Root.TechnicianProjectsList == null)
                    {
                        WorkDataModel localData = Managers.DbSqliteManager.Instance.SelectWorkData();
                        if (localData.WorkSent == null) { localData.WorkSent = new System.Collections.Generic.List<TechnicianProjectRequest>(); }
                        foreach (var model in localData.WorkSent)
                        {
                            Managers.DbSqliteManager.Instance.DeleteTechnicianProjectModel(model.IdTechnicianProject);
                        }
                        localData.WorkSent.Clear();

                        _presenter.ActionGetHistoryDataFromServerError(new WorkException(WorkException.Types.invalidData, "No data available"));
                    }
                    else
                    {
                        WorkDataModel localData = Managers.DbSqliteManager.Instance.SelectWorkData();
                        if (localData.WorkSent == null) { localData.WorkSent = new System.Collections.Generic.List<TechnicianProjectRequest>(); }
                        if (localData.WorkToSend == null) { localData.WorkToSend = new System.Collections.Generic.List<TechnicianProjectRequest>(); }
                        foreach (var model in localData.WorkSent)
                        {
                            Managers.DbSqliteManager.Instance.DeleteTechnicianProjectModel(model.IdTechnicianProject);
                        }
                        localData.WorkSent.Clear();
                        // Reverse works in place on the reply list, so entries are stored in the
                        // opposite order from the server's.
                        outcome.Element.Root.TechnicianProjectsList.Reverse();

                        foreach (var model in outcome.Element.Root.TechnicianProjectsList)
                        {
                            model.Sent = true;
                            localData.WorkSent.Add(model);
                            // Any existing row with the same server id is removed before
                            // inserting, so a project already stored locally is replaced rather
                            // than duplicated.
                            var localModel = Managers.DbSqliteManager.Instance.SelectTechnicianProjectRequest(model.IdTechnicianProject);
                            if (localModel != null)
                            {
                                Managers.DbSqliteManager.Instance.DeleteTechnicianProjectModel(localModel.IdTechnicianProject);
                            }
                            Managers.DbSqliteManager.Instance.InsertTechnicianProjectModel(model);
                        }

                        // Saving the work data last persists the rebuilt sent list; the presenter
                        // then reloads the list from local storage.
                        Managers.DbSqliteManager.Instance.InsertWorkData(localData);

                        _presenter.ActionGetHistoryDataFromServerSuccess();
                    }
                    break;
                case OutcomeEvents.error:
                    _presenter.ActionGetHistoryDataFromServerError(outcome.Error);
                    break;
            }
        }

        public void InsertWork(TechnicianProjectRequest dataRequest)
        {
            // Success is reported right after the request is handed to the queue manager, without
            // waiting for any server reply.
            DataQueueManager.Instance.SendWorkDataUpdate(dataRequest);
            _presenter.ActionInsertWorkSuccess();            
        }
    }
}
