/*
 * Presents the work-timer page by owning the timer model and routing the user's confirm and resume
 * choices through prompts. Confirmed time goes to the interactor, which calls back with success or
 * error. The constructor reuses a stored timer or stores a fresh one.
 */
using Xamarin.Essentials;

namespace Work
{
internal class WorkPresenter : IWorkInputActionPresenter, IWorkOutputActionPresenter, IWorkDataPresenter
{
    #region Private attributes

    private IWorkPageView _view;
    private IWorkRouter _router;

    private IWorkInteractor _interactor;

    #endregion

    #region Public attributes

    public bool IsTimerRunning { get; set; }
    public WorkTimerModel TimerModel { get; set; }

    #endregion

    #region Constructors

    public WorkPresenter(IWorkPageView view)
    {
        _view = view;
        _router = new WorkRouter(view);
        _interactor = new WorkInteractor(this);
        // The timer is looked up with -1 for each id; when none is found, a new one is created and
        // saved so later reads find it.
        TimerModel = SessionManager.Instance.LoadWorkTimerData(-1,-1, -1);
        if (TimerModel is null)
        {
            TimerModel = new WorkTimerModel();
            Managers.DbSqliteManager.Instance.InsertWorkTimerData(TimerModel);
        }
    }
        
    #endregion

    #region Inputs

    public void ActionGoBack()
    {
        _router.GoBack();
    }

    public async void ActionConfirmData(string notes)
    {
        if (await _router.ConfirmWork())
        {
            TimerModel.EndWork();
            _interactor.ConfirmWorkTime(TimerModel, notes);
            _view.UpdateTexts();
        }
        else
        {
            // Declining confirmation pauses the view instead of ending the timer.
            _view.Pause();
        }
    }

    public async void ActionContinueWork()
    {
        if (await _router.ContinueWork())
        {
            TimerModel.ContinueWork();
            _view.UpdateTexts();
        }
    }

    #endregion

    #region Outputs

    public void ActionSendDataSuccess()
    {
        _view.CompletedWork();
        IsTimerRunning = false;
    }

    /// <summary>
    /// The work time was not saved: the user is told why and the view is left as it is.
    /// </summary>
    public async void ActionSendDataError(WorkException e)
    {
        await _view.CurrentPage.DisplayAlert("Errore", e.Message, "Chiudi");
    }

    #endregion
}
}
