/*
 * Binds the phases page to one presenter object that stores the project lists. It lets the user
 * pick a project or processing job, search the lists and toggle whether closed jobs are shown. The
 * constructor wires one PhasesPresenter as both the input-action and the data presenter and seeds
 * the project list. It then flips the closed-job toggle twice, so the page ends up showing active
 * items only. Selection marks an item, passes it to the presenter and re-raises the dependent
 * texts. Search clears any selection before rebuilding the visible list from the unfiltered
 * source.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Work.Managers;
using Work.Models;
using Xamarin.Forms;

namespace Work
{
internal class PhasesPageViewBinder: BaseViewModel, IPhasesView
{
    #region Private attributes

    /// <summary>
    /// Both fields point at the same PhasesPresenter instance, seen through two interfaces.
    /// </summary>
    private IPhasesInputActionPresenter _presenter;
    private IPhasesDataPresenter _dataPresenter;

    private WorkTypeEnum _workType;
    /// <summary>
    /// Starts false; every toggle flips it, and search reuses it to decide whether closed items
    /// stay in the result.
    /// </summary>
    private bool _isShowingInactiveWork;

    #endregion

    #region Public attributes

        /// <summary>
        /// Initial label only; the first toggle run by the constructor overwrites it.
        /// </summary>
        public string ShowHideInactiveWorkText { get; set; } = "Mostra chiusi";

    #endregion

        public PhasesPageViewBinder( PhasesPage page, WorkTypeEnum workType)
    {
        CurrentPage = page;
        _workType = workType;

        // One object serves both roles, so data set through _presenter is what ProjectsList and
        // ProcessingProjectsList read back.
        var presenter = new PhasesPresenter(this);
        _dataPresenter = presenter;
        _presenter = presenter;

        // filter active projects
        if (workType == WorkTypeEnum.TIMETRACKER)
        {
            // Time-tracker mode seeds the presenter with the session projects whose Active flag
            // equals "1", ignoring case; other modes let the presenter fetch its own data.
            _presenter.ActionSetProjectData(new ObservableCollection<ProjectModel>(
                SessionManager.Instance.CurrentProjectsList.Where(p =>
                    p.Active.Equals("1", StringComparison.InvariantCultureIgnoreCase))));
        }
        else
        {
            _presenter.ActionGetProjectData();
        }

        BackCommand = new Command(BackAction);
        RefreshCommand = new Command(RefreshAction);
        ShowHideInactiveWorkCommand = new Command(ShowHideInactiveWorkAction);
        UpdateCommand = new Command(() => { });

        // _isShowingInactiveWork starts false, so this first call sets it to true and shows all
        // projects. The call 500 ms later flips it back to false, leaving only active ones. The
        // constructor does not wait for that delayed call.
        ShowHideInactiveWorkAction();
        WaitAndExecute(500, ShowHideInactiveWorkAction);
    }

        #region Public Methods

        private void BackAction()
    {
        GoBack();
    }

    private void RefreshAction()
    {
    }

    /// <summary>
    /// Each call flips the closed-job flag and rebuilds ProjectsList from the full session list,
    /// and in scan mode ProcessingProjectsList from the full processing list. This drops any
    /// search text.
    /// </summary>
    private void ShowHideInactiveWorkAction()
    {
        _isShowingInactiveWork = !_isShowingInactiveWork;
        ShowHideInactiveWorkText = _isShowingInactiveWork ? "Nascondi chiusi" : "Mostra Chiusi";
        OnPropertyChanged(nameof(ShowHideInactiveWorkText));
        ProjectsList = _isShowingInactiveWork
            ? new ObservableCollection<ProjectModel>(SessionManager.Instance.CurrentProjectsList)
            : new ObservableCollection<ProjectModel>(SessionManager.Instance.CurrentProjectsList
                .Where(p => p.Active.Equals("1", StringComparison.InvariantCultureIgnoreCase)));
        if (IsScan)
            ProcessingProjectsList = _isShowingInactiveWork
                ? new ObservableCollection<ProcessingProjectDetailModel>(_dataPresenter.UnfilteredProcessingProjectsList)
                : new ObservableCollection<ProcessingProjectDetailModel>(_dataPresenter.UnfilteredProcessingProjectsList
                    .Where(p => p.ActiveProject.Equals("1", StringComparison.InvariantCultureIgnoreCase)));
    }

    public void ConnectivityTransformation()
    {
        // Only the image is re-announced; bindings then re-read it from the session.
        OnPropertyChanged(nameof(ConnectionStatusImage));
    }

    #endregion

    #region Overrides

    #region ICommands

    public PhasesPage CurrentPage { get; private set; }
    public ICommand BackCommand { get; set; }
    public ICommand RefreshCommand { get; set; }
    public ICommand ShowHideInactiveWorkCommand { get; set; }
    public ICommand ClearDbCommand { get; set; }

    public ICommand UpdateCommand { get; set; }

    #endregion

    #region Properties

    public string ConnectivityStatusText => SessionManager.Instance.ConnectivityProfile;

    public string ConnectionStatusImage => SessionManager.Instance.CurrentNetworkAccessImage;

    public bool IsRefreshVisible => false;

    public bool IsShowHideWorkVisible => true;
    
    public bool IsUpdateButtonVisible => false;

    public string BackImageSource => "previous.png";

    public string TechnicianInfoText => $"{SessionManager.Instance.Technician.IdTechnician} | {SessionManager.Instance.Technician.Lastname}";

    /// <summary>
    /// Scan mode shows a fixed prompt. Otherwise it joins the processing description, the optional
    /// resource and the optional project with its code: processing "A", resource "R" and project
    /// "P" with code "C" give "A | R | P [C]".
    /// </summary>
    public string SelectedResourceText => IsScan ? "Seleziona commessa" : $"{SessionManager.Instance.SelectedProcessingData.Description}{(SessionManager.Instance.SelectedProcessingResource != null ? $" | {SessionManager.Instance.SelectedProcessingResource.DescriptionResource} | " : string.Empty)}{(SessionManager.Instance.SelectedProjectData != null ? SessionManager.Instance.SelectedProjectData.Description : string.Empty)} {(SessionManager.Instance.SelectedProjectData != null ? $"[{SessionManager.Instance.SelectedProjectData.Code}]" : string.Empty)}";

    /// <summary>
    /// The collection lives in the presenter; assigning a new one replaces it there and raises the
    /// change so the bound list rebinds.
    /// </summary>
    public ObservableCollection<ProjectModel> ProjectsList
    {
        get => _dataPresenter.ProjectsList;
        set
        {
            _dataPresenter.ProjectsList = value;
            OnPropertyChanged(nameof(ProjectsList));
        }
    }

    public ObservableCollection<ProcessingProjectDetailModel> ProcessingProjectsList
    {
        get => _dataPresenter.ProcessingProjectsList;
        set
        {
            _dataPresenter.ProcessingProjectsList = value;
            OnPropertyChanged(nameof(ProcessingProjectsList));
        }
    }

    public bool IsProjectSelected
    {
        get => _dataPresenter.IsProjectSelected;
        set
        {
            _dataPresenter.IsProjectSelected = value;
            OnPropertyChanged(nameof(IsProjectSelected));
        }
    }

    /// <summary>
    /// Manual entry is offered only when a project is selected and the database returns no work
    /// timer for the selected project, resource, processing and technician. The value is computed
    /// on every read, so callers raise its change notice after a selection changes.
    /// </summary>
    public bool IsManualInsertActive
    {
        get
        {
            if (!_dataPresenter.IsProjectSelected)
                return false;
            if (DbSqliteManager.Instance.SelectWorkTimerData(SessionManager.Instance.SelectedProjectData.IdProject, SessionManager.Instance.SelectedProcessingResource?.IdResource, SessionManager.Instance.SelectedProcessingData.IdProcessing, SessionManager.Instance.TechnicianId) != null)
                return false;

            return true;
        }
    }

    public bool IsTimeTracker =>  Equals(WorkTypeEnum.TIMETRACKER, _workType);
    
    public bool IsScan => Equals(WorkTypeEnum.SCAN, _workType);

    #endregion

    #region Commands

    #endregion
    
    #endregion

    #region Interface Implementations

    public void GoBack()
    {
        _presenter.ActionGoBack();
    }

    public void GoToManualWorkPage()
    {
        _presenter.ActionGoToManualWorkPage();
    }

    public void GoToTimerWorkPage()
    {
        _presenter.ActionGoToTimerWorkPage();
    }
        
    public void GotoScanWorkPage()
    {
        _presenter.ActionGoToScanWorkPage();
    }
        
    public void SetSelectedProject(ProjectModel item)
    {
        UpdateListColors(item);
        // The item SessionManager holds as selected is redrawn before ActionSetProject gets the
        // new item, so both the old and the new row show their updated IsSelected flags.
        RefreshMe(SessionManager.Instance.SelectedProjectData);
        _presenter.ActionSetProject(item);
        IsProjectSelected = true;
        RefreshMe(item);
        OnPropertyChanged(nameof(SelectedResourceText));
        OnPropertyChanged(nameof(IsManualInsertActive));
    }

    /// <summary>
    /// Marks the processing item as the only selected one and passes it to the presenter. It also
    /// records the item as the presenter's selected processing project before redrawing its row.
    /// </summary>
    public void SetSelectedProject(ProcessingProjectDetailModel item)
    {
        UpdateListColorsProcessing(item);
        _presenter.ActionSetProject(item);
        IsProjectSelected = true;
        _dataPresenter.SelectedProcessingProject = item;
        RefreshMe(item);
        OnPropertyChanged(nameof(SelectedResourceText));
    }

    /// <summary>
    /// Writing an item back into its own slot makes the ObservableCollection raise a Replace
    /// change, which redraws that row. Items not in the current list, such as filtered-out ones,
    /// are ignored.
    /// </summary>
    public void RefreshMe(ProjectModel item)
    {
        if(item is null) return;
        
        if(!ProjectsList.Contains(item)) return;
        
        ProjectsList[ProjectsList.IndexOf(item)] = item; 
    }

    public void RefreshMe(ProcessingProjectDetailModel item)
    {
        if(item is null) return;
        
        if(!ProcessingProjectsList.Contains(item)) return;
        
        ProcessingProjectsList[ProcessingProjectsList.IndexOf(item)] = item;
    }

    public void ReloadData(ObservableCollection<ProjectModel> projects)
    {
        ProjectsList = projects;
    }

    public void ReloadData(ObservableCollection<ProcessingProjectDetailModel> projects)
    {
        ProcessingProjectsList = projects;
    }

    /// <summary>
    /// Called with no argument it only clears every flag, as FilterSearch does.
    /// </summary>
    public void UpdateListColorsProcessing(ProcessingProjectDetailModel item = null)
    {
        foreach (var projectModel in ProcessingProjectsList)
        {
            projectModel.IsSelected = false;
        }
        if(item != null)
            item.IsSelected = true;
    }

    private void UpdateListColors(ProjectModel item = null)
    {
        foreach (var projectModel in ProjectsList)
        {
            projectModel.IsSelected = false;
        }
        if(item != null)
            item.IsSelected = true;
        
        // Writes the whole list, selection flags included, to the local database on every
        // selection change.
        DbSqliteManager.Instance.InsertProjectModelList(ProjectsList.ToList());
        DbSqliteManager.Instance.SelectProjectList();
    }
        
    public void FilterSearch(string text = null)
    {
        // Any search first drops the current selection in both lists and in the session, so an
        // item hidden by the filter cannot stay selected.
        UpdateListColors();
        UpdateListColorsProcessing();
        SessionManager.Instance.SelectedProjectData = null;
        IsProjectSelected = false;
        OnPropertyChanged(nameof(SelectedResourceText));
        OnPropertyChanged(nameof(IsManualInsertActive));

        if (IsTimeTracker)
        {
            // A null text restores the full session list. Otherwise a project matches when its
            // code, description, customer description or note contains the text, ignoring case,
            // and the closed-job toggle is applied last. For example, text "ab" matches Code
            // "XAB1", but if that project's Active is "0" it is kept only while closed jobs are
            // shown.
            var searchedProjects = text is null
                    ? SessionManager.Instance.CurrentProjectsList
                    : SessionManager.Instance.CurrentProjectsList.Where(p =>
                        (!string.IsNullOrEmpty(p.Code) && p.Code.Contains(text, StringComparison.InvariantCultureIgnoreCase)) ||
                        (!string.IsNullOrEmpty(p.Description) && p.Description.Contains(text, StringComparison.InvariantCultureIgnoreCase)) ||
                        (!string.IsNullOrEmpty(p.DescriptionCustomer) && p.DescriptionCustomer.Contains(text, StringComparison.InvariantCultureIgnoreCase)) ||
                        (!string.IsNullOrEmpty(p.Note) && p.Note.Contains(text, StringComparison.InvariantCultureIgnoreCase)))
                        .ToList();
            ProjectsList = _isShowingInactiveWork
                ? new ObservableCollection<ProjectModel>(searchedProjects)
                : new ObservableCollection<ProjectModel>(searchedProjects.Where(p =>
                    p.Active.Equals("1", StringComparison.InvariantCultureIgnoreCase)));
            return;
        }

        // Scan mode searches the presenter's unfiltered processing list over the project code,
        // description and note only.
        if (IsScan)
        {
            var searchedProjects = text is null
                    ? _dataPresenter.UnfilteredProcessingProjectsList.ToList()
                    : _dataPresenter.UnfilteredProcessingProjectsList.Where(p =>
                    (!string.IsNullOrEmpty(p.CodeProject) && p.CodeProject.Contains(text, StringComparison.InvariantCultureIgnoreCase)) ||
                    (!string.IsNullOrEmpty(p.DescriptionProject) && p.DescriptionProject.Contains(text, StringComparison.InvariantCultureIgnoreCase)) ||
                    (!string.IsNullOrEmpty(p.NoteProject) && p.NoteProject.Contains(text, StringComparison.InvariantCultureIgnoreCase)))
                    .ToList();
            
            ProcessingProjectsList = _isShowingInactiveWork
                ? new ObservableCollection<ProcessingProjectDetailModel>(
                    searchedProjects)
                : new ObservableCollection<ProcessingProjectDetailModel>(searchedProjects.Where(p =>
                    p.ActiveProject.Equals("1", StringComparison.InvariantCultureIgnoreCase)));
        }
    }
    
    /// <summary>
    /// ConfigureAwait(true) resumes on the captured context, so when started from the UI thread the
    /// action runs back on it.
    /// </summary>
    protected async Task WaitAndExecute(int millisec, Action actionToExecute)
    {
        await Task.Delay(millisec).ConfigureAwait(true);
        actionToExecute.Invoke();
    }
    #endregion

}
}
