// Stand-in for the analytics servers, which cannot be had here: a small HTTP server on 127.0.0.1
// that the core reaches as its HTTP proxy (SettingsManager.ProxySettings, WebRequest.DefaultWebProxy),
// so requests come with absolute URIs for any host. (HttpListener matches requests by host, so it
// cannot take a proxy's requests while listening on 127.0.0.1 alone; HttpServer.cs reads them.)
// It keeps the event chunks and screenshots it receives in a folder and serves the known-senders
// ids and the record-mode settings it was started with. The program's own web services, reached
// through the same proxy, are AppServices.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Xml;

namespace Stubs
{
    public sealed class AnalyticsServer : IDisposable
    {
        private readonly HttpServer _server;
        private int _received;

        public string Folder { get; private set; }
        public string[] KnownEventIds { get; set; } = new string[0];
        public bool DisableSdk { get; set; }
        public bool RecordMode { get; set; }
        public int EventsInChunk { get; set; }
        public AppServices Services { get; private set; }

        public int Port
        {
            get { return _server.Port; }
        }

        /// <summary>
        /// Where the record-mode settings send events and screenshots: back to this server.
        /// </summary>
        public string EventsBaseUrl => string.Format("http://127.0.0.1:{0}/events?recordMode=1", Port);
        public string ScreenshotsUrl => string.Format("http://127.0.0.1:{0}/screenshots/", Port);

        public AnalyticsServer(int port, string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
            Services = new AppServices { Folder = folder };
            _server = new HttpServer(port, _Answer);
        }

        /// <summary>
        /// The chunks received so far, as JSON text, oldest first.
        /// </summary>
        public List<string> Chunks
        {
            get
            {
                var files = Directory.GetFiles(Folder, "chunk_*.json");
                Array.Sort(files, StringComparer.Ordinal);
                return new List<string>(Array.ConvertAll(files, File.ReadAllText));
            }
        }

        private HttpResponse _Answer(HttpRequest request)
        {
            string path = request.Url.AbsolutePath;
            byte[] body = request.Body;
            Console.WriteLine("{0} {1} ({2} bytes)", request.Method, request.Url, body.Length);

            string encoding;
            if (path == "/hamm" || path.StartsWith("/files/"))
            {
                return Services.Answer(request, Port);
            }
            if (request.Method == "POST")
            {
                // An event chunk: gzip of one JSON object.
                if (request.Headers.TryGetValue("Content-Encoding", out encoding) && encoding == "gzip")
                {
                    body = _Gunzip(body);
                }
                _CheckJson(body);
                int n = Interlocked.Increment(ref _received);
                File.WriteAllBytes(Path.Combine(Folder, string.Format("chunk_{0:D4}.json", n)), body);
                return new HttpResponse { Body = Encoding.UTF8.GetBytes("OK") };
            }
            if (request.Method == "PUT")
            {
                File.WriteAllBytes(Path.Combine(Folder, Path.GetFileName(path)), body);
                return new HttpResponse();
            }
            if (path.EndsWith("/config/data.json.gz"))
            {
                var ids = new StringBuilder();
                foreach (string id in KnownEventIds)
                {
                    ids.Append(ids.Length == 0 ? "" : ",").Append('"').Append(id).Append('"');
                }
                return new HttpResponse { Body = _Gzip(Encoding.UTF8.GetBytes("{\"knownEventId\":[" + ids + "]}")) };
            }
            if (path.EndsWith("/config/recordmode.json"))
            {
                string json = string.Format(
                    "{{\"DisableSdk\":{0},\"RecordMode\":{1},\"EventsInChunk\":{2},\"EventsBaseUrl\":\"{3}\"," +
                    "\"EventsScreenshots\":{1},\"EventsScreenshotPUTUrl\":\"{4}\",\"RevalidateRecordModeConfig\":3600}}",
                    DisableSdk ? "true" : "false", RecordMode ? "true" : "false", EventsInChunk, EventsBaseUrl, ScreenshotsUrl);
                return new HttpResponse { ContentType = "application/json", Body = Encoding.UTF8.GetBytes(json) };
            }
            return new HttpResponse { StatusCode = 404 };
        }

        private static void _CheckJson(byte[] json)
        {
            using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(json, XmlDictionaryReaderQuotas.Max))
            {
                while (reader.Read())
                {
                }
            }
        }

        private static byte[] _ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static byte[] _Gzip(byte[] data)
        {
            using (var memory = new MemoryStream())
            {
                using (var gzip = new GZipStream(memory, CompressionMode.Compress, true))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return memory.ToArray();
            }
        }

        private static byte[] _Gunzip(byte[] data)
        {
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                return _ReadAll(gzip);
            }
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// AnalyticsServer PORT FOLDER [--known-ids ID,ID] [--disable-sdk] [--record-mode] [--events-in-chunk N]
        ///     [--release VERSION BUILD FILE] [--news YYYY-MM-DD TITLE TEXT URL] [--feedback-secret SECRET]
        /// </summary>
        public static void Main(string[] args)
        {
            var server = new AnalyticsServer(int.Parse(args[0]), args[1]);
            for (int i = 2; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--known-ids":
                        server.KnownEventIds = args[++i].Split(',');
                        break;
                    case "--disable-sdk":
                        server.DisableSdk = true;
                        break;
                    case "--record-mode":
                        server.RecordMode = true;
                        break;
                    case "--events-in-chunk":
                        server.EventsInChunk = int.Parse(args[++i]);
                        break;
                    case "--release":
                        server.Services.ReleaseVersion = args[++i];
                        server.Services.ReleaseBuild = int.Parse(args[++i]);
                        server.Services.ReleaseFile = args[++i];
                        break;
                    case "--news":
                        server.Services.NewsDate = DateTime.ParseExact(args[++i], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        server.Services.NewsTitle = args[++i];
                        server.Services.NewsText = args[++i];
                        server.Services.NewsUrl = args[++i];
                        break;
                    case "--feedback-secret":
                        server.Services.FeedbackSecret = args[++i];
                        break;
                }
            }
            Console.WriteLine("Listening on 127.0.0.1:{0}, keeping what it receives in {1}", server.Port, server.Folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
