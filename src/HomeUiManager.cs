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
    [Tooltip("Each world's stage buttons, in the order of its Stage_* catalogue")]
    [SerializeField] private StageDetails[] underworldStages;
    [SerializeField] private StageDetails[] hellfireStages;
    [SerializeField] private StageDetails[] earthStages;
    [SerializeField] private StageDetails[] freezeStages;
    [SerializeField] private StageDetails[] celestialStages;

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

    /// <summary>
    /// Back from a won gameplayN, the stage is recorded and sent (an event's stage is in no world, as the classic
    /// home's event battles are not), and so is the currency the win screen added to the save.
    /// </summary>
    private void Start()
    {
        ShowStageProgress();
        if (Statics.wonMatch)
        {
            Statics.wonMatch = false;
            if (!Statics.selectedStageDetail.eventStage)
            {
                SaveWonStage();
                ShowStageProgress();
                SQLManagerN.instance.UpdateStageCorou();
            }
            SQLManagerN.instance.UpdatePlayerCurrencyCorou();
        }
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

    /// <summary>
    /// A world's stage buttons and its arrays in the save: completed, next, normal unlocked and hard unlocked; the
    /// stars of easy, normal and hard.
    /// </summary>
    private StageDetails[] GetWorldStages(int _world, out bool[][] _flags, out int[][] _stars)
    {
        SaveDataN s = SaveDataManagerN.instance.saveData;
        switch (_world)
        {
            case 0:
                _flags = new[] { s.underworldStageCompleted, s.underworldStageIsNext, s.underworldStageMediumUnlocked, s.underworldStageHardUnlocked };
                _stars = new[] { s.underworldStageStarEasy, s.underworldStageStarNormal, s.underworldStageStarHard };
                return underworldStages;
            case 1:
                _flags = new[] { s.hellfireStageCompleted, s.hellfireStageIsNext, s.hellfireStageMediumUnlocked, s.hellfireStageHardUnlocked };
                _stars = new[] { s.hellfireStageStarEasy, s.hellfireStageStarNormal, s.hellfireStageStarHard };
                return hellfireStages;
            case 2:
                _flags = new[] { s.earthStageCompleted, s.earthStageIsNext, s.earthStageMediumUnlocked, s.earthStageHardUnlocked };
                _stars = new[] { s.earthStageStarEasy, s.earthStageStarNormal, s.earthStageStarHard };
                return earthStages;
            case 3:
                _flags = new[] { s.freezeStageCompleted, s.freezeStageIsNext, s.freezeStageMediumUnlocked, s.freezeStageHardUnlocked };
                _stars = new[] { s.freezeStageStarEasy, s.freezeStageStarNormal, s.freezeStageStarHard };
                return freezeStages;
            default:
                _flags = new[] { s.celestialStageCompleted, s.celestialStageIsNext, s.celestialStageMediumUnlocked, s.celestialStageHardUnlocked };
                _stars = new[] { s.celestialStageStarEasy, s.celestialStageStarNormal, s.celestialStageStarHard };
                return celestialStages;
        }
    }

    /// <summary>
    /// Gives every stage button its progress from the save; a button shows it when its world's panel opens.
    /// </summary>
    private void ShowStageProgress()
    {
        for (int w = 0; w < 5; w++)
        {
            bool[][] _flags;
            int[][] _stars;
            StageDetails[] _stages = GetWorldStages(w, out _flags, out _stars);
            for (int i = 0; i < _stages.Length; i++)
            {
                _stages[i].completed = _flags[0][i];
                _stages[i].isNext = _flags[1][i];
                _stages[i].mediumUnlocked = _flags[2][i];
                _stages[i].hardUnlocked = _flags[3][i];
                _stages[i].highestStarEasy = _stars[0][i];
                _stages[i].highestStarMedium = _stars[1][i];
                _stages[i].highestStarHard = _stars[2][i];
            }
        }
    }

    /// <summary>
    /// Records the won stage as the classic home does: its difficulty keeps the best stars and unlocks the next
    /// difficulty; a first win completes the stage, and its button unlocks the next stages (SaveNextStageAfterWon).
    /// </summary>
    private void SaveWonStage()
    {
        bool[][] _flags;
        int[][] _stars;
        int _index = Statics.selectedStageDetail.indexInWorld;
        StageDetails _stage = GetWorldStages(SaveDataManagerN.instance.saveData.battleWorldChosen, out _flags, out _stars)[_index];
        int _difficulty = (int)Statics.chosenStageDifficulty;
        if (Statics.starRewardedForMatch > _stars[_difficulty][_index])
        {
            _stars[_difficulty][_index] = Statics.starRewardedForMatch;
        }
        if (_difficulty < 2)
        {
            _flags[2 + _difficulty][_index] = true;
        }
        if (!_flags[0][_index])
        {
            _flags[0][_index] = true;
            _flags[1][_index] = false;
            _stage.Completed();
            _stage.UnlockNext();
        }
    }

    /// <summary>
    /// Marks the stage at _index as the next one in the world of the last battle.
    /// </summary>
    public void SaveNextStageAfterWon(int _index)
    {
        bool[][] _flags;
        int[][] _stars;
        GetWorldStages(SaveDataManagerN.instance.saveData.battleWorldChosen, out _flags, out _stars);
        _flags[1][_index] = true;
    }

    /// <summary>
    /// Unlocks the world after the one of the last battle; the last world unlocks nothing.
    /// </summary>
    public void WorldCompleted()
    {
        SaveDataN _saveData = SaveDataManagerN.instance.saveData;
        if (_saveData.battleWorldChosen + 1 < _saveData.worldUnlocked.Length)
        {
            _saveData.worldUnlocked[_saveData.battleWorldChosen + 1] = true;
        }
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

    public void SelectSupport2(string _summonerId)
    {
        SaveDataManagerN.instance.saveData.support2Chosen = _summonerId;
    }

    public void SelectArenaSummoner(string _summonerId)
    {
        SaveDataManagerN.instance.saveData.arenaSummonerChosen = _summonerId;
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
    /// A match costs 3, 5 or 7 world stamina by difficulty, as a retry does; it hands gameplayN (an event stage:
    /// the scene it names) the stage's loot list of that difficulty.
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
        loadScene.SetSceneToLoadName(_detail.eventStage ? _detail.stageSceneName : "gameplayN");
        loadScene.StartLoadSceneSequence();
    }
}
