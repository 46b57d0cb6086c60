/*
 * Keeps a stored queue of technician-project update requests and a mission with work to send and
 * work sent, and pushes queued requests to the remote work service while connected. On
 * construction, Initialize restores the queue and mission from the local SQLite store, drops a
 * mission that belongs to another technician or has gone stale, and then starts a send.
 * SendWorkDataUpdate records work in the mission and stores it locally, then AddRequest enqueues
 * it and Send runs SendAll, which copies the queue under _lockQueues and hands the copy to
 * SendData. SendData runs one call at a time behind a static semaphore. It works on the live queue
 * entries, moves successful work from WorkToSend to WorkSent, and CleanDataQueue then drops
 * completed entries from the head of the queue and stores the queue again. Queue changes are made
 * under _lockQueues and mission changes under _lockMission.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Work.Managers;

namespace Work
{
	public class DataQueueManager : IDisposable
	{

		/// <summary>
		/// Created on first read, and the constructor runs Initialize, so that first read also
		/// loads the stored state and starts a send.
		/// </summary>
		public static DataQueueManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new DataQueueManager();
				}
				return _instance;
			}

		}

		public DataQueueManager()
		{
			Initialize();
		}

		/// <summary>
		/// The order matters here. DataQueue must be non-null before CheckUserMissionChanged reads
		/// NDataToSend and before Send reads DataQueue.Count. IsTimerRunning is cleared before Send
		/// so that the non-timer call in SendAll is not turned away.
		/// </summary>
		public async void Initialize()
		{
			DataQueue = LoadDataQueueBK();
			if (DataQueue == null)
			{
				DataQueue = new Queue<DataQueueRequest>();
			}
			Mission = LoadMissionBK();
			CheckUserMissionChanged();
			IsTimerRunning = false;
			await Send();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// cts stays null until Send first finds queued data, hence the null-conditional calls.
		/// </summary>
		protected virtual void Dispose(bool dispose)
		{
			if (dispose)
			{
				cts?.Cancel();
				cts?.Dispose();

			}
		}

		/// <summary>
		/// Flat view of one queued request as produced by GetQueueData: Id holds the project id,
		/// and the date and time are taken from the request's data.
		/// </summary>
		public class DataQueueModel
		{
			[Newtonsoft.Json.JsonProperty("id")]
			public int Id { get; set; }
			[Newtonsoft.Json.JsonProperty("date")]
			public string Date { get; set; }
			[Newtonsoft.Json.JsonProperty("time")]
			public string Time { get; set; }

			public DataQueueModel(int id, string date, string time)
			{
				Id = id;
				Date = date;
				Time = time;
			}
		}

		private void OnError(DataException e, [CallerMemberName] string callerName = null)
		{
			App.TrackError(e, callerName);
		}

		private void OnError(Exception e, [CallerMemberName] string callerName = null)
		{
			App.TrackError(e, callerName);
		}

		private void AddToLog(string idProcess, string message)
		{
		}

		/// <summary>
		/// Notify data changed to Observer
		/// </summary>
		private void Notify(int nAdded, int nDeleted, int nChanged)
		{
			// Does nothing when all counts are zero. For example, Notify(1,0,2) sets DataChanged
			// and passes {1,0,2} in add, delete, change order.
			if (nAdded + nDeleted + nChanged > 0)
			{
				DataChanged = true;
				DataChangedEvent?.Invoke(this, new int[] { nAdded, nDeleted, nChanged });
				AddToLog("0", "Data changed, add:" + nAdded.ToString() + " del:" + nDeleted.ToString() + "mod:" + nChanged.ToString());
			}
		}

		/// <summary>
		/// On any read failure it tries to delete the stored queue (a failed delete is ignored),
		/// tracks the error and returns null, so Initialize starts from an empty queue.
		/// </summary>
		private Queue<DataQueueRequest> LoadDataQueueBK()
		{
			try
			{
				return DbSqliteManager.Instance.SelectDataQueueModelList();
			}
			catch (Exception e)
			{
				try
				{
					DbSqliteManager.Instance.DeleteDataQueue();
				}
				catch (Exception)
				{
				}
				App.TrackError(e);
				return null;
			}
		}

		/// <summary>
		/// A null queue means deleting the stored copy. Otherwise the whole queue is written, and
		/// false is returned only when that write throws.
		/// </summary>
		private bool SaveDataQueueBK()
		{
			if (DataQueue == null)
			{
				DbSqliteManager.Instance.DeleteDataQueue();
				return true;
			}
			try
			{
				DbSqliteManager.Instance.InsertDataQueueModelList(DataQueue);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private WorkDataModel LoadMissionBK()
		{

			return SessionManager.Instance.LoadWorkData();


		}

		/// <summary>
		/// Static with a single slot, so SendData calls run one after another; a second call waits
		/// at WaitAsync instead of being dropped.
		/// </summary>
		private static readonly SemaphoreSlim _semaphoreSlimData = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Data to send is present?
		/// </summary>
		public bool IsDataToSend
		{
			get
			{
				// Counts entries whose Completed is false; a null queue gives false.
				return DataQueue == null ? false : DataQueue.Where(o => o.Completed == false)?.Count() > 0;
			}
		}
		/// <summary>
		/// N. data to send
		/// </summary>
		public int? NDataToSend
		{
			get
			{
				return DataQueue == null ? 0 : DataQueue.Where(o => o.Completed == false)?.Count();
			}
		}

		/// <summary>
		/// Guards the DataQueue contents and their storage, and is held while snapshots are taken
		/// and live entries are looked up.
		/// </summary>
		private static readonly object _lockQueues = new object();
		

		/// <summary>
		/// Stato internale data sender
		/// </summary>
		public bool IsTimerRunning { get; private set; }
		/// <summary>
		/// Verifica se esiste una missione in sospeso
		/// </summary>
		public bool HasMissionActive
		{
			// True only when a mission exists and at least one item is still waiting in
			// WorkToSend.
			get => Mission != null && Mission.WorkToSend.Count > 0;
		}

		/// <summary>
		/// Ultimo aggiornamento in mission
		/// </summary>
		public DateTime? MissionUpdated
		{
			get
			{
				var stringDate = Xamarin.Essentials.Preferences.Get("MissionUpdated", null);
				// Stored in Preferences as a string under "MissionUpdated" and parsed with the
				// invariant culture; null when nothing is stored.
				return stringDate == null ? (DateTime?)null : DateTime.Parse(stringDate, System.Globalization.CultureInfo.InvariantCulture);
			}
			private set
			{
				Xamarin.Essentials.Preferences.Set("MissionUpdated", value.ToString());
			}
		}


		public bool DataChanged { get; set; } = false;

		public List<DataQueueModel> GetQueueData()
		{

			// Copies the queue so that dequeuing here leaves DataQueue untouched. The output
			// follows queue order and includes completed entries not yet removed.
			Queue<DataQueueRequest> requests_to_send = new Queue<DataQueueRequest>(DataQueue);
			List<DataQueueModel> ret = new List<DataQueueModel>();
			while (requests_to_send.Count > 0)
			{
				DataQueueRequest request = requests_to_send.Dequeue();
				TechnicianProjectRequest data = request.Data;
				ret.Add(new DataQueueModel(data.IdProject, data.Date, data.Time.ToString()));
			}

			return ret;
		}


		/// <summary>
		/// The record is first added to Mission.WorkToSend and stored locally, then queued for
		/// sending. A mission that was discarded is started again.
		/// </summary>
		public async void SendWorkDataUpdate(TechnicianProjectRequest modelRequest)
		{
			// A null request changes neither the mission nor the queue.
			if (modelRequest == null)
				return;
			lock (_lockMission)
			{
				// A null mission is started afresh with both lists empty.
				if (Mission == null)
					Mission = new WorkDataModel() { WorkToSend = new List<TechnicianProjectRequest>(), WorkSent = new List<TechnicianProjectRequest>() };
				Mission.WorkToSend.Add(modelRequest);
				// An entry that already has its server id replaces the local row with that id. A new
				// entry (IdTechnicianProject 0) keeps its own row, keyed by its local Id, which the
				// insert replaces.
				var currentWork = modelRequest.IdTechnicianProject == 0 ? null : DbSqliteManager.Instance.SelectTechnicianProjectRequest(modelRequest.IdTechnicianProject);
				if (currentWork != null)
				{
					DbSqliteManager.Instance.DeleteTechnicianProjectModel(currentWork.IdTechnicianProject);
				}
				DbSqliteManager.Instance.InsertTechnicianProjectModel(modelRequest);
				// The whole mission is stored after the single row, so WorkToSend on disk includes
				// the new item.
				DbSqliteManager.Instance.InsertWorkData(Mission);
			}
			// The request is queued only after the local writes, so the work stays in WorkToSend
			// until a send succeeds.
			await SendWorkDataUpdateRemote(modelRequest).ConfigureAwait(false);
		}

		/// <summary>
		/// Cancels the token of the latest Send; SendData checks that token once, before its loop.
		/// The queue and mission are then cleared together with their stored copies.
		/// </summary>
		public void CleanAll()
		{
			cts?.Cancel();
			lock (_lockQueues)
			{
				DataQueue.Clear();
				SaveDataQueueBK();
			}
			lock (_lockMission)
			{
				DbSqliteManager.Instance.DeleteWorkData(Mission);
				Mission = null;
			}
		}


		/// <summary>
		/// Sub to execute remote call
		/// </summary>
		/// <param name="modelRequest"></param>
		/// <returns></returns>
		private async Task SendWorkDataUpdateRemote(TechnicianProjectRequest modelRequest)
		{
			// Queuing errors are tracked under this method's name and are not rethrown to
			// SendWorkDataUpdate.
			try
			{

				AddRequest(modelRequest, sendNow: false);
				AddToLog(modelRequest.IdProject.ToString(System.Globalization.CultureInfo.InvariantCulture), $"{modelRequest.IdProject}: Request added. ");
				Send();
			}
			catch (Exception e)
			{
				OnError(e, nameof(SendWorkDataUpdateRemote));
			}

		}

		/// <summary>
		/// Check if mission is the user's mission
		/// </summary>
		private void CheckUserMissionChanged()
		{
			// Runs once from Initialize. A mission whose Technician id differs from the session's
			// technician is deleted; a mission with no Technician is kept.
			if (Mission != null)
			{
				if (Mission.Technician != null && Mission.Technician.IdTechnician != SessionManager.Instance.Technician.IdTechnician)
				{
					DbSqliteManager.Instance.DeleteWorkData(Mission);
					Mission = null;
					return;
				}
				if (Mission.WorkSent == null)
				{
					Mission.WorkSent = new List<TechnicianProjectRequest>();
				}
				if (Mission.WorkToSend == null)
				{
					Mission.WorkToSend = new List<TechnicianProjectRequest>();
				}
				// A mission can be discarded as stale only when nothing is pending in the queue.
				// For example, if the queue is empty and a WorkToSend item is dated yesterday, the
				// mission is deleted while connected and kept while offline.
				if (NDataToSend == null || NDataToSend == 0)
				{
					if (Mission != null && Mission.WorkToSend.Count > 0)
					{
						if (Mission.WorkToSend.Any(t => t.Date.ToDate() < DateTime.Now.Date) && SessionManager.Instance.IsConnected)
						{
							DbSqliteManager.Instance.DeleteWorkData(Mission);
							Mission = null;
						}
					}

				}
			}
		}

		/// <summary>
		/// Send request to remote manager
		/// </summary>
		/// <param name="modelRequest"></param>
		/// <param name="sendNow"></param>
		private void AddRequest(TechnicianProjectRequest modelRequest, bool sendNow = true)
		{
			if (modelRequest == null)
				return;
			// The row insert, enqueue and full save happen under one lock, so a snapshot in
			// SendAll either has this request or lacks it entirely.
			lock (_lockQueues)
			{
				// Always TECHNICIANPROJECT_UPDATE, which is the one action that SendData handles.
				DataQueueRequest request = new DataQueueRequest() { Action = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_ACTION.TECHNICIANPROJECT_UPDATE, Data = modelRequest };
				DbSqliteManager.Instance.InsertDataQueueModel(request);
				DataQueue.Enqueue(request);
				SaveDataQueueBK();
			}
			if (sendNow) Send();
		}

		/// <summary>
		/// Request a data sending
		/// </summary>
		/// <returns></returns>
		public async Task<bool> Send()
		{
			// Reads Count without the lock. It returns true whenever the queue is non-empty, even
			// if SendAll returned early because the device was offline.
			if (DataQueue.Count > 0)
			{
				// Each call makes a new source, so CleanAll and Dispose reach only the most recent
				// send's token.
				cts = new System.Threading.CancellationTokenSource();
				await SendAll(false, cts.Token);
				return true;
			}
			return false;

		}


		private System.Threading.CancellationTokenSource cts;



		/// <summary>
		/// handle data sending
		/// </summary>
		/// <returns></returns>
		private async Task SendAll(bool IsTimerCalling, System.Threading.CancellationToken ct)
		{
			// While offline nothing is sent and the queue is kept for a later Send.
			if (!SessionManager.Instance.IsConnected)
				return;
			// A call that does not come from the timer gives way while the timer is running.
			if (!IsTimerCalling && IsTimerRunning)
				return;
			try
			{
				AddToLog("0", "SendAll IsTimerCalling:" + IsTimerCalling.ToString() + " IsTimerRunning:" + IsTimerRunning.ToString());
				// A snapshot copy, taken under the queue lock, is sent, so requests queued during
				// the send wait for the next Send.
				if (IsDataToSend)
				{
					Queue<DataQueueRequest> snapshot;
					lock (_lockQueues)
						snapshot = new Queue<DataQueueRequest>(DataQueue);
					await SendData(snapshot, ct).ConfigureAwait(false);
				}
			}
			catch (Exception e)
			{
				OnError(e);
			}

		}

		private async Task SendData(Queue<DataQueueRequest> dataQueueToSend, System.Threading.CancellationToken ct)
		{

			// A second caller waits here, and its snapshot may hold entries the first caller
			// already completed; the state checks below skip those.
			await _semaphoreSlimData.WaitAsync();
			try
			{
				if (SessionManager.Instance.IsConnected)
				{
					if (dataQueueToSend.Count >= 1)
					{
						// A cancelled token throws here. The outer catch tracks the exception and
						// the finally still releases the semaphore.
						ct.ThrowIfCancellationRequested();
						var remote = RemoteDataManager.Instance.WorkDataService;
						App.TrackActivity("START SENDING DATA", "DATA TO SEND - idUser " + SessionManager.Instance.Technician.IdTechnician.ToString() + " nData:" + dataQueueToSend.Count.ToString(), "SendData");
						while (dataQueueToSend.Count > 0)
						{

							// take top of the queue
							DataQueueRequest requestPeek = dataQueueToSend.Dequeue();
							// The snapshot entry is matched by Id to the live queue object, so
							// state changes land on the entry that gets persisted. The live queue
							// is read under its lock.
							DataQueueRequest request;
							lock (_lockQueues)
								request = DataQueue.Where(r => r.Id == requestPeek.Id)?.FirstOrDefault();
							
							// An entry no longer in the live queue, for example after CleanAll, is
							// reported and skipped.
							if (request == null)
							{
								OnError(new Exception($"Rif request non trovato ID:{requestPeek?.Id} ST:{requestPeek?.State.ToString()} nToSend after:{dataQueueToSend.Count.ToString()} OBJ:{requestPeek?.ToString()}")); continue;
							}
							// Any state other than TOSEND is reported, but only COMPLETED is
							// skipped; every other state falls through and is sent again.
							if (request != null && request.State != (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.TOSEND)
							{
								App.TrackError(new Exception($"Stati non corrispondenti ID:{request?.Id} ST:{request?.State.ToString()}<>{DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.TOSEND.ToString()} nToSend after:{dataQueueToSend.Count.ToString()} OBJ:{request?.ToString()}"));
								// request done or working, SKIP
								if (request.State == (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.COMPLETED)
									continue;
							}

							try
							{
								// Only TECHNICIANPROJECT_UPDATE has a case; any other action
								// leaves the request unchanged.
								switch (requestPeek.GetEnum())
								{
									case DataQueueInfo.EN_DATAQUEUE_REQUEST_ACTION.TECHNICIANPROJECT_UPDATE:
										{
											// Stored as WORKING before the remote call, so the
											// stored row shows the request as in progress while it
											// waits.
											request.State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.WORKING;
											DbSqliteManager.Instance.InsertDataQueueModel(request);
											var data = requestPeek.Data;
											Outcome<TechnicianProjectResponse, WorkException> outcome = await remote.SendTechnicianProjectWork(data);
											switch (outcome.Event)
											{
												case OutcomeEvents.success:

													// Manage success
													request.State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.COMPLETED;
													// The mission is changed under its lock, as in SendWorkDataUpdate, and
													// started again if it was discarded.
													lock (_lockMission)
													{
														if (this.Mission == null)
															this.Mission = new WorkDataModel() { WorkToSend = new List<TechnicianProjectRequest>(), WorkSent = new List<TechnicianProjectRequest>() };
														// sposto la missione in stato inviato
														this.Mission.WorkToSend.Remove(data);
														// The sent copy is stamped with the current date and
														// time in database format before it is moved to
														// WorkSent.
														data.Sent = true;
														data.UpdatedDate = DateTime.Now.ToDbDate();
														data.UpdatedTime = DateTime.Now.ToDbTimeString();
														this.Mission.WorkSent.Add(data);
														// Salvataggio in db locale
														DbSqliteManager.Instance.InsertDataQueueModel(request);
														// As in SendWorkDataUpdate, a new entry's row is replaced by its local Id.
														var currentWork = data.IdTechnicianProject == 0 ? null : DbSqliteManager.Instance.SelectTechnicianProjectRequest(data.IdTechnicianProject);
														if (currentWork != null)
														{
															DbSqliteManager.Instance.DeleteTechnicianProjectModel(currentWork.IdTechnicianProject);
														}
														DbSqliteManager.Instance.InsertTechnicianProjectModel(data);
														DbSqliteManager.Instance.InsertWorkData(this.Mission);
													}

													App.TrackActivity("STATE CHANGED", $"OK - idTechnician:{data.IdTechnician.ToString()} idProcessing:{data.IdProcessing.ToString()} IdProject:{data.IdProject.ToString()} idResource: {data.IdResource.ToString()} TIME:{DateTime.Now.ToString("dd/MM/yy HH:mm", System.Globalization.CultureInfo.InvariantCulture)}", "SendData");
													break;
												case OutcomeEvents.error:
													// manage fail
													request.SetError(outcome.Error);
													App.TrackActivity("STATE NOT CHANGED", $"ERR - idTechnician:{data.IdTechnician.ToString()} idProcessing:{data.IdProcessing.ToString()} IdProject:{data.IdProject.ToString()} idResource: {data.IdResource.ToString()} TIME:{DateTime.Now.ToString("dd/MM/yy HH:mm", System.Globalization.CultureInfo.InvariantCulture)}", "SendData");
													// Store request as TOSEND
													request.State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.TOSEND;
													break;
											}
											break;
										}

								}
							}
							catch (Exception e1)
							{
								// An entry in ERROR is sent again by a later SendData.
								// CleanDataQueue also stops at it, so it and every entry behind it
								// stay queued.
								request.State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.ERROR;
								App.TrackActivity("STATE NOT CHANGED", $"EXCEPTION ERR - action req::{requestPeek.Action.ToString()} TIME:{DateTime.Now.ToString("dd/MM/yy HH:mm", System.Globalization.CultureInfo.InvariantCulture)}", "SendData");
								OnError(new DataException("ERROR SendData", e1));
							}

							AddToLog(request.Id, "SendData state:" + requestPeek.State.ToString());
						}
						// Runs once after the whole snapshot has been handled, not after each
						// request.
						CleanDataQueue();

					}

				}
			}
			catch (Exception e)
			{
				App.TrackError(e);
			}
			finally
			{
				_semaphoreSlimData.Release();
			}
		}

		private void CleanDataQueue()
		{
			lock (_lockQueues)
			{
				if (DataQueue != null)
				{
					// Only completed entries at the head are removed. For example, Completed flags
					// [true, false, true] remove just the first entry, and the third waits behind
					// the second.
					while (DataQueue.Count > 0 && DataQueue.Peek().Completed)
					{
						DataQueue.Dequeue();
					}
				}
				SaveDataQueueBK();
			}
		}

		private readonly EventHandler<int[]> DataChangedEvent;

		private static DataQueueManager _instance;

		/// <summary>
		/// Read and replaced under _lockMission in SendWorkDataUpdate, CleanAll and the success
		/// branch of SendData.
		/// </summary>
		private WorkDataModel Mission;

		private Queue<DataQueueRequest> DataQueue;

		private static readonly object _lockMission = new object();

	}

}
