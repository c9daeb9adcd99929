// Stand-in for the Facebook SDK for Unity (Facebook.Unity, Facebook.MiniJSON). Init and the login answer
// at once, the login as one test user; a share answers done; app events and purchases are logged and
// nothing more. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult { }

    class Result : ILoginResult, IShareResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return false; } }
        public string RawResult { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }
    }

    public static class FB
    {
        /// <summary>The test user that every login signs in as.</summary>
        internal const string TestUserId = "100000000000001";

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init()
        {
            Debug.Log("FB.Init");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = TestUserId };
            Result result = new Result();
            result.RawResult = "{\"user_id\":\"" + TestUserId + "\",\"access_token\":\"test-token\",\"granted_permissions\":"
                + JsonSerializer.Serialize(new List<string>(permissions ?? new string[0])) + "}";
            if (callback != null) callback(result);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Result result = new Result();
            result.RawResult = "{\"posted\":true}";
            if (callback != null) callback(result);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogAppEvent " + logEvent);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogPurchase " + logPurchase);
        }
    }

    public static class AppEventName
    {
        public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string ContentType = "fb_content_type";
        public const string Currency = "fb_currency";
        public const string NumItems = "fb_num_items";
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null;
        /// null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
                    return d;
                case JsonValueKind.Array:
                    List<object> l = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) l.Add(ToObject(item));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long n;
                    if (e.TryGetInt64(out n)) return n;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
