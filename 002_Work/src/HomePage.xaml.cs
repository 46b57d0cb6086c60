/*
 * Code-behind for a page that lists processing activities. Each user action is handed to a
 * HomePageViewBinder, which is also the page's binding context. The constructor builds the binder
 * and runs a first connectivity update. Each appearance reloads the list and starts two repeating
 * timers: one reloads the list every three minutes, the other stops the activity indicator and
 * refreshes connectivity every ten seconds. The refreshActive flag and the _timerGeneration
 * counter, read by those callbacks, decide when the timers end.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using Newtonsoft.Json;
using ZXing.Mobile;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public ActivityIndicator ActivityIndicator { get; set; }
        private HomePageViewBinder _viewBinder;
        private Boolean refreshActive;
        /// <summary>
        /// Incremented on each appearance and captured by that appearance's timers; for example,
        /// timers started as generation 1 see 1 != 2 once the page reappears as generation 2, and
        /// stop.
        /// </summary>
        private int _timerGeneration;

        public HomePage()
        {
            InitializeComponent();

            _viewBinder = new HomePageViewBinder(this);
            BindingContext = _viewBinder;

            _viewBinder.ConnectivityTransformation();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ActivityIndicator = new ActivityIndicator { IsRunning = true };

            _viewBinder.GetProcessingList();

            refreshActive = true;
            var generation = ++_timerGeneration;
            // Every appearance starts a fresh pair of timers; the callbacks end only by returning
            // false, so refreshActive is what stops them after the page disappears, and the pair of
            // an earlier appearance stops at its next tick.
            Device.StartTimer(new TimeSpan(0, 3, 0), () =>
            {
                if (refreshActive && generation == _timerGeneration)
                {
                    _viewBinder.GetProcessingList();
                    return true;
                }
                return false;
            });

            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                // The body always returns, so it runs at most once per tick and acts like an if.
                while (refreshActive && generation == _timerGeneration)
                {
                    _viewBinder.StopActivityIndicator();
                    _viewBinder.ConnectivityTransformation();
                    return true;
                }
                return false;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            refreshActive = false;
        }

        private void ButtonBack_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoBackToProcessingSelection();
        }

        private void ButtonPhases_Clicked(object sender, EventArgs e)
        {
            _viewBinder.OpenPhasesPage();
        }

        private void ButtonHistory_Clicked(object sender, EventArgs e)
        {
            _viewBinder.OpenHistoryPage(WorkStatus.ACTIVE);
        }

        private void ButtonClosedWork_Clicked(object sender, EventArgs e)
        {
            _viewBinder.OpenHistoryPage(WorkStatus.CLOSED);
        }

        private async void ButtonSettings_Clicked(object sender, EventArgs e)
        {
            var answer = await DisplayAlert("Attenzione - eliminazione dati", "Se confermi verranno eliminati tutti i dati di lavorazione salvati sul dispositivo e verrà effettuato il logout. Sei sicuro di continuare?", "Conferma", "Annulla");
            if (answer)
            {
                // Preferences and saved data are cleared before the main page is replaced, so the
                // new login page starts without them; replacing MainPage also drops the current
                // navigation stack.
                SessionManager.RemoveAllPreferences();
                SessionManager.Instance.ClearSavedData();
                Application.Current.MainPage = new NavigationPage(new LoginPageView());
            }
        }

        void ProcessingListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null || e.Item == null)
                return;

            // The cast assumes the tapped item is a ProcessingModel; any other item type throws
            // here.
            ProcessingModel item = (ProcessingModel)e.Item;
            _viewBinder.ClearActivityResources();

            // With no resources the activity is selected at once; otherwise its resources are
            // listed for a second tap, handled below.
            if (item.Resource.Count == 0)
            {
                _viewBinder.SelectProcessingActivity(item);
                return;
            }

            _viewBinder.ShowActivityResources(item);
            
        }

        void ProcessingResourceListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null || e.Item == null)
                return;

            ProcessingResource item = (ProcessingResource)e.Item;
            _viewBinder.SelectResource(item);
        }
    }
}
