// Part of the stand-in servers (see AnalyticsServer.cs): a minimal HTTP/1.1 server on 127.0.0.1
// that takes requests with absolute URIs, as a proxy gets them, or with a path and a Host header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public sealed class HttpRequest
    {
        public string Method { get; set; }
        public Uri Url { get; set; }
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body { get; set; }
    }

    public sealed class HttpResponse
    {
        public int StatusCode { get; set; } = 200;
        public string ContentType { get; set; } = "text/plain";
        public byte[] Body { get; set; } = new byte[0];
    }

    /// <summary>
    /// One request per connection, each answered by the handler on a pool thread.
    /// </summary>
    public sealed class HttpServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Func<HttpRequest, HttpResponse> _handler;

        /// <summary>
        /// The port listened on; port 0 at the start takes a free one.
        /// </summary>
        public int Port { get; private set; }

        public HttpServer(int port, Func<HttpRequest, HttpResponse> handler)
        {
            _handler = handler;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(_Accept) { IsBackground = true }.Start();
        }

        private void _Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => _Serve(client));
            }
        }

        private void _Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                HttpResponse response;
                HttpRequest request = null;
                try
                {
                    request = _Read(stream);
                    response = _handler(request);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("{0} {1}: {2}", request?.Method, request?.Url, e.Message);
                    response = new HttpResponse { StatusCode = 400 };
                }

                // Each connection carries one request and is then closed, unlike the HTTP/1.1
                // default of keeping connections alive. The Connection: close header tells the
                // client so.
                byte[] head = Encoding.ASCII.GetBytes(string.Format(
                    "HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                    response.StatusCode, response.StatusCode < 400 ? "OK" : "Error", response.ContentType, response.Body.Length));
                stream.Write(head, 0, head.Length);
                stream.Write(response.Body, 0, response.Body.Length);
            }
        }

        private static HttpRequest _Read(Stream stream)
        {
            string[] requestLine = _ReadLine(stream).Split(' ');
            var request = new HttpRequest { Method = requestLine[0] };
            string line;
            while ((line = _ReadLine(stream)).Length > 0)
            {
                int colon = line.IndexOf(':');
                request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            string target = requestLine[1];
            request.Url = target.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                ? new Uri(target)
                : new Uri("http://" + request.Headers["Host"] + target);

            string expect;
            if (request.Headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] goOn = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(goOn, 0, goOn.Length);
            }

            string length;
            // Only Content-Length sets the body size. A request sent with chunked transfer
            // encoding, which HTTP/1.1 servers accept, is read here with an empty body.
            request.Body = new byte[request.Headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
            for (int read = 0; read < request.Body.Length;)
            {
                int n = stream.Read(request.Body, read, request.Body.Length - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return request;
        }

        private static string _ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
