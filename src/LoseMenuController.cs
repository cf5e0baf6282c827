/*
 * Runs the lose screen: it shows a boss line and portrait for the stage just lost, sends the
 * player home, or retries. The N retry path spends world stamina by difficulty and opens a diamond
 * refill panel when stamina is short. A second retry path uses the PlayStamina and SaveDataManager
 * singletons and handles event stages. ShowOutOfStaminaPanel stores refillStaminaId, and
 * RefillStamina and RecoverWorldStaminaYes later read it to know which stamina to refill.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseMenuController : MonoBehaviour
{
    /// <summary>
    /// Indexed as information[world].loseInformation[stageIndex].bossSpeech, giving one set of
    /// possible lines per stage.
    /// </summary>
    [System.Serializable]
    public struct LoseSceneInformation
    {
        [TextArea(3, 10)]
        public string[] bossSpeech;
    }
    [System.Serializable]
    public struct LoseSceneInformationHolder
    {
        public LoseSceneInformation[] loseInformation;
    }

    [SerializeField]
    Image bossPotrait;
    [SerializeField]
    Text bossSpeechText;
    [SerializeField]
    GameObject Transition;
    [SerializeField]
    string HomeScene;
    [SerializeField]
    LoseSceneInformationHolder[] information;
    [SerializeField]
    LoadScene loadScene;

    [SerializeField]
    GameObject recoverStaminaPanel;
    [SerializeField]
    GameObject outOfStaminaPanel;
    [SerializeField]
    Text recoverDiamondConsumedValue;

    string refillStaminaId;
    [SerializeField]
    Text refillStaminaCost;
    [SerializeField]
    Button refillConfirmButton;
    [SerializeField]
    Color sufficientRefillColor;
    [SerializeField]
    Color insufficientRefillColor;

    /// <summary>
    /// Falls back to "YOU LOSE!" when the chosen world or stage index is past the configured
    /// arrays. Otherwise it picks a random line: with three lines, Random.Range(0, 3) returns 0, 1
    /// or 2, because the integer upper bound is exclusive.
    /// </summary>
    void Start()
    {
        int _battleWorld = SaveDataManagerN.instance.saveData.battleWorldChosen;
        int _stage = Statics.selectedStageDetail.indexInWorld;

        int _speechLength = 0;

        if (_battleWorld < information.Length)
        {
            if(_stage < information[_battleWorld].loseInformation.Length)
            {
                _speechLength = information[_battleWorld].loseInformation[_stage].bossSpeech.Length;
                bossSpeechText.text = information[_battleWorld].loseInformation[_stage].bossSpeech[Random.Range(0, _speechLength)];
            }
            else
            {
                bossSpeechText.text = "YOU LOSE!";
            }
        }
        else
        {
            bossSpeechText.text = "YOU LOSE!";
        }

        bossPotrait.sprite = Statics.selectedStageDetail.stageIcon;
    }

    public void retryBtn()
    {
        RetryLevel();
    }

    public void returnBtn()
    {
        returnLevel();
    }

    /// <summary>
    /// Refills the stamina named by refillStaminaId, takes 5 diamonds and pushes the new currency
    /// through SQLManagerN, without checking the balance here.
    /// </summary>
    public void RecoverWorldStaminaYes()
    {
        if(!SelectedStage.instance.isEvent)
        {
            StaminaDatabase.instance.GetStamina(refillStaminaId).RecoverMaxStamina();
            SaveDataManagerN.instance.saveData.diamond -= 5;
            SQLManagerN.instance.UpdatePlayerCurrencyCorou();
        }
        else
        {
            Debug.LogWarning("Your bug is here.");
        }

        recoverStaminaPanel.SetActive(false);
    }

    /// <summary>
    /// Cost depends on difficulty: easy 3, normal 5, any other value 7, always taken from
    /// staminas[0]. For example, normal difficulty with 4 stamina fails the check, opens the refill
    /// panel and returns without loading a scene.
    /// </summary>
    public void RetryLevel()
    {
        if (Statics.chosenStageDifficulty == Difficulty.easy)
        {
            if (StaminaDatabase.instance.staminas[0].GetCurrentStamina() >= 3)
            {
                StaminaDatabase.instance.staminas[0].UseStamina(3);
            }
            else
            {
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
                ShowOutOfStaminaPanel("WORLD_STAMINA");
                return;
            }

        }

        // Syncs the spent stamina before the scene change.
        SQLManagerN.instance.UpdateStaminaCorou();

        if (TutorialManager.instance.tutorial)
        {
            TutorialManager.instance.Retry();
        }

        loadScene.SetSceneToLoadName("gameplayN");
        loadScene.StartLoadSceneSequence();
    }

    /// <summary>
    /// World stages need at least 1 stamina and show a refill cost of 5. Event stages show a cost
    /// of 3 only when totalDiamond is over 2, otherwise the out-of-stamina panel, and the event
    /// branch never changes the confirm button state.
    /// </summary>
    public void retryLevel()
    {
        if (!SelectedStage.instance.isEvent)
        {
            if (PlayStamina.singleton.GetWorldCurrentStamina(SelectedStage.instance.selectedWorld) > 0)
            {
                PlayStamina.singleton.ConsumeWorldStamina(SelectedStage.instance.selectedWorld);
                loadScene.SetSceneToLoadName(SelectedStage.instance.stageSceneName);
                loadScene.StartLoadSceneSequence();
            }
            else
            {
                recoverStaminaPanel.SetActive(true);

                recoverDiamondConsumedValue.text = "5";
                if (SaveDataManager.singleton.saveData.totalDiamond >= 5)
                {
                    recoverDiamondConsumedValue.color = sufficientRefillColor;
                    refillConfirmButton.interactable = true;
                }
                else
                {
                    recoverDiamondConsumedValue.color = insufficientRefillColor;
                    refillConfirmButton.interactable = false;
                }
            }
        }
        else
        {
            if (PlayStamina.singleton.GetEventCurrentStamina(SelectedStage.instance.selectedEvent) > 0)
            {
                PlayStamina.singleton.ConsumeEventStamina(SelectedStage.instance.selectedEvent);
                loadScene.SetSceneToLoadName(Statics.selectedStageDetail.stageSceneName);
                loadScene.StartLoadSceneSequence();
            }
            else
            {
                if (SaveDataManager.singleton.saveData.totalDiamond > 2)
                {
                    recoverStaminaPanel.SetActive(true);

                    recoverDiamondConsumedValue.text = "3";
                }
                else
                {
                    outOfStaminaPanel.SetActive(true);
                }
            }
        }
    }

    public void returnLevel()
    {
        // The transition object is shown before the load sequence starts.
        Transition.SetActive(true);
        loadScene.SetSceneToLoadName(HomeScene);
        loadScene.StartLoadSceneSequence();
    }

    void CheckRank()
    {
    }

    /// <summary>
    /// Stores the stamina id for RefillStamina, then greys the cost and disables the confirm button
    /// when fewer than 5 diamonds are held.
    /// </summary>
    public void ShowOutOfStaminaPanel(string _staminaId)
    {
        refillStaminaId = _staminaId;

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

    /// <summary>
    /// Checks the balance again. Whether or not it refills, it closes the panel and calls
    /// RetryLevel, so with 3 diamonds nothing is refilled, RetryLevel finds stamina still short and
    /// the panel opens again.
    /// </summary>
    public void RefillStamina()
    {
        if (SaveDataManagerN.instance.saveData.diamond >= 5)
        {
            StaminaDatabase.instance.GetStamina(refillStaminaId).RecoverMaxStamina();
            SaveDataManagerN.instance.saveData.diamond -= 5;
            SQLManagerN.instance.UpdatePlayerCurrencyCorou();
        }

        outOfStaminaPanel.SetActive(false);
        RetryLevel();
    }
}
