/*
 * Declares the HTTP operations the core uses. These are GETs that return a string, POSTs of form
 * data, zipped bytes, plain text, or text fields plus one named file part, a PUT of raw bytes, a
 * URL access check and a file download. The overloads add request or response encodings, and
 * Status exposes an HttpStatusCode to read.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace AlraLioCore.Helpers
{
    public interface IHttpWebHelper
    {
        HttpStatusCode Status { get; }

        string GetData(string url);

        string GetData(string url, Encoding responseEncoding);

        string PostFormData(string url, string parameters);

        string PostFormData(string url, string parameters, Encoding encoding);

        string PostZipData(string url, byte[] data, Encoding encoding);

        string PostZipData(string url, byte[] data, Encoding dataEncoding, Encoding responseEncoding);

        string PostText(string url, string text);

        string PostText(string url, string text, Encoding encoding);

        string PostTextAndData(string url, Dictionary<string, string> textData, string byteDataName, string fileName, byte[] data);

        string PostTextAndData(string url, Dictionary<string, string> textData, Encoding encoding, string byteDataName, string fileName, byte[] data);

        string PutData(string url, byte[] data);

        bool CheckAccessToUrl(string url);

        byte[] DownloadFileData(string url);
    }
}
