/*
 * Links, unlinks and signs in Google Play Games and Facebook accounts through Firebase Auth, and
 * reports link or unlink outcomes as a bool callback. The Play Games paths configure and activate
 * PlayGamesPlatform, authenticate through Unity's Social API in StartSocialLogin, then turn the
 * server auth code into a Firebase credential. The Facebook paths log in with read permissions,
 * refresh the access token and build a credential from its "access_token" entry. The Firebase
 * calls themselves go to a GoogleMustsFirebaseLogin component on the same GameObject, looked up
 * with GetComponent each time. Unlinking signs out of the provider only after Firebase reports
 * neither Faulted nor Failed.
 */
#region USING STATEMENTS

using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Auth;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

#endregion USING STATEMENTS

namespace WelviLio.GoogleMusts {
    /// <summary>
    /// Play Games class.
    /// </summary>
    public class GoogleMustsLogin : MonoBehaviour {
        #region ALL METHODS

        /// <summary>
        /// Starts the social login.
        /// </summary>
        /// <param name="callback">Callback.</param>
        private void StartSocialLogin(SocialLoginCallback callback) {
            // An already authenticated local user gets AuthSuccess at once, with no new
            // authentication round trip.
            if (Social.localUser.authenticated) {
                GoogleMusts.Debugging.LogTextAppendLine("Social Already Authenticated.");
                if (callback != null)
                    callback.Invoke(SocialAuthStatus.AuthSuccess);
            }
            else {
                // The result arrives asynchronously; the callback is optional, and a null callback
                // simply means the outcome is only logged.
                Social.Active.Authenticate(Social.localUser, (bool success, string error) => {
                    if (!success) {
                        GoogleMusts.Debugging.LogTextAppendLine("Social Login Error: " + error);
                        if (callback != null)
                            callback.Invoke(SocialAuthStatus.AuthFailed);
                    }
                    else {
                        GoogleMusts.Debugging.LogTextAppendLine("Social Login Success.");
                        if (callback != null)
                            callback.Invoke(SocialAuthStatus.AuthSuccess);
                    }
                });
            }
        }

        /// <summary>
        /// Runs the link with a null callback, so the outcome is only visible in the log.
        /// </summary>
        public void LinkGPGS() {
            LinkGPGS(null);
        }

        /// <summary>
        /// Links the google play game.
        /// </summary>
        /// <param name="callback">Reports whether linking succeeded.</param>
        public void LinkGPGS(GoogleMustsLoginCallback callback = null /* bool linkSuccess */) {
            // Requesting a server auth code here is what lets GetServerAuthCode return a code
            // after sign-in, which PlayGamesAuthProvider needs to build the Firebase credential.
            var config = new PlayGamesClientConfiguration.Builder()
                .RequestServerAuthCode(true)
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.SetConfiguration(config); // configure the PlayGamesPlatform instance with the above configuration.
            PlayGamesPlatform.DebugLogEnabled = true; // we're done initializing, activate the GameServices object.
            // Activate makes PlayGamesPlatform the Social.Active implementation, so it must run
            // before StartSocialLogin for authentication to go through Play Games.
            PlayGamesPlatform.Activate();

            this.StartSocialLogin((socialStatus) => {
                GoogleMusts.Debugging.LogTextAppendSingleLine("Social Status: " + socialStatus);
                if (socialStatus == SocialAuthStatus.AuthSuccess) {
                    // Play Games Start
                    string authCode = PlayGamesPlatform.Instance.GetServerAuthCode();
                    // Logs only whether a code came back, never the code itself.
                    GoogleMusts.Debugging.LogTextAppendSingleLine("Auth Code received: " + !string.IsNullOrEmpty(authCode));
                    FirebaseAuth auth = FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance);
                    GoogleMusts.Debugging.LogTextAppendSingleLine("GetCred");

                    Credential credential = PlayGamesAuthProvider.GetCredential(authCode);
                    GoogleMusts.Debugging.LogTextAppendSingleLine("Start Link Cred");
                    // The Play Games user name is passed as the display name for the linked
                    // Firebase user.
                    GetComponent<GoogleMustsFirebaseLogin>().LinkWithCredential(credential, new UserProfile {
                        DisplayName = UnityEngine.Social.localUser.userName
                    }, (result) => {
                        // Only Faulted or Failed count as failure; any other FirebaseTaskStatus
                        // value is reported to the caller as true.
                        if (result == FirebaseTaskStatus.Faulted || result == FirebaseTaskStatus.Failed) {
                            if (callback != null)
                                callback.Invoke(false);
                        }
                        else {
                            if (callback != null)
                                callback.Invoke(true);
                        }
                    });
                }
                else {
                    // A failed social authentication reports false without any Firebase call.
                    if (callback != null)
                        callback.Invoke(false);
                }
            });
        }

        public void UnlinkGPGS() {
            UnlinkGPGS(null);
        }
        public void UnlinkGPGS(GoogleMustsLoginCallback callback = null) {
            FirebaseAuth auth = FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance);
            // Firebase unlinks the Play Games provider first; the Google session is touched only
            // after that succeeds.
            GetComponent<GoogleMustsFirebaseLogin>().UnlinkProvider(GoogleMustsAuthProvider.ProviderId.PlayGames, (result) => {
                if (result == FirebaseTaskStatus.Faulted || result == FirebaseTaskStatus.Failed) {
                    if (callback != null)
                        callback.Invoke(false);
                }
                else {
                    GoogleMusts.Debugging.LogTextAppendLine("Signing Out from Google.");
                    // Signing out only on a successful unlink keeps the Play Games session alive
                    // when the Firebase unlink fails.
                    PlayGamesPlatform.Instance.SignOut();
                    if (callback != null)
                        callback.Invoke(true);
                }
            });
        }

        /// <summary>
        /// Builds its configuration with RequestServerAuthCode(false) and skips SetConfiguration,
        /// unlike LinkGPGS; it takes no callback, so a non-success social status is silently
        /// ignored here.
        /// </summary>
        public void SignInGPGS() {
            var config = new PlayGamesClientConfiguration.Builder()
                .RequestServerAuthCode(false)
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            //we're done initializing, activate the GameServices object.
            PlayGamesPlatform.Activate();

            this.StartSocialLogin((socialStatus) => {
                if (socialStatus == SocialAuthStatus.AuthSuccess) {
                    // Play Games Start
                    string authCode = PlayGamesPlatform.Instance.GetServerAuthCode();
                    FirebaseAuth auth = FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance);

                    Credential credential = PlayGamesAuthProvider.GetCredential(authCode);
                    // A null callback is passed, so the sign-in outcome is not reported back from
                    // this method.
                    GetComponent<GoogleMustsFirebaseLogin>().SignInWithCredential(credential, null);
                }
            });
        }
        public void LinkFacebook() {
            LinkFacebook(null);
        }
        public void LinkFacebook(GoogleMustsLoginCallback callback = null /* bool linkSuccess */) {
            // Requests the public_profile, email and user_friends read permissions; the same list
            // is used by SignInFacebook.
            FB.LogInWithReadPermissions(new List<string>() {
                "public_profile",
                "email",
                "user_friends"
            }, (loginResult)=> {
                // The login counts as successful only when HandleFBResult returns a non-empty raw
                // result, so a null result, an error, a cancel or an empty response all report
                // false.
                if (string.IsNullOrEmpty(this.HandleFBResult(loginResult)) == false) {
                    // The token is refreshed so the current access token appears in the result
                    // dictionary read below.
                    FB.Mobile.RefreshCurrentAccessToken((accessTokenResult) => {
                        string rawResult = this.HandleFBResult(accessTokenResult);
                        // Only null is rejected here, so an empty raw result still passes on to
                        // the "access_token" key check.
                        if (rawResult != null) {
                            // A response without an "access_token" entry reports false and links
                            // nothing.
                            if (accessTokenResult.ResultDictionary.ContainsKey("access_token")) {
                                string accessToken = accessTokenResult.ResultDictionary["access_token"].ToString();
                                FirebaseAuth auth = FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance);
                                Credential credential = FacebookAuthProvider.GetCredential(accessToken);

                                // A null profile is passed, so linking Facebook sets no display
                                // name.
                                GetComponent<GoogleMustsFirebaseLogin>().LinkWithCredential(credential, null, (result) => {
                                    if (result == FirebaseTaskStatus.Faulted || result == FirebaseTaskStatus.Failed) {
                                        if (callback != null)
                                            callback.Invoke(false);
                                    }
                                    else {
                                        if (callback != null)
                                            callback.Invoke(true);
                                    }
                                });
                            }
                            else {
                                if (callback != null)
                                    callback.Invoke(false);
                            }
                        }
                        else {
                            if (callback != null)
                                callback.Invoke(false);
                        }
                    });
                }
                else {
                    if (callback != null)
                        callback.Invoke(false);
                }
            });
        }

        public void UnlinkFacebook() {
            UnlinkFacebook(null);
        }
        /// <summary>
        /// Mirrors UnlinkGPGS: the Facebook provider is unlinked in Firebase before any Facebook
        /// logout.
        /// </summary>
        public void UnlinkFacebook(GoogleMustsLoginCallback callback = null) {
            FirebaseAuth auth = FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance);
            GetComponent<GoogleMustsFirebaseLogin>().UnlinkProvider(GoogleMustsAuthProvider.ProviderId.Facebook, (result) => {
                if (result == FirebaseTaskStatus.Faulted || result == FirebaseTaskStatus.Failed) {
                    if (callback != null)
                        callback.Invoke(false);
                }
                else {
                    GoogleMusts.Debugging.LogTextAppendLine("Signing Out from Facebook.");
                    // Logging out of Facebook only after a successful unlink keeps the Facebook
                    // session when the unlink fails.
                    FB.LogOut();
                    if (callback != null)
                        callback.Invoke(true);
                }
            });
        }

        /// <summary>
        /// Follows the same login, refresh and token steps as LinkFacebook but signs in instead of
        /// linking; with no callback, every failure path ends with only a log line.
        /// </summary>
        public void SignInFacebook() {
            FB.LogInWithReadPermissions(new List<string>() {
                "public_profile",
                "email",
                "user_friends"
            }, (loginResult) => {
                if (string.IsNullOrEmpty(this.HandleFBResult(loginResult)) == false) {
                    FB.Mobile.RefreshCurrentAccessToken((accessTokenResult) => {
                        string rawResult = this.HandleFBResult(accessTokenResult);
                        if (rawResult != null) {
                            if (accessTokenResult.ResultDictionary.ContainsKey("access_token")) {
                                string accessToken = accessTokenResult.ResultDictionary["access_token"].ToString();
                                FirebaseAuth auth = FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance);
                                Credential credential = FacebookAuthProvider.GetCredential(accessToken);

                                GetComponent<GoogleMustsFirebaseLogin>().SignInWithCredential(credential, null);
                            }
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Checks the result in a fixed order: null, then Error, then Cancelled, so a result
        /// carrying both an error and a cancel is logged as an error. Null, error and cancel return
        /// null; otherwise RawResult is returned as-is, for example an empty RawResult is logged as
        /// "Empty Response" and still returned.
        /// </summary>
        private string HandleFBResult(IResult result) {
            if (result == null) {
                GoogleMusts.Debugging.LogTextAppendLine("Facebook Login: Null Response");
                return null;
            }

            if (!string.IsNullOrEmpty(result.Error)) {
                GoogleMusts.Debugging.LogTextAppendLine("Facebook Login: Error Response:" + result.Error);
                return null;
            }
            else if (result.Cancelled) {
                GoogleMusts.Debugging.LogTextAppendLine("Facebook Login: Cancelled Response:" + result.RawResult);
                return null;
            }
            else if (!string.IsNullOrEmpty(result.RawResult)) {
                GoogleMusts.Debugging.LogTextAppendLine("Facebook Login: Success Response");
            }
            else {
                GoogleMusts.Debugging.LogTextAppendLine("Facebook Login: Empty Response");
            }
            // Callers differ in how they treat this value: the login checks reject null or empty,
            // while the token refresh checks reject only null.
            return result.RawResult;
        }

        #endregion ALL METHODS
    }
}
