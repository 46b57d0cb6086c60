/*
 * Code-behind for a barcode scanning page that hands its state and logic to a ScanViewBinder,
 * which serves as the binding context. When the page appears, it loads data, attaches the scan
 * handler and starts a ten-second timer that refreshes the connectivity state. When the page
 * disappears, it stops that timer and detaches the handler. Tapping a row asks for a quantity,
 * first showing a job-order popup when the row needs one. The pickers and reset buttons write
 * filter values into the binder, and the camera button passes scanned text to it.
 */
using System;
using System.Linq;
using ZXing.Mobile;

using Work.Models;
using Work.Pages;
using Work.Logic;
using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work.Logic
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanPage : ContentPage
    {
        ScanViewBinder _viewBinder;
        bool refreshActive;
        int _timerGeneration;
        public ActivityIndicator ActivityIndicator { get; set; }

        public ScanPage()
        {
            InitializeComponent();
            _viewBinder = new ScanViewBinder(this);
            BindingContext = _viewBinder;
            // Connectivity is checked once here so the view shows a state before the timer's first
            // tick, which comes only ten seconds after the page appears.
            _viewBinder.ConnectivityTransformation();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ActivityIndicator = new ActivityIndicator
            {
                IsRunning = true
            };

            _viewBinder.LoadData();
            // This handler is added on every appearance and removed in OnDisappearing, so the two
            // calls stay paired.
            _viewBinder.AddScanHandler();


            refreshActive = true;
            // The counter is incremented before it is captured, so this timer holds a value no
            // older timer has. For example, on the second appearance it becomes 2, and a timer
            // still holding 1 returns false on its next tick.
            var generation = ++_timerGeneration;
            // The timer keeps running while the callback returns true. Once OnDisappearing clears
            // refreshActive, or the page appears again with a timer of its own, the next tick
            // returns false and the timer stops. The loop body always returns on its first pass,
            // so it acts as a single check.
            Device.StartTimer(new TimeSpan(0, 0, 10), () =>
            {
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
            _viewBinder.RemoveScanHandler();
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing ScanListView.SelectedItem at the end raises this event again with a null
            // item, which this guard ignores.
            if (e.SelectedItem == null) { return; }
            var item = e.SelectedItem as ScanModel;

            // Rows sharing the tapped DetailCode are offered in a popup. PopupClosedTask gives the
            // chosen JobOrder, and the matching row replaces item before the quantity is asked.
            if (item.JobOrderNeedsSelection)
            {
                var jobList = _viewBinder.ScanDataList.Where(m => m.DetailCode == item.DetailCode).ToList();
                var orderPopup = new RequestOrderPopupPage(jobList);
                await PopupNavigation.Instance.PushAsync(orderPopup, true);
                int selectedOrder = await orderPopup.PopupClosedTask;
                item = jobList.First(m => m.JobOrder == selectedOrder);
            }
            string input = await DisplayPromptAsync(item.DetailCode, "Inserisci quantità", "OK", "Annulla", null, -1, Keyboard.Numeric);
            // A null input means the prompt was cancelled. The selection is cleared so the same
            // row can be tapped again.
            if (input == null) { ScanListView.SelectedItem = null; return; }
            // Text that does not parse as an integer, such as "3.5", is only logged and no
            // quantity is applied.
            if (Int32.TryParse(input, out int quantity)) { _viewBinder.ManualUpdate(item, quantity); }
            else { System.Console.WriteLine("Error parsing input value"); }
            ScanListView.SelectedItem = null;
        }

        /// <summary>
        /// Resets every filter by clearing the four pickers, the three colour flags and the four
        /// filter strings, then calls UpdateFilters once.
        /// </summary>
        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // Clearing SelectedItem sets SelectedIndex to -1, so the picker handlers below skip it
            // and do not write a filter value back.
            _materialPicker.SelectedItem = null;
            _widthPicker.SelectedItem = null;
            _extra1Picker.SelectedItem = null;
            _extra2Picker.SelectedItem = null;
            _viewBinder.WhiteFilterChecked = _viewBinder.GreenFilterChecked = _viewBinder.OrangeFilterChecked = false;
            _viewBinder.WidthFilterSelected = string.Empty;
            _viewBinder.MaterialFilterSelected = string.Empty;
            _viewBinder.Extra1FilterSelected = string.Empty;
            _viewBinder.Extra2FilterSelected = string.Empty;
            _viewBinder.UpdateFilters();
        }

        /// <summary>
        /// Each remove button clears one picker and its matching filter string, then reapplies the
        /// filters.
        /// </summary>
        void ButtonRemoveWidthFilter_Clicked(System.Object sender, System.EventArgs e)
        {
            _widthPicker.SelectedItem = null;
            _viewBinder.WidthFilterSelected = string.Empty;
            _viewBinder.UpdateFilters();
        }

        void ButtonRemoveMaterialFilter_Clicked(System.Object sender, System.EventArgs e)
        {
            _materialPicker.SelectedItem = null;
            _viewBinder.MaterialFilterSelected = string.Empty;
            _viewBinder.UpdateFilters();
        }

        void ButtonRemoveExtra1Filter_Clicked(System.Object sender, System.EventArgs e)
        {
            _extra1Picker.SelectedItem = null;
            _viewBinder.Extra1FilterSelected = string.Empty;
            _viewBinder.UpdateFilters();
        }

        void ButtonRemoveExtra2Filter_Clicked(System.Object sender, System.EventArgs e)
        {
            _extra2Picker.SelectedItem = null;
            _viewBinder.Extra2FilterSelected = string.Empty;
            _viewBinder.UpdateFilters();
        }

        /// <summary>
        /// The picker's items are ScanModel rows, and the chosen row's DetailWidth becomes the
        /// width filter. Setting it does not call UpdateFilters here.
        /// </summary>
        void _widthPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (selectedIndex != -1)
            {
                string selectedItem = ((ScanModel)picker.ItemsSource[selectedIndex]).DetailWidth;
                _viewBinder.WidthFilterSelected = selectedItem;
            }
        }

        void _materialPicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (selectedIndex != -1)
            {
                string selectedItem = ((ScanModel)picker.ItemsSource[selectedIndex]).DetailMaterial;
                _viewBinder.MaterialFilterSelected = selectedItem;
            }
        }

        void _extra1Picker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (selectedIndex != -1)
            {
                string selectedItem = ((ScanModel)picker.ItemsSource[selectedIndex]).DetailExtra1;
                _viewBinder.Extra1FilterSelected = selectedItem;
            }
        }

        void _extra2Picker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
            if (selectedIndex != -1)
            {
                string selectedItem = ((ScanModel)picker.ItemsSource[selectedIndex]).DetailExtra2;
                _viewBinder.Extra2FilterSelected = selectedItem;
            }
        }

        async void CameraButton_Clicked(object sender, System.EventArgs e)
        {
            var scanner = new MobileBarcodeScanner();
            // Because of ConfigureAwait(false), the code after this await may resume off the UI
            // thread.
            var result = await scanner.Scan().ConfigureAwait(false);
            // A null result means nothing was scanned, so nothing is passed to the binder.
            if (result != null)
            {
                System.Console.WriteLine("Scanned with camera: " + result.Text);
                _viewBinder.ScannedWithCamera(result.Text);
            }
        }

        public void ScrollToItem(ScanModel item)
        {
            // MakeVisible scrolls only as far as needed to show the row, without animation.
            ScanListView.ScrollTo(item, ScrollToPosition.MakeVisible, false);
        }
    }
}
