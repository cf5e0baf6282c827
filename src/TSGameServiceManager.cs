using UnityEngine;
using WelviLio.GoogleMusts;

/// <summary>
/// The game's link to the platform's game services: signs in to Play Games when it starts, and
/// unlocks achievements through Social for the signed-in player.
/// </summary>
public class TSGameServiceManager : MonoBehaviour
{
    public static TSGameServiceManager singleton { get; private set; }

    private void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// SignInGPGS also signs in to Firebase, so it waits for the Google/Firebase start-up. A failed
    /// sign-in is only logged, and achievements are then not unlocked.
    /// </summary>
    private void Start()
    {
        if (GoogleMusts.Starter.Initialized)
        {
            GoogleMusts.Login.SignInGPGS();
        }
        else
        {
            GoogleMusts.Starter.InitializationDone += GoogleMusts.Login.SignInGPGS;
        }
    }

    public void UnlockAchievement(string _achievementId)
    {
        Social.ReportProgress(_achievementId, 100.0, (bool _success) =>
        {
            Debug.Log("Achievement " + _achievementId + (_success ? " unlocked" : " not unlocked"));
        });
    }
}
