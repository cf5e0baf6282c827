using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The N home screen: its panels, the currencies it shows, and the rewards it grants into SaveDataManagerN's data.
/// </summary>
public class HomeUiManager : MonoBehaviour
{
    public static HomeUiManager instance { get; private set; }

    public Color sufficientColor = Color.white;
    public Color insufficientColor = Color.red;

    [Header("Currencies")]
    [SerializeField] private Text goldText;
    [SerializeField] private Text soulText;
    [SerializeField] private Text diamondText;

    [Header("Chests")]
    [Tooltip("Loot list of the throne-room chest")]
    [SerializeField] private string chestLootListId;
    [Tooltip("Loot list of each summoner's daily chest")]
    [SerializeField] private string[] dailyChestLootListIds;
    [Tooltip("Loot list of the Christmas gift")]
    [SerializeField] private string christmasLootListId;
    [SerializeField] private GameObject chestAdsPanel;

    [Header("News")]
    public GameObject newsDescriptionPanel;
    public GameObject arenaDescriptionPanel;

    [Header("Stamina")]
    [SerializeField] private GameObject outOfStaminaPanel;
    [SerializeField] private Text outOfStaminaText;

    [Header("Arena")]
    public Text battlePointText;
    public Text dayLeft;
    public Text rankLevel;
    public Text summonerName;

    [Header("Stage")]
    [SerializeField] private LoadScene loadScene;

    /// <summary>
    /// Read from the database each time, as the server's stamina replaces the database's entries.
    /// </summary>
    public StaminaN arenaStamina
    {
        get { return StaminaDatabase.instance.GetStamina("ARENA_STAMINA"); }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdateCurrencyTexts();
    }

    private void UpdateCurrencyTexts()
    {
        SaveDataN _saveData = SaveDataManagerN.instance.saveData;
        goldText.text = _saveData.gold.ToString();
        soulText.text = _saveData.soul.ToString();
        diamondText.text = _saveData.diamond.ToString();
    }

    /// <summary>
    /// Shows the new totals and sends them to the server.
    /// </summary>
    private void CurrencyChanged()
    {
        UpdateCurrencyTexts();
        SQLManagerN.instance.UpdatePlayerCurrencyCorou();
    }

    public void GetGold(int _amount)
    {
        SaveDataManagerN.instance.saveData.gold += _amount;
        CurrencyChanged();
    }

    public void GetSoul(int _amount)
    {
        SaveDataManagerN.instance.saveData.soul += _amount;
        CurrencyChanged();
    }

    public void GetDiamond(int _amount)
    {
        SaveDataManagerN.instance.saveData.diamond += _amount;
        CurrencyChanged();
    }

    /// <summary>
    /// Grants cards from the custom loot list that LootListDatabaseN.SetCustomLootList set just before.
    /// </summary>
    public void GetMinionORSummoner(int _amount)
    {
        RollLootsManager.instance.RandomiseSummonerAndMinionLootStacked(LootListDatabaseN.instance.customLootList, _amount);
    }

    /// <summary>
    /// Opens the chest _amount times: each gives its loot list's gold, soul and three cards.
    /// </summary>
    public void GetChest(string _lootListId, int _amount)
    {
        LootListN _lootList = LootListDatabaseN.instance.GetLootList(_lootListId);
        for (int i = 0; i < _amount; i++)
        {
            RollLootsManager.instance.RandomiseGoldLoot(_lootList.goldMinAmount, _lootList.goldMaxAmount, 1);
            RollLootsManager.instance.RandomiseSoulLoot(_lootList.soulMinAmount, _lootList.soulMaxAmount, 1);
            RollLootsManager.instance.RandomiseSummonerAndMinionLootStacked(_lootList, 3);
        }
        CurrencyChanged();
    }

    public void BtnGetChestReward()
    {
        GetChest(chestLootListId, 1);
    }

    public void BtnGetDailyChestReward(int _index)
    {
        GetChest(dailyChestLootListIds[_index], 1);
    }

    public void OpenChestAdsPanel(Text _timerText)
    {
        chestAdsPanel.SetActive(true);
        chestAdsPanel.GetComponent<ChestAdsPanel>().SetTimerText(_timerText);
    }

    public void OpenNewsDescriptionPanel()
    {
        newsDescriptionPanel.SetActive(true);
    }

    public void OpenNewsArenaDescriptionPanel()
    {
        arenaDescriptionPanel.SetActive(true);
    }

    public void RedeemChristmas()
    {
        GetChest(christmasLootListId, 1);
    }

    public void ShowOutOfStaminaPanel(string _staminaId)
    {
        outOfStaminaPanel.SetActive(true);
        StaminaN _stamina = StaminaDatabase.instance.GetStamina(_staminaId);
        outOfStaminaText.text = _stamina.GetCurrentStamina() + "/" + _stamina.maxStamina;
    }

    public void SelectWorld(int _world)
    {
        SaveDataManagerN.instance.saveData.battleWorldChosen = _world;
    }

    public void SelectSummoner(string _summonerId)
    {
        SaveDataManagerN.instance.saveData.summonerChosen = _summonerId;
    }

    /// <summary>
    /// An empty id leaves the support slot empty.
    /// </summary>
    public void SelectSupport1(string _summonerId)
    {
        SaveDataManagerN.instance.saveData.support1Chosen = _summonerId;
    }

    /// <summary>
    /// Every opening resets the difficulty to easy.
    /// </summary>
    public void OpenMatchPanel(StageDetails _detail)
    {
        Statics.selectedStageDetail = _detail;
        Statics.chosenStageDifficulty = Difficulty.easy;
    }

    public void ChangeDifficulty(int _difficulty)
    {
        Statics.chosenStageDifficulty = (Difficulty)_difficulty;
    }

    /// <summary>
    /// A match costs 3, 5 or 7 world stamina by difficulty, as a retry does; it hands gameplayN the stage's
    /// loot list of that difficulty.
    /// </summary>
    public void StartMatch()
    {
        StaminaN _stamina = StaminaDatabase.instance.GetStamina("WORLD_STAMINA");
        int _cost = 3 + 2 * (int)Statics.chosenStageDifficulty;
        if (_stamina.GetCurrentStamina() < _cost)
        {
            ShowOutOfStaminaPanel("WORLD_STAMINA");
            return;
        }
        _stamina.UseStamina(_cost);
        SQLManagerN.instance.UpdateStaminaCorou();

        StageDetails _detail = Statics.selectedStageDetail;
        string[] _lootListIds = { _detail.easyLootListId, _detail.normalLootListId, _detail.hardLootListId };
        LootListDatabaseN.instance.SetCurrentStageLootList(LootListDatabaseN.instance.GetLootList(_lootListIds[(int)Statics.chosenStageDifficulty]));
        loadScene.SetSceneToLoadName("gameplayN");
        loadScene.StartLoadSceneSequence();
    }
}
