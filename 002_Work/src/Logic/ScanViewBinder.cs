/*
 * Acts as the bindable view model of the scan page: it exposes session data, filter state and
 * commands to the page, and forwards user and scanner actions to a ScanPresenter created in the
 * constructor. The scan list, selected detail and last scan are not stored here; their properties
 * read and write the presenter, which owns that state. LoadData fills the header text, the phase's
 * scans and the distinct-value lists used by the filter pickers. Each filter setter then calls
 * UpdateFilters, which rebuilds the list and refreshes the page through UpdateUI.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Linq;
using System.Globalization;
using Work.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Microsoft.Data.Sqlite;
using Honeywell.AIDC.CrossPlatform;
using Microsoft.AppCenter.Analytics;
using System.Net.Http;
using System.Net.NetworkInformation;
using Microsoft.AppCenter;
using System.Windows.Input;
using Work.Logic.JobSelector;

namespace Work.Logic
{
    public class ScanViewBinder : BaseViewModel, IScanView
    {
        /// <summary>
        /// Both fields hold the same ScanPresenter instance, seen through its action and data
        /// interfaces.
        /// </summary>
        private IScanInputActionPresenter _presenter;
        private IScanDataPresenter _dataPresenter;
        private ProcessingProjectDetailModel _model;

        public ScanViewBinder(ScanPage view)
        {
            // The presenter is created and stored first because the LastScan assignment below
            // writes through _dataPresenter; with the order reversed, that field would still be
            // null.
            var presenter = new ScanPresenter(this);
            _presenter = presenter;
            _dataPresenter = presenter;
            // _screenHeight comes from a field initializer, so it is already set here; the double
            // converts to an absolute GridLength, so a height of 1920 gives 1816.
            ListHeight = _screenHeight - 104;
            CurrentPage = view;
            LastScan = new ScanModel();
            BackCommand = new Command(BackAction);
            FilterCommand = new Command(FilterAction);
        }

        public void LoadData()
        {
            // An id of zero or less means no phase is selected.
            int selectedIdProcessing = SessionManager.Instance.SelectedIdProcessing;
            Model = SessionManager.Instance.SelectedProjectDetail;
            if (selectedIdProcessing > 0)
            {
                // Assumes the selected id exists in Model.Processing; otherwise Find returns null
                // and reading DescriptionProcessing throws.
                SelectedProcessingProjectText = $"{Model.CodeProject} | {Model.Processing.Find(p => p.IdProcessing == selectedIdProcessing).DescriptionProcessing}";
                // ScanDataList is replaced only in this branch; with no phase selected, the
                // presenter's current list is kept.
                ScanDataList = new ObservableCollection<ScanModel>(SessionManager.Instance.SelectedProjectScans.Where(s => s.IdProcessing == selectedIdProcessing));
            }
            else
            {
                SelectedProcessingProjectText = $"{Model.CodeProject} | tutte le fasi";
            }
            // SelectedProcessingProjectText is a plain auto-property, so its change is raised by
            // hand; the same holds for the four lists below.
            OnPropertyChanged("SelectedProcessingProjectText");
            // Each filter list holds one ScanModel per distinct value of one detail field, with
            // only that field set, taken from the list shown now; widths 10, 10, 20 give two
            // entries, 10 and 20.
            WidthList = new ObservableCollection<ScanModel>(_dataPresenter.ScanDataList
                .GroupBy(x => x.DetailWidth)
                .Select(x => new ScanModel() { DetailWidth = x.Key }).ToList());
            OnPropertyChanged("WidthList");
            MaterialList = new ObservableCollection<ScanModel>(_dataPresenter.ScanDataList
                .GroupBy(x => x.DetailMaterial)
                .Select(x => new ScanModel() { DetailMaterial = x.Key }).ToList());
            OnPropertyChanged("MaterialList");
            Extra1List = new ObservableCollection<ScanModel>(_dataPresenter.ScanDataList
                .GroupBy(x => x.DetailExtra1)
                .Select(x => new ScanModel() { DetailExtra1 = x.Key }).ToList());
            OnPropertyChanged("Extra1List");
            Extra2List = new ObservableCollection<ScanModel>(_dataPresenter.ScanDataList
                .GroupBy(x => x.DetailExtra2)
                .Select(x => new ScanModel() { DetailExtra2 = x.Key }).ToList());
            OnPropertyChanged("Extra2List");
        }

        public ScanPage CurrentPage { get; private set; }

        public ICommand BackCommand { get; set; }

        public ICommand UpdateCommand { get; set; }

        public ICommand FilterCommand { get; set; }

        /// <summary>
        /// Reads the session on every get and raises no change notification of its own.
        /// </summary>
        public string ConnectivityStatusText
        {
            get { return SessionManager.Instance.ConnectivityProfile; }
        }
        private void BackAction()
        {
            _presenter.ActionBack();
        }

        private void FilterAction()
        {
            // Toggles the filter panel; the setter raises the change so the binding shows or hides
            // it.
            IsFilterViewVisible = !IsFilterViewVisible;
        }

        public string ConnectionStatusImage
        {
            get
            {
                return SessionManager.Instance.CurrentNetworkAccessImage;
            }
        }

        /// <summary>
        /// The image getter reads the session on every get, so raising this change is what makes
        /// the page show a new network state.
        /// </summary>
        public void ConnectivityTransformation()
        {
            OnPropertyChanged("ConnectionStatusImage");
        }

        public string SelectedResourceText
        {
            get
            {
                // The Model property reads the presenter, where the selected detail is stored.
                return Model.CodeProject;
            }
        }

        public string BackImageSource
        {
            get
            {
                return "previous.png";
            }
        }

        public string TechnicianInfoText
        {
            get
            {
                // Invariant culture keeps the id free of locale formatting; id 42 with last name X
                // gives "42 | X".
                return string.Format(CultureInfo.InvariantCulture, "{0} | {1}", SessionManager.Instance.Technician.IdTechnician, SessionManager.Instance.Technician.Lastname);
            }
        }
        public string SelectedProcessingProjectText { get; set; }

        /// <summary>
        /// Read once when the binder is built, before the constructor body runs; later display
        /// changes do not update it.
        /// </summary>
        private double _screenHeight = DeviceDisplay.MainDisplayInfo.Height;

        private GridLength _listHeight;
        public GridLength ListHeight
        {
            get
            {
                return _listHeight;
            }
            set
            {
                _listHeight = value;
                OnPropertyChanged("ListHeight");
            }
        }

        private bool _isFilterViewVisible;
        public bool IsFilterViewVisible
        {
            get
            {
                return _isFilterViewVisible;
            }
            set
            {
                _isFilterViewVisible = value;
                OnPropertyChanged("IsFilterViewVisible");
            }
        }

        /// <summary>
        /// Backed by the presenter; each set raises ScanDataList even when the same reference is
        /// assigned again.
        /// </summary>
        public ObservableCollection<ScanModel> ScanDataList
        {
            get
            {
                return _dataPresenter.ScanDataList;
            }
            set
            {
                _dataPresenter.ScanDataList = value;
                OnPropertyChanged("ScanDataList");
            }
        }
        public ProcessingProjectDetailModel Model
        {
            get
            {
                return _dataPresenter.Model;
            }
            set
            {
                _dataPresenter.Model = value;
                OnPropertyChanged("Model");
            }
        }
        public ScanModel LastScan
        {
            get
            {
                return _dataPresenter.LastScan;
            }
            set
            {
                _dataPresenter.LastScan = value;
                OnPropertyChanged("LastScan");
            }
        }
        /// <summary>
        /// These filter lists are auto-properties filled by LoadData, which raises their change
        /// events itself.
        /// </summary>
        public ObservableCollection<ScanModel> WidthList { get; set; }

        public ObservableCollection<ScanModel> MaterialList { get; set; }

        public ObservableCollection<ScanModel> Extra1List { get; set; }

        public ObservableCollection<ScanModel> Extra2List { get; set; }

        /// <summary>
        /// Each of the seven filter setters stores the value, raises its own change and then calls
        /// UpdateFilters, so setting any filter recomputes the list at once.
        /// </summary>
        private bool _whiteFilterChecked;
        public bool WhiteFilterChecked
        {
            get
            {
                return _whiteFilterChecked;
            }
            set
            {
                _whiteFilterChecked = value;
                OnPropertyChanged("WhiteFilterChecked");
                UpdateFilters();
            }
        }

        private bool _greenFilterChecked;
        public bool GreenFilterChecked
        {
            get
            {
                return _greenFilterChecked;
            }
            set
            {
                _greenFilterChecked = value;
                OnPropertyChanged("GreenFilterChecked");
                UpdateFilters();
            }
        }

        private bool _orangeFilterChecked;
        public bool OrangeFilterChecked
        {
            get
            {
                return _orangeFilterChecked;
            }
            set
            {
                _orangeFilterChecked = value;
                OnPropertyChanged("OrangeFilterChecked");
                UpdateFilters();
            }
        }

        private string _widthFilterSelected;
        public string WidthFilterSelected
        {
            get
            {
                return _widthFilterSelected;
            }
            set
            {
                _widthFilterSelected = value;
                OnPropertyChanged("WidthFilterSelected");
                UpdateFilters();
            }
        }

        private string _materialFilterSelected;
        public string MaterialFilterSelected
        {
            get
            {
                return _materialFilterSelected;
            }
            set
            {
                _materialFilterSelected = value;
                OnPropertyChanged("MaterialFilterSelected");
                UpdateFilters();
            }
        }

        private string _extra1FilterSelected;
        public string Extra1FilterSelected
        {
            get
            {
                return _extra1FilterSelected;
            }
            set
            {
                _extra1FilterSelected = value;
                OnPropertyChanged("Extra1FilterSelected");
                UpdateFilters();
            }
        }

        private string _extra2FilterSelected;
        public string Extra2FilterSelected
        {
            get
            {
                return _extra2FilterSelected;
            }
            set
            {
                _extra2FilterSelected = value;
                OnPropertyChanged("Extra2FilterSelected");
                UpdateFilters();
            }
        }

        /// <summary>
        /// Checks first so an indicator that is already running is not set again.
        /// </summary>
        public void StartActivityIndicator()
        {
            if (!CurrentPage.ActivityIndicator.IsRunning)
                CurrentPage.ActivityIndicator.IsRunning = true;
        }
        public void StopActivityIndicator()
        {
            if (CurrentPage.ActivityIndicator.IsRunning)
                CurrentPage.ActivityIndicator.IsRunning = false;
        }

        /// <summary>
        /// Passes the item and quantity straight to the presenter, which performs the update.
        /// </summary>
        public void ManualUpdate(ScanModel model, int qty)
        {
            _presenter.ActionManualUpdate(model, qty);
        }

        public void UpdateUI()
        {
            // Assigning null and then the same collection gives the bound list two different
            // values, so it drops its items and reads them again.
            var items = ScanDataList;
            ScanDataList = null;
            ScanDataList = items;
            // Raised here so bindings read LastScan from the presenter again, even when it changed
            // there without going through this binder's setter.
            OnPropertyChanged("LastScan");
            if (LastScan != null)
            {
                // Scrolls to the last scanned item so it stays visible after the rebuild.
                CurrentPage.ScrollToItem(LastScan);
            }
        }

        public void UpdateFilters()
        {
            int selectedIdProcessing = SessionManager.Instance.SelectedIdProcessing;
            // With every filter cleared the list goes back to the session scans for the selected
            // phase, or to all of them when no phase is selected.
            if (!WhiteFilterChecked && !OrangeFilterChecked && !GreenFilterChecked
                                 && string.IsNullOrEmpty(WidthFilterSelected) && string.IsNullOrEmpty(MaterialFilterSelected)
                                 && string.IsNullOrEmpty(Extra1FilterSelected) && string.IsNullOrEmpty(Extra2FilterSelected))
            {
                if (selectedIdProcessing > 0)
                    ScanDataList = new ObservableCollection<ScanModel>(SessionManager.Instance.SelectedProjectScans.Where(s => s.IdProcessing == selectedIdProcessing));
                else
                    ScanDataList = new ObservableCollection<ScanModel>(SessionManager.Instance.SelectedProjectScans);
            }
            else
            {
                // Color filters select Model.Processing items by verification state: white means
                // QuantityVerified is unset, green means verified and equal to Quantity, orange
                // means verified and different. The three sets never overlap, so checking several
                // gives their union with no duplicates.
                List<ScanModel> list = new List<ScanModel>();
                if (WhiteFilterChecked)
                    list.AddRange(_dataPresenter.Model.Processing.Where(m => !m.QuantityVerified.HasValue).ToList());
                if (GreenFilterChecked)
                    list.AddRange(_dataPresenter.Model.Processing.Where(m => m.Quantity == m.QuantityVerified && m.QuantityVerified.HasValue).ToList());
                if (OrangeFilterChecked)
                    list.AddRange(_dataPresenter.Model.Processing.Where(m => m.Quantity != m.QuantityVerified && m.QuantityVerified.HasValue).ToList());
                // With no color checked but a text filter set, the starting set is every
                // processing item.
                if (!WhiteFilterChecked && !OrangeFilterChecked && !GreenFilterChecked)
                    list.AddRange(_dataPresenter.Model.Processing);
                // The phase filter runs before the text filters and uses the same id rule as the
                // cleared case.
                if (selectedIdProcessing > 0)
                    list = list.Where(d => d.IdProcessing == selectedIdProcessing).ToList();
                var result = list.ToList();
                // Text filters combine with AND and use exact string equality; with green checked,
                // width "20" and material "A", only verified, matching items of width 20 and
                // material A remain.
                if (!string.IsNullOrEmpty(WidthFilterSelected))
                    result = result.Where(d => d.DetailWidth == WidthFilterSelected).ToList();
                if (!string.IsNullOrEmpty(MaterialFilterSelected))
                    result = result.Where(d => d.DetailMaterial == MaterialFilterSelected).ToList();
                if (!string.IsNullOrEmpty(Extra1FilterSelected))
                    result = result.Where(d => d.DetailExtra1 == Extra1FilterSelected).ToList();
                if (!string.IsNullOrEmpty(Extra2FilterSelected))
                    result = result.Where(d => d.DetailExtra2 == Extra2FilterSelected).ToList();
                ScanDataList = new ObservableCollection<ScanModel>(result);
            }
            // UpdateUI runs after both branches, so the page rebuilds and scrolls after every
            // filter change.
            UpdateUI();
        }

        public void ScannedWithCamera(string value)
        {
            // Hands the raw scanned text to the presenter unchanged.
            _presenter.HandleScanData(value);
        }

        public void AddScanHandler()
        {
            // Only delegates to the presenter, as RemoveScanHandler does.
            _presenter.ActionAddScanHandler();
        }

        public void RemoveScanHandler()
        {
            _presenter.ActionRemoveScanHandler();
        }
    }
}
