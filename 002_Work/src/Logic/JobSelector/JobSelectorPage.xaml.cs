using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace Work.Logic.JobSelector
{
    /// <summary>
    /// Classe JobSelectorPage per la selezione del job
    /// </summary>
    public partial class JobSelectorPage : ContentPage
    {
        /// <summary>
        /// Built in the constructor and also the BindingContext, so the XAML bindings and the
        /// page's own handlers share one instance.
        /// </summary>
        private JobSelectorViewBinder _viewBinder;
        /// <summary>
        /// Read by the refresh timer callback; clearing it makes the next tick return false, which
        /// stops the timer.
        /// </summary>
        private bool refreshActive = false;
        private int _timerGeneration;

        /// <summary>
        /// Property da lanciare per il trigger dell'animazione
        /// </summary>
        public ActivityIndicator ActivityIndicator { get; set; }

        /// <summary>
        /// Costruttore JobSelectorPage
        /// </summary>
        public JobSelectorPage()
        {
            this.InitializeComponent();

            this._viewBinder = new JobSelectorViewBinder(this);

            this.BindingContext = this._viewBinder;

            // Raises the change for ConnectionStatusImage once at construction, before the first
            // timer tick ten seconds later.
            this._viewBinder.ConnectivityTransformation();
        }

        /// <summary>
        /// Override onAppearing event di pagina, fermando l'animazione e trasformando il connectivity
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Recreated on every appearance; the binder's Start/StopActivityIndicator read this
            // instance and would throw if it were still null.
            this.ActivityIndicator = new ActivityIndicator { IsRunning = true };

            this.refreshActive = true;
            var generation = ++this._timerGeneration;

            // Each appearance starts a new ten-second timer, and the one of an earlier appearance
            // ends at its next tick. The loop body always returns on its first pass, so it acts as
            // an if: true keeps the timer running, false ends it.
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                while (refreshActive && generation == this._timerGeneration)
                {
                    this._viewBinder.StopActivityIndicator();

                    this._viewBinder.ConnectivityTransformation();

                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Change all'attivazione o disattivazione del refreshActive
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Takes effect only on the next timer tick, so one more refresh may still run after
            // the page has gone.
            this.refreshActive = false;
        }
        private async void ButtonSettings_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Attenzione - eliminazione dati", "Se confermi verranno eliminati tutti i dati di lavorazione salvati sul dispositivo e verrà effettuato il logout. Sei sicuro di continuare?", "Conferma", "Annulla");
            if (answer)
            {
                // Stored preferences are removed before the in-memory session data, and the login
                // page then replaces the whole navigation stack, so Back cannot return here.
                SessionManager.RemoveAllPreferences();
                SessionManager.Instance.ClearSavedData();
                App.Current.MainPage = new NavigationPage(new LoginPageView());
            }
        }

        /// <summary>
        /// Button jobs click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonJobs_Clicked(object sender, EventArgs e)
        {
            this._viewBinder.OpenJobsPage();
        }

        /// <summary>
        /// Button scan click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonScan_Clicked(object sender, EventArgs e)
        {
            this._viewBinder.OpenScanPage();
        }

        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            // ConfigureAwait(false) means the code after the scan may run off the UI thread; the
            // navigation below is marshalled back with BeginInvokeOnMainThread.
            var result = await new MobileBarcodeScanner().Scan().ConfigureAwait(false); ;
            // A null result means the scan produced nothing; then nothing is loaded and no page
            // opens.
            if (result != null)
            {
                Console.WriteLine("Scanned with camera: " + result.Text);
                string data = result.Text;
                try
                {
                    var outcome = await RemoteDataManager.Instance
                                    .WorkDataService.GetProcessingProjectDetailList(
                                        SessionManager.Instance.Technician)
                                        .ConfigureAwait(false);
                    switch (outcome.Event)
                    {
                        case OutcomeEvents.success:
                            // Matches the scanned text exactly against CodeProject. When no
                            // project matches, the session is left as it is and no page opens.
                            var procDetail = outcome.Element.Root.Data.Find((p) => p.CodeProject == data);
                            if (procDetail == null)
                                break;

                            // The session lists are cleared and refilled from the server reply so
                            // stale projects and scans from an earlier selection do not remain.
                            SessionManager.Instance.ProjectDetails.Clear();
                            SessionManager.Instance.ProjectDetails.AddRange(outcome.Element.Root.Data);

                            SessionManager.Instance.SelectedProjectScans.Clear();
                            SessionManager.Instance.SelectedIdProcessing = 0;

                            SessionManager.Instance.SelectedProjectDetail = procDetail;
                            SessionManager.Instance.SelectedProjectScans.AddRange(procDetail.Processing.ToList());

                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                //Open Project
                                this._viewBinder.OpenProjectSelectorPage();

                            });
                            break;
                        // An error outcome is ignored here and the page stays as it is.
                        case OutcomeEvents.error:

                            break;
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }
    }
}
