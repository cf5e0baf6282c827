/*
 * Runs the second home tutorial. The player picks one of three summoners and is walked through
 * card, minion and upgrade indicators. Then comes a summoner reward and a chest, then the shop,
 * and finally the tutorial is saved as finished and the Home scene loads. Steps move forward
 * through button callbacks, delayed Invoke calls and OnDialogueEnd handlers, and each shows the
 * next arrow indicator. currentSummoner indexes the summoner, summonerArrow, portrait, button and
 * thumbnail arrays. The loops over indices 0 to 2 need at least three entries in each of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Home2TutorialManager : MonoBehaviour
{
    [Header("Summoner Selection")]
    [SerializeField]
    private GameObject summonerSelectionPanel;

    [SerializeField]
    private Text summonerDescription;

    [SerializeField]
    private Text summonerName;

    [SerializeField]
    private Color selectedColor;

    [SerializeField]
    private Color unselectedColor;

    [SerializeField]
    private Image[] summonerPotrait;

    [Header("View summoner")]
    [SerializeField]
    private Button openSummonerPanel;

    [SerializeField]
    private Button[] summonerButton;

    [SerializeField]
    private Image[] summonerThumnbail;

    [Header("Arrow GO")]
    [SerializeField]
    private GameObject cardIndicator;

    [SerializeField]
    private GameObject minionIndicator;
    [SerializeField]
    private GameObject upgradeIndicator;
    [SerializeField]
    private GameObject chestIndicator;
    [SerializeField]
    private GameObject shopIndicator;
    [SerializeField]
    private GameObject buyIndicator;

    [Header("Reward")]

    [SerializeField]
    private RewardObjectBehaviour[] summoner;

    [SerializeField]
    private GameObject[] summonerArrow;

    [SerializeField]
    private Collider chest;
    [SerializeField]
    public int chestGold;
    [SerializeField]
    public int chestSoul;
    [SerializeField]
    public int chestDiamond;

    [Header("Button")]
    [SerializeField]
    private Button shopButton;

    [Header("Transition")]
    [SerializeField]
    private GameObject transition;


    /// <summary>
    /// Index of the summoner being viewed or chosen. It is 0 on start and changed only by
    /// BtnViewSummoner.
    /// </summary>
    public int currentSummoner { get; private set; }

    public static Home2TutorialManager singleton { get; private set; }

    /// <summary>
    /// One-shot guards, so repeated presses cannot restart Tutorial 20, 21 or 22 or subscribe their
    /// handlers again.
    /// </summary>
    private bool dialogue20Started;
    private bool minionindicatorEnabled;
    private bool dialogue21Started;
    private bool dialogue22Started;

    public LoadScene loadScene;

    private void Awake()
    {
        singleton = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        currentSummoner = 0;
        // Shows summoner 0 first, matching currentSummoner's start value.
        summonerDescription.text = SummonerManager.singleton.summonerList[0].description;
        summonerName.text = SummonerManager.singleton.summonerList[0].name;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 17", 1f));
        Invoke("EnableSelector", 1.5f);
    }

    private void EnableSelector()
    {
        summonerSelectionPanel.SetActive(true);
    }

    void EnableCardIndicator()
    {
        cardIndicator.SetActive(true);
    }

    void EnableMinionIndicator()
    {
        minionIndicator.SetActive(true);
    }

    void EnableUpgradeIndicator()
    {
        upgradeIndicator.SetActive(true);
        // Runs once at the end of Tutorial 21 and then unsubscribes itself.
        DialogueManager.instance.OnDialogueEnd -= EnableUpgradeIndicator;
    }

    void EnableGoldRewardIndicator()
    {
        summonerArrow[currentSummoner].SetActive(true);
        // Makes the chosen summoner's reward object clickable together with its arrow.
        summoner[currentSummoner].GetComponent<Collider>().enabled = true;
    }

    void EnableChest()
    {
        chestIndicator.SetActive(true);
        // Re-enables the chest collider that ReadyReward turned off.
        chest.enabled = true;
    }

    void EnableShopIndicator()
    {
        shopButton.enabled = true;
        shopIndicator.SetActive(true);
    }

    void EnableBuyIndicator()
    {
        buyIndicator.SetActive(true);
    }

    void ShowShopIndicator()
    {
        Invoke("EnableShopIndicator", 0.3f);
        DialogueManager.instance.StartDialogue("Tutorial 25");
    }

    void CallTransition()
    {
        transition.SetActive(true);
    }

    void LoadHomeScene()
    {
        loadScene.SetSceneToLoadName("Home");
        loadScene.StartLoadSceneSequence();
    }

    /// <summary>
    /// _index is expected to be 0 to 2. Any other value is still stored in currentSummoner, but it
    /// marks every portrait unselected and leaves the text unchanged.
    /// </summary>
    public void BtnViewSummoner(int _index)
    {
        currentSummoner = _index;
        for (int i = 0; i < 3; i++)
        {
            if(i == _index)
            {
                summonerPotrait[i].color = selectedColor;
                summonerDescription.text = SummonerManager.singleton.summonerList[i].description;
                summonerName.text = SummonerManager.singleton.summonerList[i].name;
            }else
            {
                summonerPotrait[i].color = unselectedColor;
            }
        }
    }

    public void BtnSelectSummoner()
    {
        // Commits the choice both in save data and in the runtime SummonerManager list, and gives
        // its first minion 2 pieces. For example, with currentSummoner 1 only summonerButton[1]
        // stays interactable and only thumbnail 1 is white.
        SaveDataManager.singleton.saveData.summonerData[currentSummoner].unlocked = true;
        SummonerManager.singleton.summonerList[currentSummoner].unlocked = true;
        summonerSelectionPanel.SetActive(false);
        SummonerManager.singleton.summonerList[currentSummoner].minion[0].totalPieces = 2;
        SaveDataManager.singleton.saveData.selectedSummonerIndex = currentSummoner;
        openSummonerPanel.enabled = true;
        for (int i = 0; i < 3; i ++)
        {
            summonerButton[i].interactable = i == currentSummoner;
            summonerThumnbail[i].color = i == currentSummoner ? Color.white : Color.grey;
        }
        summoner[currentSummoner].gameObject.SetActive(true);
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 18", 0.3f));
        Invoke("EnableCardIndicator", 0.5f);
        summoner[currentSummoner].gameObject.SetActive(true);
    }

    public void BtnStartDialogueWithDelay(string _dialogue)
    {
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay(_dialogue, 0.2f));
    }

    public void BtnStartDialogue20WithDelay()
    {
        if (dialogue20Started)
        {
            return;
        }
        summoner[currentSummoner].gameObject.SetActive(true);
        dialogue20Started = true;
        // BtnEnableMinionIndicator removes itself when it runs, so it answers the end of Tutorial
        // 20 once.
        DialogueManager.instance.OnDialogueEnd += BtnEnableMinionIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 20", 0.2f));
    }

    public void BtnStartDialogue22WithDelay()
    {
        if (dialogue22Started)
        {
            return;
        }
        dialogue22Started = true;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 22", 0.2f));
    }

    /// <summary>
    /// Reached from a button or from the end of Tutorial 20; the flag makes it act only the first
    /// time.
    /// </summary>
    public void BtnEnableMinionIndicator()
    {
        if(minionindicatorEnabled)
        {
            return;
        }
        minionindicatorEnabled = true;
        EnableMinionIndicator();
        DialogueManager.instance.OnDialogueEnd -= BtnEnableMinionIndicator;
    }

    public void BtnDisableMinionIndicator()
    {
        if (dialogue21Started)
        {
            return;
        }
        dialogue21Started = true;
        minionIndicator.SetActive(false);
        DialogueManager.instance.OnDialogueEnd += EnableUpgradeIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 21", 0.2f));
    }

    public void BtnEnableGoldRewardIndicator()
    {
        // Readies the reward and the chest now, but shows the arrow and enables the reward
        // collider only 0.8 s later.
        ReadyReward();
        Invoke("EnableGoldRewardIndicator", 0.8f);
    }

    public void BtnEnableBuyIndicator()
    {
        Invoke("EnableBuyIndicator", 0.6f);
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 26", 0.3f));
    }

    public void ReadyReward()
    {
        summoner[currentSummoner].gameObject.SetActive(true);
        summoner[currentSummoner].ReadyReward();
        RewardManager.singleton.ReadyChest();
        // The chest stays unclickable until EnableChest, which runs 0.8 s after DisableGoldArrow.
        chest.enabled = false;
    }

    public void DisableGoldArrow()
    {
        summonerArrow[currentSummoner].SetActive(false);
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 24", 0.5f));
        Invoke("EnableChest", 0.8f);
    }

    public void DisableChestIndicator()
    {
        chestIndicator.SetActive(false);
    }

    public void ActiveShopIndicator()
    {
        Invoke("ShowShopIndicator", 0.5f);
    }

    public void EndTutorial()
    {
        // Marks the tutorial done and saves first. The transition at 0.6 s and the Home load at
        // 2.6 s are separate timers and do not wait for IEnEndTutorial to finish.
        SaveDataManager.singleton.saveData.firstTime = false;
        SaveDataManager.singleton.SaveFile();
        TSAnalytic.ReportLevelComplete("Tutorial_Home2", 0);
        TSGameServiceManager.singleton.UnlockAchievement("Journey Begin!");
        StartCoroutine(IEnEndTutorial());
        Invoke("CallTransition", 0.6f);
        Invoke("LoadHomeScene", 2.6f);
    }

    private IEnumerator IEnEndTutorial()
    {
        // Each yield waits for its inner coroutine, so the database upload starts only after the
        // Tutorial 27 coroutine returns.
        yield return StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 27", 0.3f));
        yield return StartCoroutine(SQLManager.instance.IEnAddDataToDataBase());
    }
}
