/*
 * Binds the work page to a timing model held by a presenter, and exposes the texts, colours and
 * commands that the page's bindings read. The constructor creates one WorkPresenter that serves as
 * both the input-action presenter and the data presenter, so every read and write of Timer goes
 * through it. Two Device timers drive the display: one refreshes ClockText every minute and one
 * recomputes TimerText every second. Both stop once the page's _IsTimerActive flag turns false.
 * Start and Pause move the model between waiting, running, paused and completed, then UpdateTexts
 * raises change notifications for the labels and derived properties that depend on that state.
 */
namespace Work
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Input;
    using Work.Managers;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    internal class WorkPageViewBinder : BaseViewModel, IWorkPageView
    {
        private IWorkInputActionPresenter _presenter;
        private IWorkDataPresenter _dataPresenter;
        private string _buttonPlayStopText;
        private string _buttonPauseResumeText;
        private string _timerText;
        private string _clockText;
        private string _backText;

        public WorkPageViewBinder(WorkPage page)
        {
            this.CurrentPage = page;
            // One object fills both presenter roles, so the model the data presenter holds is the
            // same one the action presenter acts on.
            var presenter = new WorkPresenter(this);
            this._presenter = presenter;
            this._dataPresenter = presenter;
            // UpdateTexts and StartTimer read Timer through the data presenter, so they can run
            // only after the presenter fields are assigned.
            this.UpdateTexts();
            this.StartTimer();

            // Returning true keeps this one-minute Device timer alive and false ends it. The while
            // body returns on its first pass, so it acts as a single check of _IsTimerActive.
            Device.StartTimer(
                TimeSpan.FromSeconds(60),
                () =>
                {
                    while (CurrentPage._IsTimerActive)
                    {
                        // The text change is posted to the main thread because the bound property
                        // feeds the UI.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.ClockText = string.Format(CultureInfo.CurrentCulture, $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLocalTime().ToShortTimeString()}");
                        });

                        return true;
                    }

                    return false;
                });

            // Sets the clock at once, since the first tick of the minute timer comes only after
            // sixty seconds.
            this.ClockText = string.Format(CultureInfo.CurrentCulture, $"{DateTime.Now.ToLongDateString()} {DateTime.Now.ToLocalTime().ToShortTimeString()}");

            this.BackCommand = new Command(this.BackAction);
            this.RefreshCommand = new Command(this.RefreshAction);
        }

        public WorkPage CurrentPage { get; private set; }

        public ICommand BackCommand { get; set; }

        public ICommand RefreshCommand { get; set; }

        public string ConnectivityStatusText
        {
            get { return SessionManager.Instance.ConnectivityProfile; }
        }

        private void BackAction()
        {
            this.GoBack();
        }

        private void RefreshAction()
        {
        }

        public string ConnectionStatusImage
        {
            get { return SessionManager.Instance.CurrentNetworkAccessImage; }
        }

        /// <summary>
        /// Only ConnectionStatusImage is notified here; ConnectivityStatusText gets no change event
        /// from this method.
        /// </summary>
        public void ConnectivityTransformation()
        {
            OnPropertyChanged(nameof(ConnectionStatusImage));
        }

        public bool IsRefreshVisible
        {
            get { return false; }
        }

        public bool IsShowHideWorkVisible
        {
            get { return false; }
        }

        public bool IsUpdateButtonVisible
        {
            get { return false; }
        }

        public string BackImageSource
        {
            get { return "previous.png"; }
        }

        public WorkTimerModel Timer
        {
            get
            {
                return this._dataPresenter.TimerModel;
            }

            set
            {
                this._dataPresenter.TimerModel = value;
            }
        }

        /// <summary>
        /// Stamps UpdatedAt with local time before handing the model to the SQLite manager for
        /// insertion.
        /// </summary>
        public void SaveTimer()
        {
            this.Timer.UpdatedAt = DateTime.Now;

            DbSqliteManager.Instance.InsertWorkTimerData(this.Timer);
        }

        /// <summary>
        /// Completed work is tested before started work, so a finished model takes the reset path:
        /// a fresh model, a new ticker and new labels. Started work is paused if it is running and
        /// confirmed through the presenter with NotesEntry. Any other state begins work.
        /// </summary>
        public void Start()
        {
            if (this.Timer.WorkCompleted)
            {
                this.Timer = new WorkTimerModel();
                this.StartTimer();
                this.UpdateTexts();
            }
            else if (this.Timer.WorkStarted)
            {
                if (!this.Timer.WorkPaused)
                {
                    // A running timer is paused first, so the model is in the paused state when
                    // ActionConfirmData runs.
                    this.Timer.Pause();
                }

                this._presenter.ActionConfirmData(this.NotesEntry);
            }
            else
            {
                this.Timer.StartWork();
                this.StartTimer();
                this.UpdateTexts();
            }
        }

        /// <summary>
        /// Toggles between paused and running, then refreshes the labels so the button text matches
        /// the new state.
        /// </summary>
        public void Pause()
        {
            if (this.Timer.WorkPaused)
            {
                this.Timer.Resume();
            }
            else
            {
                this.Timer.Pause();
            }

            this.UpdateTexts();
        }

        /// <summary>
        /// Sets the running flag and shows the current WorkTime at once, then schedules a
        /// one-second Device timer. Each call schedules its own timer, and each such timer ends
        /// only when _IsTimerActive turns false.
        /// </summary>
        private void StartTimer()
        {
            this._dataPresenter.IsTimerRunning = true;

            // TimeSpan.Hours is the hour component within a day, so 25 hours of work shows as
            // 01:00:00.
            this.TimerText = string.Format(CultureInfo.CurrentCulture, "{0:00}:{1:00}:{2:00}", this.Timer.WorkTime.Hours, this.Timer.WorkTime.Minutes, this.Timer.WorkTime.Seconds);

            Device.StartTimer(
                new TimeSpan(0, 0, 1),
                () =>
                {
                    while (CurrentPage._IsTimerActive)
                    {
                        try
                        {
                            // While paused, the shown time is WorkTime minus the time since the
                            // pause began. With a WorkTime of 01:00:00 and a pause five minutes
                            // old, it shows 00:55:00.
                            if (this._dataPresenter.IsTimerRunning && this.Timer != null && this.Timer.WorkPaused)
                            {
                                var duration = this.Timer.WorkTime - (DateTime.UtcNow - this.Timer.PauseDateTime.Value.DateTime);

                                this.TimerText = string.Format(CultureInfo.CurrentCulture, "{0:00}:{1:00}:{2:00}", duration.Hours, duration.Minutes, duration.Seconds);
                            }
                            else
                            {
                                this.TimerText = string.Format(CultureInfo.CurrentCulture, "{0:00}:{1:00}:{2:00}", this.Timer.WorkTime.Hours, this.Timer.WorkTime.Minutes, this.Timer.WorkTime.Seconds);
                            }

                            return true;
                        }
                        catch (Exception)
                        {
                            return true;
                        }
                    }

                    return false;
                });
        }

        /// <summary>
        /// Not started is tested first, so the play/stop label reads Inizia, Riattiva or Termina
        /// for waiting, completed or running work.
        /// </summary>
        public void UpdateTexts()
        {
            if (!this.Timer.WorkStarted)
            {
                this.ButtonPlayStopText = "Inizia";
            }
            else if (this.Timer.WorkCompleted)
            {
                this.ButtonPlayStopText = "Riattiva";
            }
            else
            {
                this.ButtonPlayStopText = "Termina";
            }

            if (this.Timer.WorkPaused)
            {
                this.ButtonPauseResumeText = "Riprendi";
            }
            else
            {
                this.ButtonPauseResumeText = "Pausa";
            }

            // These three properties have no setters and are computed from Timer, so they are
            // notified by name here to make the bindings re-read them.
            OnPropertyChanged("WorkingStateText");
            OnPropertyChanged("WorkingStateBackground");
            OnPropertyChanged("StartStopVisible");
        }

        public void GoBack()
        {
            this._presenter.ActionGoBack();
        }

        public void CompletedWork()
        {
            this.UpdateTexts();
        }

        public string ButtonPlayStopText
        {
            get
            {
                return this._buttonPlayStopText;
            }

            set
            {
                this._buttonPlayStopText = value;
                this.OnPropertyChanged("ButtonPlayStopText");
            }
        }

        public string ButtonPauseResumeText
        {
            get
            {
                return this._buttonPauseResumeText;
            }

            set
            {
                this._buttonPauseResumeText = value;
                this.OnPropertyChanged("ButtonPauseResumeText");
            }
        }

        public string TimerText
        {
            get
            {
                return this._timerText;
            }

            set
            {
                this._timerText = value;
                this.OnPropertyChanged("TimerText");
            }
        }

        public string NotesText
        {
            get
            {
                return SessionManager.Instance.SelectedProjectData.Note;
            }
        }

        /// <summary>
        /// Holds the text typed on the page. Start passes it to the presenter when started work is
        /// confirmed.
        /// </summary>
        public string NotesEntry { get; set; }

        public string WorkingStateText
        {
            get
            {
                if (this.Timer.WorkCompleted)
                {
                    return "Completato";
                }
                else if (this.Timer.WorkStarted)
                {
                    return "In corso";
                }
                else
                {
                    return "In attesa di lavorazione";
                }
            }
        }

        /// <summary>
        /// Picks the colour in the same order as WorkingStateText: completed first, then started,
        /// then waiting.
        /// </summary>
        public Color WorkingStateBackground
        {
            get
            {
                if (this.Timer.WorkCompleted)
                {
                    return Color.FromHex("#009E20");
                }
                else if (this.Timer.WorkStarted)
                {
                    return Color.FromHex("#FF8C00");
                }
                else
                {
                    return Color.FromHex("D40004");
                }
            }
        }

        /// <summary>
        /// The getter truncates TotalMinutes, so 90.9 minutes shows as 90.
        /// </summary>
        public string TimerMinutesText
        {
            get
            {
                return ((int)this.Timer.WorkTime.TotalMinutes).ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                int m = 0;

                // Text that fails to parse, including values beyond the Int32 range, is ignored.
                // TryParse uses the current culture while Parse uses the invariant one. A parsed
                // value is split into hours and minutes and rejoined, so 135 becomes 2 h 15 min
                // and then 135 again. The stored EditedWorkTime therefore equals the typed number.
                if (Int32.TryParse(value, out m))
                {
                    var time = new TimeSpan((int.Parse(value, CultureInfo.InvariantCulture) / 60), int.Parse(value, CultureInfo.InvariantCulture) % 60, 0);
                    this.Timer.EditedWorkTime = (int)time.TotalMinutes;
                    this.OnPropertyChanged("TimerMinutesText");
                }
            }
        }

        public string ClockText
        {
            get
            {
                return this._clockText;
            }

            set
            {
                this._clockText = value;
                this.OnPropertyChanged("ClockText");
            }
        }

        public string BackText
        {
            get { return "Indietro"; }
        }

        /// <summary>
        /// Joins the technician id and last name with a vertical bar between them.
        /// </summary>
        public string TechnicianInfoText
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} | {1}", SessionManager.Instance.Technician.IdTechnician, SessionManager.Instance.Technician.Lastname);
            }
        }

        /// <summary>
        /// Joins the processing description, the optional resource, the project description and the
        /// bracketed code. With all present, A, R, P and C give "A | R | P [C]". With no resource,
        /// the first and third run together as "AP [C]".
        /// </summary>
        public string SelectedResourceText
        {
            get
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}{1}{2} {3}",
                    SessionManager.Instance.SelectedProcessingData.Description,
                    SessionManager.Instance.SelectedProcessingResource != null ? string.Format(CultureInfo.InvariantCulture, " | {0} | ", SessionManager.Instance.SelectedProcessingResource.DescriptionResource) : string.Empty,
                    SessionManager.Instance.SelectedProjectData.Description,
                    string.Format(CultureInfo.InvariantCulture, "[{0}]", SessionManager.Instance.SelectedProjectData.Code));
            }
        }

        /// <summary>
        /// Hides the start/stop control once work is completed; UpdateTexts raises its change.
        /// </summary>
        public bool StartStopVisible
        {
            get { return !this.Timer.WorkCompleted; }
        }
    }
}
