/*
 * Signs users in to Firebase Authentication anonymously or with a credential, links and unlinks
 * sign-in providers on the current user, and reports which providers are linked. Each asynchronous
 * operation sets firebaseAuthStatus to Running, starts the Firebase task, and lets its
 * ContinueWith continuation write the final status and a message into responseString. A coroutine
 * started alongside polls that status every frame and, once it changes, calls back on the main
 * thread. Because all operations share these two fields, overlapping operations write into the
 * same status and message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

using Firebase;
using Firebase.Auth;

namespace WelviLio.GoogleMusts {
    public class GoogleMustsFirebaseLogin : MonoBehaviour {
        private string currentAuthLink;

        // Authentication required handle up
        private string responseString;
        /// <summary>
        /// Set to Running before a task starts; the continuation replaces it with Done, Cancelled,
        /// Faulted or Failed, and the polling routine waits on it.
        /// </summary>
        private FirebaseTaskStatus firebaseAuthStatus;

        #region Public Methods
        /// <summary>
        /// Reports through callback a FirebaseResponse whose error is null on Done and otherwise
        /// holds the cancellation or failure message.
        /// </summary>
        public void SignInAnonymously(FirebaseResponseCallback callback) {
            FirebaseAuth auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);
            firebaseAuthStatus = FirebaseTaskStatus.Running;

            GoogleMusts.Debugging.LogTextAppendLine("Authenticating Firebase anonymously.");
            auth.SignInAnonymouslyAsync().ContinueWith(task => {
                // A cancelled or faulted task moves the status off Running, which skips the
                // success branch below, so task.Result is only read after a normal finish.
                if (task.IsCanceled) {
                    firebaseAuthStatus = FirebaseTaskStatus.Cancelled;
                    responseString = "SignInWithCredentialAsync is cancelled.";
                }
                if (task.IsFaulted) {
                    firebaseAuthStatus = FirebaseTaskStatus.Faulted;
                    responseString = "SignInWithCredentialAsync encountered an error: " + task.Exception;
                }

                if (firebaseAuthStatus == FirebaseTaskStatus.Running) {
                    //Firebase user has been created.
                    Firebase.Auth.FirebaseUser newUser = task.Result;
                    responseString = string.Format("User signed in successfully: {0} ({1})",
                        newUser.DisplayName, newUser.UserId);
                    firebaseAuthStatus = FirebaseTaskStatus.Done;
                }
            });

            // The lambda wraps the final status in a FirebaseResponse so callers get the same
            // callback shape as the database calls.
            StartCoroutine(CheckFirebaseTaskStatusRoutine((result) => {
                if (callback != null) {
                    FirebaseResponse authResponse = new FirebaseResponse {
                        status = result,
                        error = (result == FirebaseTaskStatus.Done) ? null : responseString
                    };
                    callback.Invoke(authResponse);
                }
            }));
        }

        /// <summary>
        /// Signs in only when no user is signed in yet; with a current user it just logs that
        /// user's id and never invokes callback.
        /// </summary>
        public void SignInWithCredential(Credential cred, FirebaseResponseCallback callback) {
            FirebaseAuth auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);
            if (auth.CurrentUser == null) {
                firebaseAuthStatus = FirebaseTaskStatus.Running;
                GoogleMusts.Debugging.LogTextAppendLine("Authenticating Firebase with " + cred.Provider);
                auth.SignInWithCredentialAsync(cred).ContinueWith(task => {
                    if (task.IsCanceled) {
                        firebaseAuthStatus = FirebaseTaskStatus.Cancelled;
                        responseString = "SignInWithCredentialAsync is cancelled.";
                    }
                    if (task.IsFaulted) {
                        firebaseAuthStatus = FirebaseTaskStatus.Faulted;
                        responseString = "SignInWithCredentialAsync encountered an error: " + task.Exception;
                    }

                    if (firebaseAuthStatus == FirebaseTaskStatus.Running) {
                        //Firebase user has been created.
                        Firebase.Auth.FirebaseUser newUser = task.Result;
                        responseString = string.Format("User signed in successfully: {0} ({1})",
                            newUser.DisplayName, newUser.UserId);
                        firebaseAuthStatus = FirebaseTaskStatus.Done;
                    }
                });

                StartCoroutine(CheckFirebaseTaskStatusRoutine((result) => {
                    if (callback != null) {
                        FirebaseResponse authResponse = new FirebaseResponse {
                            status = result,
                            error = (result == FirebaseTaskStatus.Done) ? null : responseString
                        };
                        callback.Invoke(authResponse);
                    }
                }));
            } else {
                GoogleMusts.Debugging.LogTextAppendLine("User " + auth.CurrentUser.UserId + " already signed in to FirebaseAuth.");
            }
        }

        /// <summary>
        /// Links cred to the signed-in user. If the account was anonymous and defaultUserProfile is
        /// given, that profile is applied after a successful link. callback receives only the final
        /// status; the message is logged by the polling routine.
        /// </summary>
        public void LinkWithCredential(
                Credential cred,
                Firebase.Auth.UserProfile defaultUserProfile = null,
                Action<FirebaseTaskStatus> callback = null
        ) {
            FirebaseAuth auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);

            if (auth.CurrentUser != null) {
                firebaseAuthStatus = FirebaseTaskStatus.Running;

                GoogleMusts.Debugging.LogTextAppendLine(
                    "Linking Firebase Account dname: " + auth.CurrentUser.DisplayName
                        + " id: " + auth.CurrentUser.UserId
                        + " with " + cred.Provider
                );
                // Read before the link starts so the check below sees whether the account was
                // anonymous at the start, not its state after linking.
                bool accWasAnonymous = auth.CurrentUser.IsAnonymous;
                auth.CurrentUser.LinkWithCredentialAsync(cred).ContinueWith(task => {
                    try {
                        if (task.IsCanceled) {
                            firebaseAuthStatus = FirebaseTaskStatus.Cancelled;
                            responseString = "LinkWithCredentialAsync " + cred.Provider + " is cancelled.";
                        }
                        if (task.IsFaulted) {
                            firebaseAuthStatus = FirebaseTaskStatus.Faulted;
                            responseString = "LinkWithCredentialAsync " + cred.Provider + " encountered an error: " + task.Exception;
                        }

                        if (firebaseAuthStatus == FirebaseTaskStatus.Running) {
                            if (accWasAnonymous && defaultUserProfile != null) {
                                // The profile update is started without waiting, so Done can be
                                // reported before the profile change completes.
                                auth.CurrentUser.UpdateUserProfileAsync(defaultUserProfile);
                            }

                            Firebase.Auth.FirebaseUser newUser = task.Result;
                            responseString = string.Format("User linked " + cred.Provider + " successfully: {0} ({1})",
                                newUser.DisplayName, newUser.UserId);
                            firebaseAuthStatus = FirebaseTaskStatus.Done;
                        }
                    } catch(Exception e) {
                        responseString = e.Message;
                        firebaseAuthStatus = FirebaseTaskStatus.Failed;
                    }
                });

                StartCoroutine(CheckFirebaseTaskStatusRoutine(callback));
            } else {
                // Without a current user nothing is started and callback is not invoked.
                GoogleMusts.Debugging.LogTextAppendLine("There is no firebase current user.");
            }
        }

        /// <summary>
        /// Removes from the current user the provider string that PairingMap gives for providerId,
        /// reporting the final status the same way as LinkWithCredential.
        /// </summary>
        public void UnlinkProvider(
                GoogleMustsAuthProvider.ProviderId providerId,
                Action<FirebaseTaskStatus> callback = null
        ) {

            FirebaseAuth auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);
            if (auth.CurrentUser != null) {
                firebaseAuthStatus = FirebaseTaskStatus.Running;

                GoogleMusts.Debugging.LogTextAppendLine(
                    "Unlinking " + auth.CurrentUser.UserId
                        + " with "  + providerId
                );

                auth.CurrentUser.UnlinkAsync(GoogleMustsAuthProvider.PairingMap.GetValue(providerId)).ContinueWith(task => {
                    try {
                        if (task.IsCanceled) {
                            firebaseAuthStatus = FirebaseTaskStatus.Cancelled;
                            responseString = "UnlinkAsync " + providerId + " is cancelled.";
                        }
                        if (task.IsFaulted) {
                            firebaseAuthStatus = FirebaseTaskStatus.Faulted;
                            responseString = "UnlinkAsync " + providerId + " encountered an error: " + task.Exception;
                        }

                        if (firebaseAuthStatus == FirebaseTaskStatus.Running) {
                            Firebase.Auth.FirebaseUser newUser = task.Result;
                            responseString = string.Format("User unlinked " + providerId + " successfully.");
                            firebaseAuthStatus = FirebaseTaskStatus.Done;
                        }
                    } catch (Exception e) {
                        responseString = e.Message;
                        firebaseAuthStatus = FirebaseTaskStatus.Failed;
                    }
                });

                StartCoroutine(CheckFirebaseTaskStatusRoutine(callback));
            } else {
                GoogleMusts.Debugging.LogTextAppendLine("There is no firebase current user.");
            }
        }

        #region Return linked ProviderListStatus
        /// <summary>
        /// Returns the provider id of each entry in the current user's ProviderData, or null when
        /// nobody is signed in, so callers must tell null apart from an empty list.
        /// </summary>
        public List<string> GetProviders() {
            FirebaseAuth auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);
            if (auth.CurrentUser != null) {
                List<string> pl = new List<string>();
                foreach (Firebase.Auth.IUserInfo ui in auth.CurrentUser.ProviderData) {
                    pl.Add(ui.ProviderId);
                }

                return pl;
            }
            return null;
        }

        /// <summary>
        /// True when any ProviderData entry has the provider string PairingMap gives for
        /// providerId; false when no user is signed in or none match.
        /// </summary>
        public bool IsLinkedWith(GoogleMustsAuthProvider.ProviderId providerId) {
            FirebaseAuth auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);
            if (auth.CurrentUser == null) {
                return false;
            }
            foreach (Firebase.Auth.IUserInfo ui in auth.CurrentUser.ProviderData) {
                if (ui.ProviderId == GoogleMustsAuthProvider.PairingMap.GetValue(providerId)) return true;
            }

            return false;
        }


        #endregion
        #endregion

        #region Routines
        /// <summary>
        /// Yields once per frame until a continuation moves firebaseAuthStatus off Running, logs
        /// the last message if there is one, then reports the status. The Firebase continuation may
        /// run off the main thread, so this is where results reach Unity code.
        /// </summary>
        IEnumerator CheckFirebaseTaskStatusRoutine(Action<FirebaseTaskStatus> callback = null) {
            while (firebaseAuthStatus == FirebaseTaskStatus.Running) {
                yield return null;
            }

            if (responseString != null) {
                GoogleMusts.Debugging.LogTextAppendLine(responseString);
            }

            if (callback != null) {
                callback.Invoke(firebaseAuthStatus);
            }
        }
        #endregion
    }
}
