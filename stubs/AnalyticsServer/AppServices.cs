// Part of the stand-in servers (see AnalyticsServer.cs): the program's own web services, which
// cannot be had here. It takes their JSON-RPC 2.0 requests (POST .../hamm) as MainWindow builds
// them: "updates" answers the release it holds, whatever the caller's version, and serves its file,
// "whatsnew" answers its news item dated between "from" and "to", "feedback" checks the signature
// against its copy of the shared secret and keeps the message.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Stubs
{
    public sealed class AppServices
    {
        private int _feedbacks;

        /// <summary>
        /// The newest release: its version ("1.2.0"), build and file (a path on this machine).
        /// </summary>
        public string ReleaseVersion { get; set; }
        public int ReleaseBuild { get; set; }
        public string ReleaseFile { get; set; }

        /// <summary>
        /// The news item and its date.
        /// </summary>
        public DateTime NewsDate { get; set; }
        public string NewsTitle { get; set; }
        public string NewsText { get; set; }
        public string NewsUrl { get; set; }

        public string FeedbackSecret { get; set; }

        /// <summary>
        /// Where the feedback messages are kept.
        /// </summary>
        public string Folder { get; set; }

        public HttpResponse Answer(HttpRequest request, int port)
        {
            if (request.Method == "GET" && request.Url.AbsolutePath.StartsWith("/files/"))
            {
                if (ReleaseFile == null || Path.GetFileName(ReleaseFile) != Path.GetFileName(request.Url.AbsolutePath))
                {
                    return new HttpResponse { StatusCode = 404 };
                }
                return new HttpResponse { ContentType = "application/octet-stream", Body = File.ReadAllBytes(ReleaseFile) };
            }

            var call = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(Encoding.UTF8.GetString(request.Body));
            var parameters = (Dictionary<string, object>)call["params"];
            object id = call.ContainsKey("id") ? call["id"] : null;
            string result;
            switch ((string)call["method"])
            {
                case "updates":
                    result = _Updates(port);
                    break;
                case "whatsnew":
                    result = _WhatsNew(parameters);
                    break;
                case "feedback":
                    result = _Feedback(parameters);
                    break;
                default:
                    result = null;
                    break;
            }

            // The program reads the reply with regexes, so its layout matters: no space after the
            // colons of "result", "title", "text" and "url", and a space after the result object.
            string reply = result != null
                ? string.Format("{{\"jsonrpc\": \"2.0\", \"result\":{0}, \"id\": {1}}}", result, id)
                : string.Format("{{\"jsonrpc\": \"2.0\", \"error\": {{\"code\": -32000, \"message\": \"not available\"}}, \"id\": {0}}}", id);
            return new HttpResponse { ContentType = "text/json", Body = Encoding.UTF8.GetBytes(reply) };
        }

        private string _Updates(int port)
        {
            // The program compares the release with its own version and build itself.
            if (ReleaseVersion == null)
            {
                return null;
            }
            return string.Format("{{\"version\": \"{0}\", \"build\": {1}, \"url\":\"http://127.0.0.1:{2}/files/{3}\"}}",
                ReleaseVersion, ReleaseBuild, port, Path.GetFileName(ReleaseFile));
        }

        private string _WhatsNew(Dictionary<string, object> parameters)
        {
            DateTime from = DateTime.ParseExact((string)parameters["from"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime to = DateTime.ParseExact((string)parameters["to"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            // The item shown on the day "from" was stamped is not shown again.
            if (NewsTitle == null || NewsDate <= from || NewsDate > to)
            {
                return null;
            }
            return string.Format("{{\"title\":\"{0}\", \"text\":\"{1}\", \"url\":\"{2}\"}}", NewsTitle, NewsText, NewsUrl);
        }

        private string _Feedback(Dictionary<string, object> parameters)
        {
            string signed = (string)parameters["app"] + parameters["version"] + Convert.ToString(parameters["build"], CultureInfo.InvariantCulture) + FeedbackSecret;
            var hash = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(signed)))
                {
                    hash.Append(b.ToString("x2"));
                }
            }
            if (FeedbackSecret == null || !string.Equals(hash.ToString(), (string)parameters["secret"], StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            int n = Interlocked.Increment(ref _feedbacks);
            File.WriteAllText(Path.Combine(Folder, string.Format("feedback_{0:D4}.txt", n)),
                string.Format("From: {0} <{1}>\r\n\r\n{2}\r\n", parameters["name"], parameters["email"], parameters["message"]));
            return "true";
        }
    }
}
