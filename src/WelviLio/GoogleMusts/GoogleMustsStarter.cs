/*
 * Runs from Unity's Start coroutine. It polls Firebase's dependency check frame by frame, and logs
 * and stops if that check faults or is not Available. It signs in anonymously only when no user is
 * current, and waits for that callback. Only then does it signal completion, through the
 * InitializationDone event and the Initialized flag.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.Auth;

namespace WelviLio.GoogleMusts
{
    /// <summary>
    /// Sits beside GoogleMusts. Checks Firebase's dependencies, signs in anonymously when no user is
    /// signed in, then raises InitializationDone once.
    /// </summary>
    public class GoogleMustsStarter : MonoBehaviour
    {
        public event Action InitializationDone;

        public bool Initialized { get; private set; }

        IEnumerator Start()
        {
            Task<DependencyStatus> dependencyTask = FirebaseApp.CheckAndFixDependenciesAsync();
            // Polling keeps the coroutine on the main thread, and Result is read only after
            // completion, so it never blocks.
            while (!dependencyTask.IsCompleted)
            {
                yield return null;
            }

            if (dependencyTask.IsFaulted || dependencyTask.Result != DependencyStatus.Available)
            {
                Debug.LogError("Could not resolve all Firebase dependencies: " + (dependencyTask.IsFaulted ? dependencyTask.Exception.ToString() : dependencyTask.Result.ToString()));
                // This exit leaves Initialized false and never raises InitializationDone.
                yield break;
            }

            if (FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance).CurrentUser == null)
            {
                bool signInEnded = false;
                GoogleMusts.FirebaseLogin.SignInAnonymously(res =>
                {
                    if (res.status != FirebaseTaskStatus.Done)
                    {
                        Debug.LogError("Firebase anonymous sign-in failed: " + res.error);
                    }
                    else
                    {
                        FirebaseAnalytix.TixOnLogin();
                    }
                    // Set on failure too, so startup continues past a failed sign-in.
                    signInEnded = true;
                });
                while (!signInEnded)
                {
                    yield return null;
                }
            }

            FirebaseAnalytix.TixOnStart();
            // Handlers run before Initialized turns true, so they see it false.
            if (InitializationDone != null)
            {
                InitializationDone();
            }
            Initialized = true;
        }
    }
}
