// Stand-in of the Unity engine: UnityWebRequest over the stand-in's transport (loopback HTTP and file reads only).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        public string text
        {
            get
            {
                if (m_data == null) return null;
                int skip = m_data.Length >= 3 && m_data[0] == 0xEF && m_data[1] == 0xBB && m_data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_data, skip, m_data.Length - skip);
            }
        }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data { get { return m_data; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbPOST = "POST";

        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        FetchResult m_result;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get { return m_result == null ? 0 : m_result.code; } }
        public string error { get { return m_result == null ? null : m_result.error; } }
        public bool isNetworkError { get { return m_result != null && m_result.networkError; } }
        public bool isError { get { return isNetworkError; } }

        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public void SetRequestHeader(string name, string value) { m_headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            byte[] body = uploadHandler == null ? null : uploadHandler.data;
            string type = uploadHandler == null ? null : uploadHandler.contentType;
            if (type == null && m_headers.ContainsKey("Content-Type")) type = m_headers["Content-Type"];
            // The fetch blocks here, so the result and the download data are set before
            // SendWebRequest returns, unlike Unity, where the request runs in the background and
            // finishes on a later frame.
            m_result = Transport.Fetch(url, method, body, type, m_headers);
            if (downloadHandler != null)
            {
                downloadHandler.m_data = m_result.data;
                downloadHandler.isDone = true;
            }
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            op.webRequest = this;
            op.Finish();
            return op;
        }
        public AsyncOperation Send() { return SendWebRequest(); }
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it releases the request and, by
        /// default, its handlers.
        /// </summary>
        public void Dispose() { }
    }
}
