/*
 * Fetches up to 50 project history entries for the session's technician from the remote work
 * service and mirrors them into local SQLite storage. On success it deletes the previously sent
 * records, stores each server record flagged as sent, saves the work data and then tells the
 * presenter. A null list from the server also wipes the local sent records, but is reported to the
 * presenter as an invalid-data error. A service error is passed to the presenter unchanged.
 */
using System;
using Work.Managers;

namespace Work {
    class HistoryInteractor : IHistoryInteractor {
        IHistoryOutputActionPresenter _presenter;

        public HistoryInteractor( IHistoryOutputActionPresenter presenter ) {
            _presenter = presenter;
        }

        /// <summary>
        /// Being async void, callers cannot await this; results reach them only through the
        /// presenter callbacks below.
        /// </summary>
        public async void GetHistoryDataFromServer()
        {
            var request = new TechnicianProjectHistoryRequest
            {
                IdTechnician = SessionManager.Instance.TechnicianId,
                NumberOfResults = 50
            };

            var response = await RemoteDataManager.Instance.WorkDataService.GetTechnicianProjectHistory(request);

            // Outcomes other than success and error match no case, so the presenter gets no
            // callback at all.
            switch(response.Event)
            {
                case OutcomeEvents.success:
                    // Only a null list counts as "no data"; an empty list takes the else branch,
                    // clears WorkSent and reports success.
                    if (response.Element.Root.TechnicianProjectsList == null)
                    {
                        var data = DbSqliteManager.Instance.SelectWorkData();
                        // Stored data may hold a null WorkSent; an empty list makes the loop below
                        // run zero times instead of throwing.
                        if (data.WorkSent == null)
                        {
                            data.WorkSent = new System.Collections.Generic.List<TechnicianProjectRequest>() { };
                        }
                        foreach(TechnicianProjectRequest model in data.WorkSent)
                            DbSqliteManager.Instance.DeleteTechnicianProjectModel(model.IdTechnicianProject);
                        data.WorkSent.Clear();
                        _presenter.ActionGetHistoryDataFromServerError(new WorkException(WorkException.Types.invalidData, "No data available"));
                    }
                    else
                    {
                        var data = DbSqliteManager.Instance.SelectWorkData();
                        if (data.WorkSent==null)
                        {
                            data.WorkSent = new System.Collections.Generic.List<TechnicianProjectRequest>() { };
                        }

                        // WorkToSend is only initialized here, so pending unsent work is saved
                        // back with the data unchanged.
                        if (data.WorkToSend== null)
                        {
                            data.WorkToSend = new System.Collections.Generic.List<TechnicianProjectRequest>() { };
                        }

                        // Removing the old sent rows first makes the server list replace local
                        // history instead of merging with it.
                        foreach (TechnicianProjectRequest model in data.WorkSent)
                            DbSqliteManager.Instance.DeleteTechnicianProjectModel(model.IdTechnicianProject);
                        data.WorkSent.Clear();

                        response.Element.Root.TechnicianProjectsList.Reverse();

                        foreach(var tempTechnicianProjectModel in response.Element.Root.TechnicianProjectsList ) {

                            // Flagging each server record as sent before it is stored keeps it
                            // apart from work still waiting to be sent.
                            tempTechnicianProjectModel.Sent = true;

                            data.WorkSent.Add(tempTechnicianProjectModel);

                            // When there is a value in DB already, delete it
                            var model = DbSqliteManager.Instance.SelectTechnicianProjectRequest( tempTechnicianProjectModel.IdTechnicianProject );

                            if( model != null ) {
                                DbSqliteManager.Instance.DeleteTechnicianProjectModel( model.IdTechnicianProject );
                            }

                            // Insert the final value
                            DbSqliteManager.Instance.InsertTechnicianProjectModel( tempTechnicianProjectModel );
                        }

                        // The presenter is notified only after the work data is saved.
                        DbSqliteManager.Instance.InsertWorkData(data);
                        _presenter.ActionGetHistoryDataFromServerSuccess();
                    }
                    break;
                case OutcomeEvents.error:
                    // The service's own error object is forwarded as is.
                    _presenter.ActionGetHistoryDataFromServerError( response.Error );
                    break;
            }
        }
    }
}
