/*
 * Holds daily login reward sets set up in the Inspector, reached through a static instance. Each
 * set has a name, reward items with type, optional reward ID, sprite and amount, a showPerPanel
 * count and a banner.
 */
using UnityEngine;

[System.Serializable]
public class DailyLoginRewardItem
{
    public string itemName;
    public DailyLoginRewardType itemType;
    [Tooltip("Reward ID if available. for example: DailyLoginChest1")]
    public string rewardID;
    public string rewardName;
    public Sprite rewardSprite;
    public int amount;

    public enum DailyLoginRewardType {Gold, Soul,Diamond, Minion, Summoner,Chest}
}

public class DailyLoginDatabase : MonoBehaviour
{

    public static DailyLoginDatabase instance { get; private set; }
    [SerializeField] public DailyLoginData[] dailyLoginList;

    /// <summary>
    /// Only the first instance registers, and it is kept across scenes only as a root object.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
        }
    }
}

[System.Serializable]
public class DailyLoginData
{
    public string dailyLogName;
    public DailyLoginRewardItem[] dailyLoginRewardItem;
    public int showPerPanel;
    public Sprite banner;
}
