// Stand-in for the Facebook SDK for Unity (Facebook.Unity). Init and the login answer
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
        /// <summary>
        /// Error is always null and Cancelled always false in this stub; the real SDK uses them to
        /// report a failed or cancelled dialog.
        /// </summary>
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
            // Every requested permission comes back granted, with a fixed token, in this stub; the
            // real SDK lists only what the user granted.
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
