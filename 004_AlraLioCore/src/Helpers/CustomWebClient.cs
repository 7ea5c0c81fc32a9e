using System;
using System.Net;

namespace AlraLioCore.Helpers
{
    /// <summary>
    /// Custom WebClient.
    /// </summary>
    public sealed class CustomWebClient : WebClient
    {
        /// <summary>
        /// Индикатор повторной попытки отправки пакета.
        /// </summary>
        private bool _allowWriteStreamBuffering;

        /// <summary>
        /// Content-Length http-запроса.
        /// </summary>
        private long _contentLength;

        /// <summary>
        /// Returns a new <see cref="T:System.Net.WebRequest"/>  object for a specified resource.
        /// </summary>
        /// <returns>
        /// Returns <see cref="T:System.Net.WebRequest"/>.
        /// </returns>
        /// <param name="address">Адрес отправки http-запроса. A <see cref="T:System.Uri"/>  that identifies a resource request. Для адресов, не являющихся http-адресами, возвращается null. </param>
        /// <exception cref="T:System.Net.WebException">Возникает, если в процессе выполнения запроса произошли какие либо ошибки. </exception><filterpriority>1</filterpriority>
        protected override WebRequest GetWebRequest(Uri address)
        {
            // The "as" cast gives null for non-HTTP schemes, and that null is returned unchanged.
            var request = base.GetWebRequest(address) as System.Net.HttpWebRequest;

            if (request != null)
            {
                // Applied to every request this client creates, so set it before the request is
                // built.
                request.AllowWriteStreamBuffering = _allowWriteStreamBuffering;

                // Zero means "not set", so a zero Content-Length can never be forced through this
                // path.
                if (_contentLength != 0)
                {
                    request.ContentLength = _contentLength;
                }
            }

            return request;
        }

        /// <summary>
        /// Устанавливает Content-Length http-запроса.
        /// </summary>
        /// <param name="contentLen">Размер пакета.</param>
        public void SetContentLength(long contentLen)
        {
            _contentLength = contentLen;
        }

        /// <summary>
        /// Возвращает http-запрос.
        /// </summary>
        /// <param name="address">Адрес отправки http-запроса.</param>
        /// <returns></returns>
        public HttpWebRequest GetHttpWebRequest(Uri address)
        {
            // For a non-HTTP address GetWebRequest returns null, so this returns null rather than
            // throwing.
            return (HttpWebRequest)this.GetWebRequest(address);
        }

        /// <summary>
        /// Устанавливает индикатор повторной попытки отправки пакета.
        /// Для предотвращения форматирования пакета.
        /// </summary>
        /// <param name="value"></param>
        public void SetAllowWriteStreamBuffering(bool value)
        {
            _allowWriteStreamBuffering = value;
        }
    }
}
