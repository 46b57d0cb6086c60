/*
 * Turns a finished work timer into a request record built from the session's selected processing,
 * optional resource and selected project. It stores the record locally, queues it for sending and
 * reports success to the presenter. Durations are stored as whole minutes, and the clock times
 * come from the timer's start and end.
 */
using System.Collections.Generic;

namespace Work
{
internal class WorkInteractor : IWorkInteractor
{
    private IWorkOutputActionPresenter _presenter;

    public WorkInteractor(IWorkOutputActionPresenter presenter)
    {
        _presenter = presenter;
    }

    /// <summary>
    /// Reads StartTime.Value and EndTime.Value, so both must be set; WorkPresenter calls
    /// TimerModel.EndWork just before this.
    /// </summary>
    public void ConfirmWorkTime(WorkTimerModel timer, string notes)
    {
        // The minute casts truncate: a work time of 90 min 50 s is stored as 90.
        var requestData = new TechnicianProjectRequest
        {
            IdTechnician = SessionManager.Instance.Technician.IdTechnician,
            IdProcessing = SessionManager.Instance.SelectedProcessingData.IdProcessing,
            IdResource = SessionManager.Instance.SelectedProcessingResource?.IdResource,
            IdProject = SessionManager.Instance.SelectedProjectData.IdProject,
            CodeProcessing = SessionManager.Instance.SelectedProcessingData.Code,
            CodeResource = SessionManager.Instance.SelectedProcessingResource?.CodeResource,
            CodeProject = SessionManager.Instance.SelectedProjectData.Code,
            DescriptionProcessing = SessionManager.Instance.SelectedProcessingData.Description,
            DescriptionResource = SessionManager.Instance.SelectedProcessingResource?.DescriptionResource,
            DescriptionProject = SessionManager.Instance.SelectedProjectData.Description,
            Date = System.DateTime.Now.ToDbDate(),
            Note = notes,
            Time = (int)timer.WorkTime.TotalMinutes,
            Time2 = (int)timer.PauseTime.TotalMinutes,
            FromTime = timer.StartTime.Value.DateTime.ToLocalTime().ToDbTimeString(),
            ToTime = timer.EndTime.Value.DateTime.ToLocalTime().ToDbTimeString(),
            Sent = false
        };

        // Ensures an empty break list whatever the request type initializes, so only this timer's
        // pauses end up in it.
        if (requestData.Break == null)
            requestData.Break = new List<TechnicianBreakModel>();
        else
            requestData.Break.Clear();

        foreach (var pause in timer.PauseTimeToBreakList())
        {
            // Each break is tied to the request's Id as it stands before the record is stored.
            pause.IdProjectRequest = requestData.Id;
            requestData.Break.Add(pause);
        }
        
        requestData.SetUpdateDate();

        Managers.DbSqliteManager.Instance.InsertTechnicianProjectModel(requestData);
        DataQueueManager.Instance.SendWorkDataUpdate(requestData);
        _presenter.ActionSendDataSuccess();
    }
}
}
