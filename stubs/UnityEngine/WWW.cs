// Stand-in of the Unity engine: WWW over the stand-in's transport (loopback HTTP and file reads only).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly FetchResult m_result;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            // The fetch runs to completion here in the constructor, unlike Unity's WWW, which
            // downloads across later frames.
            m_result = Transport.Fetch(url, postData == null ? "GET" : "POST", postData, "application/x-www-form-urlencoded", headers);
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public override bool keepWaiting { get { return false; } }
        public string error { get { return m_result.error == null ? null : m_result.error.Replace("HTTP/1.1 ", ""); } }
        public byte[] bytes { get { return m_result.data; } }
        public string text
        {
            get
            {
                byte[] b = m_result.data;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public void Dispose() { }
    }
}
