/*
 * Runs the home-scene menus: the throne-room home screen, the world map and stage detail panel,
 * the summoner list, detail and status panels, sub-summoner slot pickers, the daily quest panel
 * and the cny event room. On Start it copies progress from SaveDataManager's saveData into scene
 * arrays and StageDetails objects. It then reads the SelectedStage singleton to tell a won battle,
 * a lost battle, an event return or a plain launch apart, and opens the matching screen. Player
 * choices go back into saveData and SelectedStage, which StartMatch and StartCnyBattle hand to the
 * scene loader. Most open and close methods also report a MenuState to BackButtonManager, so each
 * panel change pairs with the state its close method restores.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System;

/// <summary>
/// Holds Inspector-wired references for every menu; parallel arrays such as worldIconsImage,
/// worldCastles, worldStaminaIcons, staminaIcons, worldCards, worldPaths and worldNames are all
/// indexed by the same world number, so they must be set up in the same order.
/// </summary>
public class MenuUiManager : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance whose Awake runs; a later instance neither replaces it nor is
	/// removed.
	/// </summary>
	public static MenuUiManager singleton { get; private set; }
	/// <summary>
	/// Given a scene name by StartMatch or StartCnyBattle, then told to start loading.
	/// </summary>
	[SerializeField] private LoadScene loadScene;
	[SerializeField] private GameObject outOfStaminaPanel;
	[SerializeField] private GameObject cnyOutOfStaminaPanel;


	[Header("Main Screen")]
	[SerializeField] private GameObject mainUiParent;
	[SerializeField] private GameObject navigationButtonsUiParent;
	[SerializeField] private GameObject settingsButton;
	[SerializeField] private GameObject settingsUiParent;
	[SerializeField] private GameObject shopUiParent;
	[SerializeField] private GameObject quitUiParent;

	[Header("Events")]
	[SerializeField] private GameObject eventPanel;

	[Header("Summoner List From Home")]
	[SerializeField] private GameObject summonerListUiParent;
	[SerializeField] private GameObject summonerListPanel;
	[SerializeField] private Button[] summonerListButtons;
	[SerializeField] private Image[] summonerListIcons;

	[Header("Summoner Detail Ui")]
	[SerializeField] private GameObject summonerDetailPanel;
	[SerializeField] private Image summonerImage;
	[SerializeField] private Text summonerName;
	[SerializeField] private Image summonerEXPBar;
	[SerializeField] private Text summonerEXPBarText;
	[SerializeField] private Text summonerLevelText;
	[SerializeField] private Button[] minionButton;
	[SerializeField] private Image[] minionIcon;
	[SerializeField] private Text[] minionName;
	[SerializeField] private GameObject[] minionLock;
	[SerializeField] private Image[] minionProgress;
	[SerializeField] private Text[] minionProgressText;
	[SerializeField] private Localize summonerNameLocalize;
	[SerializeField] private Localize[] summonerMinionNameLocalize;
	/// <summary>
	/// Summoner shown on the detail and status panels; set by OpenSummonerDetail and used without a
	/// null check by UpgradeSummoner, UpdateSummonerAfterUpgrade and CloseSummonerStatus, so those
	/// need the detail panel to have been opened first.
	/// </summary>
	private Summoner currentlyViewedSummoner;

	[Header("Summoner Status Ui")]
	[SerializeField] private GameObject summonerStatusPanel;
	[SerializeField] private Image summonerImageFull;
	[SerializeField] private Text summonerNameFull;
	[SerializeField] private GameObject summonerDescription;
	[SerializeField] private Text summonerDescriptionText;
	[SerializeField] private Text hpText;
	[SerializeField] private Text hpRecoverText;
	[SerializeField] private Text hpRegenText;
	[SerializeField] private Text mpText;
	[SerializeField] private Text mpRecoverText;
	[SerializeField] private Text mpRegenText;
	[SerializeField] private Text addHpText;
	[SerializeField] private Text addHpRecoverText;
	[SerializeField] private Text addHpRegenText;
	[SerializeField] private Text addMpText;
	[SerializeField] private Text addMpRecoverText;
	[SerializeField] private Text addMpRegenText;
	[SerializeField] private Button summonerUpgradeButton;
	[SerializeField] private Text summonerUpgradeGoldValue;
	[SerializeField] private Localize summonerNameFullLocalize;
	[SerializeField] private Localize summonerDescLocalize;
	/// <summary>
	/// Inspector colour of the gold cost label, captured in Awake and put back whenever the player
	/// can afford the upgrade after the label was tinted red.
	/// </summary>
	private Color summonerUpgradeTextColor;

	[Header("Camera")]
	[SerializeField] private GameObject homeUiCamera;
	[SerializeField] private GameObject battleUiCamera;

	[Header("World")]
	[SerializeField] private GameObject world;
	[SerializeField] private Text worldNameText;
	[SerializeField] private Text nextStageNameText;
	[SerializeField] private GameObject worldCastlesHolder;
	[SerializeField] private GameObject[] worldCastles;
	[SerializeField] private GameObject[] worldCards;
	[SerializeField] private Image[] worldButtonsImage;
	[SerializeField] private Image[] worldIconsImage;
	/// <summary>
	/// Each entry is both the world title text and the term handed to worldNameLocalize by
	/// ActiveSelectedWorld.
	/// </summary>
	[SerializeField] private string[] worldNames;
	/// <summary>
	/// Mirror of saveData.worldUnlocked, loaded in CheckWorldState and updated alongside the save
	/// in WorldCompleted; entries 1 and 2 gate the left and right sub-summoner slots.
	/// </summary>
	[SerializeField] private bool[] isWorldUnlocked;
	[SerializeField] private GameObject[] worldPaths;
	[SerializeField] private Animator changeWorldFadeScreenEffect;
	[SerializeField] private GameObject[] worldStaminaIcons;
	[SerializeField] private Text staminaText;
	[SerializeField] private Text staminaRecoverTimeText;
	[SerializeField] private Localize worldNameLocalize;
	[SerializeField] private Localize nextStageNameLocalize;
	/// <summary>
	/// World currently shown on the map, loaded from saveData.worldChosen; it indexes every
	/// per-world array and the stamina lookups made each frame in Update.
	/// </summary>
	private int selectedWorld;

	[Header("World Stages")]
	[SerializeField] private StageDetails[] underworldStages;
	[SerializeField] private StageDetails[] hellfireStages;
	[SerializeField] private StageDetails[] earthStages;
	[SerializeField] private StageDetails[] freezeStages;
	[SerializeField] private StageDetails[] celestialStages;
	/// <summary>
	/// Stage whose detail panel is open; set by OpenMatchPanel and read by ChangeDifficulty and
	/// StartMatch, so those need OpenMatchPanel to have run first.
	/// </summary>
	private StageDetails selectedStageDetail;

	[Header("Stage Detail Panel")]
	[SerializeField] private GameObject recoverStaminaPanel;
	[SerializeField] private GameObject stageDetailPanel;
	[SerializeField] private Text stageNameText;
	[SerializeField] private Text stageDescriptionText;
	[SerializeField] private Image stageIconImage;
	[SerializeField] private Image[] bonusLootIconImages;
	[SerializeField] private Button easyButton;
	[SerializeField] private Button mediumButton;
	[SerializeField] private Button hardButton;
	[SerializeField] private Image easyButtonImage;
	[SerializeField] private Image mediumButtonImage;
	[SerializeField] private Image hardButtonImage;
	[SerializeField] private Sprite subSummonerEmpty;
	[SerializeField] private GameObject[] staminaIcons;
	[SerializeField] private Localize stageNameLocalize;
	[SerializeField] private Localize stageDescriptionLocalize;
	/// <summary>
	/// Star row on the detail panel; the first N entries are lit, where N is the best star rank
	/// stored for the chosen difficulty.
	/// </summary>
	[SerializeField] private Image[] starsImage;
	/// <summary>
	/// Shared by the world match panel and the cny match panel: 0 is easy, 1 medium, 2 hard,
	/// matching the button images and the skillLevel fields StartMatch picks from.
	/// </summary>
	private int selectedDifficulty;

	[Header("Main Summoner From Battle")]
	[SerializeField] private GameObject mainSummonerList;
	[SerializeField] private Button[] mainSummonerSelectionButtons;
	[SerializeField] private Image[] mainSummonerIcon;
	private Summoner selectedMainSummoner;

	[Header("Left Sub Summoner")]
	[SerializeField] private GameObject leftSubSummonerList;
	[SerializeField] private Button[] leftSubSummonerSelectionButtons;
	[SerializeField] private Button[] leftSubSummonerButton;
	[SerializeField] private Image[] leftSubSummonerIcon;
	[SerializeField] private Button[] leftSubSummonerModeButton;
	[SerializeField] private Text[] leftSubSummonerModeText;
	[SerializeField] private GameObject[] leftSubSummonerLocked;
	[SerializeField] private GameObject[] leftSubSummonerEmptyText;
	[SerializeField] private GameObject[] leftSubSummonerOffenseIcon;
	[SerializeField] private GameObject[] leftSubSummonerDefenseIcon;
	/// <summary>
	/// Null means the left slot is empty, which the save records as index 999.
	/// </summary>
	private Summoner selectedLeftSubSummoner;
	/// <summary>
	/// Start value only; both slot modes are reloaded from saveData.subSummonerInOffenseMode each
	/// time a match panel opens.
	/// </summary>
	private bool leftSubSummonerInOffense = true;

	[Header("Right Sub Summoner")]
	[SerializeField] private GameObject rightSubSummonerList;
	[SerializeField] private Button[] rightSubSummonerSelectionButtons;
	[SerializeField] private Button[] rightSubSummonerButton;
	[SerializeField] private Image[] rightSubSummonerIcon;
	[SerializeField] private Button[] rightSubSummonerModeButton;
	[SerializeField] private Text[] rightSubSummonerModeText;
	[SerializeField] private GameObject[] rightSubSummonerLocked;
	[SerializeField] private GameObject[] rightSubSummonerEmptyText;
	[SerializeField] private GameObject[] rightSubSummonerOffenseIcon;
	[SerializeField] private GameObject[] rightSubSummonerDefenseIcon;
	private Summoner selectedRightSubSummoner;
	private bool rightSubSummonerInOffense;

	[Header("Throne Room")]
	[SerializeField] private GameObject throneRoomSelectionUiPanel;
	[SerializeField] private GameObject throneRoomHolder;
	[SerializeField] private GameObject[] throneRooms;
	[SerializeField] private GameObject throneRoomButtonsUiParent;
	[SerializeField] private GameObject[] throneRoomButtons;
	[SerializeField] private Button[] selectThroneRoomButtons;
	/// <summary>
	/// Mirror of saveData.throneUnlocked from index 1 up; entry 0 and its button are never read
	/// from the save, so the first throne stays as set in the Inspector.
	/// </summary>
	[SerializeField] private bool[] isThroneUnlocked;
	[SerializeField] private ThroneSummoner[] throne0Summoners;
	[SerializeField] private ThroneSummoner[] throne1Summoners;
	[SerializeField] private ThroneSummoner[] throne2Summoners;
	[SerializeField] private ThroneSummoner[] throne3Summoners;
	/// <summary>
	/// Index into throneRooms and throneRoomButtons and the case chosen in
	/// ToggleThroneRoomSummoner; stored in saveData.throneChosen.
	/// </summary>
	private int selectedThroneRoom;

	[Header("First Time Clearance Reward")]
	[SerializeField] private GameObject rewardPanel;
	[SerializeField] private Text diamondAmount;
	/// <summary>
	/// Diamonds shown on the reward panel and held until ClaimFirstTimeClearanceReward grants them.
	/// </summary>
	private int givenDiamondAmount;

	[Header("Cny Event room")]
	[SerializeField] private GameObject cnyEventUiParent;
	[SerializeField] private GameObject cnyEventCastle;
	[SerializeField] private GameObject cnyMatchPanel;
	[SerializeField] private Image cnyEasyButtonImage;
	[SerializeField] private Image cnyMediumButtonImage;
	[SerializeField] private Image cnyHardButtonImage;
	[SerializeField] private Text cnyEnergyText;
	[SerializeField] private Text cnyEnergyTimerText;
	[SerializeField] private GameObject cnyStaminaRecoveryPanel;
	[SerializeField] private GameObject cnyShopPanel;
	[Header("Daily Quests")]
	[SerializeField] private GameObject questPanel;
	[SerializeField] private Transform questButtonHolder;
	[SerializeField] private GameObject questButtonPrefab;
	[SerializeField] private  Image questPointFiling;
	[SerializeField] private Image halfRateChestImage;
	[SerializeField] private Button halfRateChestButton;
	[SerializeField] private Image fullRateChestImage;
	[SerializeField] private Button fullRateChestButton;
	[SerializeField] private Text currentPointValueText;
	/// <summary>
	/// Filled once by SetupQuestButton; entry i displays active quest save slot i.
	/// </summary>
	private List<DailyQuestButton> questButtons = new List<DailyQuestButton>();
	


	/// <summary>
	/// Cached singletons assigned in Start by InitialiseData; any method using them must not run
	/// before Start.
	/// </summary>
	private SaveDataManager saveDataManager;
	private SelectedStage selectedStage;
	private PlayStamina playEnergy;
	private bool firstTimeCompleteAll = true;
	private bool firstTimeLoad = true;
	private int eventNotification = -1;
	private int worldNotification = -1;
	private bool firstTimeLoaded = false;

	/// <summary>
	/// Awake runs before Start, so singleton is in place before other scripts in the scene reach
	/// for it in their own Start.
	/// </summary>
	private void Awake()
	{
		InitialiseSingleton();
		// Keeps the label's original colour so the red shortfall tint can be undone later.
		summonerUpgradeTextColor = summonerUpgradeGoldValue.color;
	}

	// Start is called before the first frame update
	void Start()
	{
		// Must come first, since every later step reads saveDataManager, selectedStage or
		// playEnergy.
		InitialiseData();
		// New quests on the first home screen of each server day.
		if (saveDataManager.saveData.lastRefreshedDate.ToSystemTime().Date != ServerTimeGetter.singleton.GetCurrentDateTime().Date) DailyQuestManager.instance.SetupNewQuest();

		// Loads worlds, stages, thrones and the chosen world and throne before any branch below
		// activates objects by those indices.
		GetProgressionFromSaveFile();
		// SelectedStage carries flags across the scene load: StartMatch sets isBattle,
		// StartCnyBattle sets isEvent.
		if (selectedStage.isBattle)
		{
			if (selectedStage.wonStage)
			{
				// Records the win and saves before the map is drawn, so world icons and the
				// next-stage name already show the new progress.
				StatusCheckAfterFinishBattle();

				// If the win opened the reward panel, GiveFirstTimeClearanceReward has already set
				// MenuState.firstTimeReward, so the state is left alone here;
				// ClaimFirstTimeClearanceReward switches it to battle afterwards.
				if (BackButtonManager.instance.GetMenuState() != MenuState.firstTimeReward)
				{
					BackButtonManager.instance.ChangeMenuState(MenuState.battle);
				}
				// Same steps as OpenWorld, without its MenuState change, which the check above
				// already handled.
				mainUiParent.SetActive(false);
				InactiveSelectedThroneRoom();
				battleUiCamera.SetActive(true);
				homeUiCamera.SetActive(false);
				world.SetActive(true);
				InitialiseWorldIcons();
				ActiveSelectedWorld();
			}
			else
			{
				// After a loss the map opens with progress untouched.
				OpenWorld();
			}
			// Cleared so that a later load of this scene without a new battle falls to the
			// home-screen branch.
			selectedStage.isBattle = false;
		}

        else if (selectedStage.isEvent)
        {
			// Event 0 is the cny room: OpenEventPanel first hides the home UI and throne room,
			// then OpenCnyEventRoom hides the event list again and shows the room on the map
			// camera.
			if (selectedStage.selectedEvent == 0)
			{
				OpenEventPanel();
				OpenCnyEventRoom();
				selectedStage.isEvent = false;
			}

		}

		else
        {
			// Plain launch: the saved throne room and its buttons are shown.
			ActiveSelectedThroneRoom();
		}

		// Runs on every path so the summoner list buttons match the current unlocked flags.
		SetupSummonerListUi();
	}

	/// <summary>
	/// Both recovery timers are redrawn every frame; each helper blanks its text once that pool is
	/// full and then returns early on later frames.
	/// </summary>
	private void Update()
	{
		SetStaminaRecoverText();
		SetCnyEventStaminaRecoverText();
	}

	/// <summary>
	/// Keeps the first instance; a second MenuUiManager leaves singleton pointing at the first one.
	/// </summary>
	private void InitialiseSingleton()
	{
		if (singleton == null)
		{
			singleton = this;
		}
	}

	private void InitialiseData()
	{
		saveDataManager = SaveDataManager.singleton;
		selectedStage = SelectedStage.instance;
		playEnergy = PlayStamina.singleton;
	}

	/// <summary>
	/// Called only for a won battle. The save is written after the unlocks and the ending flag so
	/// both persist together, and selectedStage.Reset comes last because UnlockNewStageAfterWon
	/// still reads its world, stage, difficulty and star rank.
	/// </summary>
	private void StatusCheckAfterFinishBattle()
	{
		UnlockNewStageAfterWon();
		// Completing earth stage index 7 triggers the ending dialogue. The flag in the save makes
		// sure it plays once.
		if (saveDataManager.saveData.firstTimeCompleteAll == true && saveDataManager.saveData.earthStageCompleted[7] == true)
		{
			StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Ending", 1));
			firstTimeCompleteAll = false;
			// The save copy is the one the check above reads, so clearing it stops the ending from
			// starting again on later wins.
			saveDataManager.saveData.firstTimeCompleteAll = false;
		}

		saveDataManager.SaveFile();
		selectedStage.Reset();
	}

	/// <summary>
	/// Copies saved progress into the scene's StageDetails objects and world flags; each loop runs
	/// to the scene array length, so every save array it reads must be at least that long.
	/// </summary>
	private void CheckWorldState()
	{
		for (int i = 0; i < isWorldUnlocked.Length; i++)
		{
			isWorldUnlocked[i] = saveDataManager.saveData.worldUnlocked[i];
		}

		// The save names the medium record StarNormal; it fills highestStarMedium on the stage.
		for (int i = 0; i < underworldStages.Length; i++)
		{
			underworldStages[i].completed = saveDataManager.saveData.underworldStageCompleted[i];
			underworldStages[i].isNext = saveDataManager.saveData.underworldStageIsNext[i];
			underworldStages[i].mediumUnlocked = saveDataManager.saveData.underworldStageMediumUnlocked[i];
			underworldStages[i].hardUnlocked = saveDataManager.saveData.underworldStageHardUnlocked[i];
			underworldStages[i].highestStarEasy = saveDataManager.saveData.underworldStageStarEasy[i];
			underworldStages[i].highestStarMedium = saveDataManager.saveData.underworldStageStarNormal[i];
			underworldStages[i].highestStarHard = saveDataManager.saveData.underworldStageStarHard[i];
		}

		for (int i = 0; i < hellfireStages.Length; i++)
		{
			hellfireStages[i].completed = saveDataManager.saveData.hellfireStageCompleted[i];
			hellfireStages[i].isNext = saveDataManager.saveData.hellfireStageIsNext[i];
			hellfireStages[i].mediumUnlocked = saveDataManager.saveData.hellfireStageMediumUnlocked[i];
			hellfireStages[i].hardUnlocked = saveDataManager.saveData.hellfireStageHardUnlocked[i];
			hellfireStages[i].highestStarEasy = saveDataManager.saveData.hellfireStageStarEasy[i];
			hellfireStages[i].highestStarMedium = saveDataManager.saveData.hellfireStageStarNormal[i];
			hellfireStages[i].highestStarHard = saveDataManager.saveData.hellfireStageStarHard[i];
		}

		for (int i = 0; i < earthStages.Length; i++)
		{
			earthStages[i].completed = saveDataManager.saveData.earthStageCompleted[i];
			earthStages[i].isNext = saveDataManager.saveData.earthStageIsNext[i];
			earthStages[i].mediumUnlocked = saveDataManager.saveData.earthStageMediumUnlocked[i];
			earthStages[i].hardUnlocked = saveDataManager.saveData.earthStageHardUnlocked[i];
			earthStages[i].highestStarEasy = saveDataManager.saveData.earthStageStarEasy[i];
			earthStages[i].highestStarMedium = saveDataManager.saveData.earthStageStarNormal[i];
			earthStages[i].highestStarHard = saveDataManager.saveData.earthStageStarHard[i];
		}

		// Restores the world the player last had open on the map.
		selectedWorld = saveDataManager.saveData.worldChosen;
	}

	private void GetProgressionFromSaveFile()
	{
		// Starting at 1 leaves throne 0's flag and button as configured in the scene.
		for (int i = 1; i < selectThroneRoomButtons.Length; i++)
		{
			isThroneUnlocked[i] = saveDataManager.saveData.throneUnlocked[i];
			selectThroneRoomButtons[i].interactable = isThroneUnlocked[i];

		}

		// World and stage state must be loaded before Start's branches call InitialiseWorldIcons
		// or SetNextStageName.
		CheckWorldState();

		// Sets each throne summoner's unlocked flag before the chosen throne room is shown.
		CheckThroneSummonerState();
		selectedThroneRoom = saveDataManager.saveData.throneChosen;
		firstTimeLoad = false;
	}

	private void CheckThroneState()
    {
		
		CheckThroneSummonerState();
		selectedThroneRoom = saveDataManager.saveData.throneChosen;
	}

	/// <summary>
	/// Shows or hides only the models of unlocked summoners in the currently selected throne room;
	/// locked ones are not touched. Relies on the unlocked flags set by CheckThroneSummonerState,
	/// and an index outside 0 to 3 does nothing.
	/// </summary>
	private void ToggleThroneRoomSummoner(bool _active)
	{
		switch (selectedThroneRoom)
		{
			case 0:
				for (int i = 0; i < throne0Summoners.Length; i++)
				{
					if (throne0Summoners[i].unlocked)
					{
						throne0Summoners[i].modelObj.SetActive(_active);
					}
				}
				break;

			case 1:
				for (int i = 0; i < throne1Summoners.Length; i++)
				{
					if (throne1Summoners[i].unlocked)
					{
						throne1Summoners[i].modelObj.SetActive(_active);
					}
				}
				break;

			case 2:
				for (int i = 0; i < throne2Summoners.Length; i++)
				{
					if (throne2Summoners[i].unlocked)
					{
						throne2Summoners[i].modelObj.SetActive(_active);
					}
				}
				break;

			case 3:
				for (int i = 0; i < throne3Summoners.Length; i++)
				{
					if (throne3Summoners[i].unlocked)
					{
						throne3Summoners[i].modelObj.SetActive(_active);
					}
				}
				break;

		}
	}

	/// <summary>
	/// Undoes ActiveSelectedWorld for the current index; it must run before selectedWorld changes
	/// or the map closes, and returns the icon to the 0.5 grey used for unselected worlds.
	/// </summary>
	private void InactiveSelectedWorld()
	{
		worldIconsImage[selectedWorld].color = new Color(0.5f, 0.5f, 0.5f, 1f);
		worldCastles[selectedWorld].SetActive(false);
		worldStaminaIcons[selectedWorld].SetActive(false);
		staminaIcons[selectedWorld].SetActive(false);
	}

	/// <summary>
	/// Highlights selectedWorld: replays FlashBlack from its start on layer 0, brightens the icon,
	/// shows the stamina icons and castle, then refreshes the stamina count, the world title and
	/// the next-stage name.
	/// </summary>
	private void ActiveSelectedWorld()
	{
		changeWorldFadeScreenEffect.Play("FlashBlack", 0, 0f);
		worldIconsImage[selectedWorld].color = new Color(1f, 1f, 1f, 1f);
		worldStaminaIcons[selectedWorld].SetActive(true);
		staminaIcons[selectedWorld].SetActive(true);
		SetWorldStaminaText();
		worldCastles[selectedWorld].SetActive(true);
		worldNameText.text = worldNames[selectedWorld];
		worldNameLocalize.SetTerm(worldNameText.text);
		SetNextStageName();
	}

	/// <summary>
	/// Unlocked worlds get a visible, clickable (raycastTarget) but dimmed icon; locked ones are
	/// hidden and ignore clicks. ActiveSelectedWorld has to run afterwards to brighten the selected
	/// world.
	/// </summary>
	private void InitialiseWorldIcons()
	{
		for (int i = 0; i < worldIconsImage.Length; i++)
		{
			if (isWorldUnlocked[i] == true)
			{
				worldIconsImage[i].gameObject.SetActive(true);
				worldButtonsImage[i].raycastTarget = true;
				worldIconsImage[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			else
			{
				worldIconsImage[i].gameObject.SetActive(false);
				worldButtonsImage[i].raycastTarget = false;
			}
		}
	}

	/// <summary>
	/// Shows the first stage of the selected world whose isNext is set; the return skips the
	/// fallback. If no stage is flagged, or selectedWorld is outside 0 to 4, the text and term both
	/// become Completed.
	/// </summary>
	private void SetNextStageName()
	{
		switch (selectedWorld)
		{
			case 0:
				for (int i = 0; i < underworldStages.Length; i++)
				{
					if (underworldStages[i].isNext == true)
					{
						nextStageNameText.text = underworldStages[i].stageName;
						nextStageNameLocalize.SetTerm(underworldStages[i].stageName);
						return;
					}
				}

				break;

			case 1:
				for (int i = 0; i < hellfireStages.Length; i++)
				{
					if (hellfireStages[i].isNext == true)
					{
						nextStageNameText.text = hellfireStages[i].stageName;
						nextStageNameLocalize.SetTerm(hellfireStages[i].stageName);
						return;
					}
				}

				break;

			case 2:
				for (int i = 0; i < earthStages.Length; i++)
				{
					if (earthStages[i].isNext == true)
					{
						nextStageNameText.text = earthStages[i].stageName;
						nextStageNameLocalize.SetTerm(earthStages[i].stageName);
						return;
					}
				}

				break;

			case 3:
				for (int i = 0; i < freezeStages.Length; i++)
				{
					if (freezeStages[i].isNext == true)
					{
						nextStageNameText.text = freezeStages[i].stageName;
						nextStageNameLocalize.SetTerm(freezeStages[i].stageName);
						return;
					}
				}

				break;

			case 4:
				for (int i = 0; i < celestialStages.Length; i++)
				{
					if (celestialStages[i].isNext == true)
					{
						nextStageNameText.text = celestialStages[i].stageName;
						nextStageNameLocalize.SetTerm(celestialStages[i].stageName);
						return;
					}
				}

				break;
		}

		nextStageNameText.text = "Completed";
		nextStageNameLocalize.SetTerm("Completed");

	}

	/// <summary>
	/// Applies the won stage in SelectedStage to both the StageDetails objects and the save. The
	/// first win of a stage is treated as an easy clear: completed, easy star record, next stage
	/// and medium unlocked, 1 diamond offered. Later wins branch on difficulty, advance the
	/// clear-stage quest when slot 3 holds the matching id, and keep a star rank only if it beats
	/// the stored one.
	/// </summary>
	private void UnlockNewStageAfterWon()
	{
		if (selectedStage.selectedWorld == 0)
		{
			if (saveDataManager.saveData.underworldStageCompleted[selectedStage.selectedStage] == false)
			{
				underworldStages[selectedStage.selectedStage].Completed();
				saveDataManager.saveData.underworldStageCompleted[selectedStage.selectedStage] = true;

				saveDataManager.saveData.underworldStageIsNext[selectedStage.selectedStage] = false;

				// Example: a first win with 2 stars stores 2 as the easy record; a later easy win
				// with 3 stars replaces it, one with 1 star does not.
				underworldStages[selectedStage.selectedStage].highestStarEasy = selectedStage.wonStarRank;
				saveDataManager.saveData.underworldStageStarEasy[selectedStage.selectedStage] = selectedStage.wonStarRank;

				underworldStages[selectedStage.selectedStage].UnlockNext();
				underworldStages[selectedStage.selectedStage].UnlockMedium();

				saveDataManager.saveData.underworldStageMediumUnlocked[selectedStage.selectedStage] = true;

				GiveFirstTimeClearanceReward(1);
			}
			else
			{
				if (selectedStage.selectedDifficulty == 0)
				{
					// Quest slot 3 is the clear-stage quest built by SetupQuestButton; each
					// difficulty branch checks its own id, #01 for 0, #02 for 1, #03 for 2, so
					// only a win at the matching difficulty counts.
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#01")
                    {
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.underworldStageStarEasy[selectedStage.selectedStage])
					{
						underworldStages[selectedStage.selectedStage].highestStarEasy = selectedStage.wonStarRank;
						saveDataManager.saveData.underworldStageStarEasy[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}
				}

				else if (selectedStage.selectedDifficulty == 1)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#02")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.underworldStageStarNormal[selectedStage.selectedStage])
					{
						underworldStages[selectedStage.selectedStage].highestStarMedium = selectedStage.wonStarRank;
						saveDataManager.saveData.underworldStageStarNormal[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}

					// First medium win: hard is still locked, so this pays 1 diamond and unlocks
					// hard; later medium wins skip it.
					if (saveDataManager.saveData.underworldStageHardUnlocked[selectedStage.selectedStage] == false)
					{
						GiveFirstTimeClearanceReward(1);
						underworldStages[selectedStage.selectedStage].UnlockHard();
						saveDataManager.saveData.underworldStageHardUnlocked[selectedStage.selectedStage] = true;
					}
				}

				else if (selectedStage.selectedDifficulty == 2)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#03")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.underworldStageStarHard[selectedStage.selectedStage])
					{
						// A stored hard rank of 0 means hard was never won, so the first hard win
						// with a higher rank pays 1 diamond before the rank is recorded.
						if (saveDataManager.saveData.underworldStageStarHard[selectedStage.selectedStage] == 0)
						{
							GiveFirstTimeClearanceReward(1);
						}

						underworldStages[selectedStage.selectedStage].highestStarHard = selectedStage.wonStarRank;
						saveDataManager.saveData.underworldStageStarHard[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}
				}
			}
		}

		else if (selectedStage.selectedWorld == 1)
		{
			// Same steps as the underworld branch, on the hellfire stages and save arrays.
			if (saveDataManager.saveData.hellfireStageCompleted[selectedStage.selectedStage] == false)
			{
				hellfireStages[selectedStage.selectedStage].Completed();
				saveDataManager.saveData.hellfireStageCompleted[selectedStage.selectedStage] = true;

				saveDataManager.saveData.hellfireStageIsNext[selectedStage.selectedStage] = false;

				hellfireStages[selectedStage.selectedStage].highestStarEasy = selectedStage.wonStarRank;
				saveDataManager.saveData.hellfireStageStarEasy[selectedStage.selectedStage] = selectedStage.wonStarRank;

				hellfireStages[selectedStage.selectedStage].UnlockNext();
				hellfireStages[selectedStage.selectedStage].UnlockMedium();

				saveDataManager.saveData.hellfireStageMediumUnlocked[selectedStage.selectedStage] = true;

				GiveFirstTimeClearanceReward(1);
			}
			else
			{
				if (selectedStage.selectedDifficulty == 0)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#01")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.hellfireStageStarEasy[selectedStage.selectedStage])
					{
						hellfireStages[selectedStage.selectedStage].highestStarEasy = selectedStage.wonStarRank;
						saveDataManager.saveData.hellfireStageStarEasy[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}
				}

				else if (selectedStage.selectedDifficulty == 1)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#02")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.hellfireStageStarNormal[selectedStage.selectedStage])
					{
						hellfireStages[selectedStage.selectedStage].highestStarMedium = selectedStage.wonStarRank;
						saveDataManager.saveData.hellfireStageStarNormal[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}

					if (saveDataManager.saveData.hellfireStageHardUnlocked[selectedStage.selectedStage] == false)
					{
						GiveFirstTimeClearanceReward(1);
						hellfireStages[selectedStage.selectedStage].UnlockHard();
						saveDataManager.saveData.hellfireStageHardUnlocked[selectedStage.selectedStage] = true;
					}
				}

				else if (selectedStage.selectedDifficulty == 2)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#03")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.hellfireStageStarHard[selectedStage.selectedStage])
					{
						if (saveDataManager.saveData.hellfireStageStarHard[selectedStage.selectedStage] == 0)
						{
							GiveFirstTimeClearanceReward(1);
						}

						hellfireStages[selectedStage.selectedStage].highestStarHard = selectedStage.wonStarRank;
						saveDataManager.saveData.hellfireStageStarHard[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}
				}
			}
		}

		else if (selectedStage.selectedWorld == 2)
		{
			// Same steps again, on the earth stages and save arrays.
			if (saveDataManager.saveData.earthStageCompleted[selectedStage.selectedStage] == false)
			{
				earthStages[selectedStage.selectedStage].Completed();
				saveDataManager.saveData.earthStageCompleted[selectedStage.selectedStage] = true;

				saveDataManager.saveData.earthStageIsNext[selectedStage.selectedStage] = false;

				earthStages[selectedStage.selectedStage].highestStarEasy = selectedStage.wonStarRank;
				saveDataManager.saveData.earthStageStarEasy[selectedStage.selectedStage] = selectedStage.wonStarRank;

				earthStages[selectedStage.selectedStage].UnlockNext();
				earthStages[selectedStage.selectedStage].UnlockMedium();

				saveDataManager.saveData.earthStageMediumUnlocked[selectedStage.selectedStage] = true;

				GiveFirstTimeClearanceReward(1);
			}
			else
			{
				if (selectedStage.selectedDifficulty == 0)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#01")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.earthStageStarEasy[selectedStage.selectedStage])
					{
						earthStages[selectedStage.selectedStage].highestStarEasy = selectedStage.wonStarRank;
						saveDataManager.saveData.earthStageStarEasy[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}
				}

				else if (selectedStage.selectedDifficulty == 1)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#02")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.earthStageStarNormal[selectedStage.selectedStage])
					{
						earthStages[selectedStage.selectedStage].highestStarMedium = selectedStage.wonStarRank;
						saveDataManager.saveData.earthStageStarNormal[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}

					if (saveDataManager.saveData.earthStageHardUnlocked[selectedStage.selectedStage] == false)
					{
						GiveFirstTimeClearanceReward(1);
						earthStages[selectedStage.selectedStage].UnlockHard();
						saveDataManager.saveData.earthStageHardUnlocked[selectedStage.selectedStage] = true;
					}
				}

				else if (selectedStage.selectedDifficulty == 2)
				{
					if (saveDataManager.saveData.activeQuestSaveDatas[3].id == "CLEARSTAGE#03")
					{
						saveDataManager.saveData.activeQuestSaveDatas[3].currentCount += 1;
					}

					if (selectedStage.wonStarRank > saveDataManager.saveData.earthStageStarHard[selectedStage.selectedStage])
					{
						if (saveDataManager.saveData.earthStageStarHard[selectedStage.selectedStage] == 0)
						{
							GiveFirstTimeClearanceReward(1);
						}

						earthStages[selectedStage.selectedStage].highestStarHard = selectedStage.wonStarRank;
						saveDataManager.saveData.earthStageStarHard[selectedStage.selectedStage] = selectedStage.wonStarRank;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws the left slot in one of three states: LOCKED (slot and mode buttons disabled, lock
	/// shown), EMPTY (slot clickable, mode button disabled, empty text shown) or filled (icon
	/// copied from the chosen summoner's selection button, mode text and icon from
	/// leftSubSummonerInOffense). The loop covers every copy of the slot widgets, which are
	/// index-aligned arrays.
	/// </summary>
	private void SetupLeftSubSummonerButton(bool _unlocked)
	{
		//Locked
		if (_unlocked == false)
		{
			for (int i = 0; i < leftSubSummonerButton.Length; i++)
			{
				leftSubSummonerButton[i].interactable = false;
				leftSubSummonerModeButton[i].interactable = false;
				leftSubSummonerModeText[i].text = "LOCKED";
				leftSubSummonerDefenseIcon[i].SetActive(false);
				leftSubSummonerOffenseIcon[i].SetActive(false);
				leftSubSummonerEmptyText[i].SetActive(false);
				leftSubSummonerLocked[i].SetActive(true);
			}
		}

		//Unlocked
		else
		{
			for (int i = 0; i < leftSubSummonerButton.Length; i++)
			{
				leftSubSummonerButton[i].interactable = true;

				if (selectedLeftSubSummoner == null)
				{
					leftSubSummonerModeButton[i].interactable = false;
					leftSubSummonerModeText[i].text = "EMPTY";
					leftSubSummonerDefenseIcon[i].SetActive(false);
					leftSubSummonerOffenseIcon[i].SetActive(false);
					leftSubSummonerEmptyText[i].SetActive(true);
				}
				else
				{
					leftSubSummonerModeButton[i].interactable = true;
					leftSubSummonerModeText[i].text = (leftSubSummonerInOffense == true) ? "OFFENSE" : "DEFENSE";
					leftSubSummonerIcon[i].sprite = leftSubSummonerSelectionButtons[selectedLeftSubSummoner.id].image.sprite;

					// The icon choice reads back the text just written, so label and icon always
					// agree.
					if (leftSubSummonerModeText[i].text == "OFFENSE")
					{
						leftSubSummonerOffenseIcon[i].SetActive(true);
						leftSubSummonerDefenseIcon[i].SetActive(false);
					}
					else
					{
						leftSubSummonerOffenseIcon[i].SetActive(false);
						leftSubSummonerDefenseIcon[i].SetActive(true);
					}
				}
				leftSubSummonerLocked[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same three states as the left slot, using the right-slot arrays and
	/// rightSubSummonerInOffense.
	/// </summary>
	private void SetupRightSubSummonerButton(bool _unlocked)
	{
		//Locked
		if (_unlocked == false)
		{
			for (int i = 0; i < rightSubSummonerButton.Length; i++)
			{
				rightSubSummonerButton[i].interactable = false;
				rightSubSummonerModeButton[i].interactable = false;
				rightSubSummonerModeText[i].text = "LOCKED";
				rightSubSummonerDefenseIcon[i].SetActive(false);
				rightSubSummonerOffenseIcon[i].SetActive(false);
				rightSubSummonerEmptyText[i].SetActive(false);
				rightSubSummonerLocked[i].SetActive(true);
			}
		}

		//Unlocked
		else
		{
			for (int i = 0; i < rightSubSummonerButton.Length; i++)
			{
				rightSubSummonerButton[i].interactable = true;

				if (selectedRightSubSummoner == null)
				{
					rightSubSummonerModeButton[i].interactable = false;
					rightSubSummonerModeText[i].text = "EMPTY";
					rightSubSummonerDefenseIcon[i].SetActive(false);
					rightSubSummonerOffenseIcon[i].SetActive(false);
					rightSubSummonerEmptyText[i].SetActive(true);
				}
				else
				{
					rightSubSummonerModeButton[i].interactable = true;
					rightSubSummonerModeText[i].text = (rightSubSummonerInOffense == true) ? "OFFENSE" : "DEFENSE";
					rightSubSummonerIcon[i].sprite = rightSubSummonerSelectionButtons[selectedRightSubSummoner.id].image.sprite;

					if (rightSubSummonerModeText[i].text == "OFFENSE")
					{
						rightSubSummonerOffenseIcon[i].SetActive(true);
						rightSubSummonerDefenseIcon[i].SetActive(false);
					}

					else
					{
						rightSubSummonerOffenseIcon[i].SetActive(false);
						rightSubSummonerDefenseIcon[i].SetActive(true);
					}
				}
				rightSubSummonerLocked[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// The left slot opens once world 1 is unlocked and the right slot once world 2 is; with world
	/// 1 locked both stay locked whatever world 2's flag says.
	/// </summary>
	private void SetupSubSummonerUi()
	{
		if (isWorldUnlocked[1] == false)
		{
			SetupLeftSubSummonerButton(false);
			SetupRightSubSummonerButton(false);
		}
		else
		{
			SetupLeftSubSummonerButton(true);

			if (isWorldUnlocked[2] == false)
			{
				SetupRightSubSummonerButton(false);
			}
			else
			{
				SetupRightSubSummonerButton(true);
			}
		}
	}

	/// <summary>
	/// Reads the saved main and sub summoner indices into the selection fields; a saved 999 leaves
	/// that sub field as it was instead of clearing it.
	/// </summary>
	private void SetupSelectedSummonerData()
	{
		Summoner[] summonerList = SummonerManager.singleton.summonerList;
		SaveData saveData = SaveDataManager.singleton.saveData;

		//Main Summoner
		selectedMainSummoner = summonerList[saveData.selectedSummonerIndex];

		//Left Sub Summoner
		if (saveData.selectedSubSummonerIndex[0] != 999)
		{
			selectedLeftSubSummoner = summonerList[saveData.selectedSubSummonerIndex[0]];
		}

		//Right Sub Summoner
		if (saveData.selectedSubSummonerIndex[1] != 999)
		{
			selectedRightSubSummoner = summonerList[saveData.selectedSubSummonerIndex[1]];
		}
	}

	/// <summary>
	/// Redraws the status panel after LevelUP: recomputes the summoner, saves, redraws base stats
	/// and the next-level gain preview, then unlocks any skill whose level requirement is now met
	/// and refreshes the skill panel.
	/// </summary>
	private void UpdateSummonerAfterUpgrade()
	{
		currentlyViewedSummoner.UpdateSummonerData();
		saveDataManager.SaveFile();

		hpText.text = currentlyViewedSummoner.GetCurrentBaseHP().ToString();
		hpRecoverText.text = currentlyViewedSummoner.GetCurrentBaseHPRecover().ToString();
		// A zero HP regen shows as plain 0; other values go through FloatToString with one
		// decimal.
		if (currentlyViewedSummoner.GetCurrentBaseHPRegen() == 0)
		{
			hpRegenText.text = "0";
		}
		else
		{
			hpRegenText.text = UsefulFunction.FloatToString(currentlyViewedSummoner.GetCurrentBaseHPRegen(), "f1");
		}

		mpText.text = currentlyViewedSummoner.GetCurrentBaseMP().ToString();
		mpRecoverText.text = currentlyViewedSummoner.GetCurrentBaseMPRecover().ToString();
		mpRegenText.text = UsefulFunction.FloatToString(currentlyViewedSummoner.GetCurrentBaseMPRegen(), "f1");

		// Gain previews are blanked and the upgrade button disabled when cards are short, gold is
		// short, or the level is 10.
		if (currentlyViewedSummoner.CardEnough() == false ||
			currentlyViewedSummoner.GetRequiredGold() > saveDataManager.saveData.totalGold ||
			currentlyViewedSummoner.GetCurrentLevel() == 10)
		{
			addHpText.text = string.Empty;
			addHpRecoverText.text = string.Empty;
			addHpRegenText.text = string.Empty;

			addMpText.text = string.Empty;
			addMpRecoverText.text = string.Empty;
			addMpRegenText.text = string.Empty;

			summonerUpgradeButton.interactable = false;
		}
		else
		{
			addHpText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseHP(), "+");
			addHpRecoverText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseHPRec(), "+");
			if (currentlyViewedSummoner.GetIncreaseHPReg() == 0)
			{
				addHpRegenText.text = string.Empty;
			}
			else
			{
				addHpRegenText.text = "+" + UsefulFunction.FloatToString(currentlyViewedSummoner.GetIncreaseHPReg(), "f1");
			}

			addMpText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseMP(), "+");
			addMpRecoverText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseMPRec(), "+");
			if (currentlyViewedSummoner.GetIncreaseMPReg() == 0)
			{
				addMpRegenText.text = string.Empty;
			}
			else
			{
				addMpRegenText.text = "+" + UsefulFunction.FloatToString(currentlyViewedSummoner.GetIncreaseMPReg(), "f1");
			}

			summonerUpgradeButton.interactable = true;
		}

		// Below the manager's max level the button stays visible even when disabled; at max level
		// it is hidden.
		summonerUpgradeButton.gameObject.SetActive((currentlyViewedSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel));
		summonerUpgradeGoldValue.text = currentlyViewedSummoner.GetRequiredGold().ToString();
		// Red marks a gold shortfall: a cost of 500 with 300 gold turns red, a cost of 300 with
		// 500 gold keeps the original colour.
		summonerUpgradeGoldValue.color =
			currentlyViewedSummoner.GetRequiredGold() > saveDataManager.saveData.totalGold ?
			Color.red :
			summonerUpgradeTextColor;

		AllSummonerSkillHolder skillHolder = AllSummonerSkillHolder.instance;
		//check if level up, and then level up the skill accordingly
		int level = currentlyViewedSummoner.GetCurrentLevel();
		int summonerId = currentlyViewedSummoner.id;
		// Checks skill slots 0 to 3; a skill whose minimumLevelToUnlock is reached and that is
		// still locked gets ForceLevelUp(1). Example: reaching level 5 unlocks a skill needing 5
		// but not one needing 6.
		for (int i = 0; i < 4; i++)
		{
			if (level >= skillHolder.GetSkillFromSummoner(summonerId, i).minimumLevelToUnlock)
			{
				if (skillHolder.GetSkillFromSummoner(summonerId, i).unlocked == false)
				{
					skillHolder.GetSkillFromSummoner(summonerId, i).ForceLevelUp(1);
				}
			}
		}

		SkillUiManager.instance.DisplaySummonerPanelSkillDetails(summonerId);
	}

	/// <summary>
	/// World pools top out at 10. At full stamina the timer text is blanked; the early return stops
	/// it being reassigned every frame. Otherwise it shows the recover time in parentheses.
	/// </summary>
	private void SetStaminaRecoverText()
	{
		if (playEnergy.GetWorldCurrentStamina(selectedWorld) == 10)
		{
			if (staminaRecoverTimeText.text == string.Empty)
				return;

			staminaRecoverTimeText.text = string.Empty;
		}
		else
		{
			staminaRecoverTimeText.text = "(" + playEnergy.GetWorldStaminaRecoverTime(selectedWorld) + ")";
		}
	}

	/// <summary>
	/// Event pool 0 tops out at 5; same blank-once rule as the world timer.
	/// </summary>
	private void SetCnyEventStaminaRecoverText()
	{
		if (playEnergy.GetEventCurrentStamina(0) == 5)
		{
			if (cnyEnergyTimerText.text == string.Empty)
				return;

			cnyEnergyTimerText.text = string.Empty;
		}
		else
		{
			cnyEnergyTimerText.text = "(" + playEnergy.GetEventStaminaRecoverTime(0) + ")";
		}
	}

	private void OpenStaminaRecoverPanel()
	{
		recoverStaminaPanel.SetActive(true);
	}

	//Opened When Game Start
	private void OpenThroneRoomOnStart()
	{
		// Besides showing the room and its buttons and setting the reward chest, turns on the
		// models of unlocked summoners in that room.
		throneRooms[selectedThroneRoom].SetActive(true);
		throneRoomButtons[selectedThroneRoom].SetActive(true);
		ToggleThroneRoomSummoner(true);
		RewardManager.singleton.SetCurrentChest(selectedThroneRoom);
	}

	//Opened When Come Back From Battle
	private void InactiveSelectedThroneRoom()
	{
		throneRooms[selectedThroneRoom].SetActive(false);
		throneRoomButtons[selectedThroneRoom].SetActive(false);
	}

	/// <summary>
	/// Shows the chosen throne room and its buttons and tells RewardManager which chest goes with
	/// it; summoner models are left as they are.
	/// </summary>
	private void ActiveSelectedThroneRoom()
	{
		throneRooms[selectedThroneRoom].SetActive(true);
		throneRoomButtons[selectedThroneRoom].SetActive(true);
		RewardManager.singleton.SetCurrentChest(selectedThroneRoom);
	}

	/// <summary>
	/// Quest points fill the bar out of 140. The half chest brightens at twice the bar's rate and
	/// reaches full brightness at 70 points, the full chest at 140. Example: 35 points gives fill
	/// 0.25, half chest 0.5 grey, full chest 0.25 grey. An unclaimed chest's button becomes
	/// interactable once its threshold of 0.5 or 1 is reached; a claimed chest's button is hidden.
	/// </summary>
	public void SetupQuestPointAccumulated()
    {
		questPointFiling.fillAmount = saveDataManager.saveData.pointsAccumulated/140f;
		halfRateChestImage.color = new Color(questPointFiling.fillAmount / 0.5f, questPointFiling.fillAmount / 0.5f, questPointFiling.fillAmount / 0.5f, 1f);
		fullRateChestImage.color = new Color(questPointFiling.fillAmount, questPointFiling.fillAmount, questPointFiling.fillAmount, 1f);

		if(saveDataManager.saveData.chest1Claimed == false)
        {
			if (questPointFiling.fillAmount >= 0.5f)
			{
				halfRateChestButton.interactable = true;
			}
		}
        else
        {
			halfRateChestButton.gameObject.SetActive(false);
		}
		
		
		if (saveDataManager.saveData.chest2Claimed == false)
		{
			if (questPointFiling.fillAmount >= 1f)
			{
				fullRateChestButton.interactable = true;
			}
		}
		else
		{
			fullRateChestButton.gameObject.SetActive(false);
		}

		

		currentPointValueText.text = saveDataManager.saveData.pointsAccumulated + " (pts)";
	}

	/// <summary>
	/// Marks chest 1 claimed and grants daily reward 0. If chest 2 is already claimed, the cycle
	/// ends: 140 points are spent and both flags reset, so extra points carry over. Example: with
	/// 150 points, claiming the second chest leaves 10.
	/// </summary>
	public void ClaimDailyQuestChest1()
    {
		halfRateChestButton.gameObject.SetActive(false);
		saveDataManager.saveData.chest1Claimed = true;
		RewardManager.singleton.GetDailyQuestReward(0);

		if(saveDataManager.saveData.chest2Claimed == true)
        {
			saveDataManager.saveData.pointsAccumulated -= 140;
			saveDataManager.saveData.chest1Claimed = false;
			saveDataManager.saveData.chest2Claimed = false;

			SetupQuestPointAccumulated();
		}

		saveDataManager.SaveFile();
	}

	/// <summary>
	/// Mirror of ClaimDailyQuestChest1 for chest 2 and reward 1; whichever chest is claimed second
	/// triggers the 140-point deduction.
	/// </summary>
	public void ClaimDailyQuestChest2()
	{
		fullRateChestButton.gameObject.SetActive(false);
		saveDataManager.saveData.chest2Claimed = true;
		RewardManager.singleton.GetDailyQuestReward(1);


		if (saveDataManager.saveData.chest1Claimed == true)
		{
			saveDataManager.saveData.pointsAccumulated -= 140;
			saveDataManager.saveData.chest1Claimed = false;
			saveDataManager.saveData.chest2Claimed = false;

			SetupQuestPointAccumulated();
		}

		saveDataManager.SaveFile();
	}

	/// <summary>
	/// Builds the seven quest rows on first open and only refreshes their counts afterwards. A
	/// non-empty holder is taken to mean the rows exist, so questButtons entry i must match save
	/// slot i.
	/// </summary>
	private void SetupQuestButton()
    {
		DailyQuestManager questManager = DailyQuestManager.instance;

		if (questButtonHolder.childCount > 0)
        {
			for (int i = 0; i < questButtons.Count; i++)
            {
				questButtons[i].UpdateCount(saveDataManager.saveData.activeQuestSaveDatas[i].currentCount, saveDataManager.saveData.activeQuestSaveDatas[i].pointsClaimed);
			}
        }
        else
        {
			// Row order fixes which DailyQuestManager lookup reads which save slot: 0 kill minion,
			// 1 summon minion, 2 kill boss, 3 clear stage, 4 collect gold, 5 level minion, 6 level
			// summoner. UnlockNewStageAfterWon relies on slot 3 and UpgradeSummoner on slot 6.
			questButtons.Clear();
			GameObject temp = Instantiate(questButtonPrefab);
			// Passing false keeps the prefab's local layout under the holder instead of its world
			// position.
			temp.transform.SetParent(questButtonHolder, false);
			temp.GetComponent<DailyQuestButton>().Initialise(questManager.GetKillMinionQuest(saveDataManager.saveData.activeQuestSaveDatas[0].id), saveDataManager.saveData.activeQuestSaveDatas[0].currentCount, saveDataManager.saveData.activeQuestSaveDatas[0].pointsClaimed, 0);
			questButtons.Add(temp.GetComponent<DailyQuestButton>());

			GameObject temp1 = Instantiate(questButtonPrefab);
			temp1.transform.SetParent(questButtonHolder, false);
			temp1.GetComponent<DailyQuestButton>().Initialise(questManager.GetSummonMinionQuest(saveDataManager.saveData.activeQuestSaveDatas[1].id), saveDataManager.saveData.activeQuestSaveDatas[1].currentCount, saveDataManager.saveData.activeQuestSaveDatas[1].pointsClaimed, 1);
			questButtons.Add(temp1.GetComponent<DailyQuestButton>());

			GameObject temp2 = Instantiate(questButtonPrefab);
			temp2.transform.SetParent(questButtonHolder, false);
			temp2.GetComponent<DailyQuestButton>().Initialise(questManager.GetKillBossQuest(saveDataManager.saveData.activeQuestSaveDatas[2].id), saveDataManager.saveData.activeQuestSaveDatas[2].currentCount, saveDataManager.saveData.activeQuestSaveDatas[2].pointsClaimed, 2);
			questButtons.Add(temp2.GetComponent<DailyQuestButton>());

			GameObject temp3 = Instantiate(questButtonPrefab);
			temp3.transform.SetParent(questButtonHolder, false);
			temp3.GetComponent<DailyQuestButton>().Initialise(questManager.GetClearStageQuest(saveDataManager.saveData.activeQuestSaveDatas[3].id), saveDataManager.saveData.activeQuestSaveDatas[3].currentCount, saveDataManager.saveData.activeQuestSaveDatas[3].pointsClaimed, 3);
			questButtons.Add(temp3.GetComponent<DailyQuestButton>());

			GameObject temp4 = Instantiate(questButtonPrefab);
			temp4.transform.SetParent(questButtonHolder, false);
			temp4.GetComponent<DailyQuestButton>().Initialise(questManager.GetCollectGoldQuest(saveDataManager.saveData.activeQuestSaveDatas[4].id), saveDataManager.saveData.activeQuestSaveDatas[4].currentCount, saveDataManager.saveData.activeQuestSaveDatas[4].pointsClaimed, 4);
			questButtons.Add(temp4.GetComponent<DailyQuestButton>());

			GameObject temp5 = Instantiate(questButtonPrefab);
			temp5.transform.SetParent(questButtonHolder, false);
			temp5.GetComponent<DailyQuestButton>().Initialise(questManager.GetLevelMinionQuest(saveDataManager.saveData.activeQuestSaveDatas[5].id), saveDataManager.saveData.activeQuestSaveDatas[5].currentCount, saveDataManager.saveData.activeQuestSaveDatas[5].pointsClaimed, 5);
			questButtons.Add(temp5.GetComponent<DailyQuestButton>());

			GameObject temp6 = Instantiate(questButtonPrefab);
			temp6.transform.SetParent(questButtonHolder, false);
			temp6.GetComponent<DailyQuestButton>().Initialise(questManager.GetLevelSummonerQuest(saveDataManager.saveData.activeQuestSaveDatas[6].id), saveDataManager.saveData.activeQuestSaveDatas[6].currentCount, saveDataManager.saveData.activeQuestSaveDatas[6].pointsClaimed, 6);
			questButtons.Add(temp6.GetComponent<DailyQuestButton>());
		}
	}

	/// <summary>
	/// Button i is matched to summonerList[i]; locked summoners get a disabled grey button,
	/// unlocked ones an enabled white one. The list must hold at least as many summoners as there
	/// are buttons.
	/// </summary>
	public void SetupSummonerListUi()
	{
		Summoner[] summonerList = SummonerManager.singleton.summonerList;

		for (int i = 0; i < summonerListButtons.Length; i++)
		{
			//Hide if not unlocked
			if (summonerList[i].unlocked == false)
			{
				summonerListButtons[i].interactable = false;
				summonerListIcons[i].color = Color.grey;
			}
			else
			{
				summonerListButtons[i].interactable = true;
				summonerListIcons[i].color = Color.white;
			}
		}
	}

	/// <summary>
	/// Hides the home UI while the throne picker is open; SelectThroneRoom closes it again.
	/// </summary>
	public void OpenThroneRoomSelectionPanel()
	{
		throneRoomSelectionUiPanel.SetActive(true);
		mainUiParent.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.changeThrone);
	}

	/// <summary>
	/// -1 keeps the current room. A different index swaps the active room objects and stores the
	/// choice in the in-memory saveData; both paths close the picker, show the home UI and return
	/// to the home state.
	/// </summary>
	public void SelectThroneRoom(int _selectedThroneRoomIndex)
	{
		if (_selectedThroneRoomIndex == -1)
		{
			_selectedThroneRoomIndex = selectedThroneRoom;
		}

		if (selectedThroneRoom != _selectedThroneRoomIndex)
		{
			InactiveSelectedThroneRoom();
			selectedThroneRoom = _selectedThroneRoomIndex;
			saveDataManager.saveData.throneChosen = selectedThroneRoom;
			ActiveSelectedThroneRoom();
			throneRoomSelectionUiPanel.SetActive(false);
			mainUiParent.SetActive(true);
		}

		else
		{
			throneRoomSelectionUiPanel.SetActive(false);
			mainUiParent.SetActive(true);
		}
		BackButtonManager.instance.ChangeMenuState(MenuState.home);
	}

	/// <summary>
	/// Unlocks what follows the world held in selectedStage.selectedWorld. Nothing happens for the
	/// last world or when the next world is already unlocked. Otherwise it unlocks and selects the
	/// next throne, and for worlds 0 and 1 also unlocks the next world, marks its first stage as
	/// next and moves the map to it.
	/// </summary>
	public void WorldCompleted()
	{
		int completedWorld = selectedStage.selectedWorld;
		if (completedWorld == isWorldUnlocked.Length - 1)
		{
			return;
		}

		//If next world had not yet being unlocked
		if (isWorldUnlocked[completedWorld + 1] == false)
		{
			// World unlocks stop at index 2; example: finishing world 2 still unlocks throne 3 but
			// leaves world 3 locked.
			if (completedWorld < 2)
			{
				isWorldUnlocked[completedWorld + 1] = true;
				saveDataManager.saveData.worldUnlocked[completedWorld + 1] = true;
			}

			isThroneUnlocked[completedWorld + 1] = true;
			saveDataManager.saveData.throneUnlocked[completedWorld + 1] = true;

			selectThroneRoomButtons[completedWorld + 1].interactable = true;
			selectedThroneRoom = completedWorld + 1;
			saveDataManager.saveData.throneChosen = selectedThroneRoom;

			//Hell fire unlocked
			if (completedWorld == 0)
			{
				hellfireStages[0].IsNext();
				saveDataManager.saveData.hellfireStageIsNext[0] = true;
				// SelectWorld also updates selectedStage.selectedWorld and the saved worldChosen.
				SelectWorld(selectedStage.selectedWorld + 1);
			}

			//Earth unlocked
			else if (completedWorld == 1)
			{
				earthStages[0].IsNext();
				saveDataManager.saveData.earthStageIsNext[0] = true;
				SelectWorld(selectedStage.selectedWorld + 1);
			}
		}
	}

	/// <summary>
	/// Switches from the throne room to the world map: swaps cameras, rebuilds icons and highlights
	/// the saved world.
	/// </summary>
	public void OpenWorld()
	{
		mainUiParent.SetActive(false);
		InactiveSelectedThroneRoom();
		battleUiCamera.SetActive(true);
		homeUiCamera.SetActive(false);
		world.SetActive(true);
		InitialiseWorldIcons();
		ActiveSelectedWorld();
		BackButtonManager.instance.ChangeMenuState(MenuState.battle);
	}

	/// <summary>
	/// Reverse of OpenWorld; InactiveSelectedWorld runs while selectedWorld still points at the
	/// highlighted world.
	/// </summary>
	public void BackToHome()
	{
		world.SetActive(false);
		InactiveSelectedWorld();
		battleUiCamera.SetActive(false);
		homeUiCamera.SetActive(true);
		mainUiParent.SetActive(true);
		ActiveSelectedThroneRoom();
		BackButtonManager.instance.ChangeMenuState(MenuState.home);

	}

	public void OpenCardList()
	{
		worldCards[selectedWorld].SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.cardViewing);
	}

	public void CloseCardList()
	{
		worldCards[selectedWorld].SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.battle);

	}

	/// <summary>
	/// The same index returns early so the fade does not replay. Otherwise the old world is
	/// un-highlighted before the index changes, and map, SelectedStage and save are kept in step.
	/// </summary>
	public void SelectWorld(int _worldIndex)
	{
		if (_worldIndex == selectedWorld)
		{
			return;
		}

		InactiveSelectedWorld();
		selectedWorld = _worldIndex;
		selectedStage.selectedWorld = _worldIndex;
		saveDataManager.saveData.worldChosen = _worldIndex;
		ActiveSelectedWorld();
	}

	public void OpenWorldPath()
	{
		worldPaths[selectedWorld].SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.levelSelection);
	}

	/// <summary>
	/// Cny counterpart of OpenMatchPanel for event pool 0. With stamina left it reloads the saved
	/// team and modes and shows the match panel. With none it offers a refill only above 2
	/// diamonds, matching the 3 that RecoverCnyStaminaYes spends; otherwise the out-of-stamina
	/// panel opens.
	/// </summary>
	public void OpenCnyMatchPanel()
    {
		if (playEnergy.GetEventCurrentStamina(0) != 0)
		{
			leftSubSummonerInOffense = saveDataManager.saveData.subSummonerInOffenseMode[0];
			rightSubSummonerInOffense = saveDataManager.saveData.subSummonerInOffenseMode[1];

			// Each Select call closes its picker and sets MenuState.levelDetails, so the state
			// change at the end of this branch has to stay last.
			SelectMainSummoner(saveDataManager.saveData.selectedSummonerIndex);
			SelectLeftSubSummoner(saveDataManager.saveData.selectedSubSummonerIndex[0]);
			SelectRightSubSummoner(saveDataManager.saveData.selectedSubSummonerIndex[1]);
			SetupSubSummonerUi();

			SetupSummonerListUi();

			cnyMatchPanel.SetActive(true);
			cnyEventUiParent.SetActive(false);
			cnyEventCastle.SetActive(false);
			BackButtonManager.instance.ChangeMenuState(MenuState.cnyMatchPanel);
		}
		else
        {
			if (saveDataManager.saveData.totalDiamond > 2)
			{
				cnyStaminaRecoveryPanel.SetActive(true);
				BackButtonManager.instance.ChangeMenuState(MenuState.cnyStaminaRecovery);
			}
			else
			{
				cnyOutOfStaminaPanel.SetActive(true);
				BackButtonManager.instance.ChangeMenuState(MenuState.cnyOutOfStamina);
			}
		}
	}

	public void CloseCnyMatchPanel()
    {
		cnyMatchPanel.SetActive(false);
		cnyEventUiParent.SetActive(true);
		cnyEventCastle.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.cnyEventRoom);
	}

	public void CloseCnyOutOfStamina()
    {
		cnyOutOfStaminaPanel.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.cnyEventRoom);
	}

	/// <summary>
	/// Only the button tints and selectedDifficulty change here; picking the current difficulty
	/// returns early.
	/// </summary>
	public void ChangeCnyMatchDifficulty(int _difficulty)
    {
		if (selectedDifficulty == _difficulty)
		{
			return;
		}

		switch (_difficulty)
		{
			case 0:
				cnyEasyButtonImage.color = new Color(1f, 1f, 1f, 1f);
				cnyMediumButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				cnyHardButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);

				break;

			case 1:
				cnyEasyButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				cnyMediumButtonImage.color = new Color(1f, 1f, 1f, 1f);
				cnyHardButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);

				break;

			case 2:
				cnyEasyButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				cnyMediumButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				cnyHardButtonImage.color = new Color(1f, 1f, 1f, 1f);

				break;
		}

		selectedDifficulty = _difficulty;
	}

	/// <summary>
	/// With stamina left in the selected world, reloads the team from the save, hides the map,
	/// resets difficulty to easy, fills name, description and icon, lights stars from the easy
	/// record and enables medium and hard only if unlocked. At zero stamina it shows the refill
	/// panel when the player has any diamond (a refill costs 1), otherwise the out-of-stamina
	/// panel.
	/// </summary>
	public void OpenMatchPanel(StageDetails _detail)
	{
		//Has enough stamina to play
		if (playEnergy.GetWorldCurrentStamina(selectedWorld) != 0)
		{
			leftSubSummonerInOffense = saveDataManager.saveData.subSummonerInOffenseMode[0];
			rightSubSummonerInOffense = saveDataManager.saveData.subSummonerInOffenseMode[1];

			SelectMainSummoner(saveDataManager.saveData.selectedSummonerIndex);
			SelectLeftSubSummoner(saveDataManager.saveData.selectedSubSummonerIndex[0]);
			SelectRightSubSummoner(saveDataManager.saveData.selectedSubSummonerIndex[1]);
			SetupSubSummonerUi();

			SetupSummonerListUi();


			//Set Default To Easy Difficulty
			world.SetActive(false);
			worldCastlesHolder.SetActive(false);
			selectedStageDetail = _detail;
			// The stage index goes into SelectedStage now; StartMatch adds world and difficulty
			// later.
			selectedStage.selectedStage = _detail.indexInWorld;
			selectedDifficulty = 0;
			stageNameText.text = _detail.stageName;
			stageNameLocalize.SetTerm(stageNameText.text);
			stageDescriptionText.text = _detail.stageDescription;
			// The description term is the stage name plus .Desc, the same pattern used for
			// summoner descriptions.
			stageDescriptionLocalize.SetTerm(_detail.stageName + ".Desc");
			stageIconImage.sprite = _detail.stageIcon;
			easyButtonImage.color = new Color(1f, 1f, 1f, 1f);
			mediumButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			hardButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			// Dims all three stars, then lights the first highestStarEasy of them; example: an
			// easy record of 2 lights stars 0 and 1.
			for (int i = 0; i < 3; i++)
			{
				starsImage[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
			}
			for (int i = 0; i < selectedStageDetail.highestStarEasy; i++)
			{
				starsImage[i].color = new Color(1f, 1f, 1f, 1f);
			}

			if (_detail.mediumUnlocked == true)
			{
				mediumButton.interactable = true;
			}
			else
			{
				mediumButton.interactable = false;
			}

			if (_detail.hardUnlocked == true)
			{
				hardButton.interactable = true;
			}
			else
			{
				hardButton.interactable = false;
			}

			stageDetailPanel.SetActive(true);
			BackButtonManager.instance.ChangeMenuState(MenuState.levelDetails);
		}
		//Not enough stamina to play, open stamina recover panel
		else
		{
			//If has diamond, do purchase stamina
			//else, show not enough diamond to buy stamina
			if (saveDataManager.saveData.totalDiamond > 0)
			{
				OpenStaminaRecoverPanel();
			}
			else
			{
				outOfStaminaPanel.SetActive(true);
			}
			// Both outcomes set the recoverStamina state; RecoverWorldStaminaYes later moves it to
			// levelSelection.
			BackButtonManager.instance.ChangeMenuState(MenuState.recoverStamina);
		}
	}

	/// <summary>
	/// Spends 3 diamonds through HomeDisplayUI, refills event pool 0, redraws its counter and saves
	/// before closing the panel.
	/// </summary>
	public void RecoverCnyStaminaYes()
    {
		HomeDisplayUI.Singleton.UpdateDiamond(-3);
		playEnergy.RecoverEventStamina(0);
		SetCnyEventStaminaText();
		saveDataManager.SaveFile();
		CloseCnyRecoverStaminaPanel();
	}

	/// <summary>
	/// Spends 1 diamond, refills the selected world's pool, redraws the count and saves before
	/// closing.
	/// </summary>
	public void RecoverWorldStaminaYes()
    {
		HomeDisplayUI.Singleton.UpdateDiamond(-1);
		playEnergy.RecoverWorldStamina(selectedWorld);
		SetWorldStaminaText();
		saveDataManager.SaveFile();
		CloseRecoverStaminaPanel();
		BackButtonManager.instance.ChangeMenuState(MenuState.levelSelection);
	}

	public void CloseCnyRecoverStaminaPanel()
    {
		cnyStaminaRecoveryPanel.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.cnyEventRoom);
	}

	public void CloseRecoverStaminaPanel()
	{
		recoverStaminaPanel.SetActive(false);
	}

	/// <summary>
	/// Undoes OpenMatchPanel's hiding of the map and castles.
	/// </summary>
	public void CloseMatchPanel()
	{
		stageDetailPanel.SetActive(false);
		world.SetActive(true);
		worldCastlesHolder.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.levelSelection);
	}

	/// <summary>
	/// Retints the difficulty buttons and redraws stars from that difficulty's record; needs
	/// selectedStageDetail from OpenMatchPanel. Example: switching to hard with a hard record of 1
	/// lights star 0 only.
	/// </summary>
	public void ChangeDifficulty(int _difficulty)
	{
		if (selectedDifficulty == _difficulty)
		{
			return;
		}

		switch (_difficulty)
		{
			case 0:
				easyButtonImage.color = new Color(1f, 1f, 1f, 1f);
				mediumButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				hardButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				for (int i = 0; i < starsImage.Length; i++)
				{
					starsImage[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
				}
				for (int i = 0; i < selectedStageDetail.highestStarEasy; i++)
				{
					starsImage[i].color = new Color(1f, 1f, 1f, 1f);
				}
				selectedDifficulty = _difficulty;
				break;

			case 1:
				easyButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				mediumButtonImage.color = new Color(1f, 1f, 1f, 1f);
				hardButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				for (int i = 0; i < starsImage.Length; i++)
				{
					starsImage[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
				}
				for (int i = 0; i < selectedStageDetail.highestStarMedium; i++)
				{
					starsImage[i].color = new Color(1f, 1f, 1f, 1f);
				}
				selectedDifficulty = _difficulty;
				break;

			case 2:
				easyButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				mediumButtonImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				hardButtonImage.color = new Color(1f, 1f, 1f, 1f);
				for (int i = 0; i < starsImage.Length; i++)
				{
					starsImage[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
				}
				for (int i = 0; i < selectedStageDetail.highestStarHard; i++)
				{
					starsImage[i].color = new Color(1f, 1f, 1f, 1f);
				}
				selectedDifficulty = _difficulty;
				break;
		}
	}

	/// <summary>
	/// Fills SelectedStage for the cny fight (event 0, scene CNY01, boss index 1, current
	/// difficulty), spends one event stamina, reschedules both stamina notifications and loads the
	/// scene. isEvent makes Start open the cny room when this scene loads again.
	/// </summary>
	public void StartCnyBattle()
	{
		selectedStage.isEvent = true;
		selectedStage.selectedEvent = 0;
		selectedStage.selectedDifficulty = selectedDifficulty;
		selectedStage.stageSceneName = "CNY01";
		selectedStage.selectedBossIndex = 1;

		// Spent before the notification delays are worked out, so they use the count after this
		// play.
		playEnergy.ConsumeEventStamina(0);

		//Cancel Upcoming Event Stamina Notification
		LocalNotification.CancelNotification(2);
		// Notification 2 tracks the event pool (max 5) and 1 the world pools (max 10); each is
		// cancelled before being sent again, so at most one of each is pending from here. The
		// event delay uses the same formula as the world one below.
		int _eventCurrentStamina = PlayStamina.singleton.GetEventCurrentStamina(0);
		//set notification time for next incoming stamina
		if (_eventCurrentStamina != 5)
		{
			//calculate time before fully recover and deduct 1 stamina worth of time
			int _seconds = ((5 - _eventCurrentStamina - 1) * 17292) + (int)PlayStamina.singleton.GetEventStaminaRecoverTimeF(0);
			LocalNotification.SendNotification(2, _seconds * 1000, "Wealth God awaits!", "Your event stamina has recovered. Go and challenge the Wealth God!",
				new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
		}

		//Cancel Upcoming World Stamina Notification
		LocalNotification.CancelNotification(1);
		// Strict greater-than keeps the lowest index on ties. Example: stamina 10, 4, 7, 7, 10
		// picks world 2 at 7; with 12 left on its timer the delay is (10 - 7 - 1) * 300 + 12 =
		// 612, then scaled by 1000 for SendNotification. If every world is full, _highest stays -1
		// and nothing is scheduled.
		int _index = 0;
		int _highest = -1;
		//Loop through all world stamina and check any world stamina that did not reached max stamina
		for (int i = 0; i < 5; i++)
		{
			//if a world stamina did not reach max and is greater than the highest world stamina untill now, assign as highest
			if (PlayStamina.singleton.GetWorldCurrentStamina(i) != 10 && PlayStamina.singleton.GetWorldCurrentStamina(i) > _highest)
			{
				_index = i;
				_highest = PlayStamina.singleton.GetWorldCurrentStamina(i);
			}
		}

		//As long as there is a world stamina that did not reach max
		if (_highest != -1)
		{
			//calculate time before fully recover and deduct 1 stamina worth of time
			int _seconds = ((10 - _highest - 1) * 300) + (int)PlayStamina.singleton.GetWorldStaminaRecoverTimeF(_index);
			LocalNotification.SendNotification(1, _seconds * 1000, "Lord Devi is waiting!", "Your world stamina has recovered. Go and conquer the world!",
				new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
		}

		// Loading starts only after stamina is spent and notifications are set.
		loadScene.SetSceneToLoadName(selectedStage.stageSceneName);
		loadScene.StartLoadSceneSequence();
	}

	/// <summary>
	/// Copies the chosen stage, difficulty and boss data into SelectedStage, and the StageDetails
	/// into Statics, for the battle scene to read; isBattle sends Start down the return-from-battle
	/// path on the way back.
	/// </summary>
	public void StartMatch()
	{
		selectedStage.selectedWorld = selectedWorld;
		selectedStage.selectedDifficulty = selectedDifficulty;
		selectedStage.stageSceneName = selectedStageDetail.stageSceneName;
		selectedStage.selectedBossIndex = selectedStageDetail.bossIndexAsSummoner;
		selectedStage.selectedBossPortrait = selectedStageDetail.stageIcon;
		Statics.selectedStageDetail = selectedStageDetail;
		selectedStage.isBattle = true;

		// The boss skill level follows difficulty; a value outside 0 to 2 leaves the previous
		// selectedBossSkillLevel in place.
		if (selectedDifficulty == 0)
        {
			selectedStage.selectedBossSkillLevel = selectedStageDetail.skillLevelEasy;
		}
        else if(selectedDifficulty == 1)
        {
			selectedStage.selectedBossSkillLevel = selectedStageDetail.skillLevelMedium;
		}
        else if (selectedDifficulty == 2)
        {
			selectedStage.selectedBossSkillLevel = selectedStageDetail.skillLevelHard;
		}

		// Spends one stamina from the selected world; the notification steps below match those in
		// StartCnyBattle.
		playEnergy.ConsumeWorldStamina(selectedWorld);

		//Cancel Upcoming Event Stamina Notification
		LocalNotification.CancelNotification(2);
		int _eventCurrentStamina = PlayStamina.singleton.GetEventCurrentStamina(0);
		//set notification time for next incoming stamina
		if (_eventCurrentStamina != 5)
		{
			//calculate time before fully recover and deduct 1 stamina worth of time
			int _seconds = ((5 - _eventCurrentStamina - 1) * 17292) + (int)PlayStamina.singleton.GetEventStaminaRecoverTimeF(0);
			LocalNotification.SendNotification(2, _seconds * 1000, "Wealth God awaits!", "Your event stamina has recovered. Go and challenge the Wealth God!",
				new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
		}

		//Cancel Upcoming World Stamina Notification
		LocalNotification.CancelNotification(1);
		int _index = 0;
		int _highest = -1;
		//Loop through all world stamina and check any world stamina that did not reached max stamina
		for (int i = 0; i < 5; i++)
		{
			//if a world stamina did not reach max and is greater than the highest world stamina untill now, assign as highest
			if (PlayStamina.singleton.GetWorldCurrentStamina(i) != 10 && PlayStamina.singleton.GetWorldCurrentStamina(i) > _highest)
			{
				_index = i;
				_highest = PlayStamina.singleton.GetWorldCurrentStamina(i);
			}
		}

		//As long as there is a world stamina that did not reach max
		if (_highest != -1)
		{
			//calculate time before fully recover and deduct 1 stamina worth of time
			int _seconds = ((10 - _highest - 1) * 300) + (int)PlayStamina.singleton.GetWorldStaminaRecoverTimeF(_index);
			LocalNotification.SendNotification(1, _seconds * 1000, "Lord Devi is waiting!", "Your world stamina has recovered. Go and conquer the world!",
				new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
		}

		loadScene.SetSceneToLoadName(selectedStageDetail.stageSceneName);
		loadScene.StartLoadSceneSequence();
	}



	/// <summary>
	/// Marks stage _index as next in the save for world 0, 1 or 2 of selectedStage; the
	/// StageDetails objects are not changed here.
	/// </summary>
	public void SaveNextStageAfterWon(int _index)
	{
		if (selectedStage.selectedWorld == 0)
		{
			saveDataManager.saveData.underworldStageIsNext[_index] = true;
		}
		else if (selectedStage.selectedWorld == 1)
		{
			saveDataManager.saveData.hellfireStageIsNext[_index] = true;
		}
		else if (selectedStage.selectedWorld == 2)
		{
			saveDataManager.saveData.earthStageIsNext[_index] = true;
		}
	}

	/// <summary>
	/// Only shows the amount and sets the reward state; the diamonds are granted in
	/// ClaimFirstTimeClearanceReward.
	/// </summary>
	public void GiveFirstTimeClearanceReward(int _diamondAmount)
	{
		rewardPanel.SetActive(true);
		diamondAmount.text = "x " + _diamondAmount;
		givenDiamondAmount = _diamondAmount;
		BackButtonManager.instance.ChangeMenuState(MenuState.firstTimeReward);
	}

	/// <summary>
	/// Grants the pending diamonds, lets ShopManager recheck affordability, zeroes the pending
	/// amount and returns the back-button state to the map.
	/// </summary>
	public void ClaimFirstTimeClearanceReward()
	{
		rewardPanel.SetActive(false);
		RewardManager.singleton.GetDiamondReward(givenDiamondAmount);
		ShopManager.singleton.CheckEnoughDiamond();
		givenDiamondAmount = 0;
		BackButtonManager.instance.ChangeMenuState(MenuState.battle);
	}

	public void OpenSettingsPanel()
	{
		settingsUiParent.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.settings);
	}

	public void CloseSettingsPanel()
	{
		settingsUiParent.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.home);
	}

	/// <summary>
	/// Refreshes ShopManager's diamond and gold checks, then hides home navigation, throne buttons,
	/// settings and the throne room while the shop is open; CloseShopPanel restores the same set.
	/// </summary>
	public void OpenShopPanel()
	{
		navigationButtonsUiParent.SetActive(false);
		throneRoomButtonsUiParent.SetActive(false);
		settingsButton.SetActive(false);
		throneRoomHolder.SetActive(false);
		ShopManager.singleton.CheckEnoughDiamond();
		ShopManager.singleton.CheckEnoughGold();
		shopUiParent.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.shop);
	}

	public void CloseShopPanel()
	{
		navigationButtonsUiParent.SetActive(true);
		throneRoomButtonsUiParent.SetActive(true);
		settingsButton.SetActive(true);
		throneRoomHolder.SetActive(true);
		shopUiParent.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.home);
	}

	public void OpenQuitPanel()
	{
		quitUiParent.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.quit);
	}

	public void CloseQuitPanel()
	{
		quitUiParent.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.home);
	}

	/// <summary>
	/// Same hide set as the shop; CloseSummonerList restores it.
	/// </summary>
	public void OpenSummonerList()
	{
		navigationButtonsUiParent.SetActive(false);
		throneRoomHolder.SetActive(false);
		throneRoomButtonsUiParent.SetActive(false);
		settingsButton.SetActive(false);
		summonerListUiParent.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.summonerPanel);
	}

	public void CloseSummonerList()
	{
		navigationButtonsUiParent.SetActive(true);
		throneRoomHolder.SetActive(true);
		throneRoomButtonsUiParent.SetActive(true);
		settingsButton.SetActive(true);
		summonerListUiParent.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.home);
	}

	/// <summary>
	/// Prepares the left slot picker: button i maps to summonerList[i], and locked summoners or
	/// those already used as main or right sub are disabled, so one summoner cannot fill two slots.
	/// </summary>
	public void OpenLeftSubSummonerList()
	{
		Summoner[] summonerList = SummonerManager.singleton.summonerList;
		for (int i = 0; i < leftSubSummonerSelectionButtons.Length; i++)
		{
			//Hide if not unlocked
			if (summonerList[i].unlocked == false)
			{
				leftSubSummonerSelectionButtons[i].interactable = false;
			}
			else if (summonerList[i].GetId() == selectedMainSummoner.GetId() ||
					(selectedRightSubSummoner != null && summonerList[i].id == selectedRightSubSummoner.id))
			{
				leftSubSummonerSelectionButtons[i].interactable = false;
			}
			else
			{
				leftSubSummonerSelectionButtons[i].interactable = true;
			}
		}


		leftSubSummonerList.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.leftSubSummonerSelection);
	}

	/// <summary>
	/// Returns to the stage detail state; also runs at the end of SelectLeftSubSummoner, including
	/// when that is called from a match panel.
	/// </summary>
	public void CloseLeftSubSummonerList()
	{
		leftSubSummonerList.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.levelDetails);
	}

	/// <summary>
	/// Mirror of the left picker, excluding the main and left sub summoners.
	/// </summary>
	public void OpenRightSubSummonerList()
	{
		Summoner[] summonerList = SummonerManager.singleton.summonerList;
		for (int i = 0; i < rightSubSummonerSelectionButtons.Length; i++)
		{
			//Hide if not unlocked
			if (summonerList[i].unlocked == false)
			{
				rightSubSummonerSelectionButtons[i].interactable = false;
			}
			else if (summonerList[i].id == selectedMainSummoner.id ||
					(selectedLeftSubSummoner != null && summonerList[i].id == selectedLeftSubSummoner.id))
			{
				rightSubSummonerSelectionButtons[i].interactable = false;
			}
			else
			{
				rightSubSummonerSelectionButtons[i].interactable = true;
			}
		}

		rightSubSummonerList.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.rightSubSummonerSelection);
	}

	public void CloseRightSubSummonerList()
	{
		rightSubSummonerList.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.levelDetails);
	}

	/// <summary>
	/// Disables locked summoners and those in either sub slot; the current main summoner stays
	/// selectable.
	/// </summary>
	public void OpenMainSummonerList()
	{
		Summoner[] summonerList = SummonerManager.singleton.summonerList;
		for (int i = 0; i < mainSummonerSelectionButtons.Length; i++)
		{
			//Hide if not unlocked
			if (summonerList[i].unlocked == false)
			{
				mainSummonerSelectionButtons[i].interactable = false;
			}
			else if ((selectedLeftSubSummoner != null && summonerList[i].id == selectedLeftSubSummoner.id) ||
					(selectedRightSubSummoner != null && summonerList[i].id == selectedRightSubSummoner.id))
			{
				mainSummonerSelectionButtons[i].interactable = false;
			}
			else
			{
				mainSummonerSelectionButtons[i].interactable = true;
			}
		}

		mainSummonerList.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.mainSummonerSelection);
	}



	public void CloseMainSummonerList()
	{
		mainSummonerList.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.levelDetails);
	}

	/// <summary>
	/// Fills the left slot with summonerList[_summonerIndex], or empties it for 999, writes the
	/// index to saveData and closes the picker. Mode text and icon come from
	/// leftSubSummonerInOffense, which the match panels load from the save before calling this.
	/// </summary>
	public void SelectLeftSubSummoner(int _summonerIndex)
	{
		if (_summonerIndex != 999)
		{
			selectedLeftSubSummoner = SummonerManager.singleton.summonerList[_summonerIndex];
			for (int i = 0; i < leftSubSummonerButton.Length; i++)
			{
				leftSubSummonerIcon[i].sprite = leftSubSummonerSelectionButtons[_summonerIndex].image.sprite;
				leftSubSummonerEmptyText[i].SetActive(false);
				leftSubSummonerModeButton[i].interactable = true;
				leftSubSummonerModeText[i].text = (leftSubSummonerInOffense == true) ? "OFFENSE" : "DEFENSE";
				leftSubSummonerIcon[i].sprite = leftSubSummonerSelectionButtons[_summonerIndex].image.sprite;

				if (leftSubSummonerModeText[i].text == "OFFENSE")
				{
					leftSubSummonerOffenseIcon[i].SetActive(true);
					leftSubSummonerDefenseIcon[i].SetActive(false);
				}
				else
				{
					leftSubSummonerOffenseIcon[i].SetActive(false);
					leftSubSummonerDefenseIcon[i].SetActive(true);
				}
			}
		}
		else
		{
			selectedLeftSubSummoner = null;
			for (int i = 0; i < leftSubSummonerButton.Length; i++)
			{
				leftSubSummonerIcon[i].sprite = subSummonerEmpty;
				leftSubSummonerEmptyText[i].SetActive(true);
				leftSubSummonerModeButton[i].interactable = false;
				leftSubSummonerModeText[i].text = "EMPTY";
				leftSubSummonerDefenseIcon[i].SetActive(false);
				leftSubSummonerOffenseIcon[i].SetActive(false);
				leftSubSummonerEmptyText[i].SetActive(true);
			}
		}

		// 999 is stored unchanged, so the save keeps the empty marker that
		// SetupSelectedSummonerData and the match panels read back.
		SaveDataManager.singleton.saveData.selectedSubSummonerIndex[0] = _summonerIndex;
		CloseLeftSubSummonerList();
	}

	/// <summary>
	/// Mirror of SelectLeftSubSummoner for the right slot.
	/// </summary>
	public void SelectRightSubSummoner(int _summonerIndex)
	{
		if (_summonerIndex != 999)
		{
			selectedRightSubSummoner = SummonerManager.singleton.summonerList[_summonerIndex];
			for (int i = 0; i < rightSubSummonerButton.Length; i++)
			{
				rightSubSummonerIcon[i].sprite = rightSubSummonerSelectionButtons[_summonerIndex].image.sprite;
				rightSubSummonerEmptyText[i].SetActive(false);
				rightSubSummonerModeButton[i].interactable = true;
				rightSubSummonerModeText[i].text = (rightSubSummonerInOffense == true) ? "OFFENSE" : "DEFENSE";
				rightSubSummonerIcon[i].sprite = rightSubSummonerSelectionButtons[_summonerIndex].image.sprite;

				if (rightSubSummonerModeText[i].text == "OFFENSE")
				{
					rightSubSummonerOffenseIcon[i].SetActive(true);
					rightSubSummonerDefenseIcon[i].SetActive(false);
				}
				else
				{
					rightSubSummonerOffenseIcon[i].SetActive(false);
					rightSubSummonerDefenseIcon[i].SetActive(true);
				}
			}
		}
		else
		{
			for (int i = 0; i < rightSubSummonerButton.Length; i++)
			{
				selectedRightSubSummoner = null;
				rightSubSummonerIcon[i].sprite = subSummonerEmpty;
				rightSubSummonerEmptyText[i].SetActive(true);
				rightSubSummonerModeButton[i].interactable = false;
				rightSubSummonerModeText[i].text = "EMPTY";
				rightSubSummonerDefenseIcon[i].SetActive(false);
				rightSubSummonerOffenseIcon[i].SetActive(false);
				rightSubSummonerEmptyText[i].SetActive(true);
			}
		}

		SaveDataManager.singleton.saveData.selectedSubSummonerIndex[1] = _summonerIndex;
		CloseRightSubSummonerList();
	}

	/// <summary>
	/// Sets the main summoner and its portrait on every main icon, saves the index and closes the
	/// picker; OpenMainSummonerList is what keeps sub-slot summoners out of this choice.
	/// </summary>
	public void SelectMainSummoner(int _summonerIndex)
	{
		selectedMainSummoner = SummonerManager.singleton.summonerList[_summonerIndex];
		for (int i = 0; i < mainSummonerIcon.Length; i++)
		{
			mainSummonerIcon[i].sprite = selectedMainSummoner.potrait;
		}
		SaveDataManager.singleton.saveData.selectedSummonerIndex = _summonerIndex;
		CloseMainSummonerList();
	}

	/// <summary>
	/// Fills both the detail panel and the status panel for summonerList[_index], so
	/// OpenSummonerStatus only has to swap panels. Card progress, minions, skills and enhancements
	/// go to the detail view; stats, upgrade preview and cost to the status view.
	/// </summary>
	public void OpenSummonerDetail(int _index)
	{
		summonerListPanel.SetActive(false);
		currentlyViewedSummoner = SummonerManager.singleton.summonerList[_index];
		summonerImage.sprite = currentlyViewedSummoner.summonerImage;
		summonerName.text = currentlyViewedSummoner.name;
		summonerNameLocalize.SetTerm(currentlyViewedSummoner.name);
		// Below max level the bar shows card progress and a two-digit level, so level 3 reads
		// Lv.03; at max both labels read Lv.MAX and the bar is full.
		if (currentlyViewedSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel)
		{
			summonerEXPBar.fillAmount = currentlyViewedSummoner.GetCardProgress();
			summonerEXPBarText.text = currentlyViewedSummoner.GetTotalCard().ToString() + "/" + currentlyViewedSummoner.GetRequireCard().ToString();
			summonerLevelText.text = "Lv." + currentlyViewedSummoner.GetCurrentLevel().ToString("00");
		}
		else
		{
			summonerEXPBar.fillAmount = 1;
			summonerEXPBarText.text = "Lv.MAX";
			summonerLevelText.text = "Lv.MAX";
		}
		//default skill
		SkillUiManager.instance.DisplaySummonerPanelSkillDetails(_index);
		// Minion fill is totalPieces divided by currentUnlockCost; example: 6 of 10 gives 0.6 and
		// the label 6/10. Max-level minions show Lv MAX with a full bar.
		for (int i = 0; i < minionName.Length; i++)
		{
			int summonTotalPieces = currentlyViewedSummoner.minion[i].totalPieces;
			int summonCurrentPieces = currentlyViewedSummoner.minion[i].currentUnlockCost;
			float progress = summonTotalPieces / (float)summonCurrentPieces;

			minionIcon[i].sprite = currentlyViewedSummoner.minion[i].icon;
			minionName[i].text = currentlyViewedSummoner.minion[i].name;
			summonerMinionNameLocalize[i].SetTerm(currentlyViewedSummoner.minion[i].name);

			if (currentlyViewedSummoner.minion[i].level < SummonerManager.singleton.minionMaxLevel)
			{
				minionProgressText[i].text = currentlyViewedSummoner.minion[i].totalPieces + "/" + summonCurrentPieces;
				minionProgress[i].fillAmount = progress;
			}
			else
			{
				minionProgressText[i].text = "Lv MAX";
				minionProgress[i].fillAmount = 1;
			}

			if (currentlyViewedSummoner.minion[i].unlocked == true)
			{
				// A locked minion has its Button component disabled, the lock shown, its name
				// greyed and its progress label hidden.
				minionButton[i].enabled = true;
				minionLock[i].SetActive(false);
				minionName[i].color = new Color(1, 1, 1, 1);
				minionProgressText[i].gameObject.SetActive(true);
			}
			else
			{
				minionButton[i].enabled = false;
				minionLock[i].SetActive(true);
				minionName[i].color = new Color(0.67f, 0.67f, 0.67f, 1f);
				minionProgressText[i].gameObject.SetActive(false);
			}
		}
		// A failure in the enhancement display is logged and swallowed so the status half of the
		// panel below is still filled.
		try
		{
			EnhancementUiManager.instance.DisplayEnhancement(_index);
		}
		catch (Exception e)
		{
			Debug.Log("[MenuUiManager] " + e);
		}


		summonerImageFull.sprite = currentlyViewedSummoner.summonerImage;
		summonerNameFull.text = currentlyViewedSummoner.name;
		summonerNameFullLocalize.SetTerm(currentlyViewedSummoner.name);
		summonerDescriptionText.text = currentlyViewedSummoner.description;
		summonerDescLocalize.SetTerm(currentlyViewedSummoner.name + ".Desc");

		hpText.text = currentlyViewedSummoner.GetCurrentBaseHP().ToString();
		hpRecoverText.text = currentlyViewedSummoner.GetCurrentBaseHPRecover().ToString();
		if (currentlyViewedSummoner.GetCurrentBaseHPRegen() == 0)
		{
			hpRegenText.text = "0";
		}
		else
		{
			hpRegenText.text = UsefulFunction.FloatToString(currentlyViewedSummoner.GetCurrentBaseHPRegen(), "f1");
		}

		mpText.text = currentlyViewedSummoner.GetCurrentBaseMP().ToString();
		mpRecoverText.text = currentlyViewedSummoner.GetCurrentBaseMPRecover().ToString();
		mpRegenText.text = UsefulFunction.FloatToString(currentlyViewedSummoner.GetCurrentBaseMPRegen(), "f1");

		// Same upgrade-preview rule as UpdateSummonerAfterUpgrade: blank gains and a disabled
		// button when cards or gold are short or the level is 10.
		if (currentlyViewedSummoner.CardEnough() == false ||
			currentlyViewedSummoner.GetRequiredGold() > saveDataManager.saveData.totalGold ||
			currentlyViewedSummoner.GetCurrentLevel() == 10)
		{
			addHpText.text = string.Empty;
			addHpRecoverText.text = string.Empty;
			addHpRegenText.text = string.Empty;

			addMpText.text = string.Empty;
			addMpRecoverText.text = string.Empty;
			addMpRegenText.text = string.Empty;

			summonerUpgradeButton.interactable = false;
		}
		else
		{
			addHpText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseHP(), "+");
			addHpRecoverText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseHPRec(), "+");
			if (currentlyViewedSummoner.GetIncreaseHPReg() == 0)
			{
				addHpRegenText.text = string.Empty;
			}
			else
			{
				addHpRegenText.text = "+" + UsefulFunction.FloatToString(currentlyViewedSummoner.GetIncreaseHPReg(), "f1");
			}

			addMpText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseMP(), "+");
			addMpRecoverText.text = UsefulFunction.IntToString(currentlyViewedSummoner.GetIncreaseMPRec(), "+");
			if (currentlyViewedSummoner.GetIncreaseMPReg() == 0)
			{
				addMpRegenText.text = string.Empty;
			}
			else
			{
				addMpRegenText.text = "+" + UsefulFunction.FloatToString(currentlyViewedSummoner.GetIncreaseMPReg(), "f1");
			}

			summonerUpgradeButton.interactable = true;
		}

		SkillUiManager.instance.ShowSummonerFullPanelPassiveValues();

		summonerUpgradeButton.gameObject.SetActive((currentlyViewedSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel));
		summonerUpgradeGoldValue.text = currentlyViewedSummoner.GetRequiredGold().ToString();
		summonerUpgradeGoldValue.color =
			currentlyViewedSummoner.GetRequiredGold() > saveDataManager.saveData.totalGold ?
			Color.red :
			summonerUpgradeTextColor;

		summonerDetailPanel.SetActive(true);

		BackButtonManager.instance.ChangeMenuState(MenuState.summonerDetail);
	}

	/// <summary>
	/// Back to the summoner list and its back-button state.
	/// </summary>
	public void CloseSummonerDetail()
	{
		summonerDetailPanel.SetActive(false);
		summonerListPanel.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.summonerPanel);
	}

	public void OpenSummonerStatus()
	{
		summonerDetailPanel.SetActive(false);
		summonerStatusPanel.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.summonerStatus);
	}

	/// <summary>
	/// Refreshes the detail panel's card bar and level before showing it, so an upgrade made on the
	/// status panel shows there.
	/// </summary>
	public void CloseSummonerStatus()
	{
		summonerStatusPanel.SetActive(false);
		if (currentlyViewedSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel)
		{
			summonerEXPBar.fillAmount = currentlyViewedSummoner.GetCardProgress();
			summonerEXPBarText.text = currentlyViewedSummoner.GetTotalCard().ToString() + "/" + currentlyViewedSummoner.GetRequireCard().ToString();
			summonerLevelText.text = "Lv." + currentlyViewedSummoner.GetCurrentLevel().ToString("00");
		}
		else
		{
			summonerEXPBar.fillAmount = 1;
			summonerEXPBarText.text = "Lv.MAX";
			summonerLevelText.text = "Lv.MAX";
		}
		summonerDetailPanel.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.summonerDetail);
	}

	public Summoner GetCurrentlyViewedSummoner()
	{
		return currentlyViewedSummoner;
	}

	/// <summary>
	/// Levels up the viewed summoner, counts one step for the level-summoner quest in slot 6 when
	/// any quests exist, then redraws through UpdateSummonerAfterUpgrade, which also saves.
	/// </summary>
	public void UpgradeSummoner()
	{
		currentlyViewedSummoner.LevelUP();
		if (SaveDataManager.singleton.saveData.activeQuestSaveDatas.Count > 0)
		{
			SaveDataManager.singleton.saveData.activeQuestSaveDatas[6].currentCount++;
		}

		UpdateSummonerAfterUpgrade();
	}

	/// <summary>
	/// Hides the home UI and throne room for the event list; CloseEventPanel restores both.
	/// </summary>
	public void OpenEventPanel()
    {
		mainUiParent.SetActive(false);
		InactiveSelectedThroneRoom();
		eventPanel.SetActive(true);

		BackButtonManager.instance.ChangeMenuState(MenuState.eventPanel);
	}

	public void CloseEventPanel()
    {
		mainUiParent.SetActive(true);
		ActiveSelectedThroneRoom();
		eventPanel.SetActive(false);

		BackButtonManager.instance.ChangeMenuState(MenuState.home);
	}

	/// <summary>
	/// Quest rows are built or refreshed before the point bar is drawn; the throne room stays
	/// hidden while the panel is open.
	/// </summary>
	public void OpenDailyQuestPanel()
	{
		mainUiParent.SetActive(false);
		InactiveSelectedThroneRoom();
		SetupQuestButton();
		SetupQuestPointAccumulated();
		questPanel.SetActive(true);

		BackButtonManager.instance.ChangeMenuState(MenuState.quest);
	}

	public void CloseDailyQuestPanel()
	{
		mainUiParent.SetActive(true);
		ActiveSelectedThroneRoom();
		questPanel.SetActive(false);

		BackButtonManager.instance.ChangeMenuState(MenuState.home);
	}

	/// <summary>
	/// For all four thrones, copies each entry's unlocked flag from the summoner with the same
	/// summonerId and activates its model when unlocked; locked models are never deactivated here.
	/// Whole throne rooms are shown or hidden separately, so models in inactive rooms stay out of
	/// view.
	/// </summary>
	public void CheckThroneSummonerState()
	{
		for (int i = 0; i < throne0Summoners.Length; i++)
		{
			throne0Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne0Summoners[i].summonerId).unlocked;
			if (throne0Summoners[i].unlocked)
			{
				throne0Summoners[i].modelObj.SetActive(true);
			}
		}

		for (int i = 0; i < throne1Summoners.Length; i++)
		{
			throne1Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne1Summoners[i].summonerId).unlocked;
			if (throne1Summoners[i].unlocked)
			{
				throne1Summoners[i].modelObj.SetActive(true);
			}
		}

		for (int i = 0; i < throne2Summoners.Length; i++)
		{
			throne2Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne2Summoners[i].summonerId).unlocked;
			if (throne2Summoners[i].unlocked)
			{
				throne2Summoners[i].modelObj.SetActive(true);
			}
		}

		for (int i = 0; i < throne3Summoners.Length; i++)
		{
			throne3Summoners[i].unlocked = SummonerManager.singleton.GetSummonerWithId(throne3Summoners[i].summonerId).unlocked;
			if (throne3Summoners[i].unlocked)
			{
				throne3Summoners[i].modelObj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Selected world's stamina out of 10, for example 7/10.
	/// </summary>
	public void SetWorldStaminaText()
	{
		staminaText.text = playEnergy.GetWorldCurrentStamina(selectedWorld) + "/" + 10;
	}

	/// <summary>
	/// Event pool 0 out of 5, for example 3/5.
	/// </summary>
	public void SetCnyEventStaminaText()
	{
		cnyEnergyText.text = playEnergy.GetEventCurrentStamina(0) + "/" + 5;
	}

	/// <summary>
	/// Hides the room and its castle while the cny shop is open; CloseCnyShop restores them.
	/// </summary>
	public void OpenCnyShop()
	{
		cnyEventUiParent.SetActive(false);
		cnyEventCastle.SetActive(false);
		cnyShopPanel.SetActive(true);
		BackButtonManager.instance.ChangeMenuState(MenuState.cnyShop);
	}

	public void CloseCnyShop()
	{
		cnyEventUiParent.SetActive(true);
		cnyEventCastle.SetActive(true);
		cnyShopPanel.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.cnyEventRoom);
	}

	/// <summary>
	/// Switches from the event list to the cny room on the map camera and refreshes its stamina
	/// counter.
	/// </summary>
	public void OpenCnyEventRoom()
    {
		eventPanel.SetActive(false);
		homeUiCamera.SetActive(false);
		battleUiCamera.SetActive(true);
		cnyEventUiParent.SetActive(true);
		cnyEventCastle.SetActive(true);
		SetCnyEventStaminaText();
		BackButtonManager.instance.ChangeMenuState(MenuState.cnyEventRoom);
	}

	/// <summary>
	/// Reverse of OpenCnyEventRoom, back to the event list on the home camera.
	/// </summary>
	public void CloseCnyEventRoom()
	{
		eventPanel.SetActive(true);
		homeUiCamera.SetActive(true);
		battleUiCamera.SetActive(false);
		cnyEventUiParent.SetActive(false);
		cnyEventCastle.SetActive(false);
		BackButtonManager.instance.ChangeMenuState(MenuState.eventPanel);
	}

	/// <summary>
	/// Flips the left slot between offense and defense, updates every copy of its label and icons,
	/// and stores the new mode in saveData.subSummonerInOffenseMode[0], from which the match panels
	/// reload it.
	/// </summary>
	public void SwitchLeftSubSummonerMode()
	{
		if (leftSubSummonerInOffense == true)
		{
			leftSubSummonerInOffense = !leftSubSummonerInOffense;
			for (int i = 0; i < leftSubSummonerModeText.Length; i++)
			{
				leftSubSummonerModeText[i].text = "DEFENSE";
				leftSubSummonerDefenseIcon[i].SetActive(!leftSubSummonerInOffense);
				leftSubSummonerOffenseIcon[i].SetActive(leftSubSummonerInOffense);
			}
			saveDataManager.saveData.subSummonerInOffenseMode[0] = false;
		}
		else
		{
			leftSubSummonerInOffense = !leftSubSummonerInOffense;
			for (int i = 0; i < leftSubSummonerModeText.Length; i++)
			{
				leftSubSummonerModeText[i].text = "OFFENSE";
				leftSubSummonerDefenseIcon[i].SetActive(!leftSubSummonerInOffense);
				leftSubSummonerOffenseIcon[i].SetActive(leftSubSummonerInOffense);
			}
			saveDataManager.saveData.subSummonerInOffenseMode[0] = true;
		}
	}

	/// <summary>
	/// Right-slot version of the mode switch, stored at index 1.
	/// </summary>
	public void SwitchRightSubSummonerMode()
	{
		if (rightSubSummonerInOffense == true)
		{
			rightSubSummonerInOffense = !rightSubSummonerInOffense;
			for (int i = 0; i < rightSubSummonerModeText.Length; i++)
			{
				rightSubSummonerModeText[i].text = "DEFENSE";
				rightSubSummonerDefenseIcon[i].SetActive(!rightSubSummonerInOffense);
				rightSubSummonerOffenseIcon[i].SetActive(rightSubSummonerInOffense);
			}
			saveDataManager.saveData.subSummonerInOffenseMode[1] = false;
		}
		else
		{
			rightSubSummonerInOffense = !rightSubSummonerInOffense;
			for (int i = 0; i < rightSubSummonerModeText.Length; i++)
			{
				rightSubSummonerModeText[i].text = "OFFENSE";
				rightSubSummonerDefenseIcon[i].SetActive(!rightSubSummonerInOffense);
				rightSubSummonerOffenseIcon[i].SetActive(rightSubSummonerInOffense);
			}
			saveDataManager.saveData.subSummonerInOffenseMode[1] = true;
		}
	}
}
