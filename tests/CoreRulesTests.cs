/*
 * Tests single parts of the core in the test's own domain: event writing and reading, the JSON
 * parser and writer, zipping, the order of saved files, the send queue and its retry, record mode
 * start-up, and the skipping of unreadable files. The last test runs in its own AppDomain. The
 * three nested classes at the end replace one interface member each by re-implementing it
 * explicitly, so the code under test hits the replacement only when it calls through the
 * interface. Some tests set ConstantValuesProvider statics in this domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using AlraLioCore;
using AlraLioCore.Helpers;
using AlraLioCore.WebEvent;
using Xunit;

namespace Petralex.Tests
{
    /// <summary>
    /// The rules the core's jobs rest on.
    /// </summary>
    public sealed class CoreRulesTests
    {
        /// <summary>
        /// MemoryStream.ToArray still works after the stream is closed, so the bytes can be read
        /// even if the serializer's Dispose closes it.
        /// </summary>
        private static string Serialize(WebEvent webEvent)
        {
            var stream = new MemoryStream();
            using (var serializer = new ChunkSerializer())
            {
                serializer.SerializeEvent(stream, webEvent);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        [Fact]
        public void SavedEventReadsBackAsWritten()
        {
            // Every field is filled so the round trip covers them all. The path holds a quote and
            // a backslash to test escaping, and Pos is not a whole number.
            var info = new WebEventAdditionalInfo("Clicked")
            {
                Screenshot = new WebEventsScreenShot("shot.png", 1, 2, 30, 40, null),
                State = 1,
                ClickedRow = 3,
                SelectedPath = "root/\"leaf\"\\",
                Event = new WebEventAdditionalEventInfo
                {
                    ModifierFlags = 2,
                    Type = 5,
                    TextLength = 11,
                    Range = new WebEventRangeControlInfo { Min = 0, Max = 10, Pos = 2.5 },
                    Location = new WebEventMouseLocation { X = 12, Y = 34 },
                    WindowSize = new WebEventWindowSize { Height = 480, Width = 640 }
                }
            };
            // The sender's number 255 is expected back as Id "FF", its hex form.
            WebEvent written = WebEvent.Create(info, new WebEventSender("Click", "okButton", "Main window", 255) { HandlerType = "Button" });
            written.PreviousEventId = "ABC";
            var reader = new WebEventJsonReader { JSonParser = new JsonParser() };

            WebEvent read = reader.ReadEvent(Serialize(written));

            // Assert.Equal here goes through WebEvent's own Equals.
            Assert.Equal(written, read);
            Assert.Equal("FF", read.Sender.Id);
            // Input cut to its first 40 characters, and an object with no event fields, are both
            // expected to give null rather than throw.
            Assert.Null(reader.ReadEvent(Serialize(written).Substring(0, 40)));
            Assert.Null(reader.ReadEvent("{\"knownEventId\":[]}"));
        }

        [Fact]
        public void ParserGivesObjectsArraysAndNumbers()
        {
            var parser = new JsonParser();
            parser.ParseString("{\"a\":[1,2.5,-2.5,1e3,true,null],\"b\":{\"c\":\"d \\\"e\\\"\\n\\u0041\"}}");

            var a = (List<object>)parser.JsonObjectsCollection["a"];
            // Whole numbers come back as long and others as double; 1e3 is expected as 1000L, not
            // 1000.0.
            Assert.Equal(new object[] { 1L, 2.5, -2.5, 1000L, true, null }, a);
            Assert.Equal("d \"e\"\nA", ((System.Collections.Hashtable)parser.JsonObjectsCollection["b"])["c"]);
            // Input that ends inside an object must throw SerializationException.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => parser.ParseString("{\"a\":"));
        }

        [Fact]
        public void ZipRoundTrips()
        {
            byte[] data = Encoding.UTF8.GetBytes("{\"events\":[]}");

            Assert.Equal(data, ZipHelper.UnzipData(ZipHelper.ZipData(data)));
            // An empty string is expected to zip to null, not to an empty archive.
            Assert.Null(ZipHelper.ZipString(""));
        }

        [Fact]
        public void SavedFilesAreSentOldestFirst()
        {
            var names = new[] { "100.zbd", "9.zbd", "20.zbd.tmp" };

            Array.Sort(names, new CachedNamesComparer());

            // Names sort by their number: 9 < 20 < 100, where an ordinal sort would give "100",
            // "20", "9". The .tmp suffix does not change the order.
            Assert.Equal(new[] { "9.zbd", "20.zbd.tmp", "100.zbd" }, names);
        }

        [Fact]
        public void SendQueueRunsInOrderAndRetriesFailedTasks()
        {
            var pool = new TaskPool();
            var queue = new SendEventTaskQueue { TaskPool = pool };
            var runs = new List<string>();
            bool serverUp = false;
            // Task "a" returns serverUp, which is still false on its first run, so that run counts
            // as failed.
            queue.Enqueue(() => { lock (runs) runs.Add("a"); return serverUp; });
            queue.Enqueue(() => { lock (runs) runs.Add("b"); return true; });
            pool.WaitAllTasks();
            // Tasks queued before Start must not run, even after the pool is drained.
            Assert.Empty(runs);

            queue.Start();
            queue.WaitTasks(-1);
            // The tasks append from pool threads, so the list is read under the same lock.
            lock (runs)
            {
                Assert.Equal(new[] { "a", "b" }, runs);
            }

            serverUp = true;
            // Waits one second past the send timeout so the failed "a" runs once more, now
            // returning true. "b" succeeded, so it must not run again: the runs become a, b, a.
            Thread.Sleep((int)ConstantValuesProvider.SendEventsTimeout + 1000);
            queue.Stop();
            pool.WaitAllTasks();
            Assert.Equal(new[] { "a", "b", "a" }, runs);
        }

        [Fact]
        public void RecordModeConfigIsInitializedAlsoWhenTheDownloadFails()
        {
            // Every download through this helper throws WebException. The config must still count
            // as initialized, raise its event with itself as sender, and leave the SDK enabled.
            var config = new RecordModeConfig { RecordModeWorker = new RecordModeWorker { HttpWebHelper = new UnreachableHelper() } };
            object sender = null;
            config.RecordModeInitialized += o => sender = o;

            config.Initialize();

            Assert.True(config.Initialized);
            Assert.Same(config, sender);
            Assert.False(config.DisableSdk);
        }

        [Fact]
        public void SerializerSeparatesArraysThatFollowAnInnerArray()
        {
            var stream = new MemoryStream();
            using (var json = new JsonSerializer(new StreamWriter(stream)))
            {
                json.WriteStartObject();
                json.WritePropertyName("a");
                json.WriteStartArray();
                json.WriteStartArray();
                json.WriteArrayValue(1);
                json.WriteEndArray();
                json.WriteStartArray();
                json.WriteArrayValue(2);
                json.WriteEndArray();
                json.WriteEndArray();
                json.WriteEndObject();
            }

            // A comma must separate [1] and [2] even though the first inner array just closed.
            Assert.Equal("{\"a\":[[1],[2]]}", Encoding.UTF8.GetString(stream.ToArray()));
        }

        /// <summary>
        /// A stand-alone event written between chunk sessions leaves the next session free to start.
        /// </summary>
        [Fact]
        public void StandAloneEventLeavesTheChunkSessionFree()
        {
            var storage = new FolderStorage();
            ConstantValuesProvider.MachineId = "machine1";
            ConstantValuesProvider.ProductKey = "testkey";
            WebEventChunk chunk = WebEventChunk.Create("1.0", "0", new CoreJobsTests.SystemInfo());
            WebEvent written = WebEvent.Create(new WebEventAdditionalInfo("Opened"), new WebEventSender("CustomEvent", "Tests"));
            var serializer = new ChunkSerializer();

            // A single event is written to its own stream before the chunk starts. The chunk is
            // still expected to hold exactly the one event added to it.
            serializer.SerializeEvent(new MemoryStream(), written);
            serializer.StartSerialize(chunk, storage);
            serializer.AddEvent(written);
            string name = serializer.EndSerialize();
            serializer.Dispose();

            var parser = new JsonParser();
            // EndSerialize's return value is the name the chunk was stored under in this storage.
            parser.ParseString(Encoding.UTF8.GetString(storage.Read(name)));
            Assert.Single((List<object>)parser.JsonObjectsCollection["events"]);
        }

        /// <summary>
        /// A saved chunk that still cannot be read after its permissions are loosened is skipped;
        /// the later ones are still sent.
        /// </summary>
        [Fact]
        public void UnreadableSavedChunkIsSkipped()
        {
            var storage = new FolderStorage();
            File.WriteAllText(Path.Combine(storage.Folder, "1.zbd"), "{\"events\":[]}");
            File.WriteAllText(Path.Combine(storage.Folder, "2.zbd"), "{\"events\":[]}");
            storage.Refused = "1.zbd";
            var queue = new SendEventTaskQueue { TaskPool = new TaskPool() };
            // The helper accepts every post, so 2.zbd is sent and removed. 1.zbd throws on each
            // read through the interface and is expected to stay.
            var worker = new CacheWorker { Storage = storage, SendEventTaskQueue = queue, HttpWebHelper = new AcceptingHelper() };
            var sync = new SyncObjectMutex();
            sync.Create("core-rules-" + Guid.NewGuid());
            worker.InitializeStorage(sync);

            queue.Start();
            worker.SendSavedData();
            queue.WaitTasks(-1);
            queue.Stop();

            Assert.Equal(new[] { "1.zbd" }, storage.GetCachedFiles());
        }

        /// <summary>
        /// A logger stopped without having started returns, and a timer callback that comes after
        /// Stop does nothing.
        /// </summary>
        [Fact]
        public void LoggerStopsWithoutStartAndIgnoresALateTimerCallback()
        {
            AppDomain domain = AppDomain.CreateDomain("logger", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(() =>
            {
                var logger = (EventsLogger)CoreConfigModule.GetEventsLogger(new TaskPool());
                // Dispose runs on a task with a 10-second wait, so a hang fails the test instead
                // of blocking it.
                var stop = System.Threading.Tasks.Task.Run(() => logger.Dispose());
                AppDomain.CurrentDomain.SetData("stopped", stop.Wait(10000));
                // Calls the private timer callback by reflection after the stop. If it throws,
                // DoCallBack passes the exception on and the test fails.
                typeof(EventsLogger).GetMethod("SendEventsOnTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .Invoke(null, new object[] { logger });
            });

            Assert.True((bool)domain.GetData("stopped"));
            AppDomain.Unload(domain);
        }

        /// <summary>
        /// A Storage whose path is a new temp folder. In C#, field initializers run before the base
        /// constructor, so Folder is already set if Storage's constructor reads StoragePath.
        /// </summary>
        private sealed class FolderStorage : Storage, IStorage
        {
            public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid().ToString("N"))).FullName;
            public string Refused;

            protected override string StoragePath => Folder;

            /// <summary>
            /// Only reads made through IStorage are refused for the named file. Direct calls on the
            /// object reach the base Read.
            /// </summary>
            byte[] IStorage.Read(string fileName)
            {
                if (fileName == Refused)
                {
                    throw new UnauthorizedAccessException(fileName);
                }
                return Read(fileName);
            }
        }

        /// <summary>
        /// Every upload through the interface answers an empty string, as an accepting server
        /// would. The other members are HttpWebHelper's own.
        /// </summary>
        private sealed class AcceptingHelper : HttpWebHelper, IHttpWebHelper
        {
            string IHttpWebHelper.PostZipData(string url, byte[] data, Encoding encoding)
            {
                return "";
            }
        }

        /// <summary>
        /// Downloads through the interface throw WebException, as they would for a host that cannot
        /// be reached.
        /// </summary>
        private sealed class UnreachableHelper : HttpWebHelper, IHttpWebHelper
        {
            string IHttpWebHelper.GetData(string url)
            {
                throw new System.Net.WebException("unreachable");
            }
        }
    }
}
