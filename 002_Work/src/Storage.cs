/*
 * Persists the technician's id, login PIN and profile, choosing a backend per call: on WPF it goes
 * to the SQLite manager singleton, and elsewhere to Xamarin.Essentials SecureStorage under three
 * fixed keys, with the profile held as JSON. The private helpers wrap the secure store so that
 * read and write failures are logged through App.TrackError and become false or null instead of
 * exceptions. Callers therefore check return values rather than catching.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Work.Managers;
using Xamarin.Essentials;

namespace Work
{
	public static class Storage
	{
		static readonly string _secureLoginPinKey = "secureLoginPinKey";
		static readonly string _secureTechnicianDataKey = "secureTechnicianDataKey";
		static readonly string _secureTechnicianIdKey = "secureTechnicianIdKey";

		/// <summary>
		/// Returns false instead of throwing when the platform store fails, after logging the error
		/// with this method's name as context.
		/// </summary>
		static async Task<bool> SecureStore(string key, string value)
		{
			try
			{
				await SecureStorage.SetAsync(key, value);
				return true;
			}
			catch (Exception ex)
			{
				App.TrackError(ex, $"Storage => {nameof(SecureStore)}");
				return false;
			}
		}

		/// <summary>
		/// Returns null on failure, which callers treat like a missing key, so GetTechnicianId then
		/// yields -1.
		/// </summary>
		static async Task<string> SecureGet(string key)
		{
			try
			{
				return await SecureStorage.GetAsync(key);
			}
			catch (Exception ex)
			{
				App.TrackError(ex, $"Storage => {nameof(SecureGet)}");
				return null;
			}
		}

		static bool SecureRemove(string key)
		{
			return SecureStorage.Remove(key);
		}

		static void SecureRemoveAll()
		{
			SecureStorage.RemoveAll();
		}

		public static async Task<bool> StoreTechnicianId(int value)
		{
			if (WPFControl.IsWPF)
			{
				// On WPF the previous id is deleted before the new one is written; the PIN is kept
				// in its own table.
				DbSqliteManager.Instance.DeleteTechnicianPin();
				DbSqliteManager.Instance.InsertTechnicianId(new TechnicianId
				{
					IdTechnician = value
				});

				return true;
			}

			// The id is kept as decimal text, e.g. 42 becomes "42", and GetTechnicianId parses it
			// back.
			return await SecureStore(_secureTechnicianIdKey, value.ToString());
		}

		public static async Task<int> GetTechnicianId()
		{
			if (WPFControl.IsWPF)
				return DbSqliteManager.Instance.SelectTechnicianLoginId();

			string val = await SecureGet(_secureTechnicianIdKey);
			// TryParse fails on null or non-numeric text, so a missing or unreadable entry gives
			// -1 rather than an exception.
			if (int.TryParse(val, out var v))
				return v;

			return -1;
		}

		public static async Task<bool> StoreLoginPin(string value, int idTechnician = -1)
		{
			if (WPFControl.IsWPF)
			{
				// On WPF the idTechnician argument, -1 by default, is saved with the PIN; the
				// secure-storage path does not use it.
				DbSqliteManager.Instance.InsertTechnicianLoginPin(new TechnicianLoginPin
				{
					IdTechnician = idTechnician,
					Pin = value
				});

				return true;
			}

			return await SecureStore(_secureLoginPinKey, value);
		}

		public static async Task<string> GetLoginPin()
		{
			if (WPFControl.IsWPF)
				return DbSqliteManager.Instance.SelectTechnicianLoginPin();

			return await SecureGet(_secureLoginPinKey);
		}

		public static bool RemoveLoginPin()
		{
			if (WPFControl.IsWPF)
			{
				DbSqliteManager.Instance.DeleteTechnicianLoginPin();
				return true;
			}

			return SecureRemove(_secureLoginPinKey);
		}

		public static async Task<bool> StoreTechnicianData(TechnicianModel value)
		{
			// On WPF nothing is written here, yet the call still reports success.
			if (WPFControl.IsWPF)
			{
				return true;
			}

			try
			{
				string jsonString = JsonConvert.SerializeObject(value);
				return await SecureStore(_secureTechnicianDataKey, jsonString);
			}
			catch (JsonException ex)
			{
				App.TrackError(ex, nameof(StoreTechnicianData));
				return false;
			}
			catch (Exception ex)
			{
				App.TrackError(ex, nameof(StoreTechnicianData));
				return false;
			}
		}

		public static async Task<TechnicianModel> GetTechnicianData(int idTechnician = -1)
		{
			if (WPFControl.IsWPF)
				return DbSqliteManager.Instance.SelectTechnician(null);

			try
			{
				string jsonString = await SecureGet(_secureTechnicianDataKey);
				// Any failure while reading or deserializing returns an empty TechnicianModel
				// instead of null.
				return JsonConvert.DeserializeObject<TechnicianModel>(jsonString);
			}
			catch (JsonException ex)
			{
				App.TrackError(ex, nameof(StoreTechnicianData));
				return new TechnicianModel();
			}
			catch (Exception ex)
			{
				App.TrackError(ex, nameof(StoreTechnicianData));
				return new TechnicianModel();
			}
		}

		public static bool RemoveTechnicianData(int idTechnician)
		{
			if (WPFControl.IsWPF)
			{
				// On WPF only the row for idTechnician is deleted; on other platforms the single
				// stored profile is removed and idTechnician is not used.
				DbSqliteManager.Instance.DeleteTechnician(idTechnician);
				return true;
			}

			return SecureRemove(_secureTechnicianDataKey);
		}

		public static bool RemoveTechnicianId()
		{
			if (WPFControl.IsWPF)
			{
				// On WPF nothing is removed here and true is returned.
				return true;
			}

			return SecureRemove(_secureTechnicianIdKey);
		}
	}
}
