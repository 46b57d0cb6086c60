// Stand-in for the phone's screen and OS under Xamarin.Forms: the Android platform services
// (main thread, timers, animation ticker, device facts) and the start that runs an App while
// reading the user's commands from standard input (see Screen.cs for the text screen).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    public static class Phone
    {
        internal static readonly MainLoop Loop = new MainLoop();

        // What Forms.Init does on Android: platform services, device facts, system resources.
        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            HttpWatch.Start();
            Screen.Subscribe();
        }

        // What LoadApplication and the activity's start do: builds the app on the main loop and
        // starts it, then runs the text screen until `quit` or the end of input. Returns the exit code.
        public static int LoadApplication(Func<Application> create)
        {
            Application app = null;
            Loop.Send(() => { app = create(); app.SendStart(); });
            if (app == null) return 1;
            Settle();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                if (line.StartsWith("wait ", StringComparison.Ordinal))
                {
                    if (double.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    else Console.Error.WriteLine("wait: give the seconds");
                }
                else
                    Loop.Send(() => Screen.Do(line));
                Settle();
                Loop.Send(() => Console.Out.Write(Screen.Render()));
            }
            Loop.Send(() => app.SendSleep());
            return 0;
        }

        // Lets the app run until its main loop has been idle (and no HTTP request is open) for a moment.
        static void Settle(int quietMs = 300, int maxMs = 30000)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < maxMs)
            {
                Thread.Sleep(20);
                var now = Environment.TickCount64;
                if (Loop.IsIdle && HttpWatch.Open == 0 && now - Loop.LastActive >= quietMs && now - HttpWatch.LastChange >= quietMs)
                    return;
            }
        }
    }

    // The main (UI) thread: runs posted work one item at a time; an exception that reaches it is
    // printed on standard error and the loop goes on.
    sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _thread;
        volatile bool _busy;
        public long LastActive = Environment.TickCount64;

        public MainLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == _thread;
        public bool IsIdle => !_busy && _queue.Count == 0;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
        public void Post(Action action) => Post(_ => action(), null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public void Send(Action action) => Send(_ => action(), null);
        public override SynchronizationContext CreateCopy() => this;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (d, state) in _queue.GetConsumingEnumerable())
            {
                _busy = true;
                LastActive = Environment.TickCount64;
                try { d(state); }
                catch (Exception e) { Console.Error.WriteLine(e); }
                try { Screen.Sync(); }
                catch (Exception e) { Console.Error.WriteLine(e); }
                LastActive = Environment.TickCount64;
                _busy = false;
            }
        }
    }

    // Device.PlatformServices as the Android platform gives them.
    sealed class PlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !Phone.Loop.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Phone.Loop.Post(action);
        public Ticker CreateTicker() => new LoopTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public void OpenUriAction(Uri uri) => Console.Out.WriteLine("open: " + uri);
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 40));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: case NamedSize.Header: return 18;
                default: return 14;
            }
        }

        // Device.StartTimer: the callback runs on the main loop every interval while it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Phone.Loop.Post(() =>
            {
                var again = false;
                try { again = callback(); }
                finally
                {
                    if (again) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else lock (Timers) { Timers.Remove(timer); timer.Dispose(); }
                }
            }));
            lock (Timers) Timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient().GetStreamAsync(uri, cancellationToken);

        public Color GetNamedColor(string name) => Color.Default;
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void QuitApplication() => Environment.Exit(0);
    }

    // Animation frames, about 60 a second, on the main loop while animations run.
    sealed class LoopTicker : Ticker
    {
        Timer _timer;
        protected override void EnableTimer() => _timer = new Timer(_ => Phone.Loop.Post(() => SendSignals()), null, 0, 16);
        protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
    }

    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Counts the HTTP requests in flight (from HttpClient's diagnostic events), so that a command's
    // server calls finish before the screen is printed.
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static int Open;
        public static long LastChange;

        public static void Start() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key.EndsWith("HttpRequestOut.Start", StringComparison.Ordinal)) Interlocked.Increment(ref Open);
            else if (e.Key.EndsWith("HttpRequestOut.Stop", StringComparison.Ordinal)) Interlocked.Decrement(ref Open);
            else return;
            LastChange = Environment.TickCount64;
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
