/*
 * Binds HomePage to a presenter and keeps the page's bindable state in step with the session. The
 * constructor creates one HomePresenter and holds it through two interfaces: one for user actions
 * and one that stores the lists and selection flags. Bindable properties either forward to that
 * presenter state or read the SessionManager singleton, and the forwarding setters raise
 * OnPropertyChanged so the page re-reads them. A selection moves from ClearActivityResources
 * through ShowActivityResources or SelectProcessingActivity and SelectResource; each step writes
 * the session selection, then raises change notices for the texts computed from it.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace Work
{
    internal class HomePageViewBinder : BaseViewModel, IHomeView
    {
        #region --FIELDS--

        /// <summary>
        /// Both fields refer to the same HomePresenter instance: actions go through _presenter, and
        /// bound list and selection state go through _dataPresenter.
        /// </summary>
        private readonly IHomeInputActionPresenter _presenter;
        private readonly IHomeDataPresenter _dataPresenter;

        #endregion

        #region --CTOR--

        /// <summary>
        /// Costruttore
        /// </summary>
        public HomePageViewBinder(HomePage page)
        {
            CurrentPage = page;
            // The presenter is given this binder, so it can call back into the view methods below.
            var concretePresenter = new HomePresenter(this);
            _presenter = concretePresenter;
            _dataPresenter = concretePresenter;

            //Popolo la lista dei comandi
            this.BackCommand = new Command(BackAction);
            this.RefreshCommand = new Command(RefreshAction);
            this.ClearDbCommand = new Command(ClearDbAction);
            this.UpdateCommand = new Command(UpdateAction);

            // Set once here: true only when running on Android, otherwise false.
            this.IsUpdateButtonVisible = Device.RuntimePlatform == Device.Android;
        }

        #endregion

        #region --INTERFACE IMPLEMENTATION--

        public HomePage CurrentPage { get; private set; }
        public ICommand BackCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand ClearDbCommand { get; set; }
        public ICommand UpdateCommand { get; set; }
        public ICommand ShowHideInactiveWorkCommand { get; set; }

        public string ConnectivityStatusText
        {
            // Read from the session on every get; nothing in this class raises a change notice for
            // it.
            get => SessionManager.Instance.ConnectivityProfile;
        }

        private void BackAction()
        {
            _presenter.ActionBack();
        }

        private void RefreshAction()
        {
            // Starts the spinner before reloading; GetProcessingList also drops the current
            // selection first.
            StartActivityIndicator();
            GetProcessingList();
        }

        private async void ClearDbAction()
        {
            bool answer = await CurrentPage.DisplayAlert("Attenzione",
                    "Se confermi verranno eliminati tutti i dati di lavorazione salvati sul dispositivo e verrà effettuato il logout. Sei sicuro di continuare?",
                    "Conferma",
                    "Annulla");
            // On confirmation, stored preferences are removed before the in-memory session data. A
            // new NavigationPage then replaces MainPage, so none of the old pages can be reached
            // with Back.
            if (answer)
            {
                //local data removing
                SessionManager.RemoveAllPreferences();
                //in-memory data removing
                SessionManager.Instance.ClearSavedData();
                //Back to login page
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPageView());
            }
        }

        public async void UpdateAction()
        {
            bool answer = await CurrentPage.DisplayAlert("Avviso",
                    "Vuoi controllare se ci sono aggiornamenti per l'applicazione?",
                    "Conferma",
                    "Annulla");
            // The external link opens only after the user confirms; cancelling does nothing.
            if (answer)
            {
                Device.OpenUri(new Uri("https://updates.example/app.apk"));
            }
        }

        public string ConnectionStatusImage => SessionManager.Instance.CurrentNetworkAccessImage;

        /// <summary>
        /// ConnectionStatusImage is computed and has no notice of its own, so this call is how the
        /// page learns to re-read the session image.
        /// </summary>
        public void ConnectivityTransformation()
        {
            OnPropertyChanged("ConnectionStatusImage");
        }

        public string SelectedResourceText
        {
            // With description "A" and resource "R" this gives "A | R". With a processing but no
            // resource it gives "A". With no processing it gives the placeholder prompt.
            get => SessionManager.Instance.SelectedProcessingData != null ?
                (string.Format(CultureInfo.InvariantCulture,
                    "{0}{1}",
                    SessionManager.Instance.SelectedProcessingData.Description,
                    SessionManager.Instance.SelectedProcessingResource != null ?
                        string.Format(CultureInfo.InvariantCulture, " | {0}",
                            SessionManager.Instance.SelectedProcessingResource.DescriptionResource) :
                        string.Empty))
                : "seleziona una lavorazione...";
        }

        public bool IsRefreshVisible => true;

        /// <summary>
        /// The show/hide-work control is always hidden here, and its text is empty.
        /// </summary>
        public bool IsShowHideWorkVisible => false;

        public bool IsUpdateButtonVisible
        {
            get;
            set;
        }

        public string BackImageSource => "return_1.png";

        public string ShowHideInactiveWorkText => string.Empty;

        /// <summary>
        /// The list is stored in the presenter; this property only forwards it and raises the
        /// notice on set.
        /// </summary>
        public ObservableCollection<ProcessingModel> ProcessingList
        {
            get => _dataPresenter.ProcessingList;
            set
            {
                _dataPresenter.ProcessingList = value;
                OnPropertyChanged("ProcessingList");
            }
        }

        public ObservableCollection<ProcessingResource> ProcessingResourceList
        {
            get => _dataPresenter.ProcessingResourceList;
            set
            {
                _dataPresenter.ProcessingResourceList = value;
                OnPropertyChanged("ProcessingResourceList");
            }
        }

        public bool IsProcessingActivitySelected
        {
            get => _dataPresenter.IsProcessingActivitySelected;
            set
            {
                _dataPresenter.IsProcessingActivitySelected = value;
                OnPropertyChanged("IsProcessingActivitySelected");
            }
        }

        public bool IsResourceSelectionVisible
        {
            get => _dataPresenter.IsResourceSelectionVisible;
            set
            {
                _dataPresenter.IsResourceSelectionVisible = value;
                OnPropertyChanged("IsResourceSelectionVisible");
            }
        }

        /// <summary>
        /// Needs SessionManager.Instance.Technician to be set, because both parts are read from it
        /// directly. For example, id 7 and surname "Rossi" give "7 | Rossi".
        /// </summary>
        public string TechnicianInfoText => string.Format(CultureInfo.InvariantCulture, "{0} | {1}",
            SessionManager.Instance.Technician.IdTechnician,
            SessionManager.Instance.Technician.Lastname);

        public string SelectedInfoText
        {
            get => _dataPresenter.SelectedInfoText;
            set
            {
                _dataPresenter.SelectedInfoText = value;
                OnPropertyChanged("SelectedInfoText");
            }
        }

        /// <summary>
        /// Shown only while no processing is selected. Because the value is computed, every method
        /// that changes the selection raises this notice by hand.
        /// </summary>
        public bool IsHistoryButtonVisible => SessionManager.Instance.SelectedProcessingData == null;

        public void GetProcessingList()
        {
            // The selection is cleared before the reload, so resources from the old selection
            // don't stay on screen next to the new list.
            ClearActivityResources();
            _presenter.ActionGetProcessingList();
        }

        public void OpenPhasesPage()
        {
            _presenter.ActionGetProjectList();
        }

        public void OpenHistoryPage(WorkStatus status)
        {
            _presenter.ActionOpenHistoryPage(status);
        }

        public void GoBackToProcessingSelection()
        {
            ClearActivityResources();
        }

        public void StartActivityIndicator()
        {
            // The check avoids setting IsRunning again when the spinner is already in that state.
            if (!CurrentPage.ActivityIndicator.IsRunning)
            {
                CurrentPage.ActivityIndicator.IsRunning = true;
            }
        }

        public void StopActivityIndicator()
        {
            if (CurrentPage.ActivityIndicator.IsRunning)
                CurrentPage.ActivityIndicator.IsRunning = false;
        }

        /// <summary>
        /// Resets the session selection and the bound flags, resource list and info text. The two
        /// computed properties are notified explicitly because they read session values.
        /// </summary>
        public void ClearActivityResources()
        {
            SessionManager.Instance.SelectedProcessingData = null;
            SessionManager.Instance.SelectedProcessingResource = null;
            ProcessingResourceList = new ObservableCollection<ProcessingResource>();
            IsProcessingActivitySelected = false;
            IsResourceSelectionVisible = false;
            SelectedInfoText = string.Empty;

            OnPropertyChanged("SelectedResourceText");
            OnPropertyChanged("IsHistoryButtonVisible");
        }

        public void ShowActivityResources(ProcessingModel item)
        {
            // Requires a non-null item and item.Resource; the ObservableCollection constructor
            // throws ArgumentNullException on a null collection. The resource list is replaced
            // last, after the picker is made visible.
            SessionManager.Instance.SelectedProcessingData = item;
            IsResourceSelectionVisible = true;
            SelectedInfoText = item.Description;

            OnPropertyChanged("SelectedResourceText");
            OnPropertyChanged("IsHistoryButtonVisible");
            ProcessingResourceList = new ObservableCollection<ProcessingResource>(item.Resource);
        }

        /// <summary>
        /// Used when a processing is chosen directly: the selection is stored and flagged, then
        /// navigation is requested through the presenter.
        /// </summary>
        public void SelectProcessingActivity(ProcessingModel item)
        {
            SessionManager.Instance.SelectedProcessingData = item;
            SelectedInfoText = item.Description;

            OnPropertyChanged("SelectedResourceText");
            OnPropertyChanged("IsHistoryButtonVisible");
            IsProcessingActivitySelected = true;
            OpenPhasesPage();
        }

        public void SelectResource(ProcessingResource item)
        {
            // Adds the resource to the processing stored earlier by ShowActivityResources, so that
            // call should come first.
            SessionManager.Instance.SelectedProcessingResource = item;
            IsProcessingActivitySelected = true;
            OpenPhasesPage();
        }

        #endregion
    }
}
