/*
 * Tracks one technician's working session on a project through start, pauses, resume, end and
 * reopening, and derives total, pause and net work time. Each completed pause is kept as a pair of
 * invariant-culture date strings (Key is the pause start, Value the restart), which PauseTime and
 * PauseTimeToBreakList parse back. The flags WorkStarted, WorkPaused and WorkCompleted guard each
 * transition. Each transition persists the timer, the session's WorkDataModel, or both through
 * DbSqliteManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Work.Managers;


namespace Work
{
    public class WorkTimerModel
    {

        /** PERSISTENCE **/
        [JsonIgnore]
        public string Id { get; set; }

        [JsonProperty("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }
        [JsonProperty("updatedAt")]
        public DateTimeOffset UpdatedAt { get; set; }
        [JsonProperty("technician")]
        public TechnicianModel Technician { get; set; }
        [JsonProperty("processingId")]
        public int ProcessingId { get; set; }
        [JsonProperty("resourceId")]
        public int ResourceId { get; set; }
        [JsonProperty("processingResourceId")]
        public int? ProcessingResourceId { get; set; }
        /// <summary>
        /// The JSON name is orderId, while the property holds the session's project id.
        /// </summary>
        [JsonProperty("orderId")]
        public int ProjectId { get; set; }
        [JsonProperty("startTime")]
        public DateTimeOffset? StartTime { get; set; }
        [JsonProperty("endTime")]
        public DateTimeOffset? EndTime { get; set; }
        [JsonProperty("pauseDateTime")]
        public DateTimeOffset? PauseDateTime { get; set; }
        [JsonProperty("pauseTimes")]
        public IList<RealmDictionary> PauseTimes { get; set; }
        [JsonProperty("workStarted")]
        public bool WorkStarted { get; set; }
        [JsonProperty("workPaused")]
        public bool WorkPaused { get; set; }
        [JsonProperty("workCompleted")]
        public bool WorkCompleted { get; set; }
        /// <summary>
        /// Copies the session's technician, project, processing and optional resource.
        /// SelectedProjectData and SelectedProcessingData must be set or construction throws, while
        /// a missing resource leaves ProcessingResourceId null.
        /// </summary>
        public WorkTimerModel()
        {
            Id = Guid.NewGuid().ToString();
            CreatedAt = DateTime.UtcNow;
            Technician = SessionManager.Instance.Technician;
            ProjectId = SessionManager.Instance.SelectedProjectData.IdProject;
            ProcessingId = SessionManager.Instance.SelectedProcessingData.IdProcessing;
            ProcessingResourceId = SessionManager.Instance.SelectedProcessingResource?.IdResource;
        }
        /** END PERSISTENCE **/

        [JsonIgnore]
        public TimeSpan TotalWorkTime
        {
            get{
                // When completed, positive edited minutes win, otherwise End minus Start with
                // pauses included; when running, now minus Start; otherwise zero.
                if (WorkCompleted)
                {
                    if (EditedWorkTime > 0)
                        return TimeSpan.FromMinutes(EditedWorkTime);
                    return EndTime.Value.Subtract(StartTime.Value);
                }
                else if (WorkStarted)
                {
                    return DateTime.UtcNow.Subtract(StartTime.Value.DateTime);
                }
                else return TimeSpan.Zero;
            }
        }
        [JsonIgnore]
        public TimeSpan WorkTime
        {
            get{
                // Example: 08:00 to 12:00 with one pause from 10:00 to 10:30 gives 4h total minus
                // 30min, which is 3h30; with EditedWorkTime 90 it is 1h30 regardless. A pause that
                // is still open is not yet in PauseTimes, so it counts as work until Resume.
                if (EditedWorkTime > 0)
                    return TimeSpan.FromMinutes(EditedWorkTime);
                return TotalWorkTime.Subtract(PauseTime);
            }
        }
        public int EditedWorkTime { get; set; }

        [JsonIgnore]
        public TimeSpan PauseTime 
        {
            get
            {
                TimeSpan res = TimeSpan.Zero;
                // The getter creates an empty list when none exists, so reading it has a side
                // effect.
                if (PauseTimes == null) PauseTimes = new List<RealmDictionary>();
                foreach (RealmDictionary dic in PauseTimes)
                {
                    // Resume writes these strings with the invariant culture, and they must be
                    // parsed with it too.
                    DateTime restart = DateTime.Parse(dic.Value, CultureInfo.InvariantCulture);
                    DateTime pause = DateTime.Parse(dic.Key, CultureInfo.InvariantCulture);
                    res = res.Add(restart.Subtract(pause));
                }
                return res;
            }
        }

        public List<TechnicianBreakModel> PauseTimeToBreakList()
        {
            var list = new List<TechnicianBreakModel>();
            foreach (RealmDictionary dic in PauseTimes)
            {
                DateTime restart = DateTime.Parse(dic.Value, CultureInfo.InvariantCulture);
                DateTime pause = DateTime.Parse(dic.Key, CultureInfo.InvariantCulture);
                // Time is truncated to whole minutes: a pause of 29 minutes 50 seconds gives 29.
                list.Add(new TechnicianBreakModel() {Start = pause.ToDbTimeString(),End = restart.ToDbTimeString(), Time=(int)restart.Subtract(pause).TotalMinutes });
            }
            return list;
        }

        public void StartWork()
        {
            // Only a fresh timer can start; this call saves only the WorkDataModel, creating one
            // if the session has none, and does not save the timer.
            if (WorkCompleted || WorkStarted)
                return;
            WorkDataModel workData = SessionManager.Instance.LoadWorkData();
            if (workData == null)
                workData = new WorkDataModel();

            WorkStarted = true;
            StartTime = DateTime.UtcNow;
            workData.IsWorking = true;
            DbSqliteManager.Instance.InsertWorkData(workData);
        }


        public void Pause()
        {
            if (!WorkStarted || WorkPaused || WorkCompleted)
                return;
            PauseDateTime = DateTime.UtcNow;
            WorkPaused = true;
            DbSqliteManager.Instance.InsertWorkTimerData(this);
        }

        public void Resume()
        {
            if (!WorkStarted || !WorkPaused || WorkCompleted)
                return;
            // Turns the open pause into a pair of seconds-precision strings ending now; for
            // example, paused at 10:00:00 and resumed at 10:30:15 adds 30m15s to PauseTime.
            var pauseString = PauseDateTime.Value.DateTime.ToString(CultureInfo.InvariantCulture);
            var restartString = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            if (PauseTimes == null) PauseTimes = new List<RealmDictionary>();
            PauseTimes.Add(new RealmDictionary() {Key= pauseString,Value= restartString });
            WorkPaused = false;
            DbSqliteManager.Instance.InsertWorkTimerData(this);
        }

        public void EndWork()
        {
            if (WorkCompleted || !WorkStarted)
                return;
            // An open pause is closed first, so its length is recorded before EndTime is set.
            if (WorkPaused) Resume();
            // Unlike StartWork, this relies on LoadWorkData returning an existing record.
            var workData = SessionManager.Instance.LoadWorkData();
            EndTime = DateTime.UtcNow;
            WorkCompleted = true;
            workData.IsWorking = false;
            DbSqliteManager.Instance.InsertWorkData(workData);
        }
        public void ContinueWork()
        {
            if (!WorkCompleted)
                return;
            var workData = SessionManager.Instance.LoadWorkData();
            // The gap between the old EndTime and now becomes a pause: ended at 12:00 and
            // continued at 12:20 adds a 20-minute pair, so the gap does not change net work time.
            PauseDateTime = EndTime;
            workData.IsWorking = true;
            WorkCompleted = false;
            EndTime = null;
            WorkPaused = true;
            DbSqliteManager.Instance.InsertWorkData(workData);
            // Must run after WorkCompleted is cleared and WorkPaused is set, or Resume returns
            // without recording the pair.
            Resume();
        }
    }
}
