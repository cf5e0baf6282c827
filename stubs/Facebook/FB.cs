// Stand-in for Facebook.Unity.FB: initialises, and answers logins as not logged in unless a test set a user with FB.SetTestUser.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        static string testUserId;
        static string testAccessToken;
        static string testUserName;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        // Test hook: the next logins succeed as this user (null userId: logins fail again).
        public static void SetTestUser(string userId, string accessToken, string name = "Test User")
        {
            testUserId = userId;
            testAccessToken = accessToken;
            testUserName = name;
        }

        // Test hook: forgets the test user and the login, and un-initialises.
        public static void ResetForTest()
        {
            SetTestUser(null, null);
            AccessToken.CurrentAccessToken = null;
            IsInitialized = false;
        }

        /// <summary>
        /// onHideUnity is never called in this stub, while the SDK calls it when its dialogs hide
        /// Unity or show it again.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// Does nothing in this stub; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The permissions are ignored and no dialog opens in this stub.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            FacebookResult result;
            if (testUserId == null)
            {
                AccessToken.CurrentAccessToken = null;
                result = new FacebookResult { Cancelled = true, RawResult = "{\"cancelled\":true}" };
                result.ResultDictionary["cancelled"] = true;
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(testUserId, testAccessToken);
                result = TokenResult();
            }
            if (callback != null) FacebookCallbacks.Later(() => callback(result));
        }

        /// <summary>
        /// The method argument is ignored and the callback runs before API returns; the SDK sends a
        /// Graph API request and calls back once it completes.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new FacebookResult();
            if (!IsLoggedIn)
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else
            {
                string path = query.Split('?')[0].Trim('/');
                if (path.EndsWith("/picture"))
                {
                    result.Texture = new Texture2D();
                }
                else if (path.EndsWith("/friends"))
                {
                    result.ResultDictionary["data"] = new List<object>();
                }
                else
                {
                    result.ResultDictionary["id"] = path;
                    result.ResultDictionary["name"] = path == testUserId ? testUserName : "User " + path;
                }
                result.RawResult = JsonConvert.SerializeObject(result.ResultDictionary);
            }
            if (callback != null) callback(result);
        }

        static FacebookResult TokenResult()
        {
            var result = new FacebookResult();
            result.ResultDictionary["access_token"] = AccessToken.CurrentAccessToken.TokenString;
            result.ResultDictionary["user_id"] = AccessToken.CurrentAccessToken.UserId;
            result.RawResult = JsonConvert.SerializeObject(result.ResultDictionary);
            return result;
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                FacebookResult result;
                if (IsLoggedIn) result = TokenResult();
                else result = new FacebookResult { Error = "No current access token" };
                if (callback != null) callback(result);
            }
        }
    }
}
