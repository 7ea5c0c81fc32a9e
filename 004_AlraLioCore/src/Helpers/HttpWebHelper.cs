using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// Запросы для отправки данных и проверки их получения.
    /// </summary>
    public class HttpWebHelper : IHttpWebHelper
    {
        #region Fields

        /// <summary>
        /// Код состояния последнего ответа на GET-запрос.
        /// </summary>
        private HttpStatusCode _status;

        /// <summary>
        /// Used data for HTTP header User-Agent
        /// </summary>
        private static string userAgent;

        #endregion

        #region Public methods

        /// <summary>
        /// Создаёт объект с настройками запроса добавляя к нему прокси.
        /// </summary>
        /// <returns></returns>
        public static CustomWebClient CreateWebClient()
        {
            // Settings proxy wins, and the system proxy is used only when none is configured.
            CustomWebClient request = new CustomWebClient
                                          {
                                              Proxy = SettingsManager.ProxySettings ?? WebRequest.GetSystemWebProxy()
                                          };
            // Headers belong to each WebClient instance, so every new client needs the User-Agent
            // again.
            request.Headers["User-Agent"] = GetUserAgent();
            return request;
        }

        #endregion

        #region Private methods

        private static string GetUserAgent()
        {
            // Cached in a static field without a lock; concurrent first calls may each build it,
            // but they produce the same string.
            if (userAgent != null)
            {
                return userAgent;
            }

            var version = Assembly.GetExecutingAssembly().GetName().Version;

            var os = Environment.OSVersion;

            var assemblyVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}",
                                                version.Major, version.Minor, version.Build, version.Revision);

            userAgent = string.Format(CultureInfo.InvariantCulture, "AlraLio ({0}) {1} {2} {3}", assemblyVersion,
                                      os.Version, os.ServicePack, SystemInfoHelper.Is64Bit ? "x64" : "x86");

            return userAgent;
        }

        /// <summary>
        /// POST-запрос данных формы на сервер.
        /// </summary>
        private static string PostFormRequest(string url, string parameters, Encoding encoding)
        {
            using (CustomWebClient request = CreateWebClient())
            {
                // WebClient.Encoding decides how UploadString turns the string body into bytes.
                request.Encoding = encoding;
                request.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                string response = request.UploadString(url, "POST", parameters);
                return response;
            }
        }

        private static string PostTextRequest(string url, string parameters, Encoding encoding)
        {
            using (CustomWebClient request = CreateWebClient())
            {
                request.Encoding = encoding;
                request.Headers.Add("Content-Type", "text/plain");
                string response = request.UploadString(url, "POST", parameters);
                return response;
            }
        }

        /// <summary>
        /// Отравка данных сервару.
        /// </summary>
        /// <param name="url">Адрес сервера.</param>
        /// <param name="data">Данные отсылаемые на сервер.</param>
        /// <param name="encoding">Кодировка, в которой отсылаются данные.</param>
        /// <param name="responseEncoding">Кодировка, в которой возвращается ответ.</param>
        /// <returns>Ответ сервера.</returns>
        private static string PostZipDataRequest(string url, byte[] data, Encoding encoding, Encoding responseEncoding)
        {
            using (CustomWebClient request = CreateWebClient())
            {
                request.Encoding = encoding;
                // The bytes are sent unchanged while the headers declare gzip, so callers must
                // pass data that is already compressed, such as ZipHelper.ZipData output.
                request.Headers.Add("Content-Encoding", "gzip");
                request.Headers.Add("Content-Type", "application/x-gzip");
                string response = responseEncoding.GetString(request.UploadData(url, "POST", data));
                return response;
            }
        }

        /// <summary>
        /// Требует данные от сервера.
        /// </summary>
        /// <param name="url">Адрес сервера.</param>
        /// <param name="encoding">Кодировка, в которой возвращается ответ.</param>
        /// <param name="status"></param>
        /// <returns>Ответ сервера в выбранной кодировке.</returns>
        private static string GetDataRequest(string url, Encoding encoding, out HttpStatusCode status)
        {
            using (CustomWebClient request = CreateWebClient())
            {
                // The request is built by the client, so it carries the client's proxy and
                // User-Agent.
                var req = request.GetHttpWebRequest(new Uri(url));

                // GetResponse throws WebException for error status codes. Status is assigned only
                // after it returns, so on a throw the Status property keeps the previous call's
                // value.
                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    status = response.StatusCode;
                    // Any status other than 200, including other 2xx codes, ends with a null
                    // result.
                    if (HttpStatusCode.OK == status)
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            if (stream != null)
                            {
                                using (StreamReader reader = new StreamReader(stream, encoding))
                                {
                                    string response2 = reader.ReadToEnd();
                                    return response2;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the status is not OK or the response has no stream.
            return null;
        }

        /// <summary>
        /// Отправка пакета данных на сервер.
        /// </summary>
        /// <returns>Ответ сервера.</returns>
        private static string PutData(string url, byte[] data, Encoding responseEncoding)
        {
            // No Content-Type header is set for PUT.
            using (CustomWebClient request = CreateWebClient())
            {
                string response = responseEncoding.GetString(request.UploadData(url, "PUT", data));
                return response;
            }
        }

        #endregion

        /// <summary>
        /// Gets the status code of the last GET request.
        /// </summary>
        public HttpStatusCode Status
        {
            get { return _status; }
        }

        public string GetData(string url)
        {
            return GetData(url, Encoding.UTF8);
        }

        /// <summary>
        /// Запрашивает данные с сервера в указанной кодировке.
        /// </summary>
        /// <param name="url">Адрес сервера.</param>
        /// <param name="responseEncoding"></param>
        /// <returns>Ответ сервера.</returns>
        public string GetData(string url, Encoding responseEncoding)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("Url cannot be empty.", "url");
            }

            if (responseEncoding == null)
            {
                throw new ArgumentNullException("responseEncoding");
            }

            // The out argument writes straight into _status, so Status reflects this call only
            // when it returns.
            return GetDataRequest(url, responseEncoding, out _status);
        }

        /// <summary>
        /// Passes parameters to url and returns web server response.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters">List of parameters with Key-Value pair. encoded in url format: key=val&amp;key=val</param>
        /// <returns></returns>
        public string PostFormData(string url, string parameters)
        {
            return PostFormData(url, parameters, Encoding.UTF8);
        }

        /// <summary>
        /// Passes parameters to url and returns web server response.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters">List of parameters with Key-Value pair. encoded in url format: key=val&amp;key=val. should be encoded with same encoding as param encoding</param>
        /// <param name="encoding">Garantees that data will be passed with this encoding.</param>
        /// <returns></returns>
        public string PostFormData(string url, string parameters, Encoding encoding)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("Url cannot be empty.", "url");
            }

            // Empty parameters are rejected, so a form post always has a body.
            if (string.IsNullOrEmpty(parameters))
            {
                throw new ArgumentException("Parameters cannot be empty.", "parameters");
            }

            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            string response = PostFormRequest(url, parameters, encoding);
            return response;
        }

        /// <summary>
        /// Посылает на сервер байты данных и выдает ответ сервера.
        /// </summary>
        /// <param name="url">URL-адрес веб-сервера.</param>
        /// <param name="data">Данные, которые необходимо разместить на URL-адресе.</param>
        /// <param name="encoding">Кодировка, в которой возвращается ответ.</param>
        /// <returns>Строка, представляющая ответ сервера.</returns>
        public string PostZipData(string url, byte[] data, Encoding encoding)
        {
            // One encoding serves both the request data and the response.
            return PostZipData(url, data, encoding, encoding);
        }

        /// <summary>
        /// Посылает на сервер байты данных и выдает ответ сервера.
        /// </summary>
        /// <param name="url">URL-адрес веб-сервера.</param>
        /// <param name="data">Данные, которые необходимо разместить на URL-адресе.</param>
        /// <param name="dataEncoding">Кодировка данных</param>
        /// <param name="responseEncoding">Кодировка, в которой возвращается ответ.</param>
        /// <returns>Строка, представляющая ответ сервера.</returns>
        public string PostZipData(string url, byte[] data, Encoding dataEncoding, Encoding responseEncoding)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("Url cannot be empty.", "url");
            }

            // Only null is rejected here; a zero-length array is still posted.
            if (data == null)
            {
                throw new ArgumentException("Data cannot be empty.", "data");
            }

            if (responseEncoding == null)
            {
                throw new ArgumentNullException("responseEncoding");
            }

            if (dataEncoding == null)
            {
                throw new ArgumentNullException("dataEncoding");
            }

            string response = PostZipDataRequest(url, data, dataEncoding, responseEncoding);
            return response;
        }

        /// <summary>
        /// Посылает на сервер если (url: text) и возвращает ответ сервера в кодировке UTF8.
        /// </summary>
        /// <returns>Ответ сервера.</returns>
        public string PostText(string url, string text)
        {
            return PostText(url, text, Encoding.UTF8);
        }

        /// <summary>
        /// Посылает на сервер если (url: text) и возвращает ответ сервера в указанной кодировке.
        /// </summary>
        /// <returns>Ответ сервера.</returns>
        public string PostText(string url, string text, Encoding encoding)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("Url cannot be empty.", "url");
            }

            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("Text cannot be empty.", "text");
            }

            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            string response = PostTextRequest(url, text, encoding);
            return response;
        }


        /// <summary>
        /// Send on server text data and binary data. 
        /// </summary>
        /// <param name="url">Url.</param>
        /// <param name="textData">Key-value collection. Field name should not contain white-spaces</param>
        /// <param name="byteDataName">Binary data collection field name.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="data">Binary data collection.</param>
        /// <returns>Response depended on the sent data.</returns>
        public string PostTextAndData(string url, Dictionary<string, string> textData, string byteDataName, string fileName, byte[] data)
        {
            return PostTextAndData(url, textData, Encoding.UTF8, byteDataName, fileName, data);
        }

        /// <summary>
        /// Send on server text data and binary data with specified encoding. 
        /// </summary>
        /// <param name="url">Web-server URL</param>
        /// <param name="textData">Text data as key-value</param>
        /// <param name="encoding">Encoding of the text data</param>
        /// <param name="byteDataName">Binary data alias</param>
        /// <param name="fileName">Binary data file name</param>
        /// <param name="data">Binary data</param>
        /// <returns>Response depended on the sent data.</returns>
        public string PostTextAndData(string url, Dictionary<string, string> textData, Encoding encoding, string byteDataName, string fileName, byte[] data)
        {
            // No argument checks are made: a null textData or data throws. Keys, values and
            // fileName go in as they are, so none of them may contain the boundary text.
            StringBuilder builderH = new StringBuilder();
            foreach (var kvPair in textData)
            {
                builderH.Append("--ZBABoundary\r\n");
                builderH.Append("Content-Disposition: form-data; name=\"" + kvPair.Key + "\"\r\n\r\n");
                builderH.Append(kvPair.Value + "\r\n");
            }

            builderH.Append("--ZBABoundary\r\n");
            builderH.Append("Content-Disposition: form-data; name=\"" + byteDataName + "\"; filename=\"" + fileName + "\"\r\n");
            builderH.Append("Content-Type: application/octet-stream\r\n");
            builderH.Append("Content-Transfer-Encoding: binary\r\n");
            builderH.Append("Content-Length: " + data.Length + "\r\n\r\n");

            // Lengths are taken after encoding, so multi-byte characters are counted correctly;
            // "é" is 2 bytes in UTF-8.
            byte[] contentH = encoding.GetBytes(builderH.ToString());

            // The closing delimiter is the boundary followed by "--". In UTF-8 this trailer is 21
            // bytes.
            byte[] contentTrailer = encoding.GetBytes("\r\n--ZBABoundary--\r\n\r\n");

            using (CustomWebClient request = CreateWebClient())
            {
                HttpWebRequest req = request.GetHttpWebRequest(new Uri(url));
                // The method must be POST before GetRequestStream, since a GET request cannot
                // carry a body.
                req.Method = "POST";
                req.ContentType = "multipart/form-data; boundary=ZBABoundary";
                // This must equal the bytes written below, for example 200 header + 1000 data + 21
                // trailer = 1221. It must be set before the request stream is opened.
                req.ContentLength = contentH.Length + data.Length + contentTrailer.Length;

                using (Stream myRequestStream = req.GetRequestStream())
                {
                    // Written in order: part headers, raw data, then the closing boundary.
                    myRequestStream.Write(contentH, 0, contentH.Length);
                    myRequestStream.Write(data, 0, data.Length);
                    myRequestStream.Write(contentTrailer, 0, contentTrailer.Length);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        if (stream != null)
                        {
                            // The response is decoded with the same encoding as the text fields.
                            using (StreamReader reader = new StreamReader(stream, encoding))
                            {
                                string response2 = reader.ReadToEnd();
                                return response2;
                            }
                        }
                    }
                }
            }

            // Only reached when the response has no stream.
            return null;
        }

        /// <summary>
        /// Отправляет массив данных на сервер.
        /// </summary>
        /// <param name="url">Адрес сервера.</param>
        /// <param name="data">Отсылаемые данные.</param>
        /// <returns></returns>
        public string PutData(string url, byte[] data)
        {
            return PutData(url, data, Encoding.UTF8);
        }

        /// <summary>
        /// Checks access to the specified url by setting a connection to it.
        /// </summary>
        /// <param name="url">Url string.</param>
        /// <returns>True if access is allowed, otherwise false.</returns>
        public bool CheckAccessToUrl(string url)
        {
            // Any failure, including a malformed url, gives false. The stream is opened and closed
            // without being read.
            try
            {
                using (CustomWebClient webClient = CreateWebClient())
                {
                    using (webClient.OpenRead(url))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets file data from internet over url.
        /// </summary>
        /// <param name="url">Url string.</param>
        /// <returns>File data as bytes array.</returns>
        public byte[] DownloadFileData(string url)
        {
            using (CustomWebClient webClient = CreateWebClient())
            {
                // Failures are not caught here; DownloadData throws WebException to the caller.
                return webClient.DownloadData(url);
            }
        }
    }
}
