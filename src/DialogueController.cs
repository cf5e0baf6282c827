/*
 * Starts stage dialogue based on the selected stage's easyLootListId. Start runs once when the
 * controller begins and, for a matched id, starts DialogueManager's delayed dialogue with a key
 * beginning "Fight" after 0.3 seconds. LoseDialogue is public and is not called here; it does the
 * same with keys beginning "Win" after 0.1 seconds. An id with no case starts nothing. The
 * coroutines run on this component, so they stop if its GameObject is deactivated or it is
 * destroyed.
 */
using UnityEngine;

public class DialogueController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; a later instance does not replace it.
    /// </summary>
    public static DialogueController instance;

    void Awake(){
        if(instance == null) {
            instance = this;
        }
    }

    /// <summary>
    /// Statics.selectedStageDetail must be set before this runs, because it is read without a null
    /// check.
    /// </summary>
    private void Start(){
        // A string switch compares ordinally and is case-sensitive, so "uw_stage2_easy" would
        // match no case.
        switch(Statics.selectedStageDetail.easyLootListId){
            case("UW_STAGE2_EASY"):
                // Each key is passed to StartDialogueWithDelay unchanged, spaces included,
                // together with a 0.3 second delay.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Bomoh", 0.3f));
                break;
            case("UW_STAGE4_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Taoist", 0.3f));
                break;
            case ("UW_STAGE5_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Omnyo", 0.3f));
                break;
            case ("UW_STAGE6_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Vampy", 0.3f));
                break;
            case ("UW_STAGE7_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Overlord", 0.3f));
                break;
            case ("HF_STAGE2_EASY"):
                // Ids with the same prefix are listed by stage number; stages without a case, such
                // as HF_STAGE3_EASY, get no opening dialogue.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Firelord", 0.3f));
                break;
            case ("HF_STAGE5_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight WorldEater", 0.3f));
                break;
            case ("HF_STAGE6_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Majinn", 0.3f));
                break;
            case ("HF_STAGE8_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Lilith", 0.3f));
                break;
            case ("HF_STAGE9_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Satan", 0.3f));
                break;
            case ("E_STAGE2_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight FullBuster", 0.3f));
                break;
            case ("E_STAGE3_EASY"):
                // This key contains a space, which is kept exactly as written when passed.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Kungfu Sensei", 0.3f));
                break;
            case ("E_STAGE6_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Madscientist", 0.3f));
                break;
            case ("E_STAGE7_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Petmaster", 0.3f));
                break;
            case ("E_STAGE8_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Spacecadet", 0.3f));
                break;
            case ("FK_STAGE2_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Geomancer", 0.3f));
                break;
            case ("FK_STAGE5_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Wizard", 0.3f));
                break;
            case ("FK_STAGE7_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Dragonrider", 0.3f));
                break;
            case ("FK_STAGE9_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Queen", 0.3f));
                break;
            case ("C_STAGE6_EASY"):
                // The C_ ids appear only in Start, so these two stages have an opening dialogue
                // but nothing in LoseDialogue.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Sage", 0.3f));
                break;
            case ("C_STAGE7_EASY"):
                // This is the only key with a numeric suffix, which is part of the string passed.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Fight Seraph 1", 0.3f));
                break;
        }
    }

    /// <summary>
    /// Uses the same ids as Start, except the two C_ stages, and a shorter 0.1 second delay.
    /// Calling it twice starts two coroutines, because nothing here tracks whether one is already
    /// running.
    /// </summary>
    public void LoseDialogue(){
        switch(Statics.selectedStageDetail.easyLootListId){
            case("UW_STAGE2_EASY"):
                // Each case pairs a "Win" key with the same name used by the matching "Fight" key
                // in Start, for example Bomoh in both.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Bomoh", 0.1f));
                break;
            case("UW_STAGE4_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Taoist", 0.1f));
                break;
            case ("UW_STAGE5_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Omnyo", 0.1f));
                break;
            case ("UW_STAGE6_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Vampy", 0.1f));
                break;
            case ("UW_STAGE7_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Overlord", 0.1f));
                break;
            case ("HF_STAGE2_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Firelord", 0.1f));
                break;
            case ("HF_STAGE5_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win WorldEater", 0.1f));
                break;
            case ("HF_STAGE6_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Majinn", 0.1f));
                break;
            case ("HF_STAGE8_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Lilith", 0.1f));
                break;
            case ("HF_STAGE9_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Satan", 0.1f));
                break;
            case ("E_STAGE2_EASY"):
                // As in Start, the id is read at call time, so a change to
                // Statics.selectedStageDetail between Start and this call selects a different
                // case.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win FullBuster", 0.1f));
                break;
            case ("E_STAGE3_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Kungfu Sensei", 0.1f));
                break;
            case ("E_STAGE6_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Madscientist", 0.1f));
                break;
            case ("E_STAGE7_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Petmaster", 0.1f));
                break;
            case ("E_STAGE8_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Spacecadet", 0.1f));
                break;
            case ("FK_STAGE2_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Geomancer", 0.1f));
                break;
            case ("FK_STAGE5_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Wizard", 0.1f));
                break;
            case ("FK_STAGE7_EASY"):
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Dragonrider", 0.1f));
                break;
            case ("FK_STAGE9_EASY"):
                // FK_STAGE9_EASY is the last matched id; any later id, including C_STAGE6_EASY and
                // C_STAGE7_EASY, starts nothing.
                StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Win Queen", 0.1f));
                break;
        }
    }
}
