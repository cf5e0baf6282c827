/*
 * Keeps one persistent Facebook SDK handler that initialises the SDK, logs the player in again
 * when the saved Facebook Logged key matches the saved PlayerID, and pauses the game while the SDK
 * hides it. Logins and logouts update connected and that key together, and a successful login
 * passes the user id to fbProfile to load its details.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance;
    public FacebookProfile fbProfile;
    //connected = 1, disconnected = 0, logging = -1
    public int connected = -1;

    void Awake()
    {

        if (instance == null)
        {
            instance = this;
            // Only the first instance persists across scene loads; a later one still runs its own
            // init or login below.
            DontDestroyOnLoad(gameObject);
        }

        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();

            // Automatic login happens only for the same player who linked before, compared by the
            // stored id strings.
            if (PlayerPrefs.HasKey("Facebook Logged") && PlayerPrefs.GetString("Facebook Logged") == PlayerPrefs.GetString("PlayerID"))
            {
                FacebookLogin();
            }
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();

            if (PlayerPrefs.HasKey("Facebook Logged") && PlayerPrefs.GetString("Facebook Logged") == PlayerPrefs.GetString("PlayerID"))
            {
                FacebookLogin();
            }
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Freezes game time while the SDK has hidden the game and restores normal speed
        // afterwards.
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void FacebookLogin()
    {
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallback);
        connected = -1;
    }

    public void FacebookLogout()
    {
        FB.LogOut();
        connected = 0;

        PlayerPrefs.DeleteKey("Facebook Logged");
        PlayerPrefs.Save();
    }

    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
            // The key records the player who first linked Facebook and is not overwritten on later
            // logins.
            if (!PlayerPrefs.HasKey("Facebook Logged"))
            {
                PlayerPrefs.SetString("Facebook Logged", SQLManagerN.instance.myPlayerID.ToString());
                PlayerPrefs.Save();
            }
            fbProfile.facebookID = aToken.UserId.ToString();
            fbProfile.GetProfileDetail();
            connected = 1;
        }
        else
        {
            Debug.Log("User cancelled login");
            connected = 0;
            PlayerPrefs.DeleteKey("Facebook Logged");
            PlayerPrefs.Save();
        }
    }

    void Start()
    {

    }
}
