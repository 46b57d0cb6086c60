using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Work.Tests
{
    /// <summary>
    /// The server stand-in on a free loopback port, with the default data or the test's own.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        public static readonly string Root = FindRoot();
        readonly Process _process;
        public string Url { get; }

        public ServerProcess(string dataJson = null)
        {
            var args = new List<string> { Path.Combine(Root, "stubs/WorkServer/bin/Debug/net10.0/WorkServer.dll"), "--urls", "http://127.0.0.1:0" };
            if (dataJson != null)
            {
                var file = Path.GetTempFileName();
                File.WriteAllText(file, dataJson);
                args.AddRange(new[] { "--data", file });
            }
            _process = Start(args, null);
            var line = _process.StandardOutput.ReadLine() ?? throw new InvalidOperationException("server did not start");
            Url = line.Split(' ').Last();
        }

        public static string DefaultData => File.ReadAllText(Path.Combine(Root, "stubs/WorkServer/data.json"));

        /// <summary>Calls the server as the app does and returns its answer.</summary>
        public JsonNode Call(string json)
        {
            using var http = new HttpClient();
            var body = new FormUrlEncodedContent(new Dictionary<string, string> { ["fromDevice"] = json });
            var text = http.PostAsync(Url + "/api/work/api.php?", body).Result.Content.ReadAsStringAsync().Result;
            return JsonNode.Parse(text);
        }

        /// <summary>The history the server holds for a technician, newest first.</summary>
        public JsonArray History(int idTechnician) =>
            Call($"{{\"action\":\"getTechinicianProject\",\"idTechnician\":{idTechnician},\"n\":50}}")["toDevice"]["technicianproject"].AsArray();

        internal static Process Start(IEnumerable<string> args, IDictionary<string, string> env)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var a in args) info.ArgumentList.Add(a);
            if (env != null) foreach (var kv in env) info.Environment[kv.Key] = kv.Value;
            var process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            return process;
        }

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Work.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public void Dispose()
        {
            _process.Kill(true);
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// The phone: the start (Work.Droid.dll) on its own data folder, driven by typed commands.
    /// </summary>
    public sealed class Phone
    {
        public string DataFolder { get; } = Directory.CreateTempSubdirectory("work-phone-").FullName;
        readonly ServerProcess _server;

        public Phone(ServerProcess server)
        {
            _server = server;
        }

        /// <summary>Not a command of the program: the server stops once the commands before it are done.</summary>
        public const string ServerDown = "(server down)";

        /// <summary>Runs the program once with these commands and returns all it printed.</summary>
        public string Run(params string[] commands)
        {
            var env = new Dictionary<string, string> { ["XDG_CONFIG_HOME"] = DataFolder, ["WORK_BASE_API"] = _server.Url + "/api/work" };
            using var process = ServerProcess.Start(new[] { Path.Combine(ServerProcess.Root, "001_WorkDroid/bin/Debug/net10.0/Work.Droid.dll") }, env);
            var output = new StringBuilder();
            string Printed() { lock (output) return output.ToString(); }
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
            process.BeginOutputReadLine();
            var sent = 0;
            foreach (var command in commands)
            {
                if (command != ServerDown) { process.StandardInput.WriteLine(command); sent++; continue; }
                for (var waited = 0; Pages(Printed()).Length < sent && waited < 180000; waited += 100) Thread.Sleep(100);
                _server.Dispose();
            }
            process.StandardInput.WriteLine("quit");
            if (!process.WaitForExit(180000))
            {
                process.Kill(true);
                throw new TimeoutException(Printed());
            }
            process.WaitForExit();
            return Printed();
        }

        /// <summary>Runs a logged-in session: the PIN is entered first.</summary>
        public string RunLoggedIn(string pin, params string[] commands) =>
            Run(new[] { $"type LoginUserEntry {pin}", "tap LOGIN", "wait 1" }.Concat(commands).ToArray());

        /// <summary>The pages printed, one after each command, each from its "== PageType ==" line.</summary>
        public static string[] Pages(string output) => ("\n" + output).Split("\n== ").Skip(1).Select(p => "== " + p).ToArray();

        /// <summary>The last page printed.</summary>
        public static string LastPage(string output) => output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));

        /// <summary>A path in the phone's data folder, e.g. the database.</summary>
        public string File(string name) => Path.Combine(DataFolder, name);
    }
}
