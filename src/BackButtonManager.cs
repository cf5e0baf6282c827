/*
 * Turns each release of the Escape key into one "go back" step, chosen by a single tracked menu
 * state. Other scripts record which screen is open through the public Change methods or
 * ChangeMenuState. On each release, Update plays the back sound and switches on currentMenuState.
 * Five states are handled by local close methods, which hide a panel, reshow its parent and move
 * the state one level up; every other state is passed to MenuUiManager.singleton. The state starts
 * as home in Start, and the static instance lets other scripts reach this component.
 */
using UnityEngine;

public class BackButtonManager : MonoBehaviour
{

    [SerializeField] private GameObject quitPanel;
    [SerializeField] private GameObject throneHolder;
    [SerializeField] private GameObject changeThronePanel;
    [SerializeField] private GameObject settingPanel;
    [SerializeField] private GameObject menuUi;

    /// <summary>
    /// Played on every Escape release in Update, and again inside each local close method.
    /// </summary>
    [SerializeField] private AudioSource backSoundClip;

    [SerializeField] private GameObject summonerPanelBg;
    [SerializeField] private GameObject summonerPanel;
    [SerializeField] private GameObject summonerOverallPanel;
    [SerializeField] private GameObject skillDetailPanel;
    [SerializeField] private GameObject minionDetailPanel;
    [SerializeField] private GameObject enhancementInventory;
    [SerializeField] private GameObject enhancementDetailPanel;
    [SerializeField] private GameObject summonerOverallMain;
    [SerializeField] private GameObject summonerDetailPanel;

    [SerializeField] private GameObject shopPanel;

    /// <summary>
    /// The world view, the five card groups and the currency bar are toggled by CloseCardPanel and
    /// CloseBattlePanel.
    /// </summary>
    [SerializeField] private GameObject world;
    [SerializeField] private GameObject underworldCards;
    [SerializeField] private GameObject hellfireCards;
    [SerializeField] private GameObject earthCards;
    [SerializeField] private GameObject celestialCards;
    [SerializeField] private GameObject heavenCards;
    [SerializeField] private GameObject currency;

    /// <summary>
    /// CloseBattlePanel switches back from towerCamera to mainCamera and hides castleHolder.
    /// </summary>
    [SerializeField] private GameObject mainCamera;
    [SerializeField] private GameObject towerCamera;
    [SerializeField] private GameObject castleHolder;

    /// <summary>
    /// Holds the stage panels; CloseStageSelectionPanel hides the first one that is active.
    /// </summary>
    [SerializeField] private GameObject[] worldStages;
    [SerializeField] private GameObject matchPanel;

    /// <summary>
    /// This is the only value that decides what Escape does, so whoever opens a screen must also
    /// set it. If it is left stale, Escape closes the wrong panel or reopens the quit panel.
    /// </summary>
    private MenuState currentMenuState;

    public static BackButtonManager instance { get; private set; }

    private void Awake()
    {
        // Runs in Awake so that instance is already set before any Start method, including those
        // of other scripts, reaches for it.
        InitialiseSingleton();
    }

    void Start()
    {
        // Deferred to Start, so the state is home from the first frame onward.
        Initialise();
    }

    void Update()
    {
        // GetKeyUp is true only on the frame the key is released, so holding Escape triggers one
        // step, not one per frame. Unity also reports the Android back button as KeyCode.Escape.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            backSoundClip.Play();
            // Every MenuState member has a case here. In the MenuUiManager cases this switch does
            // not change currentMenuState itself; the state moves only if the called code reports
            // back through one of the setters below.
            switch (currentMenuState)
            {
                case MenuState.quest:
                    MenuUiManager.singleton.CloseDailyQuestPanel();
                    break;

                case MenuState.cnyShop:
                    MenuUiManager.singleton.CloseCnyShop();
                    break;

                case MenuState.cnyOutOfStamina:
                    MenuUiManager.singleton.CloseCnyOutOfStamina();
                    break;

                case MenuState.cnyStaminaRecovery:
                    MenuUiManager.singleton.CloseCnyRecoverStaminaPanel();
                    break;

                case MenuState.cnyMatchPanel:
                    MenuUiManager.singleton.CloseCnyMatchPanel();
                    break;

                case MenuState.cnyEventRoom:
                    MenuUiManager.singleton.CloseCnyEventRoom();
                    break;

                case MenuState.eventPanel:
                    MenuUiManager.singleton.CloseEventPanel();
                    break;

                case MenuState.recoverStamina:
                    MenuUiManager.singleton.CloseRecoverStaminaPanel();
                    break;

                case MenuState.home:
                    // At home, Escape does not quit directly; it opens the quit panel, whose state
                    // (quit) makes the next Escape close that panel again.
                    MenuUiManager.singleton.OpenQuitPanel();
                    break;

                case MenuState.changeThrone:
                    MenuUiManager.singleton.SelectThroneRoom(-1);
                    break;

                case MenuState.settings:
                    MenuUiManager.singleton.CloseSettingsPanel();
                    break;

                case MenuState.summonerPanel:
                    MenuUiManager.singleton.CloseSummonerList();
                    break;

                case MenuState.summonerDetail:
                    MenuUiManager.singleton.CloseSummonerDetail();
                    break;

                case MenuState.summonerStatus:
                    MenuUiManager.singleton.CloseSummonerStatus();
                    break;

                case MenuState.skillDetail:
                    CloseSkillDetailPanel();
                    break;

                case MenuState.minionDetail:
                    CloseMinionDetailPanel();
                    break;

                case MenuState.enhancementInventory:
                    CloseEnhancementInventory();
                    break;

                case MenuState.enhancementDetail:
                    CloseEnhancementDetailPanel();
                    break;

                case MenuState.shop:
                    MenuUiManager.singleton.CloseShopPanel();
                    break;

                case MenuState.battle:
                    MenuUiManager.singleton.BackToHome();
                    break;

                case MenuState.cardViewing:
                    MenuUiManager.singleton.CloseCardList();
                    break;

                case MenuState.levelSelection:
                    CloseStageSelectionPanel();
                    break;

                case MenuState.levelDetails:
                    MenuUiManager.singleton.CloseMatchPanel();
                    break;

                case MenuState.firstTimeReward:
                    // Here Escape claims the first-clear reward instead of simply dismissing its
                    // panel.
                    MenuUiManager.singleton.ClaimFirstTimeClearanceReward();
                    break;

                case MenuState.quit:
                    MenuUiManager.singleton.CloseQuitPanel();
                    break;
                case MenuState.leftSubSummonerSelection:
                    MenuUiManager.singleton.CloseLeftSubSummonerList();
                    break;
                case MenuState.rightSubSummonerSelection:
                    MenuUiManager.singleton.CloseRightSubSummonerList();
                    break;
                case MenuState.mainSummonerSelection:
                    MenuUiManager.singleton.CloseMainSummonerList();
                    break;
            }
        }
    }

    private void InitialiseSingleton()
    {
        // Only the first instance is kept. Later copies leave instance unchanged and are not
        // destroyed, so they still run their own Update.
        if (instance == null)
        {
            instance = this;
        }
    }



    private void Initialise()
    {
        currentMenuState = MenuState.home;
    }

    /// <summary>
    /// Returns from the summoner list to home by hiding both summoner layers and reshowing the
    /// throne and menu UI.
    /// </summary>
    private void CloseSummonerPanel()
    {
        backSoundClip.Play();
        summonerPanelBg.SetActive(false);
        summonerPanel.SetActive(false);
        throneHolder.SetActive(true);
        menuUi.SetActive(true);
        currentMenuState = MenuState.home;
    }

    /// <summary>
    /// Goes back one level from the overall panel by reshowing the summoner list, and sets the
    /// state to summonerPanel to match.
    /// </summary>
    private void CloseSummonerOverallPanel()
    {
        backSoundClip.Play();
        summonerPanel.SetActive(true);
        summonerOverallPanel.SetActive(false);
        currentMenuState = MenuState.summonerPanel;
    }

    private void CloseSummonerDetailPanel()
    {
        backSoundClip.Play();
        summonerDetailPanel.SetActive(false);
        summonerOverallPanel.SetActive(true);
        currentMenuState = MenuState.summonerDetail;
    }

    /// <summary>
    /// Besides swapping the panels, this also tells SkillUiManager to close its skill panel, so
    /// both sides agree that the skill view is shut.
    /// </summary>
    private void CloseSkillDetailPanel()
    {
        backSoundClip.Play();
        skillDetailPanel.SetActive(false);
        summonerOverallPanel.SetActive(true);
        SkillUiManager.instance.CloseSkillPanel();
        currentMenuState = MenuState.summonerDetail;
    }

    private void CloseMinionDetailPanel()
    {
        backSoundClip.Play();
        minionDetailPanel.SetActive(false);
        summonerOverallPanel.SetActive(true);
        currentMenuState = MenuState.summonerDetail;
    }

    /// <summary>
    /// Only hides the inventory. No parent panel is reshown, because the overall panel is expected
    /// to still be active underneath.
    /// </summary>
    private void CloseEnhancementInventory()
    {
        backSoundClip.Play();
        enhancementInventory.SetActive(false);
        currentMenuState = MenuState.summonerDetail;
    }

    private void CloseEnhancementDetailPanel()
    {
        backSoundClip.Play();
        enhancementDetailPanel.SetActive(false);
        currentMenuState = MenuState.summonerDetail;
    }

    /// <summary>
    /// Hides all five card groups whichever one is open, then returns the state to battle.
    /// </summary>
    private void CloseCardPanel()
    {
        backSoundClip.Play();
        underworldCards.SetActive(false);
        earthCards.SetActive(false);
        hellfireCards.SetActive(false);
        celestialCards.SetActive(false);
        heavenCards.SetActive(false);
        currentMenuState = MenuState.battle;
    }



    private void CloseShopPanel()
    {
        backSoundClip.Play();
        throneHolder.SetActive(true);
        menuUi.SetActive(true);
        shopPanel.SetActive(false);
        currentMenuState = MenuState.home;
    }

    /// <summary>
    /// Undoes the battle view: hides world and castle, turns on currency, throne and menu, and
    /// swaps the tower camera for the main camera.
    /// </summary>
    private void CloseBattlePanel()
    {
        backSoundClip.Play();
        world.SetActive(false);
        currency.SetActive(true);
        throneHolder.SetActive(true);
        menuUi.SetActive(true);
        mainCamera.SetActive(true);
        towerCamera.SetActive(false);
        castleHolder.SetActive(false);
        currentMenuState = MenuState.home;
    }

    private void CloseStageSelectionPanel()
    {
        backSoundClip.Play();
        // Stops after hiding the first active stage, so at most one is closed. If none is active,
        // or the array is empty, nothing is hidden, but the state still becomes battle.
        for (int iIndex = 0; iIndex < worldStages.Length; iIndex++)
        {
            if (worldStages[iIndex].activeInHierarchy)
            {
                worldStages[iIndex].SetActive(false);
                break;
            }
        }
        currentMenuState = MenuState.battle;
    }

    private void CloseMatchPanel()
    {
        backSoundClip.Play();
        // Reshowing castleHolder brings back the stage-selection view behind the match panel,
        // which is why the state becomes levelSelection.
        matchPanel.SetActive(false);
        castleHolder.SetActive(true);
        currentMenuState = MenuState.levelSelection;
    }

    /// <summary>
    /// Each of these setters changes only the state and touches no UI; call the matching one when
    /// the screen is actually opened.
    /// </summary>
    public void ChangeHomeState()
    {
        currentMenuState = MenuState.home;
    }

    public void ChangeThroneRoomState()
    {
        currentMenuState = MenuState.changeThrone;
    }

    public void ChangeSettingState()
    {
        currentMenuState = MenuState.settings;
    }

    public void ChangeSummonerPanelState()
    {
        currentMenuState = MenuState.summonerPanel;
    }

    public void ChangeSummonerOverallState()
    {
        // Note that the "overall" setter stores summonerDetail, the same state that the skill,
        // minion and enhancement closers return to.
        currentMenuState = MenuState.summonerDetail;
    }

    public void ChangeBattleState()
    {
        currentMenuState = MenuState.battle;
    }

    public void ChangeLevelSelectionState()
    {
        currentMenuState = MenuState.levelSelection;
    }

    public void ChangeShopState()
    {
        currentMenuState = MenuState.shop;
    }

    public void OpenSummonerPanel()
    {
        // Despite its name this opens nothing; it only sets the state to summonerPanel, exactly as
        // ChangeSummonerPanelState does.
        currentMenuState = MenuState.summonerPanel;
    }

    public void ChangeMenuState(MenuState _newMenuState)
    {
        // A general setter for states that have no dedicated method, such as quest, shop variants
        // or the sub-summoner lists.
        currentMenuState = _newMenuState;
    }

    public void ChangeEventRoomState()
    {
        currentMenuState = MenuState.cnyEventRoom;
    }

    public MenuState GetMenuState()
    {
        // Lets other scripts check which screen Escape currently targets before they change it.
        return currentMenuState;
    }

    public void QuitGame()
    {
        // Application.Quit is ignored while running inside the Unity Editor and takes effect only
        // in a built player.
        Application.Quit();
    }
}

/// <summary>
/// The home screen's open menu, which decides what the back key closes.
/// </summary>
public enum MenuState
{
    /// <summary>
    /// The value set in Start, and the only state in which Escape opens the quit panel.
    /// </summary>
    home,
    quest,
    cnyShop,
    cnyOutOfStamina,
    cnyStaminaRecovery,
    cnyMatchPanel,
    cnyEventRoom,
    eventPanel,
    recoverStamina,
    changeThrone,
    settings,
    summonerPanel,
    summonerDetail,
    summonerStatus,
    skillDetail,
    minionDetail,
    enhancementInventory,
    enhancementDetail,
    shop,
    battle,
    cardViewing,
    levelSelection,
    levelDetails,
    firstTimeReward,
    quit,
    leftSubSummonerSelection,
    rightSubSummonerSelection,
    mainSummonerSelection
}
