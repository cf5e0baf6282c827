/*
 * Fills a daily-login panel from the DailyLoginDatabase entry whose name matches dailyLoginName,
 * then grants one reward half a second after the panel is enabled. OnEnable looks up that entry's
 * reward items and calls Setup. Setup writes day labels, sprites, reward texts and the banner into
 * the parallel UI arrays. The LoginReward coroutine then marks slot 1 as claimed and passes its
 * amount to HomeUiManager or LootListDatabaseN, depending on the reward type. The rewardClaimed
 * flag stops a second grant during this component's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventDailyLogin : MonoBehaviour
{
    [SerializeField]
    private string dailyLoginName;
    [SerializeField]
    private Image banner;
    [SerializeField]
    private Text weekDateText;
    [SerializeField]
    private Text[] dayText; 
    [SerializeField]
    private Image[] item;
    [SerializeField]
    private Text[] itemRewardText;
    [SerializeField]
    private CanvasGroup[] rewardGroup; // Alpha = 1 : Claimed || Alpha = 0.5 : Non Claimed
    [SerializeField]
    private GameObject[] rewardAnim;
    [SerializeField]
    private bool[] chestClaimed;

    private DailyLoginData[] instanceDailyData;// daily datas
    private DailyLoginRewardItem[] rewardItem;//daily login reward items instance
    private bool rewardClaimed;

    private void Start()
    {
        

    }

    private void OnEnable()
    {
        // If more than one entry shares the name, the last match wins; if none matches, rewardItem
        // keeps whatever value it had before.
        instanceDailyData = DailyLoginDatabase.instance.dailyLoginList;

        for (int i = 0; i < instanceDailyData.Length; i++)
        {
            if (instanceDailyData[i].dailyLogName == dailyLoginName)
            {
                rewardItem = instanceDailyData[i].dailyLoginRewardItem;
            }
        }

        Setup();

        // Slot index 1 is the one claimed, which Setup labels "Day 2".
        StartCoroutine(LoginReward(1));
    }

    IEnumerator LoginReward(int index)
    {
        yield return new WaitForSeconds(0.5f);
        // Once set, this flag is not cleared anywhere in this class, so re-enabling the panel
        // shows it again without granting anything.
        if (rewardClaimed)
            yield break;
        rewardClaimed = true;
        rewardGroup[index].alpha = 1;
        rewardAnim[index].SetActive(true);

        switch (rewardItem[index].itemType)
        {
            case DailyLoginRewardItem.DailyLoginRewardType.Gold:
                HomeUiManager.instance.GetGold(rewardItem[index].amount);
                break;
            case DailyLoginRewardItem.DailyLoginRewardType.Soul:
                HomeUiManager.instance.GetSoul(rewardItem[index].amount);
                break;
            case DailyLoginRewardItem.DailyLoginRewardType.Diamond:
                HomeUiManager.instance.GetDiamond(rewardItem[index].amount);
                break;
            case DailyLoginRewardItem.DailyLoginRewardType.Minion:
                // The bool picks minion loot (true) or summoner loot (false) before the count is
                // granted.
                LootListDatabaseN.instance.SetCustomLootList(rewardItem[index].rewardID, true);
                HomeUiManager.instance.GetMinionORSummoner(rewardItem[index].amount);
                break;
            case DailyLoginRewardItem.DailyLoginRewardType.Summoner:
                LootListDatabaseN.instance.SetCustomLootList(rewardItem[index].rewardID, false);
                HomeUiManager.instance.GetMinionORSummoner(rewardItem[index].amount);
                break;
            case DailyLoginRewardItem.DailyLoginRewardType.Chest:
                HomeUiManager.instance.GetChest(rewardItem[index].rewardID, rewardItem[index].amount);
                break;
            default:
                break;
        }
    }

    private void OnDisable()
    {
        // Puts slot 0 back to the unclaimed look of half alpha with its animation hidden.
        rewardAnim[0].SetActive(false);
        rewardGroup[0].alpha = 0.5f;
    }

    private void Setup()
    {
        for (int i = 0; i < instanceDailyData.Length; i++)
        {
            if(dailyLoginName == instanceDailyData[i].dailyLogName)
            {
                for(int j = 0; j < instanceDailyData[i].showPerPanel;j++)
                {
                    // For j = 0 this writes "Day 1", and a reward named Gold with amount 100 shows
                    // as "Gold" over "x100"; every panel array needs at least showPerPanel
                    // entries.
                    dayText[j].text = "Day " + (j + 1);
                    item[j].sprite = instanceDailyData[i].dailyLoginRewardItem[j].rewardSprite;
                    itemRewardText[j].text = instanceDailyData[i].dailyLoginRewardItem[j].rewardName + "\nx" + instanceDailyData[i].dailyLoginRewardItem[j].amount;
                    // This is assigned inside the inner loop, so the banner stays unchanged when
                    // showPerPanel is 0.
                    banner.sprite = instanceDailyData[i].banner;
                }
            }
        }
    }
}
