/*
 * Starts the app by setting the Italian culture, starting App Center crash and analytics
 * reporting, restoring the last login to choose the first page, running a five-minute upload timer
 * for queued data, and listening to the Honeywell barcode reader. A scanned code is matched
 * against the technician's processing projects, the match is stored in the shared SessionManager,
 * and the project selector opens. InitAppData is async void, so OnStart does not wait for it: the
 * timer and scanner are registered while the session may still be restoring, and both read session
 * state only when they fire. TrackError and TrackActivity are static helpers that send App Center
 * events with caller and connection details.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using Work.Logic;
using Work.Logic.JobSelector;
using Work.Managers;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Linq;
using Work.Models;
using Work.Utilities;

namespace Work
{
    public partial class App : Application
    {
        /// <summary>
        /// if true all exceptions which are tracked through the TrackError method will be sent to app center 
        /// </summary>
        static bool TRACK_ERROR = true;

        /// <summary>
        /// Only the XAML is loaded here; culture, reporting, session and device setup all wait for
        /// OnStart.
        /// </summary>
        public App()
        {
            InitializeComponent();
           

        }

        protected override void OnStart()
        {
            // Reset on every start so TrackError reports exceptions.
            TRACK_ERROR = true;

            // Handle when your app starts
            InitAppStyle();

            // App Center is started before data loading, the timer and the scanner, so TrackError
            // and TrackActivity calls made from them run after it has started.
            InitAppCenter();

            InitAppData();

            InitDataQueueDaemon();

            InitBarcodeScanner();
           
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        private void InitAppCenter()
        {
            AppCenter.Start("uwp={UWP_APP_SECRET};windowsdesktop={WINDOWS_DESKTOP_APP_SECRET}",
                  typeof(Crashes), typeof(Microsoft.AppCenter.Analytics.Analytics));
        }

        /// <summary>
        /// Sets both the format and UI culture on the current thread, for the process, and as the
        /// default for new threads; false passed to CultureInfo ignores the user's own regional
        /// overrides.
        /// </summary>
        private void InitAppStyle()
        {
            try
            {
                CultureInfo.GetCultureInfo("it-IT");
                var specificCulture = "it-IT";
                Thread.CurrentThread.CurrentCulture = new CultureInfo(specificCulture, false);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(specificCulture, false);
                CultureInfo.CurrentCulture = new CultureInfo(specificCulture, false);
                CultureInfo.CurrentUICulture = new CultureInfo(specificCulture, false);
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(specificCulture, false);
                CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(specificCulture, false);
            }
            catch (Exception e)
            {
                //ignored
            }
        }

        /// <summary>
        /// Reading Instance here creates the local database manager before the session is restored.
        /// </summary>
        private async void InitAppData()
        {
            //inizializzo il manager per il DB locale
            var dbManager = DbSqliteManager.Instance;

            // VersionTracking is not available under Xamarin.WPF, so WPF skips it.
            if(Device.RuntimePlatform == "WPF")
            {
                // Xamarin.WPF non supporta VersionTracking, ignoro
                Console.WriteLine("Windows WPF - Xamarin.Essentials not available.");
            }
            else
            {
                Xamarin.Essentials.VersionTracking.Track();
            }
            // Connectivity is set up before the session restore, which runs after it.
            AppConnectivity.Initialize();

            // ristabilisco la sessione usata dall'ultimo login
            await SessionManager.Instance.RestoreLoginData();

            // a questo punto vedo se sono loggato
            if (SessionManager.Instance.IsLoggedIn)
            {
                // The data queue is prepared only for a restored login; otherwise the login page
                // opens and the queue is left alone.
                DataQueueManager.Instance.Initialize();
                MainPage = new NavigationPage(new JobSelectorPage());
            }
            else
            {
                MainPage = new NavigationPage(new LoginPageView());
            }
        }

      
        private void InitDataQueueDaemon()
        {
            // The first tick comes five minutes after start, not at once; returning true keeps it
            // repeating for the app's lifetime, and each tick sends only when connected and logged
            // in.
            Device.StartTimer(TimeSpan.FromMinutes(5), () =>
            {
                if(SessionManager.Instance.IsConnected && SessionManager.Instance.IsLoggedIn)
                {
                    DataQueueManager.Instance.Send();
                }
                return true; // True = Repeat again, False = Stop the timer
            });

        }

        private void InitBarcodeScanner()
        {
            // MainPage is wrapped in a NavigationPage by InitAppData, which this handler relies on
            // when it reads the navigation stack.
            HoneywellReader.GetInstance().ScanEvent += async (sender, e) =>
            {
                var currentPage = MainPage;
                var page = MainPage.Navigation.NavigationStack.Last();
                
                // While a ScanPage is the root or the top page, this handler does nothing and
                // leaves the scan to that page.
                if (currentPage is ScanPage || page is ScanPage)
                {
                    return;
                }
                
                var data = HoneywellReader.GetInstance().BarcodeData;
                Console.WriteLine($"\n\t\t\t\t    {data}|\n\t\t\t\t    {HoneywellReader.GetInstance().BarcodeTimestamp}");
                // Codes containing '|' are ignored, so only plain project codes start a lookup.
                if (data.Contains("|"))
                {
                    return;
                }

                try
                {
                    // ConfigureAwait(false) lets the rest of the handler run off the UI thread,
                    // which is why the page push goes through BeginInvokeOnMainThread.
                    var result = await RemoteDataManager.Instance.WorkDataService
                        .GetProcessingProjectDetailList(SessionManager.Instance.Technician)
                        .ConfigureAwait(false);

                    switch (result.Event)
                    {
                        case OutcomeEvents.success:
                            // Find returns null when no project matches the scanned code; then the
                            // current details and selection are kept and no page opens.
                            ProcessingProjectDetailModel selectedProjectDetail = result.Element.Root.Data.Find(p => p.CodeProject == data);
                            if (selectedProjectDetail == null)
                                break;

                            // The cached detail list and selection are reset before the new project
                            // is set, so a new scan never mixes with the previous project's scans.
                            SessionManager.Instance.ProjectDetails.Clear();
                            SessionManager.Instance.ProjectDetails.AddRange(result.Element.Root.Data);
                            SessionManager.Instance.SelectedProjectScans.Clear();
                            SessionManager.Instance.SelectedIdProcessing = 0;

                            SessionManager.Instance.SelectedProjectDetail = selectedProjectDetail;
                            SessionManager.Instance.SelectedProjectScans.AddRange(selectedProjectDetail.Processing.ToList());

                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await MainPage.Navigation.PushSingleAsync(new ProjectSelectorPage(), true).ConfigureAwait(false);
                            });

                            break;
                        // An error outcome, like any other outcome, changes nothing and opens no
                        // page.
                        case OutcomeEvents.error:
                            break;
                    }
                }
                catch (Exception exp)
                {
                    // Failures are only written to the console and are not passed to TrackError.
                    Console.WriteLine(exp);
                }
            };
        }

        /// <summary>
        /// The caller method, file and line are filled in at each call site by the caller-info
        /// attributes; nothing is sent while TRACK_ERROR is false or when the exception is null.
        /// </summary>
        public static void TrackError(Exception e,
            [CallerMemberName] string callerMethod = null,
            [CallerFilePath] string filePath = null,
            [CallerLineNumber] int lineNumber = -1)
        {
            if (!TRACK_ERROR || e == null)
                return;

            // Connection profiles come from Xamarin.Essentials, which WPF lacks, so WPF reports
            // fixed text instead.
            string activeConnections = "WPF - unknown";
            if (WPFControl.IsWPF == false)
            {
                activeConnections = string.Join(",", Xamarin.Essentials.Connectivity.ConnectionProfiles);
            }

            var analyticsData = new Dictionary<string, string>
            {
                { "CallerMethod", callerMethod},
                { "CallerFilePath", filePath},
                { "CallerLineNumber",  lineNumber.ToString()},
                { "Active Connections",  activeConnections},
            };

            // The dictionary is attached to the error report as its properties; the line number is
            // sent as text, for example "42".
            Crashes.TrackError(e, analyticsData);
        }

        /// <summary>
        /// Properties are built from session state at the time of the call; the callerMethod
        /// default is filled in the same way as in TrackError.
        /// </summary>
        public static void TrackActivity(string eventName, string message, [CallerMemberName] string callerMethod = null)
        {
            string connectivityProfile = SessionManager.Instance.ConnectivityProfile;

            Dictionary<string, string> analyticsData;

            // A logged-in session adds the technician's id and last name, the latter under the
            // "Username" key; otherwise only the four common properties are sent.
            if (SessionManager.Instance.IsLoggedIn)
            {
                analyticsData = new Dictionary<string, string>
                {
                    { "CallerMethod", callerMethod},
                    { "Message", message},
                    { "Active Connections",  connectivityProfile},
                    { "Logged In",  SessionManager.Instance.IsLoggedIn.ToString(System.Globalization.CultureInfo.InvariantCulture)} ,
                    { "Technician Id",  SessionManager.Instance.Technician.IdTechnician.ToString()},
                    { "Username",  SessionManager.Instance.Technician.Lastname},
                };
            }
            else
            {
                analyticsData = new Dictionary<string, string>
                {
                    { "CallerMethod", callerMethod},
                    { "Message", message},
                    { "Active Connections",  connectivityProfile},
                    { "Logged In",  SessionManager.Instance.IsLoggedIn.ToString(System.Globalization.CultureInfo.InvariantCulture)} ,
                };
            }


            // Sent through App Center Analytics, unlike TrackError, which goes through Crashes.
            Analytics.TrackEvent(eventName, analyticsData);
        }
    }
}
