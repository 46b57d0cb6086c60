using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Work.Models;
using static Xamarin.Essentials.Permissions;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhasesPage : ContentPage
    {
        #region Attributes

        private PhasesPageViewBinder _viewBinder;
        private bool _IsTimerActive;
        private WorkTypeEnum _workType;
        #endregion

        #region Constructor

        public PhasesPage(WorkTypeEnum workType)
        {
            InitializeComponent();
            _workType = workType;
            _viewBinder = new PhasesPageViewBinder(this, workType);
            BindingContext = _viewBinder;
        }
        #endregion

        #region Events

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // In scan mode, returning to the page clears the previous scan session and the
            // selection, and resets the filter to the full list, so a stale project is not carried
            // into a new scan.
            if (_viewBinder.IsScan)
            {
                SessionManager.Instance.SelectedProjectDetail = null;
                SessionManager.Instance.SelectedProjectScans.Clear();
                // Setting SelectedItem to null raises ItemSelected with null, which the handler
                // ignores.
                ProcessingProjectList.SelectedItem = null;
                _viewBinder.FilterSearch(null);
            }

            // Each appearance starts a new timer. If the page reappears within 10 seconds of
            // disappearing, the old timer sees the flag set again and keeps running alongside the
            // new one.
            _IsTimerActive = true;
            // Device.StartTimer keeps calling this every 10 seconds while it returns true, and
            // stops at the first false. Clearing _IsTimerActive in OnDisappearing therefore ends
            // the loop on the next tick, not at once.
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
                // The body runs at most once per tick, because both branches return.
                while (_IsTimerActive)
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
            _IsTimerActive = false;
        }

        void PrevButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoBack();
        }

        void ManualButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoToManualWorkPage();
        }

        void TimerButton_Clicked(object sender, EventArgs e)
        {
            _viewBinder.GoToTimerWorkPage();
        }
        void ProjectList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selections cleared in code arrive here as null and must not be cast.
            if (e.SelectedItem == null) return;
            ProjectModel model = (ProjectModel)e.SelectedItem;
            _viewBinder.SetSelectedProject(model);
        }

        void ProcessingProjectList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) return;
            ProcessingProjectDetailModel model = (ProcessingProjectDetailModel)e.SelectedItem;
            _viewBinder.SetSelectedProject(model);
            _viewBinder.GotoScanWorkPage();
        }

        public void UpdateListPosition(ProjectModel model)
        {
            // Scrolling is skipped on WPF, but ScrollFirst scrolls on every platform.
            if (!WPFControl.IsWPF) ProjectList.ScrollTo(model, ScrollToPosition.Center, false);
        }

        public void UpdateListPosition(ProcessingProjectDetailModel model)
        {
            if (!WPFControl.IsWPF) ProcessingProjectList.ScrollTo(model, ScrollToPosition.Center, false);
        }

        public void ScrollFirst(ProjectModel model)
        {
            ProjectList.ScrollTo(model, ScrollToPosition.Center, false);
        }

        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            // An empty search box is passed on as null, which means no filter.
            if (searchBar.Text.Length == 0)
            {
                _viewBinder.FilterSearch(null);
            }
            else
            {
                _viewBinder.FilterSearch(searchBar.Text);
            }
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchBar = (SearchBar)sender;
            if (searchBar.Text.Length == 0)
            {
                _viewBinder.FilterSearch(null);
            }
            else
            {
                _viewBinder.FilterSearch(searchBar.Text);
            }
        }
        #endregion
    }
}
