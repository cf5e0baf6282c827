/*
 * Guides the first home tutorial through four dialogues, each followed by an arrow indicator.
 * Start and each BtnShow method subscribe a handler to DialogueManager.instance.OnDialogueEnd and
 * then start the next dialogue. The handler shows its indicator and unsubscribes itself. The
 * battle button reports completion and loads Tutorial_Battle after a delay.
 */
using UnityEngine;

public class HomeTutorialManager : MonoBehaviour
{
    [SerializeField]
    private GameObject battleIndicator;

    [SerializeField]
    private GameObject worldIndicator;

    [SerializeField]
    private GameObject stageIndicator;

    [SerializeField]
    private GameObject startIndicator;

    [SerializeField]
    private GameObject startBlocker;

    private int buttonCount;

    // Start is called before the first frame update
    void Start()
    {
        DialogueManager.instance.OnDialogueEnd += ShowBattleIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 1", 1f));
    }

    public void BtnShowWorldIndicator()
    {
        DialogueManager.instance.OnDialogueEnd += ShowWorldIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 2",0.5f));
    }
    public void BtnShowStageIndicator()
    {
        DialogueManager.instance.OnDialogueEnd += ShowStageIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 3", 0.5f));
    }
    public void BtnShowStartIndicator()
    {
        DialogueManager.instance.OnDialogueEnd += ShowStartIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 4", 0.5f));
    }

    public void BtnLoadBattleScene()
    {
        TSAnalytic.ReportLevelComplete("Tutorial_Home", 0);
        // Reports completion right away but loads the scene 3 scaled seconds later through
        // LoadBattleScene.
        Invoke("LoadBattleScene", 3f);
    }

    public void BtnSecretButton()
    {
    }

    private void LoadBattleScene()
    {
        SceneLoader.singleton.LoadScene("Tutorial_Battle");
    }

    private void ShowBattleIndicator()
    {
        battleIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= ShowBattleIndicator;
    }

    private void ShowWorldIndicator()
    {
        worldIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= ShowWorldIndicator;
    }

    private void ShowStageIndicator()
    {
        stageIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= ShowStageIndicator;
    }

    private void ShowStartIndicator()
    {
        startIndicator.SetActive(true);
        // The start blocker is hidden only in this last step, once Tutorial 4 has ended.
        startBlocker.SetActive(false);
        DialogueManager.instance.OnDialogueEnd -= ShowStartIndicator;
    }

}
