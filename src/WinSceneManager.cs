/*
 * Runs the victory screen after a won stage. Start rolls gold and soul for the current stage from
 * the stars earned, and outside world 7 it also rolls card loot. One coroutine then reveals the
 * victory text, stars, counting totals, card icons and event points in order, and only afterwards
 * enables the buttons. A finished rewarded video grants the reward again; its callback queues UI
 * work into actionQueue, which Update drains one action per frame. Retrying spends stamina
 * according to difficulty, or opens a diamond-priced refill panel that resumes the retry with the
 * remembered scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Monetization;

public class WinSceneManager : MonoBehaviour
{
    [SerializeField]
    private GameObject victoryText;

    [SerializeField]
    private GameObject[] stars;

    [SerializeField]
    private float starDisplayDelay;

    [SerializeField]
    private Text goldLootValue;

    [SerializeField]
    private Text soulLootValue;

    [SerializeField]
    private GameObject[] lootIconParents;

    [SerializeField]
    private Image[] lootIconImages;

    [SerializeField]
    private GameObject[] lootIsNewEffect;

    [SerializeField]
    private GameObject[] lootNotNewEffect;

    [SerializeField]
    private Text[] lootAmounts;

    [SerializeField]
    private float iconDisplayDelay;

    [SerializeField]
    private Button doubleRewardBtn;

    [SerializeField]
    private Button retryBtn;

    [SerializeField]
    private Button continueBtn;

    private SaveDataN saveData;

    private int totalWeight;
    private int goldLoot;
    private int soulLoot;

    private LootN[] loots;

    private List<string> lootIds = new List<string>();
    private List<int> lootWeights = new List<int>();
    private List<bool> lootIsSummoner = new List<bool>();

    private delegate void NormalDel();
    /// <summary>
    /// Queued delegates run from Update, one per frame in the order they were added, rather than
    /// inside the callback that queued them.
    /// </summary>
    private List<NormalDel> actionQueue = new List<NormalDel>();

    public bool isEvent;

    [SerializeField]
    private Image christmasAccumulatedPointFill;

    [SerializeField]
    private Text christmasAccumulatedPoint;

    [SerializeField]
    private LoadScene loadScene;

    /// <summary>
    /// These are set when a retry is refused for lack of stamina, so that RefillStamina can repeat
    /// the same retry afterwards.
    /// </summary>
    private string refillStaminaId;
    private string levelScene;

    [SerializeField]
    private Text refillStaminaCost;

    [SerializeField]
    private Button refillConfirmButton;

    [SerializeField]
    private GameObject outOfStaminaPanel;

    [SerializeField]
    private Color sufficientRefillColor;

    [SerializeField]
    private Color insufficientRefillColor;

    // Start is called before the first frame update
    void Start()
    {
        saveData = SaveDataManagerN.instance.saveData;

        LootListN _currentLootList = LootListDatabaseN.instance.GetCurrentStageLootList();

        // The star count earned is passed to each roll, and it also sets how many stars and card
        // icons the coroutine reveals.
        goldLoot = RollLootsManager.instance.RandomiseGoldLoot(_currentLootList.goldMinAmount, _currentLootList.goldMaxAmount, Statics.starRewardedForMatch);
        soulLoot = RollLootsManager.instance.RandomiseSoulLoot(_currentLootList.soulMinAmount, _currentLootList.soulMaxAmount, Statics.starRewardedForMatch);
        // World 7 stages give no card loot. loots stays null, and the coroutine is told to skip
        // the card step, which would otherwise index into it.
        if (_currentLootList.world != 7)
        {
            loots = RollLootsManager.instance.RandomiseSummonerAndMinionLoot(_currentLootList, Statics.starRewardedForMatch);
            StartCoroutine(WinSceneUiAnimations(true));
        }
        else
        {
            StartCoroutine(WinSceneUiAnimations(false));
        }

        // This shows the event points as they stand before the coroutine adds this match's kills.
        if(isEvent)
        {
            christmasAccumulatedPointFill.fillAmount = ChristmasEventData.instance.GetAccumulatedPoint() / ChristmasEventData.instance.GetPointRequired();
            christmasAccumulatedPoint.text = ChristmasEventData.instance.GetAccumulatedPoint() + " / " + ChristmasEventData.instance.GetPointRequired();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (actionQueue.Count > 0)
        {
            actionQueue[0]();
            actionQueue.RemoveAt(0);
        }
    }

    IEnumerator WinSceneUiAnimations(bool gotCard)
    {
        yield return new WaitForSeconds(1f);

        victoryText.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        // One star is revealed per star earned, so stars needs that many entries. For example, 3
        // stars with a starDisplayDelay of 0.2 take 0.6 seconds.
        for (int i = 0; i < Statics.starRewardedForMatch; i++)
        {
            stars[i].SetActive(true);

            yield return new WaitForSeconds(starDisplayDelay);
        }

        // Yielding on the nested coroutine waits for the count to finish, so gold counts up fully
        // before soul starts.
        yield return StartCoroutine(GoldTextIncrement(goldLoot));

        yield return StartCoroutine(SoulTextIncrement(soulLoot));

        if(gotCard)
        {
            // Card i uses loots[i] and the i-th entry of each icon array, so loots and those
            // arrays need at least one entry per star. Exactly one of the two effect objects is
            // turned on, chosen by loots[i].isNew.
            for (int i = 0; i < Statics.starRewardedForMatch; i++)
            {
                lootIconImages[i].sprite = loots[i].icon;
                lootIconParents[i].SetActive(true);

                if (loots[i].isNew)
                {
                    lootIsNewEffect[i].SetActive(true);
                }
                else
                {
                    lootNotNewEffect[i].SetActive(true);
                }

                yield return new WaitForSeconds(iconDisplayDelay);
            }
        }

        if (isEvent)
        {
            // SetAccumulatedPoint(5) is called once per kill, with at least 0.01 seconds between
            // calls so the bar and text step up visibly. killAmount is then reset so the next win
            // screen starts from zero kills.
            for (int i = 0; i < ChristmasEventData.instance.killAmount; i++)
            {
                yield return new WaitForSeconds(0.01f);
                ChristmasEventData.instance.SetAccumulatedPoint(5);
                christmasAccumulatedPoint.text = ChristmasEventData.instance.GetAccumulatedPoint() + " / " + ChristmasEventData.instance.GetPointRequired();
                christmasAccumulatedPointFill.fillAmount = ChristmasEventData.instance.GetAccumulatedPoint() / ChristmasEventData.instance.GetPointRequired();
            }

            ChristmasEventData.instance.killAmount = 0;
        }

        yield return new WaitForSeconds(0.5f);

        // The three buttons become usable only after the whole reveal has finished.
        doubleRewardBtn.interactable = true;
        retryBtn.interactable = true;
        continueBtn.interactable = true;
    }

    public void DoubleVideo()
    {
        // Retry and continue stay locked while the ad plays, and every ad result re-enables them
        // through the queue. The double button stays untouched unless the ad finishes.
        retryBtn.interactable = false;
        continueBtn.interactable = false;

        AdsManager.Instance.ShowRewardedVideo(HandleShowResult);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Only a finished ad pays out: RollLootsManager grants the doubled loot, and
                // goldLoot and soulLoot are added to the save data.
                RollLootsManager.instance.GiveDoubleReward();

                SaveDataManagerN.instance.saveData.gold += goldLoot;
                SaveDataManagerN.instance.saveData.soul += soulLoot;

                // Because the queue runs one action per frame, UpdateDoubleTexts runs on the next
                // Update and EnableButtons on the one after.
                actionQueue.Add(UpdateDoubleTexts);

                actionQueue.Add(EnableButtons);

                break;
            case ShowResult.Skipped:
                actionQueue.Add(EnableButtons);
                break;
            case ShowResult.Failed:
                actionQueue.Add(EnableButtons);
                break;
        }
    }

    private void UpdateDoubleTexts()
    {
        // This shows twice the rolled amount; for example, a goldLoot of 120 shows "x 240".
        goldLootValue.text = string.Format("x {0}", goldLoot + goldLoot);

        soulLootValue.text = string.Format("x {0}", soulLoot + soulLoot);

        // All three card amounts read "x 2" regardless of the number of stars.
        lootAmounts[0].text = "x 2";
        lootAmounts[1].text = "x 2";
        lootAmounts[2].text = "x 2";

        // Hiding the button prevents a second doubling.
        doubleRewardBtn.gameObject.SetActive(false);
    }

    private void EnableButtons()
    {
        retryBtn.interactable = true;
        continueBtn.interactable = true;
    }

    IEnumerator GoldTextIncrement(int _newGoldValue)
    {
        // Counts from zero to the target over about one second. Each frame adds the target times
        // the frame time, so with 0.25-second frames and a target of 100 the text shows 25, 50, 75
        // and 100. The value is truncated to an int for display.
        float currentGold = 0;
        float difference = _newGoldValue;

        float timer = 0;
        while (timer < 1f)
        {
            currentGold += (difference * Time.deltaTime);
            goldLootValue.text = string.Format("x {0}", (int)currentGold);

            timer += Time.deltaTime;

            yield return null;
        }

        goldLootValue.text = string.Format("x {0}", (int)currentGold);
    }

    IEnumerator GoldTextIncrement(int _currentGoldValue, int _newGoldValue)
    {
        // This is the same count-up but from a starting value, so the step is negative when the
        // new value is lower than the current one.
        float currentGold = _currentGoldValue;
        float difference = _newGoldValue - _currentGoldValue;

        float timer = 0;
        while (timer < 1f)
        {
            currentGold += (difference * Time.deltaTime);
            goldLootValue.text = string.Format("x {0}", (int)currentGold);

            timer += Time.deltaTime;

            yield return null;
        }

        goldLootValue.text = string.Format("x {0}", (int)currentGold);
    }

    IEnumerator SoulTextIncrement(int _newSoulValue)
    {
        // This is the soul version of the gold count-up and writes to soulLootValue.
        float currentSoul = 0;
        float difference = _newSoulValue;

        float timer = 0;
        while (timer < 1f)
        {
            currentSoul += (difference * Time.deltaTime);
            soulLootValue.text = string.Format("x {0}", (int)currentSoul);

            timer += Time.deltaTime;

            yield return null;
        }

        soulLootValue.text = string.Format("x {0}", (int)currentSoul);
    }

    IEnumerator SoulTextIncrement(int _currentSoulValue, int _newSoulValue)
    {
        float currentSoul = _currentSoulValue;
        float difference = _newSoulValue - _currentSoulValue;

        float timer = 0;
        while (timer < 1f)
        {
            currentSoul += (difference * Time.deltaTime);
            soulLootValue.text = string.Format("x {0}", (int)currentSoul);

            timer += Time.deltaTime;

            yield return null;
        }

        soulLootValue.text = string.Format("x {0}", (int)currentSoul);
    }

    public void RetryLevel()
    {
        // A retry costs 3 stamina on easy, 5 on normal and 7 on any other difficulty, taken from
        // staminas[0]. If there is too little, nothing is spent: the scene is remembered and the
        // refill panel opens instead.
        if (Statics.chosenStageDifficulty == Difficulty.easy)
        {
            if (StaminaDatabase.instance.staminas[0].GetCurrentStamina() >= 3)
            {
                StaminaDatabase.instance.staminas[0].UseStamina(3);
            }
            else
            {
                levelScene = "gameplayN";

                ShowOutOfStaminaPanel("WORLD_STAMINA");

                return;
            }
        }
        else if(Statics.chosenStageDifficulty == Difficulty.normal)
        {
            if (StaminaDatabase.instance.staminas[0].GetCurrentStamina() >= 5)
            {
                StaminaDatabase.instance.staminas[0].UseStamina(5);
            }
            else
            {
                levelScene = "gameplayN";

                ShowOutOfStaminaPanel("WORLD_STAMINA");

                return;
            }
        }
        else
        {
            if (StaminaDatabase.instance.staminas[0].GetCurrentStamina() >= 7)
            {
                StaminaDatabase.instance.staminas[0].UseStamina(7);
            }
            else
            {
                levelScene = "gameplayN";

                ShowOutOfStaminaPanel("WORLD_STAMINA");

                return;
            }
        }

        // The spent stamina is sent to SQLManagerN before the gameplay scene starts loading.
        SQLManagerN.instance.UpdateStaminaCorou();
        loadScene.SetSceneToLoadName("gameplayN");
        loadScene.StartLoadSceneSequence();
    }

    public void RetryLevelName(string level)
    {
        // This works like RetryLevel but with a scene chosen by the caller. RefillStamina calls it
        // to repeat a refused retry.
        if (Statics.chosenStageDifficulty == Difficulty.easy)
        {
            if (StaminaDatabase.instance.staminas[0].GetCurrentStamina() >= 3)
            {
                StaminaDatabase.instance.staminas[0].UseStamina(3);
            }
            else
            {
                levelScene = level;

                ShowOutOfStaminaPanel("WORLD_STAMINA");

                return;
            }
        }
        else if (Statics.chosenStageDifficulty == Difficulty.normal)
        {
            if (StaminaDatabase.instance.staminas[0].GetCurrentStamina() >= 5)
            {
                StaminaDatabase.instance.staminas[0].UseStamina(5);
            }
            else
            {
                levelScene = level;

                ShowOutOfStaminaPanel("WORLD_STAMINA");

                return;
            }
        }
        else
        {
            if (StaminaDatabase.instance.staminas[0].GetCurrentStamina() >= 7)
            {
                StaminaDatabase.instance.staminas[0].UseStamina(7);
            }
            else
            {
                levelScene = level;

                ShowOutOfStaminaPanel("WORLD_STAMINA");

                return;
            }
        }

        SQLManagerN.instance.UpdateStaminaCorou();
        loadScene.SetSceneToLoadName(level);
        loadScene.StartLoadSceneSequence();
    }

    public void ShowOutOfStaminaPanel(string _staminaId)
    {
        refillStaminaId = _staminaId;

        // A refill always costs 5 diamonds. The confirm button is usable only when the balance
        // covers it; with 4 diamonds, for example, the cost shows in the insufficient colour and
        // the button is disabled.
        refillStaminaCost.text = "5";

        if (SaveDataManagerN.instance.saveData.diamond >= 5)
        {
            refillStaminaCost.color = sufficientRefillColor;
            refillConfirmButton.interactable = true;
        }
        else
        {
            refillStaminaCost.color = insufficientRefillColor;
            refillConfirmButton.interactable = false;
        }

        outOfStaminaPanel.SetActive(true);
    }

    public void RefillStamina()
    {
        // The balance is checked here as well as through the button state. With enough diamonds,
        // the stored stamina is refilled to its maximum, 5 diamonds are taken, and the new balance
        // is sent to SQLManagerN.
        if (SaveDataManagerN.instance.saveData.diamond >= 5)
        {
            StaminaDatabase.instance.GetStamina(refillStaminaId).RecoverMaxStamina();
            SaveDataManagerN.instance.saveData.diamond -= 5;
            SQLManagerN.instance.UpdatePlayerCurrencyCorou();
        }
        else
        {

        }

        outOfStaminaPanel.SetActive(false);

        // The retry runs whether or not a refill happened. If staminas[0] is still short, it opens
        // this panel again.
        RetryLevelName(levelScene);
    }

    public void Okay()
    {
        // The tutorial returns to the menu only when a TutorialManager exists and its tutorial
        // flag is set. SetChristmasEventCorou is called only on event screens.
        if (TutorialManager.instance != null && TutorialManager.instance.tutorial)
        {
            TutorialManager.instance.BackMenu();
        }

        if (isEvent)
        {
            SQLManagerN.instance.SetChristmasEventCorou();
        }
    }
}
