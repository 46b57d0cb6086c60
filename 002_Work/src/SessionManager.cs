/*
 * Keeps app-wide session state for the signed-in technician: login pin and technician id, current
 * project, processing and resource selections, connectivity flags, and access to locally stored
 * timer and work data. StoreLoginData writes the login data through Storage, RestoreLoginData
 * reads it back into memory, and ClearSavedData removes it. Technician is looked up in the local
 * SQLite store by TechnicianId on each read, so IsLoggedIn depends on that row. The remaining
 * members pass through to DbSqliteManager or Xamarin.Essentials Preferences.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Work.Managers;
using Work.Models;
using static Work.AppConnectivity;

namespace Work
{
	public class SessionManager 
	{
		#region Singleton
		private static SessionManager _instance;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Created on first read; the protected constructor only starts an empty project list.
		/// </summary>
		public static SessionManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new SessionManager();
				}
				return _instance;
			}
		}
		#endregion

		public List<ProcessingProjectDetailModel> ProjectDetails { get; } = new List<ProcessingProjectDetailModel>();
		public List<ScanModel> SelectedProjectScans { get; } = new List<ScanModel>();
		
		protected SessionManager()
		{
			CurrentProjectsList = new List<ProjectModel>();
		}

		public TechnicianModel Technician
		{
			// Each read runs a new database query by TechnicianId, so repeated reads repeat the
			// lookup.
			get => DbSqliteManager.Instance.SelectTechnician(TechnicianId);
		}

		private string LoginPin { get; set; }
		public int TechnicianId { get; set; }

		#region Data Login
		public bool IsLoggedIn
		{
			get
			{
				// Both a technician row and a non-empty in-memory pin are needed. The pin is set
				// only by StoreLoginData or RestoreLoginData.
				return Technician != null && !string.IsNullOrEmpty(LoginPin);
			}                                               
		}

		public async Task StoreLoginData(string loginPin = null, TechnicianModel technician = null)
		{
			// A null or empty pin leaves the stored pin as it is. On WPF the pin is stored with
			// the technician's id, so technician must be non-null there.
			if (!string.IsNullOrEmpty(loginPin))
			{
				LoginPin = loginPin;
				
                if (WPFControl.IsWPF)
                    await Storage.StoreLoginPin(LoginPin, technician.IdTechnician);
                else
					await Storage.StoreLoginPin(LoginPin);
			}
			// A null technician keeps the current TechnicianId.
			if (technician != null)
			{
				TechnicianId = technician.IdTechnician;
				await Storage.StoreTechnicianId(technician.IdTechnician);
			}
		}

		public async Task<bool> RestoreLoginData()
		{
			var loginPin = await Storage.GetLoginPin();
			var techId = await Storage.GetTechnicianId();
			var tech = DbSqliteManager.Instance.SelectTechnician(techId);
			
            // In-memory state changes only when both a pin and a matching technician row exist;
            // otherwise false is returned and nothing is set.
            if (!string.IsNullOrEmpty(loginPin) && tech != null)
			{
				LoginPin = loginPin;
				this.TechnicianId = techId;
				return true;
			}
			return false;
		}
		#endregion

		public void ClearSavedData()
		{
			Storage.RemoveLoginPin();
			// Runs before TechnicianId is reset to -1, because it needs the current id.
			Storage.RemoveTechnicianData(TechnicianId);
			Storage.RemoveTechnicianId();
            
            TechnicianId = -1;
			SelectedProcessingData = null;
			SelectedProcessingResource = null;
			CurrentProjectsList.Clear();
			SelectedProjectData = null;
		}

		public ProcessingModel SelectedProcessingData { get; set; }
		public ProcessingResource SelectedProcessingResource { get; set; }

		public List<ProjectModel> CurrentProjectsList { get; }

		public ProjectModel SelectedProjectData { get; set; }

		public void SaveSelectedOrder(string orderId)
		{
			// The key and the value are both orderId, with the value serialized as JSON.
			// LoadSelectedOrder therefore returns the same id when the key exists and null
			// otherwise.
			var serializedData = Newtonsoft.Json.JsonConvert.SerializeObject(orderId);
			Xamarin.Essentials.Preferences.Set(orderId, serializedData);
		}

		public string LoadSelectedOrder(string orderId)
		{
			var serializedData =
				Xamarin.Essentials.Preferences.Get(orderId, null);

			if (serializedData != null)
			{
				return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(serializedData);
			}
			return null;
		}

		public void SaveWorkTimerData(WorkTimerModel workData)
		{
			DbSqliteManager.Instance.InsertWorkTimerData(workData);
		}

		/// <summary>
		/// With default arguments the current selection is used. That path needs
		/// SelectedProcessingData to be non-null as well; without a resource it looks for none.
		/// </summary>
		public WorkTimerModel LoadWorkTimerData(int orderId = -1, int processingId = -1, int? resourceId = -1)
		{
			// An explicit orderId of 0 or more skips the selection, so processingId and resourceId
			// keep their passed values, which default to -1.
			if (orderId < 0 && SelectedProjectData!= null)
			{
				orderId = SelectedProjectData.IdProject;
				resourceId = SelectedProcessingResource?.IdResource;
				processingId = SelectedProcessingData.IdProcessing;
			}
			// Results are always limited to the current TechnicianId.
			return DbSqliteManager.Instance.SelectWorkTimerData(orderId, resourceId, processingId, SessionManager.Instance.TechnicianId);
		}

		public void RemoveWorkTimerData(int orderId)
		{
			DbSqliteManager.Instance.DeleteWorkTimerData(orderId);
		}

		public void SaveWorkData(WorkDataModel data)
		{
			DbSqliteManager.Instance.InsertWorkData(data);
		}

		public WorkDataModel LoadWorkData()
		{
			return DbSqliteManager.Instance.SelectWorkData();
		}

		public static void RemoveAllPreferences()
		{
            // On WPF Preferences are left as they are; in every case the database is deleted and
            // then initialized again.
            if (!WPFControl.IsWPF)
            {
				Preferences.Clear();
			}
			DbSqliteManager.Instance.DeleteDatabase();
			DbSqliteManager.Instance.InitializeDb();
		}

		public ProcessingProjectDetailModel SelectedProjectDetail { get; set; }
		public int SelectedIdProcessing { get; set; }

		/// <summary>
		/// DataQueueManager checks this flag before any send and before it discards a stale
		/// mission.
		/// </summary>
		public bool IsConnected { get; set; }
		public string ConnectivityProfile { get; set; }
		public NetworkConnectionProfile CurrentNetworkAccess { get; set; }
		public string CurrentNetworkAccessImage { get; set; }
		public string CurrentNetworkAccessColor { get; set; }
		public string AppCenterId { get; set; }
		public string AppVersion
		{
			get
			{
				return WPFControl.IsWPF ? WPFControl.SystemVersion : Xamarin.Essentials.VersionTracking.CurrentVersion;
			}
		}
    }
}
