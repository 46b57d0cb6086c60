/*
 * Shows a popup listing ScanModel rows and hands the picked row back to an awaiting caller through
 * a TaskCompletionSource. The source is created in OnAppearing, so a caller reads PopupClosedTask
 * only once the popup is showing. Picking a row completes the task with that row's JobOrder and
 * closes every open popup, while the cancel button cancels the task instead.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Work.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestOrderPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Completes with the JobOrder of the picked row; cancelling pops the popup and cancels
        /// the task, so a caller awaiting it goes on.
        /// </summary>
        public Task<int> PopupClosedTask { get { return taskCompletionSource.Task; } }
        /// <summary>
        /// Replaced on each showing; the getter above always returns the current one.
        /// </summary>
        private TaskCompletionSource<int> taskCompletionSource;
        public int Selected { get; set; }
        public ObservableCollection<ScanModel> ScanData { get; set; }
        public RequestOrderPopupPage(List<ScanModel> scanData)
        {
            InitializeComponent();
            BindingContext = this;
            // Rows are copied into an ObservableCollection; raising ScanData afterwards matters
            // because BindingContext was set before it was assigned.
            ScanData = new ObservableCollection<ScanModel>(scanData);
            OnPropertyChanged("ScanData");
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // An index of -1 means nothing is selected and is ignored.
            if (selectedIndex != -1)
            {
                // The result is the row's JobOrder, not the picker index: index 0 holding a row
                // with JobOrder 3 yields 3.
                Selected = ((ScanModel)picker.ItemsSource[selectedIndex]).JobOrder;
                taskCompletionSource.SetResult(Selected);
                // PopAllAsync is not awaited and removes every popup on the stack, not just this
                // one.
                PopupNavigation.Instance.PopAllAsync(true);
            }
        }

        /// <summary>
        /// Cancels the task, so the awaiting caller ends without a choice.
        /// </summary>
        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // TrySetCanceled does nothing if a pick already completed the task.
            taskCompletionSource.TrySetCanceled();
            PopupNavigation.Instance.PopAllAsync(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Create task to notify caller when an order is selected
            taskCompletionSource = new TaskCompletionSource<int>();

        }
        /// <summary>
        /// This and the overrides below only forward to PopupPage; none of them touches the task.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
        }
        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationBegin()
        {
            base.OnDisappearingAnimationBegin();
        }
        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
        }

        protected override Task OnAppearingAnimationBeginAsync()
        {
            return base.OnAppearingAnimationBeginAsync();
        }
        protected override Task OnAppearingAnimationEndAsync()
        {
            return base.OnAppearingAnimationEndAsync();
        }
        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }
        protected override Task OnDisappearingAnimationEndAsync()
        {
            return base.OnDisappearingAnimationEndAsync();
        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }
    }
}
