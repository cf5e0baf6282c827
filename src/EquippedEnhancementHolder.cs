using UnityEngine;

/// <summary>
/// Keeps every power-up and each character's equipped pair for the whole session.
/// </summary>
public class EquippedEnhancementHolder : MonoBehaviour
{
    public Enhancement[] enhancements;

    //This is data for all player owned summoners' equipped enhancements
    public SummonerEquippedEnhancement[] allSummonerEquippedEnhancements;

    public static EquippedEnhancementHolder instance { get; private set; }

    private void Awake()
    {
        InitialiseSingleton();
    }

    private void Start()
    {
        Initialise();
    }

    //To make sure this data is not affected by scene transition
    private void InitialiseSingleton()
    {
        // The first copy survives scene loads. A copy created when a scene is reloaded is
        // destroyed, so equipped state loaded earlier is not replaced by fresh inspector data.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds equipped slots from save data. -1 means empty, and any other id is an index into
    /// enhancements. Save data needs at least one entry per character in
    /// allSummonerEquippedEnhancements.
    /// </summary>
    private void Initialise()
    {
        for (int i = 0; i < allSummonerEquippedEnhancements.Length; i++)
        {
            if (SaveDataManager.singleton.saveData.summonerEquippedEnhancement[i].slot1EnhancementId != -1)
                allSummonerEquippedEnhancements[i].SetEquippedEnhancement(enhancements[SaveDataManager.singleton.saveData.summonerEquippedEnhancement[i].slot1EnhancementId], 0);
            if(SaveDataManager.singleton.saveData.summonerEquippedEnhancement[i].slot2EnhancementId != -1)
                allSummonerEquippedEnhancements[i].SetEquippedEnhancement(enhancements[SaveDataManager.singleton.saveData.summonerEquippedEnhancement[i].slot2EnhancementId], 1);
        }
    }

    /// For access within player scripts. Summoner index for getting the correct equipped summoner data, Slot index for getting correct slot
    public Enhancement GetEquippedEnhancement(int _summonerIndex, int _enhancementIndex)
    {
        return allSummonerEquippedEnhancements[_summonerIndex].GetEquippedEnhancement(_enhancementIndex);
    }
}

/// <summary>
/// One character's equipped power-ups. The UI reads and writes indices 0 and 1, so the array needs
/// at least two elements.
/// </summary>
[System.Serializable]
public class SummonerEquippedEnhancement
{
    public Enhancement[] equippedEnhancement;

    public Enhancement GetEquippedEnhancement(int _index)
    {
        return equippedEnhancement[_index];
    }

    public void SetEquippedEnhancement(Enhancement _enhancement, int _index)
    {
        equippedEnhancement[_index] = _enhancement;
    }
}
