using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Work.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace Work.Logic
{
    public partial class ProjectSelectorPage : ContentPage
    {
        private ProjectSelectorViewBinder _viewBinder;
        private bool _IsTimerActive;
        private int _timerGeneration;


        public ProjectSelectorPage()
        {
            InitializeComponent();
            _viewBinder = new ProjectSelectorViewBinder(this);
            BindingContext = _viewBinder;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Clearing the selection first means the same project can be picked again on return;
            // the handler below skips the resulting null selection.
            ProcessingProjectList.SelectedItem = null;
            _viewBinder.LoadData();

            //Start timer
            _IsTimerActive = true;
            var generation = ++_timerGeneration;
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                // The loop body always returns, so it acts as an if: while the page is shown the
                // timer repeats every ten seconds, and after OnDisappearing clears the flag, or the
                // page appears again with a timer of its own, the next tick returns false and
                // stops it.
                while (_IsTimerActive == true && generation == _timerGeneration)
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
            // Clearing the flag stops the timer on its next tick rather than at once.
            _IsTimerActive = false;
        }

        private void PrevButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoBack();
        }

        private void ProcessingProjectList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            // Items are cast to ScanModel, so the bound ProjectList must hold only that type.
            ScanModel selected_project = (ScanModel)e.SelectedItem;
            _viewBinder.SetSelectedProject(selected_project);
            _viewBinder.GotoScanWorkPage();

        }
    }
}
