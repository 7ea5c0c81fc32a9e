using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AlraLioCore;
using AlraLioCore.CrashReportManager;
using AlraLioCore.Helpers;
using AlraLioCore.WebEvent;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Petralex.Tests
{
    /// <summary>
    /// The core's jobs as 003 joins it, against the stand-in in stubs/ reached as the proxy. The
    /// core keeps its state in statics, so each run of the host is a fresh AppDomain.
    /// </summary>
    public sealed class CoreJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and server.
        /// The "N" format gives 32 hex digits without dashes.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
        private readonly AnalyticsServer _server;

        public CoreJobsTests()
        {
            // Port 0 asks for any free port. The tests reach the server only through _server.Port,
            // and the server keeps its files under _dir/server.
            _server = new AnalyticsServer(0, Path.Combine(_dir, "server"));
        }

        public void Dispose()
        {
            // The server is stopped before the folder it writes into is deleted. The recursive
            // delete also removes the hosts' data folder.
            _server.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Fixed values let the chunk header be checked: "Test OS" is read back as osVersion. The
        /// class is internal because CoreRulesTests builds a chunk with it too.
        /// </summary>
        internal sealed class SystemInfo : IChunkSystemInfoService
        {
            public ChunkHardwareInfo ChunkHardwareInfo =>
                new ChunkHardwareInfo("PC", "Test OS", 1000, 2000, new[] { new ChunkScreenInfo(800, 600, 96) }, "browser", "cpu", "desktop");
            public string ProcName => "TestHost";
            public int UserId => 7;
            public string SystemLocalization => "en-US";
            public string AppLocalization => "ru-RU";
            public string SdkPlatformName => "WPF";
        }

        /// <summary>
        /// One run of the host in its own AppDomain: start logging, log the events, stop.
        /// </summary>
        private AppDomain RunHost(int port, string[] events, string variable = null)
        {
            // The same setup information gives the new domain the same base directory, so it loads
            // the test and core assemblies from where this domain does.
            AppDomain domain = AppDomain.CreateDomain("host", null, AppDomain.CurrentDomain.SetupInformation);
            // DoCallBack takes a delegate with no arguments, so inputs go through the domain's
            // data slots. The string, int and string[] values cross the boundary, and a null
            // variable means no custom variable is set.
            domain.SetData("data", Path.Combine(_dir, "data"));
            domain.SetData("port", port);
            domain.SetData("events", events);
            domain.SetData("variable", variable);
            // DoCallBack runs HostSession to the end in the new domain before it returns, so the
            // results are already stored when the caller reads them.
            domain.DoCallBack(HostSession);
            return domain;
        }

        private static void HostSession()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            // Environment variables belong to the process, not the AppDomain. Every host run
            // therefore sees the data folder set by the latest run, and both runs of the offline
            // test share it.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", (string)domain.GetData("data"));
            var proxy = new WebProxy("http://127.0.0.1:" + domain.GetData("port"));
            SettingsManager.ProxySettings = proxy;
            SettingsManager.FlushOnClose = true;
            SettingsManager.FlushTimeout = -1;
            // These match the init data below. The chunk test expects "testkey" as productKey and
            // "machine1" as deviceId.
            ConstantValuesProvider.MachineId = "machine1";
            ConstantValuesProvider.ProductKey = "testkey";

            // The logger is given this pool, so WaitAllTasks here waits for the work the logger
            // queued on it.
            var pool = new TaskPool();
            IEventsLogger logger = CoreConfigModule.GetEventsLogger(pool);
            bool disabled = false;
            // The lambda writes a local that is stored for the test only after the final
            // WaitAllTasks, once the logger's tasks are done.
            logger.AnalyticsDisabledOnServer += e => disabled = true;
            var sync = new SyncObjectMutex();
            // A new Guid for each run keeps the mutex name from clashing with any other run's
            // mutex.
            sync.Create("core-tests-" + Guid.NewGuid());
            logger.StartLogging(new EventsLoggerInitData
            {
                AppVersion = new Version(1, 2, 3, 4),
                ProductKey = "testkey",
                MachineId = "machine1",
                ChunkSystemInfoService = new SystemInfo(),
                SyncObject = sync
            });
            // Waits for the tasks StartLogging queued before any event is logged.
            pool.WaitAllTasks();

            var variable = (string)domain.GetData("variable");
            if (variable != null)
            {
                // The value comes before the name in this call: "blue" is read back as value and
                // "color" as name.
                logger.Chunk.SetCustomVariable(CvNum.Two, variable, "color");
            }
            foreach (string name in (string[])domain.GetData("events"))
            {
                logger.AddCustomEvent(name);
            }
            // Dispose comes before the last wait, so the tasks that stopping queues are also
            // finished before the results are stored.
            logger.Dispose();
            pool.WaitAllTasks();

            domain.SetData("disabled", disabled);
            // The storage path is stored so the offline test can count the files left behind.
            domain.SetData("storage", ConstantValuesProvider.EventsStoragePath);
        }

        /// <summary>
        /// The core's parser turns objects into Hashtables and arrays into List&lt;object&gt;,
        /// which the ICollection casts below rely on.
        /// </summary>
        private static Hashtable Parse(string json)
        {
            var parser = new JsonParser();
            parser.ParseString(json);
            return parser.JsonObjectsCollection;
        }

        private static List<Hashtable> Events(string chunk)
        {
            return ((ICollection)Parse(chunk)["events"]).Cast<Hashtable>().ToList();
        }

        /// <summary>
        /// Gathers the events of every chunk the server received and keeps those whose additional
        /// info carries the given name.
        /// </summary>
        private List<Hashtable> ReceivedEvents(string name)
        {
            return _server.Chunks.SelectMany(Events)
                .Where(e => (string)((Hashtable)e["eventAdditionalInfo"])["eventName"] == name).ToList();
        }

        /// <summary>
        /// Nothing listens on the port once Stop returns, so a proxy set to it refuses connections
        /// and the core's uploads fail.
        /// </summary>
        private static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void LoggedEventIsDeliveredInAChunk()
        {
            RunHost(_server.Port, new[] { "Opened" });

            Hashtable chunk = Parse(_server.Chunks.Single());
            Assert.Equal("testkey", chunk["productKey"]);
            Assert.Equal("machine1", chunk["deviceId"]);
            Assert.Equal("Test OS", ((Hashtable)chunk["hardwareInfo"])["osVersion"]);
            // Single also checks that exactly one chunk arrived and that it holds exactly one
            // event.
            Hashtable opened = Events(_server.Chunks.Single()).Single();
            Assert.Equal("CustomEvent", ((Hashtable)opened["sender"])["eventName"]);
            Assert.Equal("Opened", ((Hashtable)opened["eventAdditionalInfo"])["eventName"]);
        }

        [Fact]
        public void EventsLoggedWhileTheServerIsDownAreSentAtTheNextStart()
        {
            // This run's proxy is unreachable, so the event is expected to stay in storage as a
            // file and never reach the server.
            AppDomain offline = RunHost(ClosedPort(), new[] { "Offline" });
            Assert.NotEmpty(Directory.GetFiles((string)offline.GetData("storage")));
            Assert.Empty(_server.Chunks);

            // A run with no events of its own is expected to send what the first run saved and
            // leave the storage folder empty.
            AppDomain online = RunHost(_server.Port, new string[0]);

            Assert.Single(ReceivedEvents("Offline"));
            Assert.Empty(Directory.GetFiles((string)online.GetData("storage")));
        }

        [Fact]
        public void KnownSendersEventsGoWithoutTheirSender()
        {
            // Builds the same event the host will log, with the same info and sender. The test
            // relies on Id depending on these alone, so this Id matches the event made in the
            // host's domain.
            WebEvent known = WebEvent.Create(new WebEventAdditionalInfo("Known"), new WebEventSender("CustomEvent", "AlraLioCore.EventsLogger"));
            _server.KnownEventIds = new[] { known.Id };

            RunHost(_server.Port, new[] { "Known", "Unknown" });

            Assert.Null(ReceivedEvents("Known").Single()["sender"]);
            Assert.NotNull(ReceivedEvents("Unknown").Single()["sender"]);
        }

        [Fact]
        public void DisableFlagRaisesAnalyticsDisabledAndSendsNothing()
        {
            // With this flag set, the host is expected to raise AnalyticsDisabledOnServer and send
            // no chunk at all.
            _server.DisableSdk = true;

            AppDomain host = RunHost(_server.Port, new[] { "Ignored" });

            Assert.True((bool)host.GetData("disabled"));
            Assert.Empty(_server.Chunks);
        }

        [Fact]
        public void CustomVariableReachesTheChunkHeader()
        {
            RunHost(_server.Port, new[] { "Painted" }, "blue");

            var variables = ((ICollection)Parse(_server.Chunks.Single())["customVariables"]).Cast<Hashtable>().Single();
            Assert.Equal("color", variables["name"]);
            Assert.Equal("blue", variables["value"]);
        }

        [Fact]
        public void FailedTaskSavesACrashReport()
        {
            // A fresh domain keeps the pool's failure state and the crash report out of other
            // tests. Its port is closed, so the later upload fails.
            AppDomain domain = AppDomain.CreateDomain("crash", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("data", Path.Combine(_dir, "data"));
            domain.SetData("port", ClosedPort());
            domain.DoCallBack(() =>
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", (string)AppDomain.CurrentDomain.GetData("data"));
                ConstantValuesProvider.ProductKey = "testkey";
                var pool = new TaskPool();
                bool raised = false;
                pool.OnTaskFailed += e => raised = true;
                // The '=' in the message tests that the report's '='-separated fields still read
                // as expected.
                pool.RunSync(() => throw new InvalidOperationException("broken task, a=b"));
                // Both the pool flag and the event must show the failure.
                AppDomain.CurrentDomain.SetData("failed", pool.HasFailedTasks && raised);
                AppDomain.CurrentDomain.SetData("reports", new CrashReportManager().ReportsStorage);
                AppDomain.CurrentDomain.SetData("saved", File.ReadAllText(Directory.GetFiles(new CrashReportManager().ReportsStorage).Single()));
                // The proxy is set only after the report is saved and read, and it points at the
                // closed port so the upload fails.
                SettingsManager.ProxySettings = new WebProxy("http://127.0.0.1:" + AppDomain.CurrentDomain.GetData("port"));
                new CrashReportManager().SendReportsToTracker();
            });

            Assert.True((bool)domain.GetData("failed"));
            string report = (string)domain.GetData("saved");
            // The saved report starts with the current UTC date in yyyy-MM-dd form.
            Assert.StartsWith(DateTime.UtcNow.ToString("yyyy-MM-dd"), report);
            Assert.Contains("=System.InvalidOperationException=System.InvalidOperationException: broken task, a=b", report);
            // The upload failed: the report is kept, rewritten into sections, for the next run.
            string kept = Directory.GetFiles((string)domain.GetData("reports")).Single();
            Assert.StartsWith("fReport_", Path.GetFileName(kept));
            Assert.Contains("StackTrace=System.InvalidOperationException: broken task, a=b", File.ReadAllText(kept));
        }

        [Fact]
        public void DebugSettingsFileSendsUnderItsKeyAndKeepsSentChunks()
        {
            string backup = Path.Combine(_dir, "backup");
            // The settings file is written to the current directory, which other tests share. Test
            // parallelization is turned off for the assembly, and the finally block removes the
            // file even when the run throws.
            File.WriteAllText("AnalyticsDebugSettings.xml",
                "<settings><productKey value=\"debugkey\"/><eventsBackupPath value=\"" + backup + "\"/></settings>");
            try
            {
                RunHost(_server.Port, new[] { "Debugged" });
            }
            finally
            {
                File.Delete("AnalyticsDebugSettings.xml");
            }

            Assert.Equal("debugkey", Parse(_server.Chunks.Single())["productKey"]);
            // The same event id in the sent chunk and in the backup file shows that the sent chunk
            // was also kept.
            Assert.Equal(Events(_server.Chunks.Single()).Single()["id"], Events(File.ReadAllText(Directory.GetFiles(backup).Single())).Single()["id"]);
        }
    }
}
