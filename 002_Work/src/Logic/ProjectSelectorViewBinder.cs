/*
 * Binds a project selection page to a presenter that both receives user actions and holds the
 * page's data. The constructor builds one ProjectSelectorPresenter and stores it under both
 * interfaces. ProjectList and IsProjectSelected therefore pass through to that presenter's state
 * and add change notifications. LoadData fills the list from the session's scans.
 * SetSelectedProject marks one entry, hands it to the presenter and forces the bound list to
 * redraw.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Work.Models;
using Xamarin.Forms;

namespace Work.Logic
{
    public class ProjectSelectorViewBinder : BaseViewModel, IProjectSelectorView
    {
        IProjectSelectorInputActionPresenter _presenter;
        IProjectSelectorDataPresenter _dataPresenter;

        public string ShowHideInactiveWorkText { get; set; } = "Mostra chiusi";

        public ProjectSelectorViewBinder(ProjectSelectorPage page)
        {
            CurrentPage = page;
            BackCommand = new Command(BackAction);
            UpdateCommand = new Command(()=> {});
            var dataPresenter = new ProjectSelectorPresenter(this);
            _presenter = dataPresenter;
            _dataPresenter = dataPresenter;
        }

        public void LoadData()
        {
            // First throws if no project detail matches the session's selected project id, so a
            // selection must already exist in the session before this runs.
            var selectedProject = SessionManager.Instance.ProjectDetails.First(m => m.IdProject == SessionManager.Instance.SelectedProjectDetail.IdProject);
            SelectedResourceText = selectedProject.CodeProject + " | " + selectedProject.DescriptionProject;
            OnPropertyChanged("SelectedResourceText");
            // Builds one entry per distinct IdProcessing, described by the first scan of its
            // group; for example, scans with ids 5, 5 and 7 yield two entries, 5 and 7.
            var projectList = SessionManager.Instance.SelectedProjectScans.GroupBy(m => m.IdProcessing).Select(g => new ScanModel()
            {
                IdProcessing = g.Key,
                DescriptionProcessing = g.First().DescriptionProcessing
            }).ToList();
            ProjectList = new ObservableCollection<ScanModel>(projectList);
        }

        #region Interface

        public ProjectSelectorPage CurrentPage { get; }

        public ICommand BackCommand { get; set; }
        public ICommand UpdateCommand { get; set; }
        public string ConnectivityStatusText => SessionManager.Instance.ConnectivityProfile;

        [SuppressMessage("Microsoft.Design", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
        public string TechnicianInfoText => string.Format(CultureInfo.InvariantCulture, "{0} | {1}", SessionManager.Instance.Technician.IdTechnician, SessionManager.Instance.Technician.Lastname);

        void BackAction()
        {
            GoBack();
        }

        void RefreshAction()
        {
            
        }

        public bool IsRefreshVisible => false;

        public bool IsShowHideWorkVisible => true;

        public bool IsUpdateButtonVisible => false;

        public string BackImageSource => "previous.png";

        public string ConnectionStatusImage => SessionManager.Instance.CurrentNetworkAccessImage;

        /// <summary>
        /// ConnectionStatusImage is read from the session on every get and raises no notification
        /// of its own, so this call is what makes bindings fetch the new image.
        /// </summary>
        public void ConnectivityTransformation()
        {
            OnPropertyChanged("ConnectionStatusImage");
        }

        public string SelectedResourceText { get; set; }
    
        public ObservableCollection<ScanModel> ProjectList
        {
            get
            {
                return _dataPresenter.ProjectList;
            }
            set
            {
                _dataPresenter.ProjectList = value;
                OnPropertyChanged("ProjectList");
            }
        }

        public bool IsProjectSelected
        {
            get
            {
                return _dataPresenter.IsProjectSelected;
            }
            set
            {
                _dataPresenter.IsProjectSelected = value;
                OnPropertyChanged("IsProjectSelected");
            }
        }
        public void GoBack()
        {
            _presenter.ActionGoBack();
        }

        public void GotoScanWorkPage()
        {
            _presenter.ActionGoToScanWorkPage();
        }

        /// <summary>
        /// The highlight flags are reset first, then the presenter is told, then the list is
        /// refreshed so the new IsSelected values are redrawn.
        /// </summary>
        public void SetSelectedProject(ScanModel item)
        {
            UpdateListColorsProcessing(item);
            _presenter.ActionSetProject(item);
            IsProjectSelected = true;
            _dataPresenter.SelectedProcessingProject = item;
            RefreshMe(item);
        }

        /// <summary>
        /// Clears IsSelected on every entry and sets it only on the given one; with null, all
        /// entries end unselected. It enumerates ProjectList, which must not be null at this point.
        /// </summary>
        void UpdateListColorsProcessing(ScanModel item = null)
        {
            foreach (var detail in ProjectList)
            {
                detail.IsSelected = false;
            }
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Null items and items not in the list are ignored. Writing the item back to its own slot
        /// raises a replace event. Setting the list to null and back then sends two property
        /// notifications so the view rebinds.
        /// </summary>
        public void RefreshMe(ScanModel item)
        {
            if (item == null)
            {
                return;
            }
            if (!ProjectList.Contains(item))
            {
                return;
            }                
            ProjectList[ProjectList.IndexOf(item)] = item;
            var items = ProjectList;
            ProjectList = null;
            ProjectList = items;
        }

        #endregion
    }
}
