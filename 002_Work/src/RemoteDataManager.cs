/*
 * Holds one shared set of remote data services, each built on its own remote wrapper with a
 * separate Client; the version service's client is built with true. Instance builds the set on
 * first read, and NewInstance replaces it with a new set.
 */
namespace Work
{
	public class RemoteDataManager
	{
		private static RemoteDataManager instance;
        
		public static void NewInstance()
		{
			instance = new RemoteDataManager();
		}

		public static RemoteDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RemoteDataManager();
				}
				return instance;
			}
		}

		public LoginDataService LoginDataService { get; private set; }
		public ParameterDataService ParameterDataService { get; private set; }
		public VersionDataService VersionDataService { get; private set; }
		public WorkService WorkDataService { get; private set; }
		

		/// <summary>
		/// Private, so instances come only from Instance or NewInstance.
		/// </summary>
		private RemoteDataManager()
		{
			var loginRemote = new LoginRemote(new Client());
			this.LoginDataService = new LoginDataService(loginRemote);

			var workRemote = new WorkRemote(new Client());
			this.WorkDataService = new WorkService(workRemote);

			var parameterRemote = new ParameterRemote(new Client());
			this.ParameterDataService = new ParameterDataService(parameterRemote);

			var versionRemote = new VersionRemote(new Client(true));
			this.VersionDataService = new VersionDataService(versionRemote);
		}

	}
}
