/*
 * Drives the stage-selection screen: it copies saved progress into the scene's world, throne room
 * and stage objects, shows one world at a time with its icons, path and next stage, and fills a
 * match panel whose choices are passed to the SelectedStage singleton before a level loads. On
 * Start it takes the SelectedStage and SaveDataManager singletons and loads progress. If the last
 * match was won, it applies that result to both the StageDetails objects and the save data, then
 * writes the file. The chosen throne room is kept in throneRoomSelected and mirrored into
 * saveData.throneChosen and RewardManager's current chest. Panel handlers switch
 * BackButtonManager's menu state, and first-clear diamonds wait in currentDiamondReward until the
 * reward panel is claimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectionUI : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the first instance that wakes; other code reaches this screen through it.
    /// </summary>
    public static StageSelectionUI instance { get; private set; }

    private void Awake()
    {
        // Only the first instance is stored. A later instance does not replace it and is not
        // destroyed here, so it stays in the scene unreferenced.
        if(!instance)
        instance = this;
    }

    [Header("World")]
    [SerializeField] Text worldName;
    /// <summary>
    /// Receives the name of the current world's first stage flagged isNext, or "Completed" when
    /// none is.
    /// </summary>
    [SerializeField] Text nextUnlockStageName;
    /// <summary>
    /// These world arrays are parallel and indexed by world number, the same index as currentWorld
    /// and SelectedStage.selectedWorld, so each must have an entry for every world the buttons can
    /// open.
    /// </summary>
    [SerializeField] GameObject[] worldCastles;
    [SerializeField] GameObject[] worldCards;
    [SerializeField] Image[] worldButtons;
    [SerializeField] Image[] worldIcons;
    [SerializeField] string[] worldNames;
    [SerializeField] bool[] worldUnlocked;
    [SerializeField] GameObject[] worldPaths;
    /// <summary>
    /// Index of the world shown on screen. Start seeds it from SelectedStage.selectedWorld, and
    /// OpenWorld changes it.
    /// </summary>
    int currentWorld;

    [Header("Throne Room")]
    [SerializeField] GameObject throneRoomUiParent;

    /// <summary>
    /// Parallel to throneRoomObject and indexed by throne number; ToggleCurrentThroneRoom shows or
    /// hides one entry of each at a time.
    /// </summary>
    [SerializeField] GameObject[] openThroneRoomUiButtons;
    [SerializeField] Button[] throneRoomPickerButtons;
    [SerializeField] GameObject[] throneRoomObject;

    /// <summary>
    /// Parallel to throneRoomPickerButtons. Entries from 1 upward are overwritten from the save
    /// data on load, and WorldCompleted sets entries to true as worlds are finished.
    /// </summary>
    [SerializeField] bool[] throneUnlocked;
    /// <summary>
    /// One summoner list per throne room, 0 to 3. ThroneSummonerModelManager picks the list that
    /// matches throneRoomSelected.
    /// </summary>
    [SerializeField] ThroneSummoner[] throne0Summoners;
    [SerializeField] ThroneSummoner[] throne1Summoners;
    [SerializeField] ThroneSummoner[] throne2Summoners;
    [SerializeField] ThroneSummoner[] throne3Summoners;
    /// <summary>
    /// Index of the active throne room. ToggleCurrentThroneRoom reads it, so it must still hold the
    /// old index when the old room is hidden.
    /// </summary>
    int throneRoomSelected;

    [Header("World Stages")]
    [SerializeField] StageDetails[] underworldStages;
    [SerializeField] StageDetails[] hellfireStages;
    [SerializeField] StageDetails[] earthStages;
    [SerializeField] StageDetails[] freezeStages;
    [SerializeField] StageDetails[] celestialStages;

    [Header("Match Panel")]
    [SerializeField] GameObject matchPanel;
    [SerializeField] GameObject CastleHolder;
    [SerializeField] Text matchName;
    [SerializeField] Text matchDescription;
    [SerializeField] Image matchIcon;
    [SerializeField] Image drop1Icon;
    [SerializeField] Image drop2Icon;
    [SerializeField] Button buttonEasy;
    [SerializeField] Button buttonMedium;
    [SerializeField] Button buttonHard;
    [SerializeField] Button buttonLeftSub;
    [SerializeField] Button buttonRightSub;
    [SerializeField] Button buttonLeftMode;
    [SerializeField] Button buttonRightMode;
    [SerializeField] GameObject[] lockGO;
    [SerializeField] Image buttonEasyImg;
    [SerializeField] Image buttonMediumImg;
    [SerializeField] Image buttonHardImg;
    [SerializeField] Image[] stars;
    /// <summary>
    /// 0 = easy, 1 = medium, 2 = hard. Reset to 0 each time the match panel opens, and copied into
    /// SelectedStage by StartMatch.
    /// </summary>
    int selectedDifficulty;

    [Header("First Time Clearance Reward")]
    [SerializeField] GameObject rewardPanel;
    [SerializeField] Text diamondAmount;
    /// <summary>
    /// Amount shown by GiveFirstTimeClearanceReward and held until ClaimFirstTimeClearanceReward
    /// hands it to RewardManager and clears it.
    /// </summary>
    int currentDiamondReward = 0;

    [Header("Others")]
    [SerializeField] GameObject homeUiCanvas;
    [SerializeField] GameObject homeUiCamera;
    [SerializeField] GameObject battleUiCanvas;
    [SerializeField] GameObject battleUiCamera;
    [SerializeField] LoadLevel loadLevel;

    public Animator FadeScreenEffect;

    /// <summary>
    /// Cached singletons, assigned in Start. Every method that reads them must run after Start.
    /// </summary>
    SelectedStage selectedStageSing;
    /// <summary>
    /// Stage currently shown in the match panel. ChangeDifficulty and StartMatch read its star
    /// counts and settings, so OpenMatchPanel must have run first.
    /// </summary>
    StageDetails selectedStageDetail;
    SaveDataManager saveDataManager;

    /// <summary>
    /// firstTimeLoad turns false at the end of GetStageProgressionFromSaveFile.
    /// firstTimeCompleteAll makes the ending dialogue start at most once per instance.
    /// </summary>
    bool firstTimeLoad = true, firstTimeLoaded, firstTimeCompleteAll = true;
    // Start is called before the first frame update
    void Start()
    {
        // Both singletons must already exist when Start runs, because
        // GetStageProgressionFromSaveFile dereferences them immediately.
        selectedStageSing = SelectedStage.instance;
        saveDataManager = SaveDataManager.singleton;
        // Saved progress is loaded before a won match is applied, so the stage objects already
        // hold saved state when UnlockNewStageAfterWon changes individual stages.
        GetStageProgressionFromSaveFile();

        if (selectedStageSing.wonStage)
        {
            // Applies the result of the match just played, saves the file, and resets
            // SelectedStage.
            UnlockNewStageAfterWon();
        }

        if (firstTimeLoad)
        {
            GetStageProgressionFromSaveFile();
        }
        
        // Read after any win handling, so this takes whatever selectedWorld holds once
        // SelectedStage.Reset and the save have run.
        currentWorld = SelectedStage.instance.selectedWorld;
    }

    /// <summary>
    /// Copies the saved world, throne, stage and summoner state into this component's arrays and
    /// scene objects, then reactivates the saved throne room. Each loop indexes the saveData array
    /// by the scene array's index, so every saved array must be at least as long as its matching
    /// scene array.
    /// </summary>
    public void GetStageProgressionFromSaveFile()
    {
        for (int i = 0; i < worldUnlocked.Length; i++)
        {
            worldUnlocked[i] = saveDataManager.saveData.worldUnlocked[i];
        }

        // Starts at 1, so throneUnlocked[0] and the first picker button keep their Inspector
        // values. Each later picker button becomes clickable only when that throne is unlocked in
        // the save.
        for (int i = 1; i < throneRoomPickerButtons.Length; i++)
        {
            throneUnlocked[i] = saveDataManager.saveData.throneUnlocked[i];

            throneRoomPickerButtons[i].interactable = throneUnlocked[i];
        }
        throneRoomSelected = saveDataManager.saveData.throneChosen;

        // The saved index must be within 0..3 and within both throne arrays. ChooseThroneRoom
        // first hides the room at throneRoomSelected, which here is already the saved one, then
        // shows the same room again, so the net effect is that the saved room is active.
        openThroneRoomUiButtons[throneRoomSelected].SetActive(true);
        ChooseThroneRoom(throneRoomSelected);

        // Copies each stage's saved completion, next-stage flag, difficulty unlocks and best
        // stars. The save's "Normal" star arrays feed the medium fields.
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

        // Refreshes each summoner's unlocked flag from SummonerManager and shows the model once
        // unlocked. Models are only switched on here, never off, so a summoner already shown stays
        // visible. The same four loops also appear in CheckThroneSummoner.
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

        firstTimeLoad = false;
        // Called again after ChooseThroneRoom already set it, so the chest ends up matching the
        // loaded throne.
        RewardManager.singleton.SetCurrentChest(throneRoomSelected);
    }

   
    /// <summary>
    /// Highlights the current world: full-colour icon, visible castle, and a fade animation started
    /// on FadeScreenEffect, which is activated first so the animation can play.
    /// </summary>
    void OpenCurrentWorld()
    {
        worldIcons[currentWorld].color = new Color(1,1,1,1);
        worldCastles[currentWorld].SetActive(true);
        FadeScreenEffect.gameObject.SetActive(true);
        FadeScreenEffect.Play("BlackFadeOUt");
        // worldNames must have an entry for each world index.
        worldName.text = worldNames[currentWorld];
    }

    /// <summary>
    /// Undoes OpenCurrentWorld for the index still held in currentWorld: dims the icon to 50% grey,
    /// and hides the world's path and castle. Callers must run it before changing currentWorld.
    /// </summary>
    void CloseCurrentWorld()
    {
        worldIcons[currentWorld].color = new Color(0.5f, 0.5f, 0.5f, 1);
        worldPaths[currentWorld].SetActive(false);
        worldCastles[currentWorld].SetActive(false);
    }

    /// <summary>
    /// Writes the name of the first stage flagged isNext in the current world. For example, if
    /// underworld stages 0 to 2 are completed and stage 3 is flagged, currentWorld 0 shows stage
    /// 3's name.
    /// </summary>
    void SetNextStageName()
    {
        switch (currentWorld)
        {
            case 0:
                for (int i = 0; i < underworldStages.Length; i++)
                {
                    if (underworldStages[i].isNext)
                    {
                        nextUnlockStageName.text = underworldStages[i].stageName;

                        // Returning here skips the fallback text below; every case ends the same
                        // way once it finds a match.
                        return;
                    }
                }
                break;
            case 1:
                for (int i = 0; i < hellfireStages.Length; i++)
                {
                    if (hellfireStages[i].isNext)
                    {
                        nextUnlockStageName.text = hellfireStages[i].stageName;

                        return;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < earthStages.Length; i++)
                {
                    if (earthStages[i].isNext)
                    {
                        nextUnlockStageName.text = earthStages[i].stageName;

                        return;
                    }
                }
                break;
            case 3:
                for (int i = 0; i < freezeStages.Length; i++)
                {
                    if (freezeStages[i].isNext)
                    {
                        nextUnlockStageName.text = freezeStages[i].stageName;

                        return;
                    }
                }
                break;
            case 4:
                for (int i = 0; i < celestialStages.Length; i++)
                {
                    if (celestialStages[i].isNext)
                    {
                        nextUnlockStageName.text = celestialStages[i].stageName;

                        return;
                    }
                }
                break;
        }

        // Reached when the current world has no stage flagged isNext, or when currentWorld is
        // outside 0 to 4.
        nextUnlockStageName.text = "Completed";
    }

    /// <summary>
    /// Shows only unlocked worlds. Their icons are drawn full colour for currentWorld and 50% grey
    /// otherwise, and their buttons take raycasts. Locked worlds have the icon hidden and raycasts
    /// off, so their buttons cannot be clicked. worldUnlocked and worldButtons must be at least as
    /// long as worldIcons.
    /// </summary>
    void ShowWorldIcons()
    {
        for (int i = 0; i < worldIcons.Length; i++)
        {
            if (worldUnlocked[i])
            {
                worldIcons[i].gameObject.SetActive(true);

                worldButtons[i].raycastTarget = true;

                if (i == currentWorld)
                {
                    worldIcons[i].color = new Color(1, 1, 1, 1);
                }
                else
                {
                    worldIcons[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
                }
            }
            else
            {
                worldIcons[i].gameObject.SetActive(false);

                worldButtons[i].raycastTarget = false;
            }
        }
    }

    /// <summary>
    /// Re-reads every summoner's unlocked state from SummonerManager and shows newly unlocked
    /// models, for use after summoners change while this screen is loaded.
    /// </summary>
    public void CheckThroneSummoner()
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

    public void OpenThroneRoomSelectionPanel()
    {
        throneRoomUiParent.SetActive(true);
    }

    /// <summary>
    /// Switches throne rooms: hides the old room and its open-button while throneRoomSelected still
    /// names it, stores the new index in the save data (without writing the file), shows the new
    /// room, shows its unlocked summoners, closes the picker and points RewardManager at the
    /// matching chest.
    /// </summary>
    public void ChooseThroneRoom(int _throneRoomIndex)
    {
        ToggleCurrentThroneRoom(false);
        throneRoomSelected = _throneRoomIndex;
        saveDataManager.saveData.throneChosen = throneRoomSelected;
        
        ToggleCurrentThroneRoom(true);

        ThroneSummonerModelManager();

        throneRoomUiParent.SetActive(false);
        RewardManager.singleton.SetCurrentChest(throneRoomSelected);
    }

    /// <summary>
    /// Only shows models for summoners already marked unlocked. It does not query SummonerManager;
    /// GetStageProgressionFromSaveFile and CheckThroneSummoner refresh those flags. An index
    /// outside 0 to 3 shows nothing.
    /// </summary>
    void ThroneSummonerModelManager()
    {
        switch (throneRoomSelected)
        {
            case 0:
                for (int i = 0; i < throne0Summoners.Length; i++)
                {
                    if (throne0Summoners[i].unlocked)
                    {
                        throne0Summoners[i].modelObj.SetActive(true);
                    }
                }
                break;
            case 1:
                for (int i = 0; i < throne1Summoners.Length; i++)
                {
                    if (throne1Summoners[i].unlocked)
                    {
                        throne1Summoners[i].modelObj.SetActive(true);
                    }
                }
                break;
            case 2:
                for (int i = 0; i < throne2Summoners.Length; i++)
                {
                    if (throne2Summoners[i].unlocked)
                    {
                        throne2Summoners[i].modelObj.SetActive(true);
                    }
                }
                break;
            case 3:
                for (int i = 0; i < throne3Summoners.Length; i++)
                {
                    if (throne3Summoners[i].unlocked)
                    {
                        throne3Summoners[i].modelObj.SetActive(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Acts on whichever index throneRoomSelected holds at call time, which is why ChooseThroneRoom
    /// calls it before and after changing that field.
    /// </summary>
    void ToggleCurrentThroneRoom(bool _bool)
    {
        throneRoomObject[throneRoomSelected].SetActive(_bool);
        openThroneRoomUiButtons[throneRoomSelected].SetActive(_bool);
    }

    void ToggleHomeUi(bool _active)
    {
        homeUiCamera.SetActive(_active);
        homeUiCanvas.SetActive(_active);
    }

    void ToggleBattleUi(bool _active)
    {
        battleUiCamera.SetActive(_active);
        battleUiCanvas.SetActive(_active);
    }

    /// <summary>
    /// Handles finishing the selected world. If the next world is still locked, it unlocks that
    /// world (only when moving to world 1 or 2) and that world's throne in memory and in the save
    /// data. It then marks the first stage of the next world as next. Nothing is written to disk
    /// here.
    /// </summary>
    public void WorldCompleted()
    {
        // The last world has no next world, so returning here keeps the + 1 indexes below in
        // range.
        if(selectedStageSing.selectedWorld == worldUnlocked.Length - 1)
        {
            return;
        }

        if (!worldUnlocked[selectedStageSing.selectedWorld + 1])
        {
            // Only the step into world 1 or 2 unlocks a world. From world 2, the throne at index 3
            // is still unlocked, but world 3 stays locked and this block runs again on every later
            // call.
            if (selectedStageSing.selectedWorld < 2)
            {
                worldUnlocked[selectedStageSing.selectedWorld + 1] = true;
                saveDataManager.saveData.worldUnlocked[selectedStageSing.selectedWorld + 1] = true;
            }

            throneUnlocked[selectedStageSing.selectedWorld + 1] = true;
            saveDataManager.saveData.throneUnlocked[selectedStageSing.selectedWorld + 1] = true;

            // For example, selectedWorld 0 marks hellfire stage 0 as next and moves selectedWorld
            // to 1. Other worlds have no case, so selectedWorld is left unchanged.
            switch (selectedStageSing.selectedWorld)
            {
                case 0:
                    hellfireStages[0].IsNext();
                    saveDataManager.saveData.hellfireStageIsNext[0] = true;

                    ++selectedStageSing.selectedWorld;
                    break;
                case 1:
                    earthStages[0].IsNext();
                    saveDataManager.saveData.earthStageIsNext[0] = true;

                    ++selectedStageSing.selectedWorld;
                    break;
            }
        }
    }

    /// <summary>
    /// Opens the world map from home: swaps the home camera and canvas for the battle ones,
    /// highlights the current world, writes its next stage name and refreshes the icons, which need
    /// currentWorld to be set already.
    /// </summary>
    public void BattleButton()
    {
        ToggleHomeUi(false);
        ToggleBattleUi(true);

        battleUiCanvas.SetActive(true);
        OpenCurrentWorld();
        SetNextStageName();
        ShowWorldIcons();
        BackButtonManager.instance.ChangeMenuState(MenuState.battle);
    }

    /// <summary>
    /// Only the current world's card list is toggled, so the back state returns to battle without
    /// changing worlds.
    /// </summary>
    public void OpenCardList()
    {
        worldCards[currentWorld].SetActive(true);
        BackButtonManager.instance.ChangeMenuState(MenuState.cardViewing);
    }

    public void CloseCardList()
    {
        worldCards[currentWorld].SetActive(false);
        BackButtonManager.instance.ChangeMenuState(MenuState.battle);
    }

    /// <summary>
    /// Choosing the world already shown does nothing, so the fade is not replayed. Otherwise the
    /// old world is closed while currentWorld still names it, then the new one is opened and its
    /// next stage name written. The icon colours are set by CloseCurrentWorld and OpenCurrentWorld,
    /// not by ShowWorldIcons.
    /// </summary>
    public void OpenWorld(int _worldIndex)
    {
        if (_worldIndex == currentWorld)
        {
            return;
        }

        CloseCurrentWorld();

        currentWorld = _worldIndex;

        OpenCurrentWorld();

        SetNextStageName();
    }

    public void OpenWorldPath()
    {
        BackButtonManager.instance.ChangeMenuState(MenuState.levelSelection);

        worldPaths[currentWorld].SetActive(true);
    }

    /// <summary>
    /// Fills the match panel for one stage and hides the castles. The stage's indexInWorld is
    /// written into SelectedStage.selectedStage at once, so UnlockNewStageAfterWon later updates
    /// that stage.
    /// </summary>
    public void OpenMatchPanel(StageDetails _detail)
    {
        BackButtonManager.instance.ChangeMenuState(MenuState.levelDetails);
        selectedStageDetail = _detail;
        selectedStageSing.selectedStage = _detail.indexInWorld;
        // Each opening starts on easy: the easy button is full colour and medium and hard are
        // grey.
        selectedDifficulty = 0;
        matchName.text = _detail.stageName;
        matchDescription.text = _detail.stageDescription;
        matchIcon.sprite = _detail.stageIcon;

        buttonEasyImg.color = new Color(1, 1, 1, 1);
        buttonMediumImg.color = new Color(0.5f, 0.5f, 0.5f, 1);
        buttonHardImg.color = new Color(0.5f, 0.5f, 0.5f, 1);

        // Stars are reset to dark grey, then the first highestStarEasy of them are lit. For
        // example, 2 lights stars[0] and stars[1] and leaves stars[2] dark. The star count must
        // not exceed the stars array length.
        for (int i = 0; i < 3; i++)
        {
            stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
        }

        for (int i = 0; i < selectedStageDetail.highestStarEasy; i++)
        {
            stars[i].color = new Color(1, 1, 1, 1);
        }

        if (_detail.mediumUnlocked)
        {
            buttonMedium.interactable = true;
        }
        else
        {
            buttonMedium.interactable = false;
        }

        if (_detail.hardUnlocked)
        {
            buttonHard.interactable = true;
        }
        else
        {
            buttonHard.interactable = false;
        }

        // These buttons and lock overlays depend on whether worlds 1 and 2 are unlocked, not on
        // the stage being shown; each lock object is visible exactly when its world is locked.
        buttonLeftSub.interactable = worldUnlocked[1];
        buttonRightSub.interactable = worldUnlocked[2];

        buttonLeftMode.interactable = worldUnlocked[1];
        buttonRightMode.interactable = worldUnlocked[2];

        lockGO[0].SetActive(!worldUnlocked[1]);
        lockGO[1].SetActive(!worldUnlocked[2]);

        matchPanel.SetActive(true);
        CastleHolder.SetActive(false);
    }

    /// <summary>
    /// Highlights the chosen difficulty button and relights the stars from that difficulty's best
    /// score. A repeat of the current choice, or any value other than 0, 1 or 2, leaves everything
    /// unchanged.
    /// </summary>
    public void ChangeDifficulty(int _difficulty)
    {
        if(selectedDifficulty == _difficulty)
        {
            return;
        }

        // Each case greys the other two buttons, clears all stars, lights as many as the stored
        // best for that difficulty, then records the choice.
        switch (_difficulty)
        {
            case 0:
            {
                buttonEasyImg.color = new Color(1, 1, 1, 1);
                buttonMediumImg.color = new Color(0.5f, 0.5f, 0.5f, 1);
                buttonHardImg.color = new Color(0.5f, 0.5f, 0.5f, 1);

                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                    }

                    for (int i = 0; i < selectedStageDetail.highestStarEasy; i++)
                    {
                        stars[i].color = new Color(1, 1, 1, 1);
                    }

                    selectedDifficulty = _difficulty;
                }
                break;
            case 1:
                {
                    buttonEasyImg.color = new Color(0.5f, 0.5f, 0.5f, 1);
                    buttonMediumImg.color = new Color(1, 1, 1, 1);
                    buttonHardImg.color = new Color(0.5f, 0.5f, 0.5f, 1);

                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                    }

                    for (int i = 0; i < selectedStageDetail.highestStarMedium; i++)
                    {
                        stars[i].color = new Color(1, 1, 1, 1);
                    }

                    selectedDifficulty = _difficulty;
                }
                break;
            case 2:
                {
                    buttonEasyImg.color = new Color(0.5f, 0.5f, 0.5f, 1);
                    buttonMediumImg.color = new Color(0.5f, 0.5f, 0.5f, 1);
                    buttonHardImg.color = new Color(1, 1, 1, 1);

                    for (int i = 0; i < stars.Length; i++)
                    {
                        stars[i].color = new Color(0.25f, 0.25f, 0.25f, 1f);
                    }

                    for (int i = 0; i < selectedStageDetail.highestStarHard; i++)
                    {
                        stars[i].color = new Color(1, 1, 1, 1);
                    }

                    selectedDifficulty = _difficulty;
                }
                break;
        }
    }

    /// <summary>
    /// Copies the current world, difficulty and the stage's scene, boss index, portrait and boss
    /// skill level into SelectedStage, then asks LoadLevel to load the stage's scene.
    /// OpenMatchPanel must have run first so that selectedStageDetail is set.
    /// </summary>
    public void StartMatch()
    {
        selectedStageSing.selectedWorld = currentWorld;
        selectedStageSing.selectedDifficulty = selectedDifficulty;
        selectedStageSing.stageSceneName = selectedStageDetail.stageSceneName;
        selectedStageSing.selectedBossIndex = selectedStageDetail.bossIndexAsSummoner;
        selectedStageSing.selectedBossPortrait = selectedStageDetail.stageIcon;

        // The boss skill level follows the difficulty. A value other than 0 to 2 leaves
        // selectedBossSkillLevel as it was.
        if (selectedDifficulty == 0)
        {
            selectedStageSing.selectedBossSkillLevel = selectedStageDetail.skillLevelEasy;
        }
        else if (selectedDifficulty == 1)
        {
            selectedStageSing.selectedBossSkillLevel = selectedStageDetail.skillLevelMedium;
        }
        else if (selectedDifficulty == 2)
        {
            selectedStageSing.selectedBossSkillLevel = selectedStageDetail.skillLevelHard;
        }

        loadLevel.currentSelectLevelNum(selectedStageDetail.stageSceneName);
    }

    /// <summary>
    /// Flags a stage as next in the save data only. The StageDetails object is not changed, nothing
    /// is written to disk, and worlds other than 0 to 2 are ignored.
    /// </summary>
    public void SaveNextStageAfterWon(int _index)
    {
        if(selectedStageSing.selectedWorld == 0)
        {
            saveDataManager.saveData.underworldStageIsNext[_index] = true;

        }else if(selectedStageSing.selectedWorld == 1)
        {
            saveDataManager.saveData.hellfireStageIsNext[_index] = true;

        }else if(selectedStageSing.selectedWorld == 2)
        {
            saveDataManager.saveData.earthStageIsNext[_index] = true;

        }
    }

    /// <summary>
    /// Opens the reward panel, switches the back state and stores the amount; calling it again
    /// before a claim replaces the stored amount. For example, 1 shows "x 1".
    /// </summary>
    public void GiveFirstTimeClearanceReward(int _diamondAmount)
    {
        rewardPanel.SetActive(true);
        BackButtonManager.instance.ChangeMenuState(MenuState.firstTimeReward);
       
        diamondAmount.text = "x " + _diamondAmount;
        currentDiamondReward = _diamondAmount;
    }

    /// <summary>
    /// Closes the panel, returns the back state to home, passes the stored amount to RewardManager,
    /// then zeroes it so a second claim passes 0.
    /// </summary>
    public void ClaimFirstTimeClearanceReward()
    {
        rewardPanel.SetActive(false);
        BackButtonManager.instance.ChangeMenuState(MenuState.home);
        RewardManager.singleton.GetDiamondReward(currentDiamondReward);
        currentDiamondReward = 0;
    }

    /// <summary>
    /// Applies a won match to the selected stage of world 0, 1 or 2, in both the StageDetails
    /// object and the save data. It then resets SelectedStage, writes the save file and may start
    /// the ending dialogue. The first win on a stage counts as the clear: it marks the stage
    /// completed, records the win's stars as the easy best, unlocks the next stage and medium, and
    /// gives 1 diamond.
    /// </summary>
    void UnlockNewStageAfterWon()
    {
        // Read before any updates, so the check at the end starts the dialogue only when this call
        // changes earthStageCompleted[7] from false to true.
        bool earthFinalAlreadyCompleted = saveDataManager.saveData.earthStageCompleted[7];

        if (selectedStageSing.selectedWorld == 0)
        {
            if (!saveDataManager.saveData.underworldStageCompleted[selectedStageSing.selectedStage])
            {
                underworldStages[selectedStageSing.selectedStage].Completed();
                saveDataManager.saveData.underworldStageCompleted[selectedStageSing.selectedStage] = true;
                saveDataManager.saveData.underworldStageIsNext[selectedStageSing.selectedStage] = false;

                underworldStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                saveDataManager.saveData.underworldStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;

                underworldStages[selectedStageSing.selectedStage].UnlockNext();

                underworldStages[selectedStageSing.selectedStage].UnlockMedium();

                saveDataManager.saveData.underworldStageMediumUnlocked[selectedStageSing.selectedStage] = true;

                GiveFirstTimeClearanceReward(1);
            }
            else if (selectedStageSing.selectedDifficulty == 0)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.underworldStageStarEasy[selectedStageSing.selectedStage])
                {
                    underworldStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.underworldStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
            }
            else if (selectedStageSing.selectedDifficulty == 1)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.underworldStageStarNormal[selectedStageSing.selectedStage])
                {
                    underworldStages[selectedStageSing.selectedStage].highestStarMedium = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.underworldStageStarNormal[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
                // The first medium win also unlocks hard and gives the diamond once, because after
                // that the saved hard flag is already true.
                if (!saveDataManager.saveData.underworldStageHardUnlocked[selectedStageSing.selectedStage])
                {
                    GiveFirstTimeClearanceReward(1);

                    underworldStages[selectedStageSing.selectedStage].UnlockHard();

                    saveDataManager.saveData.underworldStageHardUnlocked[selectedStageSing.selectedStage] = true;
                }
            }
            else if (selectedStageSing.selectedDifficulty == 2)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.underworldStageStarHard[selectedStageSing.selectedStage])
                {
                    // A saved hard best of 0 means no earlier hard win, so the diamond comes only
                    // with the first hard win that scores above 0.
                    if (saveDataManager.saveData.underworldStageStarHard[selectedStageSing.selectedStage] == 0)
                    {
                        GiveFirstTimeClearanceReward(1);
                    }

                    underworldStages[selectedStageSing.selectedStage].highestStarHard = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.underworldStageStarHard[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
            }

        }
        else if (selectedStageSing.selectedWorld == 1)
        {
            if (!saveDataManager.saveData.hellfireStageCompleted[selectedStageSing.selectedStage])
            {
                hellfireStages[selectedStageSing.selectedStage].Completed();
                saveDataManager.saveData.hellfireStageCompleted[selectedStageSing.selectedStage] = true;
                saveDataManager.saveData.hellfireStageIsNext[selectedStageSing.selectedStage] = false;

                hellfireStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                saveDataManager.saveData.hellfireStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;

                hellfireStages[selectedStageSing.selectedStage].UnlockNext();

                hellfireStages[selectedStageSing.selectedStage].UnlockMedium();

                saveDataManager.saveData.hellfireStageMediumUnlocked[selectedStageSing.selectedStage] = true;

                GiveFirstTimeClearanceReward(1);
            }
            else if (selectedStageSing.selectedDifficulty == 0)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.hellfireStageStarEasy[selectedStageSing.selectedStage])
                {
                    hellfireStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.hellfireStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
            }
            else if (selectedStageSing.selectedDifficulty == 1)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.hellfireStageStarNormal[selectedStageSing.selectedStage])
                {
                    hellfireStages[selectedStageSing.selectedStage].highestStarMedium = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.hellfireStageStarNormal[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
                if (!saveDataManager.saveData.hellfireStageHardUnlocked[selectedStageSing.selectedStage])
                {
                    GiveFirstTimeClearanceReward(1);

                    hellfireStages[selectedStageSing.selectedStage].UnlockHard();

                    saveDataManager.saveData.hellfireStageHardUnlocked[selectedStageSing.selectedStage] = true;
                }
            }
            else if (selectedStageSing.selectedDifficulty == 2)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.hellfireStageStarHard[selectedStageSing.selectedStage])
                {
                    if(saveDataManager.saveData.hellfireStageStarHard[selectedStageSing.selectedStage] == 0)
                    {
                        GiveFirstTimeClearanceReward(1);
                    }

                    hellfireStages[selectedStageSing.selectedStage].highestStarHard = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.hellfireStageStarHard[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
            }

        }
        else if (selectedStageSing.selectedWorld == 2)
        {
            if (!saveDataManager.saveData.earthStageCompleted[selectedStageSing.selectedStage])
            {
                earthStages[selectedStageSing.selectedStage].Completed();
                saveDataManager.saveData.earthStageCompleted[selectedStageSing.selectedStage] = true;
                saveDataManager.saveData.earthStageIsNext[selectedStageSing.selectedStage] = false;

                earthStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                saveDataManager.saveData.earthStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;

                earthStages[selectedStageSing.selectedStage].UnlockNext();

                earthStages[selectedStageSing.selectedStage].UnlockMedium();

                saveDataManager.saveData.earthStageMediumUnlocked[selectedStageSing.selectedStage] = true;

                GiveFirstTimeClearanceReward(1);
            }
            else if (selectedStageSing.selectedDifficulty == 0)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.earthStageStarEasy[selectedStageSing.selectedStage])
                {
                    earthStages[selectedStageSing.selectedStage].highestStarEasy = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.earthStageStarEasy[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
            }
            else if (selectedStageSing.selectedDifficulty == 1)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.earthStageStarNormal[selectedStageSing.selectedStage])
                {
                    earthStages[selectedStageSing.selectedStage].highestStarMedium = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.earthStageStarNormal[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
                if (!saveDataManager.saveData.earthStageHardUnlocked[selectedStageSing.selectedStage])
                {
                    GiveFirstTimeClearanceReward(1);

                    earthStages[selectedStageSing.selectedStage].UnlockHard();

                    saveDataManager.saveData.earthStageHardUnlocked[selectedStageSing.selectedStage] = true;
                }
            }
            else if (selectedStageSing.selectedDifficulty == 2)
            {
                if (selectedStageSing.wonStarRank > saveDataManager.saveData.earthStageStarHard[selectedStageSing.selectedStage])
                {
                    if (saveDataManager.saveData.earthStageStarHard[selectedStageSing.selectedStage] == 0)
                    {
                        GiveFirstTimeClearanceReward(1);
                    }

                    earthStages[selectedStageSing.selectedStage].highestStarHard = selectedStageSing.wonStarRank;
                    saveDataManager.saveData.earthStageStarHard[selectedStageSing.selectedStage] = selectedStageSing.wonStarRank;
                }
            }
        }


        // Reset runs after all reads of selectedWorld, selectedStage, selectedDifficulty and
        // wonStarRank above, because those values feed every branch.
        selectedStageSing.Reset();
        // One write persists every change made above, including flags set in earlier calls that
        // did not save.
        saveDataManager.SaveFile();

        if (firstTimeCompleteAll && !earthFinalAlreadyCompleted && saveDataManager.saveData.earthStageCompleted[7])
        {
            firstTimeCompleteAll = false;
            // The dialogue coroutine runs on this component, so it stops if this object is
            // disabled or destroyed.
            StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Ending", 1f));
        }
    }

}
