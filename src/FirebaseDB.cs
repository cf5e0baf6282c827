/*
 * Wraps Firebase Realtime Database reads, writes and deletes, plus callable Cloud Functions,
 * behind callback-style methods. Each operation creates a FirebaseResponse with status Running and
 * attaches one of its handlers to the Firebase task with ContinueWith. It then starts
 * CheckFirebaseTaskStatusRoutine, which polls that status every frame and passes the response to
 * the caller's callback. Database paths are prefixed with the release or testnet root, and
 * function calls carry a testnet field when useTestnet is set. A single instance survives scene
 * loads.
 */
using UnityEngine;
using Firebase;
using Firebase.Functions;
using Firebase.Analytics;
using Firebase.Auth;
using Firebase.Database;

using System;
using System.Collections;
using System.Collections.Generic;

using Random = System.Random;
using WelviLio.GoogleMusts;
using System.Text;

public class FirebaseDB : MonoBehaviour {
    Firebase.Database.DatabaseReference dbRef;
    Firebase.Functions.FirebaseFunctions functions;

    static FirebaseDB _instance;

    public static FirebaseDB Instance { get { return _instance; } }

    [Space(10)]
    [Header("Release Settings")]
    [SerializeField]
    string releaseId;

    [Space(10)]
    [Header("TestNet Settings")]
    [SerializeField]
    bool useTestnet;
    [SerializeField]
    string testnetId;
    [SerializeField]
    string testnetPath;

    /// <summary>
    /// Shared buffer for PrependDBRoot; its length is reset on each call so the previous path does
    /// not carry over.
    /// </summary>
    StringBuilder prependSB = new StringBuilder("");
    /// <summary>
    /// Keeps the first instance as the singleton and destroys later GameObjects carrying this
    /// component; only the kept instance subscribes Init to InitializationDone.
    /// </summary>
    void Awake() {
        if (_instance != null) {
            Destroy(gameObject);
        } else {
            _instance = this;
            DontDestroyOnLoad(gameObject);

            GoogleMusts.Starter.InitializationDone += Init;
        }
    }

    private void Init() {
        functions = FirebaseFunctions.DefaultInstance;
    }

    /// <summary>
    /// Uses testnetPath when useTestnet is set, otherwise releaseId, and joins it to path with a
    /// slash; releaseId "r" and path "users/7" give "r/users/7".
    /// </summary>
    private string PrependDBRoot(string path) {
        prependSB.Length = 0;
        if (useTestnet) {
            prependSB.Append(testnetPath);
        }
        else {
            prependSB.Append(releaseId);
        }
        prependSB.Append("/");
        prependSB.Append(path);
        return prependSB.ToString();
    }

    IEnumerator GetJsonDataRoutine<T>(string path, FirebaseResponseCallback callback) {
        dbRef = FirebaseDatabase.DefaultInstance.RootReference;
        path = PrependDBRoot(path);
        FirebaseResponse responseObj;
        // Each pass issues a fresh read with a new response object and waits for it to settle; if
        // the handler leaves response null the read is repeated, so the callback only ever sees a
        // response with a non-null response field.
        do {
            responseObj = new FirebaseResponse() {
                status = FirebaseTaskStatus.Running
            };
            dbRef.Child(path).GetValueAsync().ContinueWith(responseObj.HandleJsonResult<T>);
            yield return StartCoroutine(CheckFirebaseTaskStatusRoutine(responseObj));
        } while (responseObj == null || responseObj.response == null);

        if (callback != null) {
            callback(responseObj);
        }
    }

    public void GetJsonData<T>(string path, FirebaseResponseCallback callback) {
        StartCoroutine(GetJsonDataRoutine<T>(path, callback));
    }

    IEnumerator GetRawDataRoutine(string path, FirebaseResponseCallback callback) {
        dbRef = FirebaseDatabase.DefaultInstance.RootReference;
        path = PrependDBRoot(path);
        FirebaseResponse responseObj;
        do {
            responseObj = new FirebaseResponse() {
                status = FirebaseTaskStatus.Running
            };
            dbRef.Child(path).GetValueAsync().ContinueWith(responseObj.HandleGetResult);
            yield return StartCoroutine(CheckFirebaseTaskStatusRoutine(responseObj));
        } while (responseObj == null || responseObj.response == null);

        if (callback != null) {
            callback(responseObj);
        }
    }

    public void GetRawData(string path, FirebaseResponseCallback callback) {
        StartCoroutine(GetRawDataRoutine(path, callback));
    }

    public void SetValueData(string path, object data, FirebaseResponseCallback callback) {
        dbRef = FirebaseDatabase.GetInstance(FirebaseApp.DefaultInstance).RootReference;
        path = PrependDBRoot(path);

        FirebaseResponse responseObj = new FirebaseResponse {
            status = FirebaseTaskStatus.Running
        };

        // Starting the poller before the write is issued is fine, because the poller only waits
        // for status to leave Running.
        StartCoroutine(CheckFirebaseTaskStatusRoutine(responseObj, callback));
        dbRef.Child(path).SetValueAsync(data).ContinueWith(responseObj.HandleSetResult);
    }

    public void SetRawJsonData(string path, object data, FirebaseResponseCallback callback) {
        dbRef = FirebaseDatabase.GetInstance(FirebaseApp.DefaultInstance).RootReference;
        path = PrependDBRoot(path);

        FirebaseResponse responseObj = new FirebaseResponse {
            status = FirebaseTaskStatus.Running
        };

        StartCoroutine(CheckFirebaseTaskStatusRoutine(responseObj, callback));
        // data is serialized with JsonUtility.ToJson, so only its Unity-serializable fields are
        // written.
        dbRef.Child(path).SetRawJsonValueAsync(JsonUtility.ToJson(data)).ContinueWith(responseObj.HandleSetResult);
    }

    /// <summary>
    /// A null data is replaced by an empty dictionary so the testnet field can still be added.
    /// </summary>
    public void CallFunction(string funcName, Dictionary<string, object> data, FirebaseResponseCallback callback) {
        if (data == null) {
            data = new Dictionary<string, object>();
        }

        if (useTestnet) {
            data.Add("testnet", testnetId);
        }

        // Replaces the instance set by Init with one bound to the asia-northeast1 region for every
        // call.
        functions = FirebaseFunctions.GetInstance(FirebaseApp.DefaultInstance, "asia-northeast1");
        FirebaseResponse responseObj = new FirebaseResponse {
            status = FirebaseTaskStatus.Running
        };
        functions
            .GetHttpsCallable(funcName)
            .CallAsync(data)
            .ContinueWith(responseObj.HandleCallableResult);
        StartCoroutine(
            CheckFirebaseTaskStatusRoutine(responseObj, callback)
        );
    }

    public void RemoveData(string path, FirebaseResponseCallback callback) {
        dbRef = FirebaseDatabase.DefaultInstance.RootReference;
        path = PrependDBRoot(path);

        FirebaseResponse responseObj = new FirebaseResponse {
            status = FirebaseTaskStatus.Running
        };

        StartCoroutine(CheckFirebaseTaskStatusRoutine(responseObj, callback));
        dbRef.Child(path).RemoveValueAsync().ContinueWith(responseObj.HandleSetResult);
    }

    /// <summary>
    /// Firebase continuations can run off the main thread, so this coroutine yields a frame at a
    /// time until a handler moves status off Running, then invokes callback from the main thread.
    /// </summary>
    IEnumerator CheckFirebaseTaskStatusRoutine(FirebaseResponse responseObj, FirebaseResponseCallback callback = null) {
        while (responseObj.status == FirebaseTaskStatus.Running) {
            yield return null;
        }

        if (callback != null) {
            callback(responseObj);
        }
    }

    /// <summary>
    /// Joins nodes with single slashes without trimming; ("a", "b", "c") gives "a/b/c", one node
    /// comes back unchanged, and no nodes give an empty string.
    /// </summary>
    public static string PathJoin(params string[] nodes) {
        if(nodes.Length <= 0) {
            return String.Empty;
        }

        var sb = new StringBuilder();
        sb.Append(nodes[0]);
        for (int i = 1, li = nodes.Length; i < li; i++) {
            sb.Append('/');
            sb.Append(nodes[i]);
        }
        return sb.ToString();
    }
}
