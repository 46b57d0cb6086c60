/*
 * Checks the app's conversion helpers, its timer and queue rules, and how remote failures map to
 * error types, by calling the app's code inside this test process instead of running the phone
 * program. The static constructor points the app's data folder and server address at a new folder
 * and an unused port before any test of the class runs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Work;
using Xunit;

namespace Work.Tests
{
    public class RuleTests
    {
        static readonly int Port;

        static RuleTests()
        {
            // XDG_CONFIG_HOME is the application-data folder for .NET on Unix, so anything the app
            // code writes lands in this new folder.
            var dir = Path.Combine(Path.GetTempPath(), "work-rules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            // Binding port 0 gets a free port, and stopping the listener leaves nothing on it, so
            // calls fail unless a test starts its own listener there.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Environment.SetEnvironmentVariable("WORK_BASE_API", $"http://127.0.0.1:{Port}/api/work");
        }

        /// <summary>
        /// Six digits are hhmmss; five have lost the hour's leading zero, so 93000 is 9:30:00; four
        /// are hhmm, so 1215 is 12:15; and a lone zero is midnight.
        /// </summary>
        [Theory]
        [InlineData("083000", 8, 30, 0)]
        [InlineData("93000", 9, 30, 0)]
        [InlineData("1215", 12, 15, 0)]
        [InlineData("0", 0, 0, 0)]
        public void ToTimeReadsEveryStoredForm(string text, int h, int m, int s)
        {
            Assert.Equal(new TimeSpan(h, m, s), text.ToTime());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("12")]
        [InlineData("25x000")]
        public void ToTimeRejectsOtherText(string text)
        {
            // Null, too few digits and non-digit text all give null rather than throwing.
            Assert.Null(text.ToTime());
        }

        [Fact]
        public void ToDateReadsDateAndDateTimeAndRejectsTheRest()
        {
            // Eight digits read as a date and fourteen as a date with time, while month 13 or only
            // seven digits give null.
            Assert.Equal(new DateTime(2024, 3, 15), "20240315".ToDate());
            Assert.Equal(new DateTime(2024, 3, 15, 9, 30, 5), "20240315093005".ToDate());
            Assert.Null("20241315".ToDate());
            Assert.Null("2024031".ToDate());
            // DateTimeStringConvert adds a short time such as 83000 to the date.
            Assert.Equal(new DateTime(2024, 3, 15, 8, 30, 0), "20240315".DateTimeStringConvert("83000"));
        }

        [Fact]
        public async Task ConversionsKeepTheGivenValue()
        {
            var date = new DateTime(2024, 3, 15, 8, 30, 5);
            Assert.Equal("20240315083005", date.ToIntString());
            Assert.Equal(20240315, date.ToDBInt());
            Assert.Equal("08:30:00", 83000.ToTimeString());
            // The UTF-8 read keeps the accented letter and the euro sign.
            Assert.Equal("Perché 5 €", await new System.Net.Http.StringContent("Perché 5 €").ReadUTF8AsStringAsync());
        }

        [Fact]
        public void CompletedTimerCountsAcrossMidnight()
        {
            // The shared session's project and processing are set before the timer is built.
            SessionManager.Instance.SelectedProjectData = new ProjectModel { IdProject = 40 };
            SessionManager.Instance.SelectedProcessingData = new ProcessingModel { IdProcessing = 1 };
            var timer = new WorkTimerModel { WorkStarted = true, WorkCompleted = true,
                StartTime = new DateTimeOffset(2024, 3, 15, 23, 30, 0, TimeSpan.Zero), EndTime = new DateTimeOffset(2024, 3, 16, 0, 45, 0, TimeSpan.Zero) };
            // 23:30 to 00:45 of the next day is 75 minutes.
            Assert.Equal(TimeSpan.FromMinutes(75), timer.WorkTime);
        }

        [Fact]
        public void QueueStatesDoneOnlyWhenSentOrFailed()
        {
            // WORKING counts as not done; COMPLETED counts as done, and so does TOSEND once an
            // error is set, with the error's message kept in SendException.
            var request = new DataQueueRequest { State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.WORKING };
            Assert.False(request.Completed);
            request.State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.COMPLETED;
            Assert.True(request.Completed);
            request.State = (int)DataQueueInfo.EN_DATAQUEUE_REQUEST_STATE.TOSEND;
            request.SetError(new WorkException(WorkException.Types.generic, "down"));
            Assert.True(request.Completed);
            Assert.Equal("down", request.SendException);
        }

        [Theory]
        [InlineData(400, "", WorkException.Types.invalidData)]
        [InlineData(500, "", WorkException.Types.generic)]
        [InlineData(200, "not json", WorkException.Types.invalidData)]
        [InlineData(0, "", WorkException.Types.nointernet)]
        public async Task RemoteFailuresMapToErrorTypes(int status, string body, WorkException.Types expected)
        {
            HttpListener listener = null;
            // Status 0 means no listener, so the call finds nothing on the port and gives
            // nointernet. Otherwise one request is answered with the given status and body: 400
            // and a non-JSON 200 give invalidData, and 500 gives generic.
            if (status != 0)
            {
                listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                listener.Start();
                // Only the first request is answered; the continuation writes the body and closes
                // the response.
                _ = listener.GetContextAsync().ContinueWith(t =>
                {
                    var response = t.Result.Response;
                    response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    response.Close();
                });
            }
            try
            {
                var outcome = await new WorkRemote(new Client()).GetTechnicianProjectHistory(new TechnicianProjectHistoryRequest { IdTechnician = 12 });
                Assert.Equal(OutcomeEvents.error, outcome.Event);
                Assert.Equal(expected, outcome.Error.Type);
            }
            finally
            {
                // Closing frees the port for the next case.
                listener?.Close();
            }
        }
    }
}
