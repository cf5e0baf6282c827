using UnityEngine.UI;
using UnityEngine;
using Firebase.Analytics;

public class StageDetails : MonoBehaviour
{
    public int indexInWorld;// inspector referance needed
    public string stageName;// inspector referance needed
    public Sprite stageIcon;// inspector referance needed
    public string stageDescription;// inspector referance needed
    public bool smallStage;// inspector referance needed
    public bool eventStage;// inspector referance needed


    public string easyLootListId;// inspector referance needed
    public string normalLootListId;// inspector referance needed
    public string hardLootListId;// inspector referance needed
    public string stageSceneName;
    public bool isNext;
    public bool completed;
    public bool mediumUnlocked;
    public bool hardUnlocked;
    public bool isLastStage;
    public GameObject completedGreenImage;
    public GameObject isNextImage;
    public StageDetails[] linkedStage;// inspector referance needed
    public StageDetails[] nextStage;// inspector referance needed

    public int highestStarEasy;// inspector referance needed
    public int highestStarMedium;// inspector referance needed
    public int highestStarHard;// inspector referance needed

    [Header("For Boss Skills")]
    public int bossIndexAsSummoner = -1;//inspector refranance needed
    public int skillLevelEasy = 1;//inspector refranace needed
    public int skillLevelMedium = 1;//inspector refranace needed
    public int skillLevelHard = 1;//inspector refranace needed

    void OnEnable()
    {
        // A stage that is neither next nor completed stays non-interactable. A completed stage
        // keeps whatever interactable state the Button already has.
        if (!isNext && !completed)
            GetComponent<Button>().interactable = false;
        else if (isNext)
        {
            isNextImage.SetActive (true);
            GetComponent<Button>().interactable = true;
        }
        else if (completed)
        {
            completedGreenImage.SetActive(true);
        }
            

    }

    void WorldFinished()
    {
        // Event stages never report the world as completed, even when they are marked as the last
        // stage.
        // The home that is open keeps the progress: the N home, or the classic one.
        if (!eventStage) {
            if (HomeUiManager.instance != null)
                HomeUiManager.instance.WorldCompleted ();
            else
                MenuUiManager.singleton.WorldCompleted ();
        }
    }

    /// <summary>
    /// Clears the next marker before setting completed, so a stage never shows both images.
    /// </summary>
    public void Completed()
    {
        isNext = false;
        isNextImage.SetActive(false);
        completed = true;
        //the green color about completion
        completedGreenImage.SetActive(true);
    }

    public void IsNext()
    {
        isNext = true;
        isNextImage.SetActive (true);
        GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Returns without unlocking anything until every linked stage is completed, so a branch opens
    /// only after all of its stages are won. The last stage unlocks nothing and only reports the
    /// world as finished.
    /// </summary>
    public void UnlockNext() {

        if (isLastStage) {
            WorldFinished();
            return;
        }
        // this is for branching part if one is completed it doesn't matter since both has to be completed else one stage will pop next
        if (linkedStage.Length > 0) {
            for (int i = 0; i < linkedStage.Length; i++) {
                if (!linkedStage [i].completed)
                    return;
            }
        }

        if (nextStage.Length > 0) {
            for (int i = 0; i < nextStage.Length; i++) {
                // Stages already completed are skipped, so replaying a won stage doesn't mark
                // earlier stages as next again or save them again.
                if(!nextStage[i].completed)
                {
                    nextStage[i].IsNext();
                    // Saves once for each newly unlocked next stage, so with two next stages two
                    // saves run in array order.
                    if (HomeUiManager.instance != null)
                        HomeUiManager.instance.SaveNextStageAfterWon(nextStage[i].indexInWorld);
                    else
                        MenuUiManager.singleton.SaveNextStageAfterWon(nextStage[i].indexInWorld);
                }
                    
            }
        }
    }


    public void UnlockMedium() {
        mediumUnlocked = true;
    }

    public void UnlockHard() {
        hardUnlocked = true;
    }
}
