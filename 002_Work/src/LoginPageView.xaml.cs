using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPageView : ContentPage
    {
        LoginPageViewBinder _viewBinder;
        private bool _checkConnectivity = true;
        private int _timerGeneration;

        public LoginPageView()
        {
            InitializeComponent();

            _viewBinder = new LoginPageViewBinder(this);

            this.BindingContext = _viewBinder;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _checkConnectivity = true;
            var generation = ++_timerGeneration;
            // Every seven seconds the error line is refreshed; returning true re-arms the timer
            // and false stops it, so the loop body runs at most once per tick. The timer stops
            // once the page disappears or appears again with a timer of its own.
            Device.StartTimer(new System.TimeSpan(0, 0, 7), () =>
            {
                while (_checkConnectivity && generation == _timerGeneration)
                {
                    _viewBinder.UpdateErrorMessage(null);
                    return true;
                }
                return false;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _checkConnectivity = false;
        }
    }
}
