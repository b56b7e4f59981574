// Stand-in for the Facebook SDK's Facebook.Unity.FB (SDK not available here): no network; a login answers cancelled
// (not logged in) unless a test has set FB.TestAccessToken, and a share answers cancelled.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        static HideUnityDelegate onHideUnity;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get
            {
                var token = AccessToken.CurrentAccessToken;
                return token != null && token.ExpirationTime > DateTime.UtcNow;
            }
        }

        // Only a test's own call sets this; with it set, the next login succeeds with this token.
        public static AccessToken TestAccessToken { get; set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            FB.onHideUnity = onHideUnity;
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
            {
                Debug.LogError("FB.ActivateApp: FB.Init() has not been called.");
                return;
            }
            // Unlike the Facebook SDK, which sends an app activation event to Facebook, this stub
            // only writes to the Unity log.
            Debug.Log("FB.ActivateApp: app activation event recorded.");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // permissions is ignored here, and callback runs before this method returns. The SDK
            // instead requests the given permissions and answers only after the login dialog
            // closes.
            LoginResult result;
            if (!IsInitialized)
            {
                result = new LoginResult("FB.Init() has not been called.", false, null);
            }
            else
            {
                // The login dialog covers the game while it is up.
                if (onHideUnity != null)
                {
                    onHideUnity(false);
                }
                if (TestAccessToken != null)
                {
                    AccessToken.CurrentAccessToken = TestAccessToken;
                    result = new LoginResult(null, false, TestAccessToken);
                }
                else
                {
                    result = new LoginResult(null, true, null);
                }
                if (onHideUnity != null)
                {
                    onHideUnity(true);
                }
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB.ShareLink: " + contentURL + " \"" + contentTitle + "\" (no share service here, answered cancelled)");
            if (callback != null)
            {
                callback(new ShareResult(IsInitialized ? null : "FB.Init() has not been called.", IsInitialized, null));
            }
        }

        class ResultBase : IResult
        {
            readonly Dictionary<string, object> values = new Dictionary<string, object>();

            protected ResultBase(string error, bool cancelled)
            {
                Error = error;
                Cancelled = cancelled;
                if (error != null)
                {
                    values["error"] = error;
                }
                if (cancelled)
                {
                    values["cancelled"] = true;
                }
            }

            public string Error { get; private set; }
            public bool Cancelled { get; private set; }
            public IDictionary<string, object> ResultDictionary { get { return values; } }
            public string RawResult { get { return JsonSerializer.Serialize(values); } }
        }

        class LoginResult : ResultBase, ILoginResult
        {
            public LoginResult(string error, bool cancelled, AccessToken token) : base(error, cancelled)
            {
                AccessToken = token;
                if (token != null)
                {
                    ResultDictionary["access_token"] = token.TokenString;
                    ResultDictionary["user_id"] = token.UserId;
                }
            }

            public AccessToken AccessToken { get; private set; }
        }

        class ShareResult : ResultBase, IShareResult
        {
            public ShareResult(string error, bool cancelled, string postId) : base(error, cancelled)
            {
                PostId = postId;
            }

            public string PostId { get; private set; }
        }
    }
}
