/*
 * View model bound to the history page that keeps no work data of its own: the work list and the
 * edit flag live on a HistoryPresenter, and the binder reads and writes them through that object
 * and raises the change notifications. Commands and view-facing methods such as GoBack, LoadData
 * and ChangeEditState pass straight through to the presenter's action methods. Connectivity,
 * technician and send-queue values are read on demand from the SessionManager and DataQueueManager
 * singletons. Because these computed properties cannot notify by themselves,
 * ConnectivityTransformation and SendQueueData re-raise them when that shared state may have
 * changed.
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Work.Managers;
using System.Globalization;

namespace Work
{
    public class HistoryPageViewBinder : BaseViewModel, IHistoryView
    {
        public HistoryPage CurrentPage { get; private set; }
        public WorkStatus WorkStatusView { get; set; }
        /// <summary>
        /// ShowHideInactiveWorkAction switches this label, and the starting text matches
        /// _isShowingInactiveWork starting as false.
        /// </summary>
        public string ShowHideInactiveWorkText { get; set; } = "Mostra chiusi";

        private IHistoryDataPresenter _dataPresenter;
        private IHistoryInputActionPresenter _presenter;

        public HistoryPageViewBinder(HistoryPage page)
        {
            CurrentPage = page;

            // Both fields hold this same presenter object, so a value written through
            // _dataPresenter is the one that the actions called through _presenter see.
            var presenter = new HistoryPresenter(this);
            _dataPresenter = presenter;
            _presenter = presenter;

            // This is set directly on the presenter, so no IsModifyActive notification is raised
            // during construction.
            _dataPresenter.IsModifyActive = false;

            ButtonEditTimeText = "Salva modifiche";
            // ButtonEditTimeText is a plain auto-property, so each assignment needs an explicit
            // notification before bindings refresh.
            OnPropertyChanged(nameof(ButtonEditTimeText));

            BackCommand = new Command(BackAction);
            RefreshCommand = new Command(RefreshAction);
            ShowHideInactiveWorkCommand = new Command(ShowHideInactiveWorkAction);
        }

        /// <summary>
        /// LoadData and Getdata both lead to the same presenter action.
        /// </summary>
        public void LoadData()
        {
            _presenter.ActionLoadData();
        }

        #region Command

        public ICommand BackCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        public ICommand ShowHideInactiveWorkCommand { get; set; }

        public string ConnectivityStatusText => SessionManager.Instance.ConnectivityProfile;

        private void BackAction()
        {
            GoBack();
        }

        private void RefreshAction()
        {
        }

        private bool _isShowingInactiveWork;

        private void ShowHideInactiveWorkAction()
        {
            // Each call flips the flag, so the first tap sets it to true and shows "Nascondi
            // chiusi", and the next tap restores the other label.
            _isShowingInactiveWork = !_isShowingInactiveWork;
            ShowHideInactiveWorkText = _isShowingInactiveWork ? "Nascondi chiusi" : "Mostra Chiusi";
            OnPropertyChanged(nameof(ShowHideInactiveWorkText));
        }

        #endregion

        public string ConnectionStatusImage => SessionManager.Instance.CurrentNetworkAccessImage;

        /// <summary>
        /// These properties read the session singleton directly, so bindings refresh only when this
        /// method raises their names.
        /// </summary>
        public void ConnectivityTransformation()
        {
            OnPropertyChanged(nameof(ConnectionStatusImage));
            OnPropertyChanged(nameof(IsConnectionActive));
        }

        /// <summary>
        /// These three flags are fixed at false, so the show/hide, refresh and update controls stay
        /// hidden on this page.
        /// </summary>
        public bool IsShowHideWorkVisible => false;

        public bool IsRefreshVisible => false;

        public bool IsUpdateButtonVisible => false;

        public string BackImageSource => "previous.png";

        public void GoBack()
        {
            _presenter.ActionGoBack();
        }

        public void ChangeEditState()
        {
            if (IsModifyActive)
            {
                ButtonEditTimeText = "Salva modifiche";
            }
            else
            {
                ButtonEditTimeText = "Salva modifiche";
            }
            // The bindings are refreshed before ActionUpdateTimes is called, so the view re-reads
            // the current list first.
            OnPropertyChanged(nameof(ButtonEditTimeText));
            OnPropertyChanged(nameof(WorkDataList));
            _presenter.ActionUpdateTimes();
        }

        public void Getdata()
        {
            _presenter.ActionLoadData();
        }

        public void UpdateWorkList(ObservableCollection<TechnicianProjectRequest> data)
        {
            WorkDataList = data;
        }

        public async void SendQueueData()
        {
            // The notifications are raised only after Send completes, so the queue count and the
            // connection flag reflect the state after the send.
            await DataQueueManager.Instance.Send();
            OnPropertyChanged(nameof(DataQueueText));
            OnPropertyChanged(nameof(IsConnectionActive));
        }
        
        public ObservableCollection<TechnicianProjectRequest> WorkDataList
        {
            // Storage is on the presenter, and the setter also raises TotalWorkText because that
            // total is computed from this list.
            get => _dataPresenter.WorkDataList;
            set
            {
                _dataPresenter.WorkDataList = value;
                OnPropertyChanged(nameof(WorkDataList));
                OnPropertyChanged(nameof(TotalWorkText));
            }
        }

        /// <summary>
        /// This is formatted with the invariant culture as "id | lastname" and needs
        /// SessionManager.Instance.Technician to be set.
        /// </summary>
        public string TechnicianInfoText => string.Format(CultureInfo.InvariantCulture, "{0} | {1}", SessionManager.Instance.Technician.IdTechnician, SessionManager.Instance.Technician.Lastname);

        public bool IsModifyActive
        {
            get => _dataPresenter.IsModifyActive;
            set
            {
                _dataPresenter.IsModifyActive = value;
                OnPropertyChanged(nameof(IsModifyActive));
            }
        }

        public string ButtonEditTimeText { get; set; }

        /// <summary>
        /// This is computed on each read from the local clock in the current culture's short date
        /// format.
        /// </summary>
        public string WorkTitleDate => DateTime.Now.ToShortDateString();

        public string TotalWorkText
        {
            get
            {
                // This sums Time over the list: items with 30 and 45 give "75", and an empty list
                // gives "0". WorkDataList must not be null, because foreach over null throws.
                var total = 0;
                foreach (var workData in WorkDataList)
                {
                    total += workData.Time;
                }
                return total.ToString();
            }
        }

        public string DataQueueText => DataQueueManager.Instance.NDataToSend.ToString();

        /// <summary>
        /// This is true only when the device is connected and the queue has data waiting, so an
        /// empty queue gives false even while online.
        /// </summary>
        public bool IsConnectionActive => SessionManager.Instance.IsConnected && DataQueueManager.Instance.IsDataToSend;
    }
}
