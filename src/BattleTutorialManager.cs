/*
 * Drives the battle tutorial as a chain of steps. Most steps subscribe a handler to
 * DialogueManager.instance.OnDialogueEnd and start the next dialogue. Each such handler removes
 * itself when it runs, so it reacts to one dialogue end only. Other steps are reached through
 * public methods called from buttons or pointer events. Between steps it shows or hides indicator
 * objects, freezes or restores Time.timeScale, and pauses or resumes spawning and minion actions
 * on MinionSpawner.singleton and the boss. A minion-spawn test ends on the sixth counted spawn or
 * after ten seconds of game time, and then the strong-minion, skill and boss-kill steps follow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using UnityEngine.UI;
public class BattleTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Spawns the scripted first and second minions and is killed at the end. Its minion actions
    /// are paused and resumed together with the spawner's.
    /// </summary>
    [SerializeField]
    private BossBehaviour boss;

    /// <summary>
    /// While a minion is highlighted this object is a child of minionMask. Afterwards it goes back
    /// under nullParent.
    /// </summary>
    [SerializeField]
    private RectTransform minionMasked;

    [SerializeField]
    private RectTransform minionMask;

    [SerializeField]
    private RectTransform nullParent;
    [SerializeField]
    private GameObject spawnIndicator;

    [SerializeField]
    private GameObject attackIndicator;
    [SerializeField]
    private GameObject land;
    [SerializeField]
    private GameObject spawnText;
    [SerializeField]
    private GameObject holdText;
    [SerializeField]
    private RectTransform minionInfo;
    [SerializeField]
    private GameObject manaHpIndicator;

    [SerializeField]
    private GameObject timeIndicator;

    [SerializeField]
    private GameObject upperBlocker;

    [SerializeField]
    private GameObject lowerBlocker;

    [SerializeField]
    private GameObject blockerClicker;

    [SerializeField]
    private Button skill1;

    [SerializeField]
    private Button Skill2;

    [SerializeField]
    private GameObject skill1Indicator;

    [SerializeField]
    private GameObject skill2Indicator;

    [SerializeField]
    private GameObject bossIndicator;

    [SerializeField]
    private GameObject bossKill;

    [SerializeField]
    private SkillButton skill1Button;

    public Sprite playerPotrait;

    public AudioClip castUltiVoice;

    public bool firstMinionSpawned { get; set; }

    /// <summary>
    /// Incremented by every CheckMinionSpawn call and never reset after Start.
    /// </summary>
    private int minionCount;

    public bool minionTestFinish { get; set; }

    public bool minionPause { get; set; }

    public bool strongMinionTest { get; set; }

    public MinionInfoIndicator mInfo { get; set; }

    public Transform mTransform { get; set; }

    /// <summary>
    /// These positions centre the highlight mask. They are read without a null check in
    /// PromptMinionInfo and PromptEMinion, so they must be assigned before those steps run.
    /// </summary>
    public Transform eTransform { get; set; }

    /// <summary>
    /// Dereferenced right after boss.SpawnSecondMinion, so it must refer to a minion by then.
    /// </summary>
    public MinionBehaviour secondMinion { get; set; }

    /// <summary>
    /// Points to the most recently awakened instance; a second instance would overwrite it.
    /// </summary>
    public static BattleTutorialManager singleton { get; private set; }

    /// <summary>
    /// Makes sure CheckMinionSpawn and IEnCheckMinionSpawn start Tutorial 11 at most once between
    /// them.
    /// </summary>
    private bool minionChecked;

    

    private void Awake()
    {
        singleton = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        minionCount = 0;
        // Subscribing before the dialogue starts lets its end reach PromptSpawnMinion, which
        // starts the chain.
        DialogueManager.instance.OnDialogueEnd += PromptSpawnMinion;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 5", 4f));
    }

    public void EnableSpawnIndicator()
    {
        // Invoke runs on scaled time, so this waits 4.5 game seconds and stalls while
        // Time.timeScale is 0.
        Invoke("ShowSpawnIndicator", 4.5f);
    }

    public void DisableSpawnIndicator()
    {
        // Touch input stays off until PromptAttackMinion turns it back on.
        TouchInputManager.canTouch = false;
        spawnIndicator.SetActive(false);
        spawnText.SetActive(false);
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 6", 0.2f));
        firstMinionSpawned = true;
        MinionSpawner.singleton.minionSpawnEnable = false;
        Invoke("ShowMinionInfo", 1.5f);
    }

    public void CheckMinionSpawn()
    {
        minionCount++;
        // The sixth call (minionCount going from 5 to 6) ends the test early. Later calls only
        // raise the counter, because minionChecked is now set.
        if(minionCount >= 6 && !minionChecked)
        {
            CancelInvoke("DisableMinionCheck");
            // Setting this flag ends a running IEnCheckMinionSpawn loop on its next frame, and its
            // fallback branch is then skipped.
            minionTestFinish = true;
            StopCoroutine(IEnCheckMinionSpawn());
            DialogueManager.instance.OnDialogueEnd += PromptTabHold;
            DialogueManager.instance.StartDialogue("Tutorial 11");
            minionChecked = true;
        }
    }

    public void StrongMinionSummoned()
    {
        // Undoes the pause set by PromptTabHold and re-enables projectiles before the skill steps.
        minionPause = false;
        strongMinionTest = false;
        MinionSpawner.singleton.ResumeAllAction();
        MinionSpawner.singleton.projectileEnable = true;
        boss.ResumeAllMinionAction();
        spawnIndicator.SetActive(false);
        holdText.SetActive(false);
        DialogueManager.instance.OnDialogueEnd += PromptSkill;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 12", 5f));
    }

    public void BtnHideSkill1Indicator()
    {
        DialogueManager.instance.StartDialogue("Tutorial 13");
        skill1Indicator.SetActive(false);
        bossIndicator.SetActive(true);
        // Disabling the Button component stops further presses on skill 1 once it has been used.
        skill1.enabled = false;
    }

    public void BtnKillBoss()
    {
        // Casts the skill through skill1Button and calls boss.Kill through KillBoss 0.2 scaled
        // seconds later.
        StartCoroutine(skill1Button.IEnWaitAndCastSkill());
        Skill2.enabled = false;
        skill2Indicator.SetActive(false);
        bossKill.SetActive(true);
        Invoke("KillBoss", 0.2f);
     
    }

    public void DisableBossIndicator()
    {
        bossIndicator.SetActive(false);
    }

    public void ShowSkill2()
    {
        DialogueManager.instance.OnDialogueEnd += PromptSkill2;
        DialogueManager.instance.StartDialogue("Tutorial 14");
    }

    public void PtrDisableMinionHighlight()
    {
        minionInfo.gameObject.SetActive(false);
        // Returns the highlighted copy to nullParent and zeroes its position, so the next
        // highlight starts from a known place.
        minionMasked.SetParent(nullParent);
        minionMasked.anchoredPosition = Vector2.zero;
        minionMasked.gameObject.SetActive(false);
        minionMask.gameObject.SetActive(false);
        // Ends the freeze set by PromptMinionInfo or PromptEMinion. A value of 1.1 rather than 1
        // runs the game slightly faster than real time.
        Time.timeScale = 1.1f;
    }

    public void PtrDisableManaHealthIndicator()
    {
        manaHpIndicator.SetActive(false);
        Time.timeScale = 1.1f;
    }
    public void PtrDisableTimeInicator()
    {
        upperBlocker.SetActive(false);
        lowerBlocker.SetActive(false);
        blockerClicker.SetActive(false);
        timeIndicator.SetActive(false);
        Time.timeScale = 1.1f;
        // Readies the boss and spawning like DisableTimeIndicator does, but leaves projectiles,
        // touch and the spawn check as they are.
        boss.ReadyBoss();
        MinionSpawner.singleton.minionSpawnEnable = true;
    }

    private void PromptSpawnMinion()
    {
        MinionSpawner.singleton.minionSpawnEnable = true;
        spawnIndicator.SetActive(true);
        spawnText.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= PromptSpawnMinion;
    }
    private void PromptMinionInfo()
    {
       
        // Moves the info panel to mInfo's anchored position and then makes it a child of mInfo.
        minionInfo.anchoredPosition = mInfo.GetComponent<RectTransform>().anchoredPosition;
        minionInfo.SetParent(mInfo.GetComponent<RectTransform>());
        minionInfo.gameObject.SetActive(true);
        // move off minion image behind mask
        minionMask.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(mTransform.position, new Vector2(800, 1280));
        // The highlighted copy is parented under the mask, which is moved over the minion's
        // converted canvas position.
        minionMasked.SetParent(minionMask);
        minionMask.gameObject.SetActive(true);
        minionMasked.gameObject.SetActive(true);
        // Freezes the game while the minion is highlighted. Because Invoke uses scaled time,
        // BossSpawnMinion runs only 0.8 s after a Ptr method sets the scale back to 1.1.
        Time.timeScale = 0f;
        DialogueManager.instance.OnDialogueEnd -= PromptMinionInfo;
        Invoke("BossSpawnMinion", 0.8f);
    }

    private void PromptEMinion()
    {
        minionMask.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(eTransform.position, new Vector2(800, 1280));
        minionMasked.SetParent(minionMask);
        minionMask.gameObject.SetActive(true);
        minionMasked.gameObject.SetActive(true);
        // Freezes time as in PromptMinionInfo. The 5 s Invoke below starts counting only after the
        // highlight is dismissed and time runs again.
        Time.timeScale = 0f;
        DialogueManager.instance.OnDialogueEnd -= PromptEMinion;
        Invoke("BossSpawnSecondMinion", 5f);
    }

    private void PromptAttackMinion()
    {
        TouchInputManager.canTouch = true;
        MinionSpawner.singleton.projectileEnable = true;
        // Resets spawner actions and pauses player and boss minions while the attack indicator is
        // shown; PrompteMinionDie resumes them.
        MinionSpawner.singleton.StopAllActionAndReset();
        MinionSpawner.singleton.PauseAllMinion();
        boss.PauseAllMinionAction();
        attackIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= PromptAttackMinion;
    }
    private void PrompteMinionDie()
    {
        // Unsubscribes first, so a later despawn of the same minion cannot run this step again.
        secondMinion.OnDespawn -= PrompteMinionDie;
        attackIndicator.SetActive(false);
        MinionSpawner.singleton.ResumeAllAction();
        boss.ResumeAllMinionAction();
        TouchInputManager.canTouch = false;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial Projectile Kill", 0.3f));
        DialogueManager.instance.OnDialogueEnd += PromptManaHealth;
    }

    /// <summary>
    /// In this chain each handler removes itself and subscribes the next one before starting the
    /// next dialogue. So Tutorial 9 ends in PromptTimeIndicator, and Tutorial 10 ends in
    /// DisableTimeIndicator.
    /// </summary>
    private void PromptManaHealth()
    {
        manaHpIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= PromptManaHealth;
        DialogueManager.instance.OnDialogueEnd += PromptTimeIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 9", 0.7f));
              
    }

    private void PromptTimeIndicator()
    {
        DisableManaHPIndicator();
        timeIndicator.SetActive(true);
        upperBlocker.SetActive(true);
        lowerBlocker.SetActive(true);
        blockerClicker.SetActive(true);
        DialogueManager.instance.OnDialogueEnd -= PromptTimeIndicator;
        DialogueManager.instance.OnDialogueEnd += DisableTimeIndicator;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 10", 0.7f));
    }

    private void PromptTabHold()
    {
        spawnIndicator.SetActive(true);
        holdText.SetActive(true);
        MinionSpawner.singleton.StopAllActionAndReset();
        // Unlocks spawner minion 1 and pauses all action until StrongMinionSummoned is called.
        MinionSpawner.singleton.UnlockMinion(1);
        MinionSpawner.singleton.PauseAllMinion();
        boss.PauseAllMinionAction();
        strongMinionTest = true;
        minionPause = true;
        DialogueManager.instance.OnDialogueEnd -= PromptTabHold;
    }

    private void PromptSkill()
    {
        MinionSpawner.singleton.PauseAllMinion();
        boss.PauseAllMinionAction();
        minionPause = true;
        // Spawning stays disabled for the rest of the battle tutorial once the skill steps begin.
        MinionSpawner.singleton.minionSpawnEnable = false;
        EnableSkill1();
        DialogueManager.instance.OnDialogueEnd -= PromptSkill;
    }

    private void PromptSkill2()
    {
        skill2Indicator.SetActive(true);
        Skill2.enabled = true;
        DialogueManager.instance.OnDialogueEnd -= PromptSkill2;
    }

    private void KillBoss()
    {
        boss.Kill();
    }

    private void ShowSpawnIndicator()
    {
        spawnIndicator.SetActive(true);
        MinionSpawner.singleton.minionSpawnEnable = true;
    }
    private void ShowMinionInfo()
    {
        DialogueManager.instance.OnDialogueEnd += PromptMinionInfo;
        DialogueManager.instance.StartDialogue("Tutorial 7");
    }

    private void BossSpawnMinion()
    {
        minionInfo.gameObject.SetActive(false);
        boss.SpawnFirstMinion();
        DialogueManager.instance.OnDialogueEnd += PromptEMinion;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 8", 0.3f));
    }
    private void BossSpawnSecondMinion()
    {

        boss.SpawnSecondMinion();
        // Turns off the minion's lifetime check. PrompteMinionDie runs when the minion despawns,
        // and PromptAttackMinion runs when the Tutorial Projectile dialogue ends.
        secondMinion.checkLifeTime = false;
        secondMinion.OnDespawn += PrompteMinionDie;
        DialogueManager.instance.OnDialogueEnd += PromptAttackMinion;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial Projectile", 0.3f));
        
    }
    private void ShowManaHealth()
    {
        // Freezes time for 2 real seconds through IEnRestoreTimeScale. The 0.1 s and 0.8 s Invokes
        // use scaled time, so they fire only after the scale is back to 1.
        manaHpIndicator.SetActive(true);
        Time.timeScale = 0;
        Invoke("DisableManaHPIndicator", 0.1f);
        StartCoroutine(IEnRestoreTimeScale(2f));
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 10", 0.7f));
        Invoke("ShowTimeIndicator", 0.8f);
      
    }

    private void DisableManaHPIndicator()
    {
        manaHpIndicator.SetActive(false);
    }

    private void ShowTimeIndicator()
    {
        timeIndicator.SetActive(true);
        upperBlocker.SetActive(true);
        lowerBlocker.SetActive(true);
        // Time is frozen here. IEnRestoreTimeScale sets it to 1 after 2 real seconds, and only
        // then can the 0.05 s Invoke of DisableTimeIndicator fire.
        Time.timeScale = 0f;
        StartCoroutine(IEnRestoreTimeScale(2f));
        Invoke("DisableTimeIndicator", 0.05f);
        
    }

    private void DisableTimeIndicator()
    {
        DialogueManager.instance.OnDialogueEnd -= DisableTimeIndicator;
        boss.ReadyBoss();
        MinionSpawner.singleton.minionSpawnEnable = true;
        MinionSpawner.singleton.projectileEnable = true;
        TouchInputManager.canTouch = true;
        timeIndicator.SetActive(false);
        upperBlocker.SetActive(false);
        lowerBlocker.SetActive(false);
        blockerClicker.SetActive(false);
        // Starts the ten-second fallback for the spawn test; CheckMinionSpawn may finish the test
        // sooner.
        StartCoroutine(IEnCheckMinionSpawn());
    }

    /// <summary>
    /// Pauses the game like PromptTabHold, but also turns projectiles off and shows no hold text.
    /// </summary>
    private void EnableTabHold()
    {
        spawnIndicator.SetActive(true);
        MinionSpawner.singleton.StopAllActionAndReset();
        MinionSpawner.singleton.UnlockMinion(1);
        MinionSpawner.singleton.PauseAllMinion();
        MinionSpawner.singleton.projectileEnable = false;
        boss.PauseAllMinionAction();
        strongMinionTest = true;
        minionPause = true;
    }
    private void EnableSkill1()
    {
        // Hides the land object and enables skill 1 with its indicator; BtnHideSkill1Indicator
        // takes the next step.
        land.SetActive(false);
        skill1.enabled = true;
        skill1Indicator.SetActive(true);
    }
    private IEnumerator IEnCheckMinionSpawn()
    {
        // The loop counts scaled time, so it makes no progress while Time.timeScale is 0. It exits
        // early once minionTestFinish is set.
        float count = 0;
        while(!minionTestFinish && count < 10)
        {
            count += Time.deltaTime;
            Debug.Log("Time: " + count);
            yield return null;
        }
        // Reached with the flag still false only when the 10 s ran out. It then marks the test
        // finished and, unless CheckMinionSpawn already did, leads to PromptTabHold through
        // Tutorial 11.
        if(!minionTestFinish)
        {
            minionTestFinish = true;
            if(!minionChecked)
            {
                DialogueManager.instance.OnDialogueEnd += PromptTabHold;
                DialogueManager.instance.StartDialogue("Tutorial 11");
                minionChecked = true;
            }
        }
    }

    private IEnumerator IEnRestoreTimeScale(float _sec)
    {
        float count = 0f;
        while(count < _sec)
        {
            // Uses unscaled time because this runs while Time.timeScale is 0, where Time.deltaTime
            // would stay zero. The scale is restored to 1, not 1.1.
            count += Time.unscaledDeltaTime;
            yield return null;
        }
        Time.timeScale = 1f;
    }
}
