using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPageView : ContentPage
    {
        LoginPageViewBinder _viewBinder;
        private bool _checkConnectivity = true;

        public LoginPageView()
        {
            InitializeComponent();

            _viewBinder = new LoginPageViewBinder(this);

            this.BindingContext = _viewBinder;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Every seven seconds the error line is refreshed; returning true re-arms the timer
            // and false stops it, so the loop body runs at most once per tick.
            Device.StartTimer(new System.TimeSpan(0, 0, 7), () =>
            {
                while (_checkConnectivity)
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
        }
    }
}
