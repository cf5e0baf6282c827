/*
 * Posts form data to a game server and hands the response text to a callback, running as
 * coroutines on a single persistent instance. Awake keeps the first instance and destroys any
 * later ones. Each IEnPost overload builds the URL from a fixed base plus a relative path, adds a
 * hash field and its own fields, then waits for the request. Success passes the body through.
 * Failure sets the shared error flag and passes a JSON result with a negative code instead, so the
 * callback receives a string either way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class DatabaseConnectionManager : MonoBehaviour
{
    private const string TIMEOUT_MSG = "Request timeout";//UWR품질을 정확하게 하기전 타임아웃 에러 조건문

    private const string HASH = "hash";//서버에 데이터 보낼때 공용 key

    [SerializeField]
    private bool dontDestroyOnLoad;//여러 씬에 복사(?)해달라고 요청하는 플래그
    [SerializeField]
    private int timeOutDuration;//통신을 지정된 시간 시도 후 끝라고록 알림

    /// <summary>
    /// This flag is static and shared by all requests. Each IEnPost clears it on start, so it
    /// reports whichever request set it last.
    /// </summary>
    private static bool isError;

    #region Singleton  

    public static bool IsError
    {
        get
        {
            return isError;
        }
    }

    public static DatabaseConnectionManager Instance
    {
        get
        {
            return instance;
        }
    }

    private static DatabaseConnectionManager instance;

    #endregion

    private StringBuilder sb;

    private void Awake()
    {
        // A second manager, for example from reloading a scene that holds one, destroys its own
        // game object and leaves the first in place.
        if (instance != null)//instance가 비어있지 않음(instance 이미 있는 상태)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            sb = new StringBuilder();
            instance = this;//instance에 DatabaseConnectionManager 연결
            // DontDestroyOnLoad applies only to root objects, hence the parent check; a nested
            // manager stays bound to its scene.
            if (dontDestroyOnLoad && transform.parent == null)
            {//transform.parent == null transform.parent는 부모 오브젝트를 호출시키는 코드,기본 값은 null(부모 오브젝트비어있음)
                //DatabaseConnectionManager에 부모가 없다는 뜻
                DontDestroyOnLoad(gameObject);
            }
        }
    }

    public IEnumerator IEnPost(string _url, Dictionary<string, string> _postData, Action<string> _callback)
    {
        isError = false;
        WWWForm form = new WWWForm();

        // The shared builder is reset and turned into the URL before the first yield, so
        // overlapping coroutines cannot mix their URLs.
        sb.Length = 0;
        sb.Append("https://game-server.example/");
        sb.Append(_url);
        form.AddField(HASH, HashAndEncryption.MD5("HASH_KEY_PLACEHOLDER"));

        // A null dictionary sends only the hash field.
        if (_postData != null)
        {
            foreach (var item in _postData)
            {
                form.AddField(item.Key, item.Value);
            }
        }

        UnityWebRequest request = UnityWebRequest.Post(sb.ToString(), form);
        // Unity reads timeout in seconds, and 0 means no timeout.
        request.timeout = timeOutDuration;
        yield return request.SendWebRequest();

        // HTTP error statuses and network failures both take the failure path.
        if (request.isHttpError == false && request.isNetworkError == false)
        {
            if (_callback != null)
            {
                _callback(request.downloadHandler.text);
            }
        }
        else//데이터 로드 실패함
        {
            isError = true;
            if (_callback != null)
            {
                // The result is tagged TimeOut only when the error text equals TIMEOUT_MSG
                // exactly, and Error otherwise. It carries the response body as its error.
                _callback(JsonUtility.ToJson(new ReturnResult<string>()
                {
                    resultCode = (request.error == TIMEOUT_MSG) ? (int)ReUplad.TimeOut : (int)ReUplad.Error,
                    error = request.downloadHandler.text
                }));
            }
        }
    }

    /// <summary>
    /// Follows the same flow as the dictionary overload, for exactly one field.
    /// </summary>
    public IEnumerator IEnPost(string _url, KeyValuePair<string, string> _postData, Action<string> _callback)
    {
        isError = false;
        WWWForm form = new WWWForm();

        sb.Length = 0;

        sb.Append("https://game-server.example/");
        sb.Append(_url);
        form.AddField(HASH, HashAndEncryption.MD5("HASH_KEY_PLACEHOLDER"));

        form.AddField(_postData.Key, _postData.Value);

        UnityWebRequest request = UnityWebRequest.Post(sb.ToString(), form);
        request.timeout = timeOutDuration;
        yield return request.SendWebRequest();

        if (request.isHttpError == false && request.isNetworkError == false)
        {
            if (_callback != null)
            {
                _callback(request.downloadHandler.text);
            }
        }
        else//데이터 로드 실패함
        {
            isError = true;
            if (_callback != null)
            {
                _callback(JsonUtility.ToJson(new ReturnResult<string>()
                {
                    resultCode = (request.error == TIMEOUT_MSG) ? (int)ReUplad.TimeOut : (int)ReUplad.Error,
                    error = request.downloadHandler.text
                }));
            }
        }
    }

    /// <summary>
    /// Follows the same flow, with no fields beyond the hash.
    /// </summary>
    public IEnumerator IEnPost(string _url, Action<string> _callback)
    {
        isError = false;
        WWWForm form = new WWWForm();

        sb.Length = 0;
        sb.Append("https://game-server.example/");
        sb.Append(_url);
        form.AddField(HASH, HashAndEncryption.MD5("HASH_KEY_PLACEHOLDER"));

        UnityWebRequest request = UnityWebRequest.Post(sb.ToString(), form);
        request.timeout = timeOutDuration;
        yield return request.SendWebRequest();


        if (request.isHttpError == false && request.isNetworkError == false)
        {
            if (_callback != null)
            {
                _callback(request.downloadHandler.text);
            }
        }
        else//데이터 로드 실패함
        {
            isError = true;
            if (_callback != null)
            {
                _callback(JsonUtility.ToJson(new ReturnResult<string>()
                {
                    resultCode = (request.error == TIMEOUT_MSG) ? (int)ReUplad.TimeOut : (int)ReUplad.Error,
                    error = request.downloadHandler.text
                }));
            }
        }
    }
}

/// <summary>
/// Result codes of a failed upload.
/// </summary>
public enum ReUplad
{
    Error = -1,
    TimeOut = -2
}
