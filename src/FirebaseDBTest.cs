/*
 * Exercises backend calls by hand: each public method sends one request through FirebaseDB or the
 * anonymous sign-in helper, then logs the outcome from a callback. Callable-function results go
 * through two checks: first the call's own error string, then the Error field of a
 * CallableResponse built from the response. TestRoutine chains sign-in, player creation and a
 * five-second wait by polling flags that the callbacks set. The data classes at the end take
 * parsed fields but keep none of them.
 */
using Firebase.Auth;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelviLio.GoogleMusts;

public class FirebaseDBTest : MonoBehaviour
{
  [System.Serializable]
  public class MyType
  {
    public string yourtext;
    public float yoursomething;
    public string yourid;
    public string yourtoken;
    public string yourtokenname;
  }

  [System.Serializable]
  public class MyData
  {
    public string text;
    public float something;
  }

  /// <summary>
  /// Generic wrapper that puts any serializable payload under a single field named data.
  /// </summary>
  [System.Serializable]
  public class CallableData<T>
  {
    public T data;
  }

  /// <summary>
  /// Has the same shape as CallableData&lt;MyData&gt;, with the payload type fixed.
  /// </summary>
  [System.Serializable]
  public class dafuq
  {
    public MyData data;
  }

  public void TestGetVersion()
  {
    StartCoroutine(TestGetVersionRoutine());
  }
  /// <summary>
  /// The callback runs whenever the call completes; the coroutine does not wait for it and ends
  /// after one frame.
  /// </summary>
  private IEnumerator TestGetVersionRoutine()
  {
    FirebaseDB.Instance.CallFunction("misc-getVersion", null, res =>
    {
      // Logs the value stored under "ver" in the response's Data.
      CallableResponse cres = new CallableResponse(res.response);
      Debug.Log(cres.Data["ver"]);
    });
    yield return null;
  }

  public void TestSignInAnonymous()
  {
    // A null or empty error string means success; only then is the current user's id read from the
    // default FirebaseApp's auth.
    GoogleMusts.FirebaseLogin.SignInAnonymously(res =>
    {
      if (!string.IsNullOrEmpty(res.error)) //fails
      {
        GoogleMusts.Debugging.LogTextAppendLine("Error: " + res.error);
      }
      else
      {
        GoogleMusts.Debugging.LogTextAppendLine("Sign in anonymously success for " + FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance).CurrentUser.UserId);
      }
    });
  }
  public void TestCreatePlayer()
  {
    Debug.Log(FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance));
    Debug.Log(FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance).CurrentUser);
    // The player id is fixed here, whereas TestRoutine uses the signed-in user's id.
    string myPlayerID = "ASD123";

    var newPlayerData = new Dictionary<string, object>()
    {
      {"playerid", myPlayerID},
      {"playername", "somebodyyouusedtoknow"},
      {"savetime", "2018-11-30 19:14:06"}
    };

    FirebaseDB.Instance.CallFunction("player-createDefaultPlayer", newPlayerData, res =>
    {
      string error = res.error;
      // A non-empty res.error means the call itself failed; a function that ran but reported a
      // problem shows up in cres.Error instead.
      if (!string.IsNullOrEmpty(error)) //fails
      {
        Debug.Log("Error: " + error);
      }
      else
      {
        Debug.Log(res);
        Debug.Log(res.response);
        CallableResponse cres = new CallableResponse(res.response);

        if (!string.IsNullOrEmpty(cres.Error))
        {
          Debug.Log("Fail Call: " + "Status " + cres.Status + " Error " + cres.Error);
        }
        else
        {
          Debug.Log("Done Call: " + "Status " + cres.Status);
        }
        Debug.Log("Here");
      }

      // Logged after either branch.
      Debug.Log("Here2");
    });
  }
  public void TestUnity()
  {
    TestUnity(null);
  }
  /// <summary>
  /// The optional callback runs after the outcome is logged, whether the call failed or succeeded.
  /// </summary>
  public void TestUnity(System.Action callback)
  {
    FirebaseDB.Instance.CallFunction("testUnity", null, res =>
    {
      if (!string.IsNullOrEmpty(res.error)) //fails
      {
        Debug.Log("Error: " + res.error);
      }
      else
      {
        Debug.Log("Okay.");
      }

      if (callback != null)
      {
        callback();
      }
    });
  }

  public void TestGetNews()
  {
    FirebaseDB.Instance.CallFunction("news-getNews", null, res =>
    {
      if (!string.IsNullOrEmpty(res.error)) //fails
      {
        Debug.LogError("Error: " + res.error);
      }
      else
      {
        CallableResponse cres = new CallableResponse(res.response);

        if (!string.IsNullOrEmpty(cres.Error))
        {
          Debug.LogError("Fail Call: " + "Status " + cres.Status + " Error " + cres.Error);
        }
        else
        {
          // The empty catch lets any failure of this log line pass silently, so the code still
          // goes on to read Data.
          try
          {
            Debug.Log(cres.responseDict["data"]);

          }
          catch { }
          if (cres.Data != null)
          {
            // Each value in Data is cast to Dictionary<object, object>; a value of any other type
            // makes the cast throw.
            foreach (string key in cres.Data.Keys)
            {
              NewsData news = new NewsData((Dictionary<object, object>)cres.Data[key]);
            }
          }
          else
          {
            Debug.LogWarning("Done Call: " + "Data is null.");
          }
        }
      }
    });
  }

  public void TestGetDailyReward()
  {
    // Reads raw data at the path joined from the three segments, for a fixed test player id rather
    // than the signed-in user.
    FirebaseDB.Instance.GetRawData(FirebaseDB.PathJoin(
      "game",
      "TestPlayerUid000000000000000",
      "daily_reward"
      ), res =>
      {
        if (res.response != null) //data is not null
        {
          // The non-null response is replaced by a DailyRewardData built from it, so the stored
          // value must be a List<object> or the cast throws.
          res.response = new DailyRewardData((List<object>)res.response);
        }
      });
  }

  public void TestGetArenaNews()
  {
    var parameters = new Dictionary<string, object>();
    parameters.Add("playerid", "123asd");

    FirebaseDB.Instance.CallFunction("arena-getPlayerArenaNews", parameters, res =>
    {
      if (!string.IsNullOrEmpty(res.error)) //fails
      {
        Debug.LogError("Error: " + res.error);
      }
      else
      {
        CallableResponse cres = new CallableResponse(res.response);
        if (!string.IsNullOrEmpty(cres.Error))
        {
          Debug.LogError("Fail Call: " + "Status " + cres.Status + " Error " + cres.Error);
        }
        else if (cres.Data != null)
        {
          if (cres.Data.ContainsKey("seasonArr"))
          {
            List<object> res1 = cres.Data["seasonArr"] as List<object>;
            // The count is read once into j; each season entry must be a Dictionary<object,
            // object> for the cast to succeed.
            for (int i = 0, j = res1.Count; i < j; i++)
            {
              ArenaNewsData news = new ArenaNewsData((Dictionary<object, object>)res1[i]);
            }
          }
          else
          {
            Debug.LogWarning("Done Call: " + "callRes is invalid.");
          }
        }
        else
        {
          Debug.LogWarning("Done Call: " + "Data is null.");
        }
      }
    });
  }
  public void TestUpdateDailyReward()
  {
    var parameters = new Dictionary<string, object>();
    parameters.Add("playerid", "123");

    // Sends a list of two string dictionaries, built from CommonPair values, under the "blerp"
    // key.
    parameters.Add("blerp", new List<Dictionary<string,string>>()
    {
      new CommonPair("4","it").ToDict(),
      new CommonPair("12","works").ToDict()
    });

    FirebaseDB.Instance.CallFunction("dailyReward-update", parameters, res =>
    {
      if (!string.IsNullOrEmpty(res.error)) //fails
      {
        Debug.LogError("Error: " + res.error);
      }
      else
      {
        CallableResponse cres = new CallableResponse(res.response);

        if (!string.IsNullOrEmpty(cres.Error))
        {
          Debug.LogError("Fail Call: " + "Status " + cres.Status + " Error " + cres.Error);
        }
        else
        {
          Debug.Log("Done Call.");
        }
      }
    });
  }

  public void Test()
  {
    StartCoroutine(TestRoutine());
  }
  public IEnumerator TestRoutine()
  {
    // -99 means no answer has arrived yet; the player-creation callback sets 0 on success or 99 on
    // either kind of error, and the loop below waits for that change.
    int resultCode = -99;
    // Set only when sign-in succeeds; after a failed sign-in the loop below keeps polling every
    // frame.
    bool signInAnonymouslySuccess = false;
    GoogleMusts.FirebaseLogin.SignInAnonymously(res =>
    {
      if (!string.IsNullOrEmpty(res.error)) //fails
      {
        Debug.Log("Error: " + res.error);
      }
      else
      {
        signInAnonymouslySuccess = true;
        Debug.Log("Sign in anonymously success for " + FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance).CurrentUser.UserId);
      }
    });
    while (!signInAnonymouslySuccess)
    {
      yield return null;
    }

    // Uses the signed-in user's id as the playerid for the new player.
    string myPlayerID = FirebaseAuth.GetAuth(Firebase.FirebaseApp.DefaultInstance).CurrentUser.UserId;

    var newPlayerData = new Dictionary<string, object>()
    {
      {"playerid", myPlayerID},
      {"playername", "somebodyyouusedtoknow"},
      {"savetime", "2018-11-30 19:14:06"}
    };

    FirebaseDB.Instance.CallFunction("player-createDefaultPlayer", newPlayerData, res =>
    {
      string error = res.error;
      if (!string.IsNullOrEmpty(error)) //fails
      {
        resultCode = 99; // error
        Debug.Log("Error: " + error);
      }
      else
      {
        Debug.Log(res);
        Debug.Log(res.response);
        CallableResponse cres = new CallableResponse(res.response);

        if (!string.IsNullOrEmpty(cres.Error))
        { // error
          resultCode = 99;
          Debug.Log("Fail Call: " + "Status " + cres.Status + " Error " + cres.Error);
        }
        else
        {
          resultCode = 0;
          Debug.Log("Done Call: " + "Status " + cres.Status);
        }
        Debug.Log("Here");
      }

      Debug.Log("Here2");
    });

    while (resultCode == -99)
    {
      yield return null;
    }

    // Holds the coroutine for five more seconds after the result arrives.
    yield return new WaitForSeconds(5f);
  }

}

/// <summary>
/// One news entry as news-getNews sends it; the harness reads nothing from it.
/// </summary>
public class NewsData
{
  public NewsData(Dictionary<object, object> _fields)
  {
  }
}

/// <summary>
/// One season's arena news as arena-getPlayerArenaNews sends it in "seasonArr"; the harness reads nothing from it.
/// </summary>
public class ArenaNewsData
{
  public ArenaNewsData(Dictionary<object, object> _fields)
  {
  }
}

/// <summary>
/// A player's daily_reward list as the database stores it; the harness reads nothing from it.
/// </summary>
public class DailyRewardData
{
  public DailyRewardData(List<object> _rewards)
  {
  }
}
