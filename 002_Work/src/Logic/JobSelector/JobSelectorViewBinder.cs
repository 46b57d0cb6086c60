using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Work.Logic.JobSelector
{
    /// <summary>
    /// Classe JobSelectorViewBinder per la creazione di data binding e per implementare i metodi richiamabili dal presenter jobpage
    /// </summary>
    public class JobSelectorViewBinder: BaseViewModel, IJobSelectorView
    {
        /// <summary>
        /// IJobSelectorInput
        /// </summary>
        private IJobSelectorInputActionPresenter _presenter;

        /// <summary>
        /// IJobSelectorOutput
        /// </summary>
        private IJobSelectorDataPresenter _dataPresenter;

        /// <summary>
        /// Costruttore JobSelectorViewBinder
        /// </summary>
        /// <param name="page">La pagina selezionata</param>
        public JobSelectorViewBinder(JobSelectorPage page)
        {
            // The page reference is kept so the presenter side can show alerts and read the page's
            // ActivityIndicator.
            this.CurrentPage = page;

            // One presenter object serves as both the action presenter and the data presenter.
            JobSelectorPresenter presenter = new JobSelectorPresenter(this);

            this._presenter = presenter;
            this._dataPresenter = presenter;

            // The back command runs the presenter's logout action and does not simply pop the
            // page.
            this.BackCommand = new Command(this.LogoutAction);
        }

        /// <summary>
        /// Property CurrentPage
        /// </summary>
        public JobSelectorPage CurrentPage { get; private set; }

        /// <summary>
        /// Property BackCommand
        /// </summary>
        public ICommand BackCommand { get; set; }

        /// <summary>
        /// Nothing in this constructor assigns it, so a binding to it gets null until something
        /// outside sets it.
        /// </summary>
        public ICommand UpdateCommand { get; set; }

        /// <summary>
        /// Property per la risorsa in connettività
        /// </summary>
        public string ConnectivityStatusText
        {
            get
            {
                return SessionManager.Instance.ConnectivityProfile;
            }
        }

        /// <summary>
        /// Metodo per richiamare ed eseguire l'azione di logout
        /// </summary>
        private void LogoutAction()
        {
            this._presenter.ActionLogout();
        }
        /// <summary>
        /// Metodo per richiamare ed eseguire un aggiornamento
        /// </summary>
        private void RefreshAction()
        {
            this.StartActivityIndicator();
        }

        /// <summary>
        /// Metodo per controllare la presenza di nuovi aggiornamenti
        /// </summary>
        public async void UpdateAction()
        {
            // ConfigureAwait(true) brings the continuation back to the UI thread before the fixed
            // update link is opened.
            bool answer = await CurrentPage.DisplayAlert("Avviso", "Vuoi controllare se ci sono aggiornamenti per l'applicazione?", "Conferma", "Annulla").ConfigureAwait(true);
            if(answer)
            {
                Device.OpenUri(new System.Uri("https://updates.example/app-release.apk"));
            }
            
        }

        /// <summary>
        /// Property  da binding per l'aggiornamento delle risorse ed icone legate alla connessione
        /// </summary>
        public string ConnectionStatusImage
        {
            get
            {
                return SessionManager.Instance.CurrentNetworkAccessImage;
            }
        }

        /// <summary>
        /// Metodo per riaggiornare i dati in connettività con il DataContext
        /// </summary>
        public void ConnectivityTransformation()
        {
            // No backing field exists; the getter reads the session each time, so raising this
            // notification is what refreshes the bound image.
            this.OnPropertyChanged("ConnectionStatusImage");
        }

        /// <summary>
        /// Property per la risorsa selezionata, come risorse di testo
        /// </summary>
        public string SelectedResourceText
        {
            get
            {
                return "Seleziona modalità di lavoro:";

            }
        }

        /// <summary>
        /// Property per la risorsa di back image
        /// </summary>
        public string BackImageSource
        {
            get
            {
                return "return_1.png";
            }
        }
        /// <summary>
        /// Property per la risorsa di number and lastname del technician
        /// </summary>
        public string TechnicianInfoText
        {
            get
            {
                // InvariantCulture keeps the format steady on every device, e.g. "12 | Rossi". It
                // throws if no technician is set in the session.
                return string.Format(CultureInfo.InvariantCulture, "{0} | {1}", SessionManager.Instance.Technician.IdTechnician, SessionManager.Instance.Technician.Lastname);
            }
        }

        #region IJobPageView implement

        /// <summary>
        /// Metodo per lo start dell'animazione legata alla trattazione delle richieste
        /// </summary>
        public void StartActivityIndicator()
        {
            // Both indicator methods need the page's ActivityIndicator, which is created in
            // OnAppearing; a call before that throws.
            if (!this.CurrentPage.ActivityIndicator.IsRunning)
            {
                this.CurrentPage.ActivityIndicator.IsRunning = true;
            }
        }

        /// <summary>
        /// Metodo per lo stop dell'animazione legata alla trattazione delle richieste
        /// </summary>
        public void StopActivityIndicator()
        {
            if (CurrentPage.ActivityIndicator.IsRunning)
            {
                CurrentPage.ActivityIndicator.IsRunning = false;
            }
        }

        /// <summary>
        /// Metodo per aprire la risorsa JobPage
        /// </summary>
        public void OpenJobsPage()
        {
            this._presenter.ActionOpenJobsPage();
        }

        /// <summary>
        /// Metodo per aprire la risorsa ScanPage
        /// </summary>
        public void OpenScanPage()
        {
            this._presenter.ActionOpenScanPage();
        }

        /// <summary>
        /// Metodo per aprire la risorsa ProjectSelectorPage
        /// </summary>
        public void OpenProjectSelectorPage()
        {
            this._presenter.ActionOpenProjectSelectorPage();
        }

        #endregion

    }
}
