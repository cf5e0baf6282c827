/*
 * Holds the single SaveDataN instance that other managers read through SaveDataManagerN.instance.
 * SaveDataN groups currencies, selections, quest state and per-world stage progress. Every field
 * has a default, so a freshly constructed object already represents a new player.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveDataManagerN : MonoBehaviour
{
    public static SaveDataManagerN instance
    {
        get;
        private set;
    }
    
    public SaveDataN saveData;
    
    /// <summary>
    /// First instance wins and later copies are destroyed. It persists across scenes only when it
    /// has no parent.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}


/// <summary>
/// Marked serializable so its public fields can be saved and loaded.
/// </summary>
[System.Serializable]
public class SaveDataN
{
    public string summonerChosen;
    public string support1Chosen;
    public string support2Chosen;
    public int throneRoomChosen;
    public int battleWorldChosen;
    public string arenaSummonerChosen;
    public int arenaRank = 0;
    public int pointsAccumulated = 0;
    public bool chest1Claimed;
    public bool chest2Claimed;


    /// <summary>
    /// New saves start with 1 of each currency rather than 0.
    /// </summary>
    public int diamond = 1;
    public int soul = 1;
    public int gold = 1;
    /// <summary>
    /// All five worlds start unlocked.
    /// </summary>
    public bool[] worldUnlocked = new bool[] {true, true, true, true, true};
    /// <summary>
    /// Stamped with the current UTC time when the object is constructed.
    /// </summary>
    public DateTimeData saveTime = new DateTimeData(System.DateTime.Now.ToUniversalTime());

    public List<ActiveQuestSaveData> activeQuestSaveDatas = new List<ActiveQuestSaveData>();
    public DateTimeData lastRefreshedDate = new DateTimeData();


    /// <summary>
    /// Each world keeps seven parallel per-stage arrays with one index per stage. Underworld has 7
    /// stages, hellfire 9, and earth, freeze and celestial 8 each, so the same stage index must be
    /// used across a world's arrays.
    /// </summary>
    public bool[] underworldStageCompleted = new bool[7];
    public bool[] underworldStageIsNext = new bool[7];
    public bool[] underworldStageMediumUnlocked = new bool[7];
    public bool[] underworldStageHardUnlocked = new bool[7];
    public int[] underworldStageStarEasy = new int[7];
    public int[] underworldStageStarNormal = new int[7];
    public int[] underworldStageStarHard = new int[7];

    public bool[] hellfireStageCompleted = new bool[9];
    public bool[] hellfireStageIsNext = new bool[9];
    public bool[] hellfireStageMediumUnlocked = new bool[9];
    public bool[] hellfireStageHardUnlocked = new bool[9];
    public int[] hellfireStageStarEasy = new int[9];
    public int[] hellfireStageStarNormal = new int[9];
    public int[] hellfireStageStarHard = new int[9];

    public bool[] earthStageCompleted = new bool[8];
    public bool[] earthStageIsNext = new bool[8];
    public bool[] earthStageMediumUnlocked = new bool[8];
    public bool[] earthStageHardUnlocked = new bool[8];
    public int[] earthStageStarEasy = new int[8];
    public int[] earthStageStarNormal = new int[8];
    public int[] earthStageStarHard = new int[8];

    public bool[] freezeStageCompleted = new bool[8];
    public bool[] freezeStageIsNext = new bool[8];
    public bool[] freezeStageMediumUnlocked = new bool[8];
    public bool[] freezeStageHardUnlocked = new bool[8];
    public int[] freezeStageStarEasy = new int[8];
    public int[] freezeStageStarNormal = new int[8];
    public int[] freezeStageStarHard = new int[8];

    public bool[] celestialStageCompleted = new bool[8];
    public bool[] celestialStageIsNext = new bool[8];
    public bool[] celestialStageMediumUnlocked = new bool[8];
    public bool[] celestialStageHardUnlocked = new bool[8];
    public int[] celestialStageStarEasy = new int[8];
    public int[] celestialStageStarNormal = new int[8];
    public int[] celestialStageStarHard = new int[8];

    public bool firstTimeCompleteAll = true;
}

[System.Serializable]
public class SummonerSaveDataN
{
    public int summonerLevel;

    /// <summary>
    /// Sized for three minions and four skills per summoner.
    /// </summary>
    public int[] minionLevels = new int[3];
    public int[] skillLevels = new int[4];
}
