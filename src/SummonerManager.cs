/*
 * Holds the summoner list as a persistent singleton and fills it during scene initialization,
 * either from the save file or by unlocking everything. InitializeAsyncRoutine picks the path from
 * the save manager's unlock-all setting and calls InitEnd once it finishes within the same frame.
 * Both paths initialize each summoner with its index before applying data, so a summoner's id
 * equals its position in summonerList, which GetSummonerWithId relies on.
 */
using System;
using System.Collections;
using UnityEngine;

public class SummonerManager : SceneCoreObject
{
    public static SummonerManager singleton;

    public Summoner[] summonerList = new Summoner[26];

    public int summonerMaxLevel = 10;
    public int minionMaxLevel = 10;
    public int skillMaxLevel = 10;

    private void Awake()
    {
        InitialiseSingleton();
    }

    protected override IEnumerator InitializeAsyncRoutine()
    {
        if (!SaveDataManager.singleton.GetUnlockAll())
            ReadSummonerDataFromSaveFile();
        else
            UnlockAllSummoners();

        InitEnd();

        yield break;
    }

    private void InitialiseSingleton()
    {
        // The first instance becomes the singleton and later copies destroy themselves.
        // DontDestroyOnLoad is applied only to a root object, since Unity keeps only root objects
        // across scene loads.
        if (singleton == null)
        {
            singleton = this;
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void ReadSummonerDataFromSaveFile()
    {
        SummonerData[] _summonerData = SaveDataManager.singleton.saveData.summonerData;
        // Only as many summoners as the save file has entries are set up, and all of them are
        // initialized before any applies its saved data.
        for (int i = 0; i < _summonerData.Length; ++i)
        {
            summonerList[i].Initialize(i);
        }

        for (int i = 0; i < _summonerData.Length; ++i)
        {
            summonerList[i].ApplyNewSummonerData();
        }

        EnhancementData[] _enhanceData = SaveDataManager.singleton.saveData.enhancementData;
        // Only the first four enhancement entries are read; locked ones keep their current state
        // in the holder.
        for (int i = 0; i < 4; i++)
        {
            if (_enhanceData[i].unLocked)
            {
                EquippedEnhancementHolder.instance.enhancements[i].isUnlocked = true;
                EquippedEnhancementHolder.instance.enhancements[i].currentPieces = _enhanceData[i].totalPieces;
                EquippedEnhancementHolder.instance.enhancements[i].SetLevel(_enhanceData[i].level);
            }
            else if (SaveDataManager.singleton.GetUnlockAll())
            {
                EquippedEnhancementHolder.instance.enhancements[i].isUnlocked = true;
                EquippedEnhancementHolder.instance.enhancements[i].currentPieces = 999;
                EquippedEnhancementHolder.instance.enhancements[i].SetLevel(1);
            }
        }
    }

    private void UnlockAllSummoners()
    {
        SaveData _saveData = SaveDataManager.singleton.saveData;
        SummonerData[] _summonerData = _saveData.summonerData;
        for (int i = 0; i < _summonerData.Length; ++i)
        {
            summonerList[i].Initialize(i);
        }

        for (int i = 0; i < _summonerData.Length; ++i)
        {
            //Summoner Part
            summonerList[i].unlocked = true;
            // Every summoner is raised to level 5 with 500 cards. Each of its up to four skills
            // and its three minions are unlocked and levelled the same way.
            summonerList[i].SetLevel(5);
            summonerList[i].totalCard = 500;

            //Skill Part
            for (int j = 0; j < 4; j++)
            {
                if (AllSummonerSkillHolder.instance.GetSkillFromSummoner(i, j) != null)
                {
                    AllSummonerSkillHolder.instance.GetSkillFromSummoner(i, j).unlocked = true;
                    AllSummonerSkillHolder.instance.GetSkillFromSummoner(i, j).ForceLevelUp(5);
                }

                //Minion Part
                if (j < 3)
                {
                    summonerList[i].minion[j].unlocked = true;
                    summonerList[i].minion[j].totalPieces = 500;

                    summonerList[i].minion[j].SetLevel(5);
                }
            }

            //Add some starttime so that summoner is producing minion/skill card
            _saveData.summonerData[i].startTime = new DateTimeData(DateTime.Now.ToUniversalTime().AddHours(-3));

            summonerList[i].UpdateSummonerData();
        }

        EnhancementData[] _enhanceData = _saveData.enhancementData;
        // Enhancements are written both to the live holder and to the save data, which SaveFile
        // then writes out so the unlocked state persists.
        for (int i = 0; i < _enhanceData.Length; i++)
        {
            EquippedEnhancementHolder.instance.enhancements[i].isUnlocked = true;
            EquippedEnhancementHolder.instance.enhancements[i].currentPieces = 500;
            EquippedEnhancementHolder.instance.enhancements[i].SetLevel(5);

            _enhanceData[i].unLocked = true;
            _enhanceData[i].totalPieces = 500;
            _enhanceData[i].level = 5;
        }

        SaveDataManager.singleton.SaveFile();
    }

    public Summoner GetSummonerWithId(int _summonerId)
    {
        return summonerList[_summonerId];
    }
}
