/*
 * Shows and hands out a timed reward for one category chosen in the Inspector. OnEnable takes the
 * daily reward record from SQLManagerN and copies this category's unlock time into rewardTime.
 * While rewardAvailable is false, Update recomputes that time each frame against the UTC+8 server
 * clock and writes either a countdown or "Available" into remainingTimeText. When the reward is
 * available, GetReward grants it through HomeUiManager, moves the next unlock refreshTime hours
 * ahead in the shared record and saves that record through SQLManagerN.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Reward_Object_Raycasting : MonoBehaviour {

    /// <summary>
    /// Each value selects one field of the reward record in CheckServerRewardTime and GetReward.
    /// The names differ in places: for example, Omnyo reads and writes the sakura field, and
    /// LilithChan uses lilith.
    /// </summary>
    public enum RewardCategories {  RewardChest, Devi, Bomoh, Taoist, Vampy, Omnyo, Overlord, FireLord,
                                    WorldEater, Majinn, LilithChan, Satan, FullBuster, MadScientist, KungfuSensei,
                                    SpaceCadet, PetMaster }
    public RewardCategories rewardCategories;
    public LayerMask raycastMask;
    /// <summary>
    /// Hours added to the current server time when a reward is claimed. Fractional values work, so
    /// 0.5 gives a 30-minute wait.
    /// </summary>
    public float refreshTime;
    /// <summary>
    /// Once this is true, Update stops recalculating the countdown. Only GetReward sets it back to
    /// false, after granting a reward.
    /// </summary>
    public bool rewardAvailable;
    /// <summary>
    /// The moment the reward unlocks, kept on the same UTC+8 clock that it is compared against.
    /// </summary>
    private System.DateTime rewardTime;

    [SerializeField]
    private Text remainingTimeText;

    /// <summary>
    /// Per-category unlock times taken from SQLManagerN. They are read every frame while waiting
    /// and written when a reward is claimed.
    /// </summary>
    private DailyRewardServerData dailyRewardData;

    /// <summary>
    /// Runs on every enable, so the record and this category's time are fetched again whenever the
    /// object reappears. SQLManagerN.instance must already exist by then.
    /// </summary>
    void OnEnable () {
        dailyRewardData = SQLManagerN.instance.dRServerData;

        CheckServerRewardTime();
	}

    // Use this for initialization
    void Start () {

	}

    /// <summary>
    /// Copies this category's stored time into rewardTime. Devi has no case and falls into default,
    /// which leaves rewardTime as it was.
    /// </summary>
    private void CheckServerRewardTime()
    {
        switch (rewardCategories)
        {
            case RewardCategories.RewardChest:
                rewardTime = dailyRewardData.chest;
                break;
            case RewardCategories.Bomoh:
                rewardTime = dailyRewardData.bomoh;
                break;
            case RewardCategories.Taoist:
                rewardTime = dailyRewardData.taoist;
                break;
            case RewardCategories.Vampy:
                rewardTime = dailyRewardData.vampy;
                break;
            case RewardCategories.Omnyo:
                rewardTime = dailyRewardData.sakura;
                break;
            case RewardCategories.Overlord:
                rewardTime = dailyRewardData.overlord;
                break;
            case RewardCategories.FireLord:
                rewardTime = dailyRewardData.firelord;
                break;
            case RewardCategories.WorldEater:
                rewardTime = dailyRewardData.worldeater;
                break;
            case RewardCategories.Majinn:
                rewardTime = dailyRewardData.majinn;
                break;
            case RewardCategories.LilithChan:
                rewardTime = dailyRewardData.lilith;
                break;
            case RewardCategories.Satan:
                rewardTime = dailyRewardData.satan;
                break;
            case RewardCategories.FullBuster:
                rewardTime = dailyRewardData.fullbuster;
                break;
            case RewardCategories.MadScientist:
                rewardTime = dailyRewardData.scientist;
                break;
            case RewardCategories.KungfuSensei:
                rewardTime = dailyRewardData.kungfu;
                break;
            case RewardCategories.SpaceCadet:
                rewardTime = dailyRewardData.spacecadet;
                break;
            case RewardCategories.PetMaster:
                rewardTime = dailyRewardData.petmaster;
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update () {
        UpdateRewardTime();
    }

    private void UpdateRewardTime()
    {
        // Nothing is recomputed after the reward becomes available, so the text stays "Available"
        // until GetReward runs.
        if(!rewardAvailable)
        {
            // Rereads the record every frame so that a time written into dailyRewardData is picked
            // up straight away.
            CheckServerRewardTime();

            System.TimeSpan difference = rewardTime - ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();

            // TimeSpan components all carry the same sign, and milliseconds are ignored, so this
            // holds once less than one whole second remains. For example, with 0.4 s left, Days,
            // Hours, Minutes and Seconds are all 0 and the reward unlocks.
            if(difference.Days <= 0 && difference.Hours <= 0 && difference.Minutes <= 0
                && difference.Seconds <= 0)
            {
                remainingTimeText.text = "Available";
                rewardAvailable = true;
            }
            else
            {
                int hours = difference.Hours;
                int minutes = difference.Minutes;
                int seconds = difference.Seconds;

                // Seconds is truncated, so one is added to round the display up, with carries into
                // minutes and hours. For example, 1:59:59.4 left gives 59+1=60, so seconds becomes
                // 0, minutes reaches 60 and becomes 0, and hours becomes 2, giving "2:00:00".
                seconds++;
                if(seconds >= 60)
                {
                    seconds = seconds - 60;
                    minutes++;
                }
                if(minutes >= 60)
                {
                    minutes = minutes - 60;
                    hours++;
                }

                // Hours are unpadded while minutes and seconds use two digits, so 3:05:07.2
                // remaining is shown as "3:05:08".
                string s = hours.ToString() + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
                remainingTimeText.text = s;
            }
        }
    }
    /// <summary>
    /// Claims the reward. When available, it grants the reward, sets the next unlock to now plus
    /// refreshTime hours, stores that time in the category's field of dailyRewardData and saves the
    /// record. Otherwise only RewardChest reacts, by opening its ads panel.
    /// </summary>
    public void GetReward()
    {
        if(rewardAvailable)
        {
            switch (rewardCategories)
            { 
                case RewardCategories.RewardChest:
                    // The chest uses its own grant call, while every other listed category calls
                    // BtnGetDailyChestReward with 0.
                    HomeUiManager.instance.BtnGetChestReward();

                    // For example, a claim at 10:00 with refreshTime 24 gives a rewardTime of
                    // 10:00 the next day, and the countdown restarts from there.
                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    // This write matters because Update calls CheckServerRewardTime every frame.
                    // Without it, Update would reload the old, already passed time and at once set
                    // rewardAvailable back to true.
                    dailyRewardData.chest = rewardTime;
                    break;
                case RewardCategories.Bomoh:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.bomoh = rewardTime;
                    break;
                case RewardCategories.Taoist:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.taoist = rewardTime;
                    break;
                case RewardCategories.Vampy:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.vampy = rewardTime;
                    break;
                case RewardCategories.Omnyo:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.sakura = rewardTime;
                    break;
                case RewardCategories.Overlord:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.overlord = rewardTime;
                    break;
                case RewardCategories.FireLord:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.firelord = rewardTime;
                    break;
                case RewardCategories.WorldEater:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.worldeater = rewardTime;
                    break;
                case RewardCategories.Majinn:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.majinn = rewardTime;
                    break;
                case RewardCategories.LilithChan:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.lilith = rewardTime;
                    break;
                case RewardCategories.Satan:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.satan = rewardTime;
                    break;
                case RewardCategories.FullBuster:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.fullbuster = rewardTime;
                    break;
                case RewardCategories.MadScientist:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.scientist = rewardTime;
                    break;
                case RewardCategories.KungfuSensei:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.kungfu = rewardTime;
                    break;
                case RewardCategories.SpaceCadet:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.spacecadet = rewardTime;
                    break;
                case RewardCategories.PetMaster:
                    HomeUiManager.instance.BtnGetDailyChestReward(0);

                    rewardTime = ServerTimeGetter.singleton.GetCurrentDateTimeInUTC8();
                    rewardTime = rewardTime.AddHours(refreshTime);
                    rewardAvailable = false;
                    dailyRewardData.petmaster = rewardTime;
                    break;
            }

            // Saves the record only after the category's field has been updated, so the stored
            // data matches the new rewardTime.
            SQLManagerN.instance.UpdateDailyRewardCorou();
        }
        else
        {
            // The reward is not yet available, so only RewardChest has an action here; every other
            // category does nothing.
            switch (rewardCategories)
            {
                case RewardCategories.RewardChest:
                    // Hands over the same Text that UpdateRewardTime keeps rewriting with the
                    // countdown.
                    HomeUiManager.instance.OpenChestAdsPanel(remainingTimeText);
                    break;
                case RewardCategories.Bomoh:
                    break;
                case RewardCategories.Taoist:
                    break;
                case RewardCategories.Vampy:
                    break;
                case RewardCategories.Omnyo:
                    break;
                case RewardCategories.Overlord:
                    break;
                case RewardCategories.FireLord:
                    break;
                case RewardCategories.WorldEater:
                    break;
                case RewardCategories.Majinn:
                    break;
                case RewardCategories.LilithChan:
                    break;
                case RewardCategories.Satan:
                    break;
                case RewardCategories.FullBuster:
                    break;
                case RewardCategories.MadScientist:
                    break;
                case RewardCategories.KungfuSensei:
                    break;
                case RewardCategories.SpaceCadet:
                    break;
                case RewardCategories.PetMaster:
                    break;
            }
        }            
    }
}
