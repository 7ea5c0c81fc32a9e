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
            var info = new WebEventAdditionalInfo("Clicked")
            {
                Screenshot = new WebEventsScreenShot("shot.png", 1, 2, 30, 40, null),
                State = 1,
                ClickedRow = 3,
                SelectedPath = "root/leaf",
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
            WebEvent written = WebEvent.Create(info, new WebEventSender("Click", "okButton", "Main window", 255) { HandlerType = "Button" });
            written.PreviousEventId = "ABC";
            var reader = new WebEventJsonReader { JSonParser = new JsonParser() };

            WebEvent read = reader.ReadEvent(Serialize(written));

            Assert.Equal(written, read);
            Assert.Equal("FF", read.Sender.Id);
            Assert.Null(reader.ReadEvent(Serialize(written).Substring(0, 40)));
            Assert.Null(reader.ReadEvent("{\"knownEventId\":[]}"));
        }

        [Fact]
        public void ParserGivesObjectsArraysAndNumbers()
        {
            var parser = new JsonParser();
            parser.ParseString("{\"a\":[1,2.5,true,null],\"b\":{\"c\":\"d e\"}}");

            var a = (List<object>)parser.JsonObjectsCollection["a"];
            Assert.Equal(new object[] { 1L, 2.5, true, null }, a);
            Assert.Equal("d e", ((System.Collections.Hashtable)parser.JsonObjectsCollection["b"])["c"]);
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => parser.ParseString("{\"a\":"));
        }

        [Fact]
        public void ZipRoundTrips()
        {
            byte[] data = Encoding.UTF8.GetBytes("{\"events\":[]}");

            Assert.Equal(data, ZipHelper.UnzipData(ZipHelper.ZipData(data)));
            Assert.Null(ZipHelper.ZipString(""));
        }

        [Fact]
        public void SavedFilesAreSentOldestFirst()
        {
            var names = new[] { "100.zbd", "9.zbd", "20.zbd.tmp" };

            Array.Sort(names, new CachedNamesComparer());

            Assert.Equal(new[] { "9.zbd", "20.zbd.tmp", "100.zbd" }, names);
        }

        [Fact]
        public void SendQueueRunsInOrderAndRetriesFailedTasks()
        {
            var pool = new TaskPool();
            var queue = new SendEventTaskQueue { TaskPool = pool };
            var runs = new List<string>();
            bool serverUp = false;
            queue.Enqueue(() => { lock (runs) runs.Add("a"); return serverUp; });
            queue.Enqueue(() => { lock (runs) runs.Add("b"); return true; });
            pool.WaitAllTasks();
            Assert.Empty(runs);

            queue.Start();
            queue.WaitTasks(-1);
            lock (runs)
            {
                Assert.Equal(new[] { "a", "b" }, runs);
            }

            serverUp = true;
            Thread.Sleep((int)ConstantValuesProvider.SendEventsTimeout + 1000);
            queue.Stop();
            pool.WaitAllTasks();
            Assert.Equal(new[] { "a", "b", "a" }, runs);
        }

        [Fact]
        public void RecordModeConfigIsInitializedAlsoWhenTheDownloadFails()
        {
            var config = new RecordModeConfig { RecordModeWorker = new RecordModeWorker { HttpWebHelper = new UnreachableHelper() } };
            object sender = null;
            config.RecordModeInitialized += o => sender = o;

            config.Initialize();

            Assert.True(config.Initialized);
            Assert.Same(config, sender);
            Assert.False(config.DisableSdk);
        }

        private sealed class UnreachableHelper : HttpWebHelper, IHttpWebHelper
        {
            string IHttpWebHelper.GetData(string url)
            {
                throw new System.Net.WebException("unreachable");
            }
        }
    }
}
