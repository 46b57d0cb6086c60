/*
 * Edits the start and end times of a technician work record, saving each change to the local
 * SQLite store as it happens. On confirm, it either sends an update to the remote service or
 * inserts a new record for sending. The constructor fills the four hour and minute entries from
 * the model and keeps the original Date and Time, so Back and Cancel can put them back. Each edit
 * writes FromTime and ToTime as hour-minute-"00" strings and Time as a count of minutes. Two
 * timers run alongside: a one-minute clock and a ten-second poll tied to the page being visible.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Work.Managers;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModifyWorkPopup : ContentPage
    {
        /// <summary>
        /// Chooses Update or Insert on confirm, and drives ConfirmText, UpdateEnabled and
        /// InsertEnabled.
        /// </summary>
        readonly bool _update = false;
        bool _IsTimerActive = false;
        /// <summary>
        /// Raised by each OnAppearing; a poll timer keeps running only while the generation it
        /// captured is still the current one, so appearing again leaves one live poll.
        /// </summary>
        int _timerGeneration;
        /// <summary>
        /// Captured before any edit; BackAction and CancelButton_Clicked write these back to undo
        /// changes.
        /// </summary>
        readonly string _oldDate;
        readonly int _oldTime;
        string _clockText;

        public ModifyWorkPopup(TechnicianProjectRequest model, bool update = false)
        {
            InitializeComponent();
            Model = model;
            _oldTime = model.Time;
            _oldDate = model.Date;

            _update = update;
            BindingContext = this;

            if (!string.IsNullOrEmpty(model.FromTime))
            {
                // Hours are shown unpadded and minutes padded to two digits: a time of 9 hours 5
                // minutes fills "9" and "05".
                var fromTime = model.FromTime.ToTime().Value;
                StartHour.Text = fromTime.Hours.ToString(CultureInfo.CurrentCulture);
                StartMinute.Text = fromTime.Minutes < 10 ? string.Format(CultureInfo.CurrentCulture, $"0{fromTime.Minutes}") : fromTime.Minutes.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                // With no stored start time, the entries default to 12:00; the end time below does
                // the same.
                StartHour.Text = string.Format(CultureInfo.CurrentCulture, "12");
                StartMinute.Text = string.Format(CultureInfo.CurrentCulture, "00");
            }

            if (!string.IsNullOrEmpty(model.ToTime))
            {
                var toTime = model.ToTime.ToTime().Value;
                EndHour.Text = toTime.Hours.ToString(CultureInfo.CurrentCulture);
                EndMinute.Text = toTime.Minutes < 10 ? string.Format(CultureInfo.CurrentCulture, $"0{toTime.Minutes}") : toTime.Minutes.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                EndHour.Text = string.Format(CultureInfo.CurrentCulture, "12");
                EndMinute.Text = string.Format(CultureInfo.CurrentCulture, "00");
            }

            // Time is set back to the value read on entry before saving, so the stored record
            // keeps its original minutes whatever filling the entries did.
            model.Time = _oldTime;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(model);

            // Updates the clock once a minute until the page is closed: a popped page has no
            // parent, and then the callback returns false and the timer ends.
            Device.StartTimer(TimeSpan.FromSeconds(60), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ClockText = string.Format(CultureInfo.CurrentCulture, $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLocalTime().ToShortTimeString()}");
                });

                return Parent != null;
            });

            ClockText = string.Format(CultureInfo.CurrentCulture, $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLocalTime().ToShortTimeString()}");

            BackCommand = new Command(BackAction);
            RefreshCommand = new Command(RefreshAction);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _IsTimerActive = true;
            var generation = ++_timerGeneration;
            // Polls every ten seconds while the page is visible; once OnDisappearing clears the
            // flag, or the page appears again with a timer of its own, the callback returns false
            // and the timer ends.
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                // The loop body runs at most once per tick: it polls and returns true to keep the
                // timer, while a cleared flag or an outdated generation returns false and ends it.
                while (_IsTimerActive && generation == _timerGeneration)
                {
                    ConnectivityTransformation();
                    return true;
                }
                return false;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing the flag makes the running poll return false on its next tick.
            _IsTimerActive = false;
        }

        public ICommand BackCommand { get; set; }

        public ICommand RefreshCommand { get; set; }

        public string ConnectivityStatusText => SessionManager.Instance.ConnectivityProfile;

        /// <summary>
        /// Undoes the edit like Cancel: it clears both times, restores the captured date and
        /// minutes, saves, then leaves the page.
        /// </summary>
        private async void BackAction()
        {
            Model.FromTime = null;
            Model.ToTime = null;
            Model.Time = _oldTime;
            Model.Date = _oldDate;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);
            await Navigation.PopAsync();
        }

        private void RefreshAction()
        {
        }

        public string ConnectionStatusImage => SessionManager.Instance.CurrentNetworkAccessImage;

        public void ConnectivityTransformation()
        {
        }

        public bool IsRefreshVisible => false;

        public string TechnicianInfoText
        {
            get
            {
                // Gives "id | lastname" using the invariant culture, so the text does not depend
                // on the device locale.
                return string.Format(CultureInfo.InvariantCulture, "{0} | {1}", SessionManager.Instance.Technician.IdTechnician, SessionManager.Instance.Technician.Lastname);
            }
        }

        public TechnicianProjectRequest Model { get; set; }

        public string SelectedResourceText
        {
            get
            {
                // With processing "A", resource "B", project "C" and code "X1", this yields "A | B
                // | C [X1]".
                return string.Format(CultureInfo.InvariantCulture, "{0} | {1} | {2} {3}", Model.DescriptionProcessing, Model.DescriptionResource, Model.DescriptionProject, string.Format(CultureInfo.InvariantCulture, $"[{Model.CodeProject}]"));

            }
        }

        public string ClockText
        {
            get { return _clockText; }

            set
            {
                _clockText = value;
                OnPropertyChanged(nameof(ClockText));
            }
        }

        private void Time_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Recomputes only when all four entries hold text, so partial input while typing is
            // not saved; losing focus recomputes regardless.
            if (!string.IsNullOrEmpty(StartHour.Text) && !string.IsNullOrEmpty(StartMinute.Text) && !string.IsNullOrEmpty(EndHour.Text) && !string.IsNullOrEmpty(EndMinute.Text))
            {
                UpdateTimeData();
            }
        }

        private void Time_Unfocused(object sender, FocusEventArgs e)
        {
            UpdateTimeData();
        }

        private void UpdateTimeData()
        {
            // Joins the entry texts directly: end entries "17" and "30" give "173000".
            Model.ToTime = string.Format(CultureInfo.CurrentCulture, $"{EndHour.Text}{EndMinute.Text}00");
            Model.FromTime = string.Format(CultureInfo.CurrentCulture, $"{StartHour.Text}{StartMinute.Text}00");

            var t1 = DateTimeExtensions.FromhhmmToTimespan(StartHour.Text, StartMinute.Text);
            var t2 = DateTimeExtensions.FromhhmmToTimespan(EndHour.Text, EndMinute.Text);

            // Minutes between start and end: spans of 8:30 and 12:15 give 225. The int cast drops
            // any fractional minutes.
            Model.Time = (int)t2.Subtract(t1).TotalMinutes;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);
        }

        private async void CancelButton_Clicked(object sender, EventArgs e)
        {
            Model.FromTime = null;
            Model.ToTime = null;

            Model.Date = _oldDate;
            Model.Time = _oldTime;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);
            await Navigation.PopAsync();
        }

        private async void ConfirmButton_Clicked(object sender, EventArgs e)
        {
            // The flag fixed at construction picks between sending an update for an existing
            // record and creating a new one.
            if (_update)
            {
                Update();
            }
            else
            {
                Insert();
            }
            
        }


        private async void Update()
        {
            // Repeats the UpdateTimeData calculation so the latest entry values are saved locally
            // before the remote call, and they stay saved even if that call fails.
            Model.ToTime = string.Format(CultureInfo.CurrentCulture, $"{EndHour.Text}{EndMinute.Text}00");
            Model.FromTime = string.Format(CultureInfo.CurrentCulture, $"{StartHour.Text}{StartMinute.Text}00");

            var t1 = DateTimeExtensions.FromhhmmToTimespan(StartHour.Text, StartMinute.Text);
            var t2 = DateTimeExtensions.FromhhmmToTimespan(EndHour.Text, EndMinute.Text);

            Model.Time = (int)t2.Subtract(t1).TotalMinutes;
            DbSqliteManager.Instance.InsertTechnicianProjectModel(Model);

            var updateModel = new TechnicianProjectUpdateRequest
            {
                Time = Model.Time,
                Time2 = Model.Time2,
                Date = Model.Date,
                IdProcessing = Model.IdProcessing,
                IdResource = Model.IdResource,
                IdProject = Model.IdProject,
                IdTechnician = Model.IdTechnician,
                IdTechnicianProject = Model.IdTechnicianProject,
                Note = NotesEntry.Text
            };

            // Note comes from the notes entry, not from Model.Note, so the remote update carries
            // what the user typed.
            var updateResponse = await RemoteDataManager.Instance.WorkDataService.UpdateTechnicianProjectWork(updateModel);

            // Only success closes the page; on error or any other outcome the page stays open and
            // the local save made above remains.
            switch (updateResponse.Event)
            {
                case OutcomeEvents.success:
                    //update sent records with insert or update
                    var updatedInbox = DbSqliteManager.Instance.SelectWorkData().WorkSent.Single(w => w.Id == Model.Id);
                    updatedInbox.Time = updateModel.Time;
                    updatedInbox.Date = updateModel.Date;
                    updatedInbox.Note = updateModel.Note;
                    DbSqliteManager.Instance.InsertTechnicianProjectModel(updatedInbox);

                    await Navigation.PopAsync();
                    break;
                case OutcomeEvents.error:
                    break;
                default:
                    break;
            }
        }

        private async void Insert()
        {

            // Built from the current session selections rather than from Model, except for the
            // times and minutes last computed by UpdateTimeData. Resource fields use
            // null-conditional access and stay null when no resource is selected. Date is always
            // today, and Sent starts false.
            var newModel = new TechnicianProjectRequest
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
                Note = NotesEntry.Text
            };

            // Saved locally first, then handed to the queue manager for sending, before the page
            // closes.
            DbSqliteManager.Instance.InsertTechnicianProjectModel(newModel);
            DataQueueManager.Instance.SendWorkDataUpdate(newModel);
            await Navigation.PopAsync();

        }

        public string ConfirmText
        {
            get
            {
                if (_update)
                {
                    // Italian button labels: "Aggiorna" in update mode, "Inserisci" when
                    // inserting.
                    return "Aggiorna";
                }

                return "Inserisci";
            }
        }

        public bool UpdateEnabled => _update;

        public bool InsertEnabled => !_update;

        /// <summary>
        /// Shows today's date in the current culture, not the record's Date.
        /// </summary>
        public string DateText => DateTime.Now.ToShortDateString();

        public string NotesText => Model.NoteProject;
    }
}
