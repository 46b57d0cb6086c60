using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPage : ContentPage
    {
        private HistoryPageViewBinder _viewBinder { get; set; }
        private bool _IsTimerActive { get; set; } = false;
        private int _timerGeneration;
        public HistoryPage(WorkStatus status)
        {
            InitializeComponent();
            this._viewBinder = new HistoryPageViewBinder(this);
            this._viewBinder.WorkStatusView = status;
            // The page binds to the view binder, which also receives the page itself.
            this.BindingContext = this._viewBinder;
        }

        protected override void OnAppearing()
        {
            this._viewBinder.LoadData();
            base.OnAppearing();
            _IsTimerActive = true;
            var generation = ++_timerGeneration;
            // Device.StartTimer keeps firing every ten seconds while the callback returns true.
            // The first connectivity check runs only after ten seconds, not on appearing. Once the
            // flag is cleared, or the page appears again with a timer of its own, the next tick
            // returns false and the timer stops.
            Device.StartTimer(new TimeSpan(0, 0, 10), () => {

                while (_IsTimerActive && generation == _timerGeneration)
                {
                    _viewBinder.ConnectivityTransformation();
                    return true;
                }
                return false;

            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This does not cancel the timer at once; the callback ends it at its next tick.
            _IsTimerActive = false;

        }
        async void WorkDataListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps that carry no item are ignored.
            if (e == null || e.Item == null)
                return;
            var data = (TechnicianProjectRequest)e.Item;

            await Navigation.PushAsync(new ManualWorkPage(data, true));
        }
        private void BackButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoBack();
        }

        public void ReloadData()
        {
            _viewBinder.Getdata();
        }

        private void SendButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.SendQueueData();
        }
    }
}
