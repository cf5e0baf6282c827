/*
 * Runs one summoner's timed gold reward, or a chest, on the home screen. On enable it sets
 * readyTime from the saved start time plus RewardManager's hour and minute counts. Update then
 * counts down against server time and swaps the timer text for the gold graphic once that moment
 * passes. Tapping ready gold adds the level-scaled amount to the save, spawns a pooled gold popup,
 * restarts the countdown from now and saves the file. Chest taps go straight to RewardManager.
 * Nothing counts down or pays out while server time is unavailable, and the tutorial skips the
 * timer.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RewardObjectBehaviour : MonoBehaviour
{
    // To know which player's reward holder this is
    [SerializeField]
    private int summonerId;
    // The ui object where the timer will be placed
    [SerializeField]
    private Transform textObject;
    // GoldCoin like background
    [SerializeField]
    private GameObject goldObject;

    [SerializeField]
    private int baseGoldAmount;
    [SerializeField]
    private int goldInc;
    [SerializeField]
    private bool isChest;


    [SerializeField]
    public Text timerText;

    /// <summary>
    /// Set by Update when the countdown ends or by ReadyReward, and cleared when the gold is
    /// tapped.
    /// </summary>
    public bool rewardReady { get; set; }

    // The time at which the summoner's gold reward becomes ready
    private DateTime readyTime;
    /// <summary>
    /// readyTime and goldPool are only set here for a non-chest outside the tutorial. In the
    /// tutorial, goldPool comes only from ReadyReward.
    /// </summary>
    public void OnEnable()
    {
        if (!RewardManager.singleton.canGetServerTime)
        {
            timerText.text = "????";
            return;
        }
        if (!isChest && !SummonerUIManager.singleton.isTutorial)
        {
            readyTime = RewardManager.singleton.GetAdvanceTime(SaveDataManager.singleton.saveData.summonerData[summonerId].startTime.ToSystemTime(), RewardManager.singleton.summonerHourCount, RewardManager.singleton.summonerMinCount);
            goldPool = UIPoolManager.singleton.GetPool("Gold");
        }
    }
    UIPool goldPool;
    private void Update()
    {
        if (SummonerUIManager.singleton.isTutorial)
        {
            return;
        }
        if (!RewardManager.singleton.canGetServerTime)
        {
            return;
        }
        if (!isChest)
        {
            // If rewards not ready, update the timer
            if (!rewardReady)
            {
                // Only the hour, minute and second parts of the remaining span are compared, so
                // the gold appears once all three are zero or negative.
                TimeSpan diffTime = readyTime - ServerTimeGetter.singleton.GetCurrentDateTime();

                if (diffTime.Hours <= 0 && diffTime.Minutes <= 0 && diffTime.Seconds <= 0)
                {
                    goldObject.SetActive(true);
                    textObject.gameObject.SetActive(false);
                    rewardReady = true;
                }
                else
                {
                    // Keep on updating timer text
                    if (!textObject.gameObject.activeInHierarchy)
                    {
                        textObject.gameObject.SetActive(true);
                    }

                    // Minutes round up so the display never reads 0:00 while seconds remain. For
                    // example, 1 h 59 min 30 s gives 1:60, which carries to 2:00, and 20 s left
                    // shows 0:01.
                    int hours = diffTime.Hours;
                    int min = diffTime.Minutes;
                    min += 1;
                    if (min >= 60)
                    {
                        min -= 60;
                        hours++;
                    }
                    string timerString = hours.ToString() + ":" + min.ToString("00");
                    timerText.text = timerString;
                }
            }
            else if (!goldObject.activeInHierarchy)
            {
                // If reward ready, activate reward object
                goldObject.SetActive(true);
            }
        }
    }

    public void ReadyReward()
    {
        goldPool = UIPoolManager.singleton.GetPool("Gold");
        goldObject.SetActive(true);
        textObject.gameObject.SetActive(false);
        rewardReady = true;
    }

    // When player tab on this object
    public void OnTab()
    {
        if (!RewardManager.singleton.canGetServerTime)
        {
            return;
        }
        if (!isChest)
        {
            // If rewards ready, pop the gold up
            if (rewardReady)
            {
                goldObject.SetActive(false);
                textObject.gameObject.SetActive(true);
                rewardReady = false;
                // The reward grows linearly from level 1. With base 10, increment 5 and level 3
                // this gives 10 + 2 × 5 = 20.
                int goldToTapOff = baseGoldAmount + (SaveDataManager.singleton.saveData.summonerData[summonerId].currentLevel - 1) * goldInc;
                SaveDataManager.singleton.saveData.totalGold += goldToTapOff;
                // The popup is placed by converting this object's world position onto an 800 by
                // 1280 canvas.
                RewardObject reward = (RewardObject)goldPool.SpawnUIObjectAndReturn(UsefulFunction.WorldPosToCanvasPos(transform.position, new Vector2(800, 1280)));
                reward.Activate(goldToTapOff, false);
                // The countdown restarts from the current server time, not the old readyTime, so
                // time spent waiting before the tap is not carried over.
                SaveDataManager.singleton.saveData.summonerData[summonerId].startTime.FromSystemTime(ServerTimeGetter.singleton.GetCurrentDateTime());
                readyTime = RewardManager.singleton.GetAdvanceTime(SaveDataManager.singleton.saveData.summonerData[summonerId].startTime.ToSystemTime(), RewardManager.singleton.summonerHourCount, RewardManager.singleton.summonerMinCount);

                if (SummonerUIManager.singleton.isTutorial)
                {
                    Home2TutorialManager.singleton.DisableGoldArrow();
                }
                // Index 4 is hard-wired as this quest; the guard checks the list has at least
                // five entries.
                if (SaveDataManager.singleton.saveData.activeQuestSaveDatas.Count > 4)
                {
                    SaveDataManager.singleton.saveData.activeQuestSaveDatas[4].currentCount
                        += 1;
                }

                SaveDataManager.singleton.SaveFile();
            }
        }
        else
        {
            if (!SummonerUIManager.singleton.isTutorial)
            {
                RewardManager.singleton.GetRewardAndCountDown();
            }
            else
            {
                RewardManager.singleton.GetTutorialRewardAndCountDown();
            }
        }
    }
}
