/*
 * Backs the page for entering or editing a manual work entry on a TechnicianProjectRequest: it
 * exposes labels, a clock and commands for binding, and turns the page's hour and minute inputs
 * into stored times. The constructor snapshots the model's date, duration and start and end times,
 * and Back and Cancel write that snapshot back to SQLite before leaving. Confirm checks the new
 * range against other entries through the presenter and saves it locally. It then either sends a
 * remote update or hands a new request to the presenter, depending on the update flag fixed at
 * construction. Delete zeroes the times and reuses the update path.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Work.Managers;
using Xamarin.Forms;

namespace Work
{
    internal class ManualWorkViewBinder : BaseViewModel, IManualWorkView
    {
        /// <summary>
        /// Created in the constructor with this binder as its view; it handles navigation, overlap
        /// checks, inserts and the work list read by CheckForLastJob.
        /// </summary>
        IManualWorkInputActionPresenter _presenter;
        /// <summary>
        /// Fixed at construction: true edits an existing entry (update and delete buttons, remote
        /// update), false creates a new one (insert button and Insert).
        /// </summary>
        bool _update;

        public ManualWorkPage CurrentPage { get; private set; }
        public TechnicianProjectRequest Model { get; set; }

        /// <summary>
        /// Snapshot of the model's date, duration and times taken at construction; BackAction and
        /// Cancel restore these so changes made through UpdateTimeData are undone.
        /// </summary>
        string _oldDate;
        int _oldTime;
        string _oldStartTime;
        string _oldEndTime;

        public ManualWorkViewBinder(ManualWorkPage page, TechnicianProjectRequest model, bool update)
        {
            CurrentPage = page;
            Model = model;
            _update = update;
            _presenter = new ManualWorkPresenter(this);

            _oldTime = Model.Time;
            _oldDate = model.Date;
            _oldStartTime = model.FromTime;
            _oldEndTime = model.ToTime;

            // User notes start from the model's own note, or empty when it has none.
            _userNote = Model != null && !string.IsNullOrEmpty(Model.Note) ? Model.Note : string.Empty;

            Model.Time = _oldTime;
            Model.Date = _oldDate;
            Model.FromTime = _oldStartTime;
            Model.ToTime = _oldEndTime;
            // Stores the model as received, so the local row matches the snapshot that Back and
            // Cancel later restore.
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);

            // Refreshes the clock once a minute until the page is popped: a popped page has no
            // parent, and then the callback returns false and the timer ends.
            Device.StartTimer(TimeSpan.FromSeconds(60), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ClockText = string.Format(CultureInfo.CurrentCulture, $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLocalTime().ToShortTimeString()}");
                });

                return CurrentPage.Parent != null;
            });

            // Set once right away, since the timer's first tick comes only after a minute.
            ClockText = string.Format(CultureInfo.CurrentCulture, $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLocalTime().ToShortTimeString()}");

            BackCommand = new Command(BackAction);
            RefreshCommand = new Command(RefreshAction);
            ShowHideInactiveWorkCommand = new Command(ShowHistoryAction);
        }

        public ICommand BackCommand
        {
            get;
            set;
        }

        public ICommand RefreshCommand
        {
            get;
            set;
        }

        public ICommand ShowHideInactiveWorkCommand
        {
            get;
            set;
        }

        public string ConnectivityStatusText => SessionManager.Instance.ConnectivityProfile;

        /// <summary>
        /// Writes the snapshot back to the model and to SQLite before navigating back, so
        /// unconfirmed time edits are discarded; Cancel runs the same steps.
        /// </summary>
        private async void BackAction()
        {
            Model.FromTime = _oldStartTime;
            Model.ToTime = _oldEndTime;
            Model.Time = _oldTime;
            Model.Date = _oldDate;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);
            _presenter.ActionGoBack();
        }

        private void RefreshAction()
        {
        }

        private void ShowHistoryAction()
        {
            _presenter.ActionGoToHistory(WorkStatus.ACTIVE);
        }

        public string ConnectionStatusImage => SessionManager.Instance.CurrentNetworkAccessImage;

        public void ConnectivityTransformation()
        {
            // Raising the change makes the binding re-read the current network image from
            // SessionManager.
            OnPropertyChanged(nameof(ConnectionStatusImage));
        }

        public bool IsRefreshVisible => false;

        public bool IsShowHideWorkVisible => true;

        public bool IsUpdateButtonVisible => false;

        public string ShowHideInactiveWorkText { get; set; } = "Storico";

        public string BackImageSource => "previous.png";

        public string TechnicianInfoText => string.Format(CultureInfo.InvariantCulture, "{0} | {1}", SessionManager.Instance.Technician.IdTechnician, SessionManager.Instance.Technician.Lastname);

        /// <summary>
        /// Joins the processing, resource and project descriptions, with the project code in square
        /// brackets at the end.
        /// </summary>
        public string SelectedResourceText => string.Format(CultureInfo.InvariantCulture, "{0} | {1} | {2} {3}", Model.DescriptionProcessing, Model.DescriptionResource, Model.DescriptionProject, string.Format(CultureInfo.InvariantCulture, $"[{Model.CodeProject}]"));

        string _clockText;

        public string ClockText
        {
            get
            {
                return _clockText;
            }
            set
            {
                _clockText = value;
                OnPropertyChanged("ClockText");
            }
        }

        /// <summary>
        /// The button label and the enabled and visible states below all follow the update flag.
        /// </summary>
        public string ConfirmText => !_update ? "Inserisci" : "Aggiorna";

        public bool UpdateEnabled => _update;

        public bool InsertEnabled => !_update;

        public bool DeleteButtonIsVisible => _update;

        /// <summary>
        /// Requires Model.Date to convert to a date, since Value is read directly.
        /// </summary>
        public string DateText => Model.Date.ToDate().Value.ToShortDateString();

        public string NotesText
        {
            get
            {
                // Prefers the model's project note; when that is empty it falls back to the note
                // of the project selected in the session, or to empty when none is selected.
                if (Model == null || string.IsNullOrEmpty(Model.NoteProject))
                {
                    if (SessionManager.Instance.SelectedProjectData == null)
                    {
                        return string.Empty;
                    }
                    return SessionManager.Instance.SelectedProjectData.Note;
                }
                return Model.NoteProject;
            }
        }

        string _userNote;

        public string UserNotes
        {
            get
            {
                return _userNote;
            }
            set
            {
                _userNote = value;
                OnPropertyChanged("UserNotes");
            }
        }

        /// <summary>
        /// Stores end and start as hhmmss strings and the duration in minutes, then saves locally.
        /// Only the minutes are padded: startHour "8" and startMin "5" give "80500". If the parsed
        /// spans are 08:05 and 17:30, Time is 565; an end before the start gives a negative value.
        /// </summary>
        public void UpdateTimeData(string endHour, string endMin, string startHour, string startMin)
        {
            Model.ToTime = string.Format(CultureInfo.CurrentCulture, $"{endHour}{endMin.PadLeft(2, '0')}00");
            Model.FromTime = string.Format(CultureInfo.CurrentCulture, $"{startHour}{startMin.PadLeft(2, '0')}00");

            TimeSpan st = DateTimeExtensions.FromhhmmToTimespan(startHour, startMin);
            TimeSpan end = DateTimeExtensions.FromhhmmToTimespan(endHour, endMin);
            Model.Time = (int)end.Subtract(st).TotalMinutes;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);

            // Notifies bindings that the whole Model changed, since several of its fields were
            // updated at once.
            OnPropertyChanged("Model");
        }

        public void Cancel()
        {
            Model.FromTime = _oldStartTime;
            Model.ToTime = _oldEndTime;
            Model.Time = _oldTime;
            Model.Date = _oldDate;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);
            _presenter.ActionGoBack();
        }

        /// <summary>
        /// Zeroes start, end and both durations, saves locally, then sends the entry as a normal
        /// update; Update parses "000000" to 0 for both times.
        /// </summary>
        public void Delete(string notes)
        {
            Model.ToTime = string.Format(CultureInfo.CurrentCulture, "000000");
            Model.FromTime = string.Format(CultureInfo.CurrentCulture, "000000");
            Model.Time = 0;
            Model.Time2 = 0;

            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);

            Update(notes);
        }

        public async void Confirm(string notes, string startH, string startM, string endH, string endM)
        {
            TimeSpan st = DateTimeExtensions.FromhhmmToTimespan(startH, startM);
            TimeSpan end = DateTimeExtensions.FromhhmmToTimespan(endH, endM);

            // Asks the presenter for an entry whose range crosses st to end. When one exists the
            // user must confirm, and choosing the cancel button returns before the model is
            // touched.
            TechnicianProjectRequest item = _presenter.ActionCheckForConcurrentTimes(st, end, Model);
            if (item != null)
            {
                if (!await CurrentPage.DisplayAlert("Attenzione", "L'orario inserito\n[" + st.ToString() + "-" + end.ToString() + "]\nè a cavallo con la lavorazione " + item.DescriptionProject + " con orario\n[" + item.FromTimeFormatted + "-" + item.ToTimeFormatted + "].\nConfermi comunque l'inserimento?", "Conferma", "Annulla"))
                {
                    return;
                }
            }

            // Times are written only after the overlap check, in the same hhmmss form as
            // UpdateTimeData, so a cancelled confirmation leaves the stored range unchanged.
            Model.ToTime = string.Format(CultureInfo.CurrentCulture, $"{endH}{endM.PadLeft(2, '0')}00");
            Model.FromTime = string.Format(CultureInfo.CurrentCulture, $"{startH}{startM.PadLeft(2, '0')}00");

            Model.Time = (int)end.Subtract(st).TotalMinutes;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);

            // Update sends the edit to the server; Insert builds a new request from the session
            // selection.
            if (_update)
            {
                Update(notes);
            }
            else
            {
                Insert(notes);
            }
        }

        private async void Update(string notes)
        {
            // Parses the hhmmss strings to integers for the remote request, so "170500" becomes
            // 170500; empty notes are sent as an empty string.
            int newFromTime = int.Parse(Model.FromTime);
            int newToTime = int.Parse(Model.ToTime);
            TechnicianProjectUpdateRequest updateModel = new TechnicianProjectUpdateRequest { FromTime = newFromTime, ToTime = newToTime, Time = Model.Time, Time2 = Model.Time2, Date = Model.Date, IdProcessing = Model.IdProcessing, IdResource = Model.IdResource, IdProject = Model.IdProject, IdTechnician = Model.IdTechnician, IdTechnicianProject = Model.IdTechnicianProject, Note = string.IsNullOrEmpty(notes) ? "" : notes };
            var response = await RemoteDataManager.Instance.WorkDataService.UpdateTechnicianProjectWork(updateModel);

            // Only success and error are handled; any other outcome shows nothing and stays on the
            // page.
            switch (response.Event)
            {
                case OutcomeEvents.success:

                    // Retrieve updated info from db and update cached memory keeping record in synch with db
                    var data = DbSqliteManager.Instance.SelectWorkData();
                    // Copies the sent values into the matching sent record in SQLite, converting
                    // the integer times back to strings, so the local list matches what the server
                    // now holds.
                    if (data.WorkSent != null && data.WorkSent.Count() != 0)
                    {
                        IEnumerable<TechnicianProjectRequest> updatedItem = data.WorkSent.Where(w => w.IdTechnicianProject == Model.IdTechnicianProject);
                        if (updatedItem.Any())
                        {

                            TechnicianProjectRequest item = updatedItem.First();
                            item.Time = updateModel.Time;
                            item.Date = updateModel.Date;
                            item.Note = updateModel.Note;
                            item.FromTime = updateModel.FromTime.ToTimeString();
                            item.ToTime = updateModel.ToTime.ToTimeString();
                            item.Note = updateModel.Note;

                            DbSqliteManager.Instance.InsertTechnicianProjectModel(item);
                        }
                        else
                        {
                            Console.WriteLine("Error retrieving updated data");
                        }
                    }
                    // On success the page leaves; on error it stays so the user can try again.
                    await CurrentPage.DisplayAlert("Avviso", "Aggiornamento avvenuto con successo", "Chiudi");
                    _presenter.ActionGoBack();
                    break;
                case OutcomeEvents.error:
                    await CurrentPage.DisplayAlert("Errore", "Aggiornamento non avvenuto. Controllare la connessione alla rete e riprovare", "Chiudi");
                    break;
            }
        }

        private async void Insert(string notes)
        {
            // Ids, codes and descriptions come from the session's selected processing, resource
            // and project, not from Model; the resource fields are null when no resource is
            // selected. Date is today, Sent is false and the times come from the Model just
            // confirmed.
            TechnicianProjectRequest request = new TechnicianProjectRequest
            {
                IdTechnician = SessionManager.Instance.Technician.IdTechnician,
                IdProcessing = SessionManager.Instance.SelectedProcessingData.IdProcessing,
                IdResource = SessionManager.Instance.SelectedProcessingResource?.IdResource,
                IdProject = SessionManager.Instance.SelectedProjectData.IdProject,
                CodeProcessing = SessionManager.Instance.SelectedProcessingData.Code,
                CodeResource = SessionManager.Instance.SelectedProcessingResource?.CodeResource,
                CodeProject = SessionManager.Instance.SelectedProjectData.Code,
                DescriptionProcessing = SessionManager.Instance.SelectedProcessingData.Description,
                DescriptionResource = SessionManager.Instance.SelectedProcessingResource?.DescriptionResource,
                DescriptionProject = SessionManager.Instance.SelectedProjectData.Description,
                Date = DateTime.Now.ToDbDate(),
                Time = Model.Time,
                Time2 = 0,
                Sent = false,
                FromTime = Model.FromTime,
                ToTime = Model.ToTime,
                Note = notes
            };

            _presenter.ActionInsertWork(request);
        }

        public TimeSpan CheckForLastJob()
        {
            // Returns the latest end time among the presenter's work entries, or zero when the
            // list is null or empty; each ToTime must convert, since Value is read directly.
            if (_presenter.WorkDataList != null && _presenter.WorkDataList.Count > 0)
            {
                return _presenter.WorkDataList.Max(w => w.ToTime.ToTime().Value);
            }
            return TimeSpan.Zero;
        }

        public void UpdateStartTime()
        {
            // Delegates to the page, passing the update flag.
            CurrentPage.CheckForLastJob(_update);
        }
    }
}
