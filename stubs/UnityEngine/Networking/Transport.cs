// Stand-in of the Unity engine: the one place that fetches for WWW and UnityWebRequest. HTTP goes only to
// 127.0.0.1/localhost; file:// URLs and plain paths are read from disk; any other host answers a network error
// and is never contacted. A fetch completes when it is made, so the frame that yields on it resumes next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class FetchResult
    {
        public byte[] data = new byte[0];
        public long code;
        public string error;
        public bool networkError;
        public Dictionary<string, string> headers = new Dictionary<string, string>();
    }

    internal static class Transport
    {
        /// <summary>
        /// A request that runs past 30 seconds is cancelled and ends as a network error here,
        /// whereas a UnityWebRequest by default has no timeout of its own, since its timeout of 0
        /// means it waits without limit.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal static FetchResult Fetch(string url, string method, byte[] body, string contentType, Dictionary<string, string> headers)
        {
            FetchResult r = new FetchResult();
            Uri uri;
            bool isUri = Uri.TryCreate(url, UriKind.Absolute, out uri);
            if (!isUri || uri.IsFile)
            {
                string path = isUri ? uri.LocalPath : url;
                if (File.Exists(path)) { r.data = File.ReadAllBytes(path); r.code = 200; }
                else { r.networkError = true; r.error = "Cannot connect to destination host"; }
                return r;
            }
            if ((uri.Scheme != "http" && uri.Scheme != "https") || !(uri.Host == "127.0.0.1" || uri.Host == "localhost"))
            {
                r.networkError = true;
                r.error = "Cannot resolve destination host";
                return r;
            }
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), uri);
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage resp = s_client.SendAsync(req).GetAwaiter().GetResult())
                {
                    r.code = (long)resp.StatusCode;
                    r.data = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
            {
                r.networkError = true;
                r.error = "Cannot connect to destination host";
            }
            return r;
        }
    }
}
