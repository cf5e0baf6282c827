using UnityEngine;

/// <summary>
/// The game's link to the platform's game services; achievements are unlocked through Social.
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

    public void UnlockAchievement(string _achievementId)
    {
        Social.ReportProgress(_achievementId, 100.0, (bool _success) =>
        {
            Debug.Log("Achievement " + _achievementId + (_success ? " unlocked" : " not unlocked"));
        });
    }
}
