using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Work.Managers;
using Work.Models;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkPage : ContentPage
    {
        WorkPageViewBinder _viewBinder;
        
        public bool _IsTimerActive;
        int _timerGeneration;

        public WorkPage()
        {
            InitializeComponent();
            _IsTimerActive = true;
            _viewBinder = new WorkPageViewBinder(this);
            BindingContext = _viewBinder;
        }

        /*Start Method*/
        #region StartMethod
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each appearance starts its own timer; one left from an earlier appearance stops at
            // its next tick.
            _IsTimerActive = true;
            var generation = ++_timerGeneration;
            // Device.StartTimer keeps calling this every ten seconds while the callback returns
            // true; the first check runs ten seconds after the page appears, not at once.
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                // The loop body always returns on its first pass, so this works as an if:
                // returning false once _IsTimerActive is cleared ends the timer for good.
                while (_IsTimerActive && generation == _timerGeneration)
                {
                    _viewBinder.ConnectivityTransformation();
                    return true;
                }
                return false;
            });
        }
        #endregion

        /* When the view closes the timer is stopped. We have to: 
         * 1) When we leave the page while work is started, we want to save data preventively!
        */
        #region OnDisappearingControlsBeforeExit

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (!_viewBinder.Timer.WorkStarted)
                DbSqliteManager.Instance.DeleteWorkTimerData(_viewBinder.Timer.ProjectId);
            else
                _viewBinder.SaveTimer();

            // Cleared last, after the timer data is saved or deleted; a tick already queued may
            // still run once before the callback returns false.
            _IsTimerActive = false;
        }
        #endregion


        /* It manages all the events for work page: data validation, event handling and so on*/
        #region WorkEvents

        private void Button_ClickedStart(object sender, EventArgs e)
        {
            _viewBinder.Start();
        }

        private void Button_ClickedPause(object sender, EventArgs e)
        {
            _viewBinder.Pause();
        }

        /*It controls the correct flow of app when we see button GoBack*/
        #region GoBackManager

        private void BackButton_Clicked(object sender, EventArgs e) =>  _viewBinder.GoBack();

        #endregion

        #endregion
    }
}
