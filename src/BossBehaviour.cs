/*
 * Drives one enemy boss or sub boss in a Unity battle. Start builds minion pools, binds the HP UI
 * and precomputes how action chances grow as HP falls. Update runs once the game is ready and the
 * boss has been readied: it counts down a stun, then a main-boss action timer and a melee or
 * ranged attack timer. RunAction rolls a BossAction in GetBossAction, spawns minions from pools or
 * casts a skill, and re-arms itself through RestartSpawn. The TakeDamage overloads lower bossHP,
 * refresh the UI and chances, and on death schedule DestroyBoss one second later through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// A main boss uses the scene's shared HP bar and text and runs the action timer. A sub boss
/// (isMainBoss false) drives its own hpBarImg, and while it is alive the main boss blocks all
/// damage.
/// </summary>
public class BossBehaviour : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource; // source of the audio
    [SerializeField] private AudioClip attackSound; // attack sound
    /// <summary>
    /// Selects the UI binding in Start, whether Update runs RunActionSequence, and which branch
    /// handles damage and death.
    /// </summary>
    [SerializeField] private bool isMainBoss;
    /// <summary>
    /// When set, Start publishes eventDamageThreshold, and the main boss adds every unblocked hit
    /// to EndGameDetails.instance.accumulateDamage.
    /// </summary>
    [SerializeField] private bool isEvent;
    [SerializeField] private GameObject hpBarGO; // only for sub boss
    [SerializeField] private Image hpBarImg; // only for sub boss
    /// <summary>
    /// Chooses how IEnAttack delivers a hit: a melee hit through attackEffect and
    /// DamageNearByMinion, or a pooled projectile aimed at the nearest minion in range.
    /// </summary>
    [SerializeField] private bool isRange;

    /// <summary>
    /// Main boss only: while either non-null entry is alive, incoming damage shows as Block and
    /// DamageNearByMinion deals nothing.
    /// </summary>
    [SerializeField] private BossBehaviour[] subBoss = new BossBehaviour[2];

    [SerializeField] private Sprite bossImage;
    [SerializeField] private int bossMaxHP;
    [SerializeField] private int eventDamageThreshold;
    [SerializeField] private GameObject nextBoss;
    [SerializeField] private Animator bossAnim;
    [SerializeField] private AudioClip HitSound;
    [SerializeField] private AudioSource dieSound;
    [SerializeField] private GameObject bossModel;
    [SerializeField] private GameObject shadow;
    [SerializeField] private bool playGetHitAnimation;
    /// <summary>
    /// Also the starting value of coolDownTimer, so the first attack waits a full cooldown after
    /// minions come into range.
    /// </summary>
    [SerializeField] private float attackCd; // boss cooldown atk time
    [SerializeField] private int damage; // atk damage
    [SerializeField] private Renderer renderer;
    [SerializeField] private Color damageColor = Color.red; // the color when take damage
    [SerializeField] private float attackRange = 3; // weapon range
    /// <summary>
    /// Seconds IEnAttack waits before it plays the sound and applies the hit.
    /// </summary>
    [SerializeField] private float damageDelay = 0.1f; // damage delay
    [SerializeField] private GameObject attackEffect;

    [SerializeField] private Transform throwingSpot;
    [SerializeField] private BossProjectileBehaviour projectilePrefab;
    [SerializeField] private GameObject atkCollider;
    [SerializeField] private GameObject atkCollider2;

    /// <summary>
    /// Fraction of bossMaxHP at or below which every special-action chance sits at its maximum.
    /// Between full HP and this point the chances rise linearly. At 1 the rate divisions in Start
    /// divide by zero.
    /// </summary>
    [SerializeField, Range(0, 1)] float specialActionMaxRateHpThreshold = 0.5f;
    /// <summary>
    /// Each Min/Max pair bounds the chance of one action. The Min applies at full HP and the Max
    /// applies at or below hpThreshold.
    /// </summary>
    [SerializeField, Range(0, 1)] float multipleMinionMinSpawnChance = 0.05f;
    [SerializeField, Range(0, 1)] float multipleMinionMaxSpawnChance = 0.15f;
    [SerializeField, Range(0, 1)] float specialMinionMinSpawnChance = 0.05f;
    [SerializeField, Range(0, 1)] float specialMinionMaxSpawnChance = 0.15f;
    [SerializeField, Range(0, 1)] float useSkill1MinChance;
    [SerializeField, Range(0, 1)] float useSkill1MaxChance;
    [SerializeField, Range(0, 1)] float useSkill2MinChance;
    [SerializeField, Range(0, 1)] float useSkill2MaxChance;

    /// <summary>
    /// Start creates one pool per prefab in this order, so minionSpawnWeight and
    /// minionMultipleCount are read with the same indexes.
    /// </summary>
    [SerializeField] private List<MinionBehaviour> minionPrefab;
    [SerializeField] private List<int> minionSpawnWeight;
    [SerializeField] private List<MinionBehaviour> specialMinionPrefab;
    [SerializeField] private List<int> specialMinionSpawnWeight;
    /// <summary>
    /// Number of the chosen normal minion that a summon_multiple action spawns, indexed like
    /// minionPrefab.
    /// </summary>
    [SerializeField] private List<int> minionMultipleCount;
    [SerializeField] private float spawnCooldown; // when boss spawn minions, the spawn will continue every time within some duration
    /// <summary>
    /// RunAction picks one entry per action, and every minion of that action appears at that same
    /// point.
    /// </summary>
    [SerializeField] private Transform[] spawnLocation;
    [SerializeField] private Transform[] destination;
    /// <summary>
    /// Instantiated once in Start and kept inactive; DestroyBoss moves it into place and enables
    /// it.
    /// </summary>
    [SerializeField] private SelfDisabler dieParticleEffectPrefab;

    /// <summary>
    /// Filled in Start in minionPrefab order, so its indexes match minionIndexes.
    /// </summary>
    private List<MinionPool> minionPoolList;
    private List<MinionPool> specialMinionPoolList;

    /// <summary>
    /// Order matters: GetBossAction casts its index set 0 to 4 straight to these members, so
    /// reordering them changes which action each chance controls.
    /// </summary>
    enum BossAction
    {
        summon_normal,
        summon_multiple,
        summon_special,
        use_skill1,
        use_skill2
    }

    BossAction summonMiniontype = BossAction.summon_normal;

    // hidden variables
    private int spawnLoc;

    private int whichAtk; // random which atk boss wiil use
    private int atkBoost = 0;
    /// <summary>
    /// Lowered by both TakeDamage overloads and by DamageNearByMinion. Raised by RestoreHp and
    /// HealWhenEnemyMinionDead.
    /// </summary>
    public int bossHP { get; set; }
    public int bossDamage { get; set; }
    /// <summary>
    /// Captured once in Start, so hit sounds play at this point even if the boss later moves.
    /// </summary>
    private Vector3 bossPos;

    /// <summary>
    /// Start looks these up by type or name for the main boss only. A sub boss leaves them null and
    /// sets only bossHPBar.
    /// </summary>
    private UIController UICanvas;
    private Image bossHPBar;
    private bl_HUDText HUDCall;
    private Text bossCurValue;
    private Text StageValue;
    private int StageCur;

    private InGameTime inGameTime;
    public bool alive { get; set; }

    // isAtk will use to identify whether the enemy is attack or not
    private bool isAttack;
    /// <summary>
    /// True from the moment an action runs until RestartSpawn clears it 0.15 s later. While it is
    /// true, spawnTimer does not count down.
    /// </summary>
    private bool isSpawn;

    // this variables are used to count time after time, if the countTime == attackCd, the enemy will attack
    private float coolDownTimer;
    private float spawnTimer;

    // damage multiplier, changes throughout the game
    public float damageMultiplier { get; set; }
    // flag for spawning the next final boss
    private bool isSpawningBoss;
    // ready to attack
    private bool bossReadyAtk;

    /// <summary>
    /// Opponent minions currently in attack range, maintained by AddMinionInRange and
    /// RemoveMinionInRange. Update starts the attack countdown only while this list is non-empty.
    /// </summary>
    private List<GameObject> minionInRange;
    /// <summary>
    /// Handle to the running IEnAttack, kept so StopAttack can cancel a hit that is still pending.
    /// </summary>
    private Coroutine attackRoutine;

    private ProjectilePool projectilePool;
    /// <summary>
    /// Material color captured in Start; IEnFlashBodyColor restores it after each flash.
    /// </summary>
    private Color oriColor;

    // boss death instantiated effect
    private SelfDisabler dieParticleEffect;

    /// <summary>
    /// Holds 0 to minionPrefab.Count-1 and is passed with weights to UsefulFunction.RandomInt as
    /// the candidate set.
    /// </summary>
    private List<int> minionIndexes;
    /// <summary>
    /// Built inside the minionPrefab loop, so it holds only the indexes below both prefab list
    /// counts.
    /// </summary>
    private List<int> specialMinionIndexes;
    /// <summary>
    /// HP value at or below which RefreshActionChance pins every chance to its max.
    /// </summary>
    int hpThreshold;
    /// <summary>
    /// Each Rate is the chance gained per unit of lost-HP fraction. Each CurrentPerc is the live
    /// chance that GetBossAction reads.
    /// </summary>
    float multipleMinionRate;
    float multipleCurrentPerc;
    float specialMinionRate;
    float specialCurrentPerc;
    float skill1Rate;
    float skill1CurrentPerc;
    float skill2Rate;
    float skill2CurrentPerc;

    [SerializeField] GameObject stunEffect;
    /// <summary>
    /// Seconds of stun left. While it is positive, Update only counts it down.
    /// </summary>
    float stunTimer;

    /// <summary>
    /// Fractions of the raw damage that the two-argument TakeDamage returns to its caller.
    /// SetAtkReflect and SetSkillReflect set them.
    /// </summary>
    float atkReturnPercentage = 0;
    float skillReturnPercentage = 0;

    // Extra damage from boost card only
    float extraSkillDamage = 0;

    /// <summary>
    /// HP added by each HealWhenEnemyMinionDead call; 0 until SetUnitDeadHealAmount changes it.
    /// </summary>
    int unitDeadRecover = 0;

    // use to roll chance on using normal or special action
    byte[] typeHolder = new byte[3] { 0, 1, 2 };

    /// <summary>
    /// Order matters here. Pools and index lists must exist before any RunAction, and bossHP must
    /// be set before the HP text is built. The chance rates are then precomputed: max HP 1000,
    /// threshold 0.5 and multiple chance 0.05 to 0.15 give hpThreshold 500 and multipleMinionRate
    /// (0.15-0.05)/0.5 = 0.2.
    /// </summary>
    private void Start()
    {
        // Clears damage accumulated in an earlier battle before the event flag and threshold are
        // published.
        EndGameDetails.instance.accumulateDamage = 0;

        EndGameDetails.isEvent = isEvent;
        if (isEvent)
        {
            EndGameDetails.instance.accumulateDamageThreshold = eventDamageThreshold;
        }

        alive = true;

        minionPoolList = new List<MinionPool>();
        specialMinionPoolList = new List<MinionPool>();
        minionIndexes = new List<int>();
        specialMinionIndexes = new List<int>();

        // Each loop asks MinionPoolManager for one pool per prefab. This loop also fills
        // specialMinionIndexes, so that list is capped by both prefab counts.
        for (int i = 0; i < minionPrefab.Count; ++i)
        {
            MinionPool tempMinionPool = MinionPoolManager.singleton.AddPool(minionPrefab[i]);
            minionPoolList.Add(tempMinionPool);
            minionIndexes.Add(i);

            if (i < specialMinionPrefab.Count)
            {
                specialMinionIndexes.Add(i);
            }
        }

        for (int i = 0; i < specialMinionPrefab.Count; ++i)
        {
            MinionPool tempMinionPool = MinionPoolManager.singleton.AddPool(specialMinionPrefab[i]);
            specialMinionPoolList.Add(tempMinionPool);
        }

        bossHP = bossMaxHP;
        bossPos = transform.position;

        // The main boss binds to scene UI objects by name. If BossHPBar or BossHPValue is missing,
        // GetComponent is called on null and throws.
        if (isMainBoss)
        {
            UICanvas = FindObjectOfType<UIController>();
            HUDCall = FindObjectOfType<bl_HUDText>();
            bossHPBar = GameObject.Find("BossHPBar").GetComponent<Image>();
            bossHPBar.fillAmount = bossHP;

            bossCurValue = GameObject.Find("BossHPValue").GetComponent<Text>();
            bossCurValue.text = bossHP.ToString() + "/" + bossMaxHP.ToString();

            UICanvas.StageBoard.text = UICanvas.StageCur.ToString();
            UICanvas.BossPic.sprite = bossImage;
        }
        else
        {
            // A sub boss drives its own bar in place of the shared one.
            bossHPBar = hpBarImg;
        }

        inGameTime = GameObject.Find("HUDCanvas").GetComponent<InGameTime>();

        bossAnim.SetBool("isDie", false);
        bossAnim.SetTrigger("Intro");

        // Outside the tutorial the boss readies itself after a 2 second intro. In the tutorial,
        // ReadyBoss is left to other callers.
        if (!MinionSpawner.singleton.isTutorial)
        {
            StartCoroutine(IEnWaitAndReadyBoss(2f));
        }

        minionInRange = new List<GameObject>();

        // Both timers start full, so the first attack and the first action each wait one whole
        // cooldown.
        coolDownTimer = attackCd;
        spawnTimer = spawnCooldown;

        // Only ranged bosses fetch a projectile pool, and IEnAttack uses it only when isRange is
        // set.
        if (isRange)
        {
            projectilePool = ProjectilePoolManager.singleton.GetPool(projectilePrefab);
        }

        dieParticleEffect = Instantiate(dieParticleEffectPrefab);
        dieParticleEffect.gameObject.SetActive(false);

        // Reading renderer.material gives this object its own material instance, so the damage
        // flash recolours only this boss.
        oriColor = renderer.material.color;

        hpThreshold = (int)(specialActionMaxRateHpThreshold * bossMaxHP);
        multipleMinionRate = (multipleMinionMaxSpawnChance - multipleMinionMinSpawnChance) / (1 - specialActionMaxRateHpThreshold);
        multipleCurrentPerc = multipleMinionMinSpawnChance;
        specialMinionRate = (specialMinionMaxSpawnChance - specialMinionMinSpawnChance) / (1 - specialActionMaxRateHpThreshold);
        specialCurrentPerc = specialMinionMinSpawnChance;

        skill1Rate = (useSkill1MaxChance - useSkill1MinChance) / (1 - specialActionMaxRateHpThreshold);
        skill1CurrentPerc = useSkill1MinChance;
        skill2Rate = (useSkill2MaxChance - useSkill2MinChance) / (1 - specialActionMaxRateHpThreshold);
        skill2CurrentPerc = useSkill2MinChance;
    }

    /// <summary>
    /// The guards run in this order: game ready, tutorial pause, alive, readied. An active stun
    /// then uses up the whole frame. A main boss counts down its action timer, and any boss with
    /// minions in range counts down its attack timer.
    /// </summary>
    private void Update()
    {
        if (!GameStarter.singleton.gameIsReady) return;

        if (MinionSpawner.singleton.isTutorial && BattleTutorialManager.singleton.minionPause) return;

        if (!alive) return;

        if (!bossReadyAtk) return;

        if (bossHP > 0)
        {
            if (stunTimer > 0)
            {
                stunTimer -= Time.deltaTime;
                if (stunTimer <= 0 && stunEffect != null)
                {
                    stunEffect.SetActive(false);
                }
                // Returning here freezes both timers for the rest of the stun.
                return;
            }

            if (isMainBoss)
            {
                RunActionSequence();
            }

            if (minionInRange.Count > 0)
            {
                RunAtkSequence();
            }
        }
    }

    /// <summary>
    /// Waits 0.75 s after the main boss dies, then starts the scene's victory dialogue only if that
    /// stage's completed flag in the save data is still false. It therefore plays on a first clear.
    /// Scenes not listed start nothing.
    /// </summary>
    IEnumerator CheckDialogue()
    {
        yield return new WaitForSeconds(0.75f);

        switch (SceneManager.GetActiveScene().name)
        {
            case "U_Lv2": if (!SaveDataManager.singleton.saveData.underworldStageCompleted[1]) DialogueManager.instance.StartDialogue("Win Bomoh"); break;
            case "U_Lv3": if (!SaveDataManager.singleton.saveData.underworldStageCompleted[3]) DialogueManager.instance.StartDialogue("Win Taoist"); break;
            case "U_Lv4": if (!SaveDataManager.singleton.saveData.underworldStageCompleted[5]) DialogueManager.instance.StartDialogue("Win Vampy"); break;
            case "U_Lv5": if (!SaveDataManager.singleton.saveData.underworldStageCompleted[6]) DialogueManager.instance.StartDialogue("Win Overlord"); break;

            case "H_Lv2": if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[1]) DialogueManager.instance.StartDialogue("Win Majinn"); break;
            case "H_Lv5": if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[4]) DialogueManager.instance.StartDialogue("Win Firelord"); break;
            case "H_Lv6": if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[5]) DialogueManager.instance.StartDialogue("Win Worldeater"); break;
            case "H_Lv8": if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[7]) DialogueManager.instance.StartDialogue("Win Lilith"); break;
            case "H_Lv9": if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[8]) DialogueManager.instance.StartDialogue("Win Satan"); break;

            case "E_Lv2": if (!SaveDataManager.singleton.saveData.earthStageCompleted[1]) DialogueManager.instance.StartDialogue("Win Buster"); break;
            case "E_Lv3": if (!SaveDataManager.singleton.saveData.earthStageCompleted[2]) DialogueManager.instance.StartDialogue("Win Kungfusensei"); break;
            case "E_Lv6": if (!SaveDataManager.singleton.saveData.earthStageCompleted[5]) DialogueManager.instance.StartDialogue("Win Madscientist"); break;
            case "E_Lv7": if (!SaveDataManager.singleton.saveData.earthStageCompleted[6]) DialogueManager.instance.StartDialogue("Win Petmaster"); break;
            case "E_Lv8": if (!SaveDataManager.singleton.saveData.earthStageCompleted[7]) DialogueManager.instance.StartDialogue("Win Spacecadet"); break;
        }
    }

    /// <summary>
    /// Deals bossMaxHP through the one-argument TakeDamage. damageMultiplier is still added on top,
    /// and a living sub boss still turns the hit into a Block.
    /// </summary>
    public void Kill()
    {
        TakeDamage(bossMaxHP);
    }

    /// <summary>
    /// Replaces any stun in progress instead of adding to it. Update hides stunEffect when the
    /// timer runs out.
    /// </summary>
    public void Stunned(float _duration)
    {
        if (stunEffect != null)
        {
            stunEffect.SetActive(true);
        }
        stunTimer = _duration;
    }

    public Animator GetAnim()
    {
        return bossAnim;
    }

    public void ShowBlock()
    {
        UIElementSpawner.singleton.SpawnText(transform.position, "Block", Color.red);
    }

    // Call By Card Behaviour
    public void SetAtkReflect(float _percentage)
    {
        atkReturnPercentage = _percentage;
    }

    // Call By Card Behaviour
    public void SetSkillReflect(float _percentage)
    {
        skillReturnPercentage = _percentage;
    }

    /// <summary>
    /// Main damage path. An ended game, zero damage or a dead boss returns at once. The dealt
    /// amount is _damage plus its rounded share of damageMultiplier: 40 with a multiplier of 0.25
    /// gives 40 + 10 = 50. HP is clamped at 0, and death is handled here when it reaches 0.
    /// </summary>
    public void TakeDamage(int _damage)
    {
        if (PlayerStat.instance.gameEnded)
        {
            return;
        }
        
        if (_damage == 0)
        {
            return;
        }

        if (!alive)
        {
            return;
        }

        int displayDamage = _damage + Mathf.RoundToInt((_damage * damageMultiplier));
        string damageText = displayDamage.ToString();

        // damage count only applied to main boss instance
        if (isMainBoss)
        {
            // A living sub boss shields the main boss. The hit shows Block, HP is untouched and
            // nothing is added to the event damage.
            if ((subBoss[0] != null && subBoss[0].alive) || (subBoss[1] != null && subBoss[1].alive))
            {
                //pop out text block
                displayDamage = 0;
                damageText = "Block";
            }
            else
            {
                StartCoroutine(IEnFlashBodyColor());
                bossHP -= displayDamage;
                if (bossHP < 0) bossHP = 0;

                bossCurValue.text = bossHP.ToString() + "/" + bossMaxHP.ToString();
                bossHPBar.fillAmount = bossHP / (float)bossMaxHP;

                // Recomputed after every unblocked hit so the next GetBossAction sees the new HP.
                RefreshActionChance();

                // add damage count to total accumulated damage
                if (isEvent)
                {
                    EndGameDetails.instance.accumulateDamage += displayDamage;
                }
            }
        }

        else // for minion
        {
            StartCoroutine(IEnFlashBodyColor());
            // A sub boss's bar stays hidden until its first hit.
            if (!hpBarGO.activeInHierarchy)
                hpBarGO.SetActive(true);

            bossHP -= displayDamage;
            if (bossHP < 0) bossHP = 0;

            bossHPBar.fillAmount = bossHP / (float)bossMaxHP;
        }

        if (bossAnim != null && playGetHitAnimation)
        {
            bossAnim.SetTrigger("GetHit");
        }

        UIElementSpawner.singleton.SpawnText(transform.position, damageText, Color.red);
        AudioSource.PlayClipAtPoint(HitSound, bossPos);

        if (bossHP <= (bossMaxHP * 0.3f))
        {
            atkBoost = 1;
        }

        // A main boss dying outside the tutorial stops the stage timer, clears and halts minion
        // spawning, and queues the win dialogue. Every death then shakes the camera, plays the die
        // animation and sound, and schedules DestroyBoss. alive is cleared at once, so later hits
        // return early.
        if (bossHP <= 0)
        {
            if (isMainBoss && !MinionSpawner.singleton.isTutorial)
            {
                InGameTime.instance.StopStageTimer();

                MinionSpawner.singleton.DespawnAllMinion();
                MinionSpawner.singleton.StopAllActionAndReset();
                MinionSpawner.singleton.minionSpawnEnable = false;

                StartCoroutine(CheckDialogue());
            }
            else if (!MinionSpawner.singleton.isTutorial) // for minion
            {
                hpBarGO.SetActive(false);
            }
            PlayerStat.instance.ShakeCamera();

            alive = false;
            bossAnim.SetBool("isDie", true);
            bossAnim.SetTrigger("Die");
            dieSound.Play();
            // Invoke looks the method up by name, so renaming DestroyBoss stops it being called
            // without any compile error.
            Invoke("DestroyBoss", 1f);
        }
    }

    /// <summary>
    /// Variant for callers that want damage reflected back. It returns the raw _damage, before
    /// damageMultiplier, times skillReturnPercentage or atkReturnPercentage, and it returns it even
    /// when the hit is blocked. Example: 100 damage with atkReturnPercentage 0.2 returns 20. Unlike
    /// the other overload it accepts zero damage and does not check the tutorial flag on death.
    /// </summary>
    public float TakeDamage(bool _isSkill, int _damage)
    {
        if (PlayerStat.instance.gameEnded)
        {
            return 0;
        }
        
        if (!alive)
        {
            return 0;
        }

        int displayDamage = _damage + Mathf.RoundToInt((_damage * damageMultiplier));
        string damageText = displayDamage.ToString();

        // curHealth is clamped to 0..bossMaxHP for the bar and text only. bossHP itself is lowered
        // by the full amount further down.
        int curHealth = Mathf.Clamp(bossHP - displayDamage, 0, bossMaxHP);

        bossHPBar.fillAmount = curHealth / (float)bossMaxHP;

        if (isMainBoss)
        {
            if ((subBoss[0] != null && subBoss[0].alive) || (subBoss[1] != null && subBoss[1].alive))
            {
                //pop out text block
                displayDamage = 0;
                damageText = "Block";
            }
            else
            {
                StartCoroutine(IEnFlashBodyColor());
                bossCurValue.text = curHealth.ToString() + "/" + bossMaxHP.ToString();

                // add damage count to total accumulated damage
                if (isEvent)
                    EndGameDetails.instance.accumulateDamage += displayDamage;
            }
        }
        else // for minion
        {
            StartCoroutine(IEnFlashBodyColor());
            if (!hpBarGO.activeInHierarchy)
                hpBarGO.SetActive(true);
        }

        // A blocked hit subtracts 0 here because displayDamage was zeroed above.
        bossHP -= displayDamage;

        if (bossAnim != null && playGetHitAnimation)
        {
            bossAnim.SetTrigger("GetHit");
        }

        UIElementSpawner.singleton.SpawnText(transform.position, damageText, Color.red);
        AudioSource.PlayClipAtPoint(HitSound, bossPos);

        if (bossHP <= (bossMaxHP * 0.3f))
        {
            atkBoost = 1;
        }

        if (bossHP < 0)
        {
            if (isMainBoss)
            {
                InGameTime.instance.StopStageTimer();

                MinionSpawner.singleton.DespawnAllMinion();
                MinionSpawner.singleton.StopAllActionAndReset();
                MinionSpawner.singleton.minionSpawnEnable = false;

                StartCoroutine(CheckDialogue());
            }
            else // for minion
            {
                hpBarGO.SetActive(false);
            }

            PlayerStat.instance.ShakeCamera();

            alive = false;
            bossAnim.SetBool("isDie", true);
            bossAnim.SetTrigger("Die");
            dieSound.Play();
            Invoke("DestroyBoss", 1f);
        }

        // Reflection ignores damageMultiplier and is computed from the incoming _damage.
        if (_isSkill)
            return _damage * skillReturnPercentage;
        else
            return _damage * atkReturnPercentage;
    }

    /// <summary>
    /// Runs 1 s after death through Invoke. It places and starts the death effect and cancels any
    /// pending attack. A main boss then updates quest progress, despawns remaining minions, marks
    /// the game ended and asks the UI to check the win. A sub boss hides its model and shadow and
    /// calls CheckTimerDisplay(30) and CheckRecover. Both cases deactivate this GameObject.
    /// </summary>
    public void DestroyBoss()
    {
        dieParticleEffect.transform.position = transform.position;
        dieParticleEffect.transform.rotation = transform.rotation;
        dieParticleEffect.gameObject.SetActive(true);
        dieParticleEffect.StartDisable();

        StopAttack();

        if (isMainBoss)
        {
            // ---mission update code--- 
            if (SaveDataManager.singleton.saveData.activeQuestSaveDatas.Count > 0)
            {
                SaveDataManager.singleton.saveData.activeQuestSaveDatas[2].currentCount += 1;
            }

            DespawnAllMinion();

            // Once gameEnded is set, every later TakeDamage call returns at once.
            PlayerStat.instance.gameEnded = true;

            UICanvas.CheckWin();

            gameObject.SetActive(false);
        }
        else
        {
            bossModel.SetActive(false);
            shadow.SetActive(false);
            inGameTime.CheckTimerDisplay(30);

            PlayerStat.instance.CheckRecover();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs UICanvas, so it works only on a main boss. Destroy takes effect at the end of the
    /// frame, so the line after it still runs.
    /// </summary>
    public void SpawnNextBoss()
    {
        MinionSpawner.singleton.minionSpawnEnable = true;

        UICanvas.LevelShowText.gameObject.SetActive(false);

        nextBoss.SetActive(true);
        Destroy(gameObject);

        isSpawningBoss = false;
    }

    /// <summary>
    /// FindGameObjectsWithTag returns only active objects tagged Enemy, and each one must carry a
    /// MinionBehaviour or GetComponent returns null.
    /// </summary>
    public void DespawnAllMinion()
    {
        GameObject[] minions = GameObject.FindGameObjectsWithTag("Enemy");

        for (int i = 0; i < minions.Length; i++)
        {
            minions[i].GetComponent<MinionBehaviour>().Despawn();
        }
    }

    /// <summary>
    /// Same lookup as DespawnAllMinion, but it pauses each minion instead of despawning it.
    /// </summary>
    public void PauseAllMinionAction()
    {
        GameObject[] minions = GameObject.FindGameObjectsWithTag("Enemy");

        for (int i = 0; i < minions.Length; i++)
        {
            minions[i].GetComponent<MinionBehaviour>().PauseAllAction();
        }
    }

    public void ResumeAllMinionAction()
    {
        GameObject[] minions = GameObject.FindGameObjectsWithTag("Enemy");

        if (minions == null || minions.Length == 0) return;

        for (int i = 0; i < minions.Length; i++)
        {
            minions[i].GetComponent<MinionBehaviour>().ResumeAction();
        }
    }

    /// <summary>
    /// Only fires the animation trigger; the damage itself is delivered by StartAttack and
    /// IEnAttack.
    /// </summary>
    public void Attack()
    {
        bossAnim.SetTrigger("Attack");
    }

    public bool GetIsMainBoss()
    {
        return isMainBoss;
    }

    /// <summary>
    /// Picks one spawn point, rolls a BossAction and performs it. A normal summon picks a minion
    /// type by weight: from minionIndexes when there are exactly three weights, otherwise from
    /// specialMinionIndexes. summon_multiple spawns minionMultipleCount[index] of that type at the
    /// same point.
    /// </summary>
    public void RunAction()
    {
        spawnLoc = UsefulFunction.RandomInt(0, spawnLocation.Length - 1);

        int randomIndex = 0;

        BossAction bossAction = GetBossAction();

        switch (bossAction)
        {
            case BossAction.summon_normal:
                if (minionSpawnWeight.Count == 3)
                {
                    randomIndex = UsefulFunction.RandomInt(minionIndexes, minionSpawnWeight);
                }
                else
                {
                    randomIndex = UsefulFunction.RandomInt(specialMinionIndexes, minionSpawnWeight);
                }

                minionPoolList[randomIndex].SpawnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation);

                bossAnim.SetTrigger("Spawn");
                break;

            case BossAction.summon_multiple:
                if (minionSpawnWeight.Count == 3)
                {
                    randomIndex = UsefulFunction.RandomInt(minionIndexes, minionSpawnWeight);
                }
                else
                {
                    randomIndex = UsefulFunction.RandomInt(specialMinionIndexes, minionSpawnWeight);
                }


                for (int i = 0; i < minionMultipleCount[randomIndex]; ++i)
                {
                    minionPoolList[randomIndex].SpawnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation);
                }

                bossAnim.SetTrigger("Spawn");
                break;

            case BossAction.summon_special:
                // With a single special pool the weighted roll is skipped and index 0 is used.
                if (specialMinionPoolList.Count > 1)
                {
                    randomIndex = UsefulFunction.RandomInt(specialMinionIndexes, specialMinionSpawnWeight);
                }
                else
                {
                    randomIndex = 0;
                }
                specialMinionPoolList[randomIndex].SpawnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation);

                bossAnim.SetTrigger("Spawn");
                break;

            case BossAction.use_skill1:
                BossSkillManager.instance.CastSkill1();
                break;

            case BossAction.use_skill2:
                BossSkillManager.instance.CastSkill2();
                break;
        }

        // Scheduled after every rolled action, skills included, so RunActionSequence resumes
        // counting 0.15 s later.
        Invoke("RestartSpawn", 0.15f);
    }

    /// <summary>
    /// Counts down only while no attack is in progress. At zero it fires Attack, sets isAttack and
    /// reloads the cooldown. StopAttack or DisableAttack clears isAttack, and only then does the
    /// next countdown begin.
    /// </summary>
    public void RunAtkSequence()
    {
        if (!isAttack)
        {
            coolDownTimer -= Time.deltaTime;
            if (coolDownTimer <= 0)
            {
                Attack();
                isAttack = true;
                coolDownTimer = attackCd;
            }
        }
    }

    /// <summary>
    /// Same pattern as RunAtkSequence for actions: RestartSpawn clears isSpawn, and then the
    /// countdown from spawnCooldown resumes.
    /// </summary>
    public void RunActionSequence()
    {
        if (MinionSpawner.singleton.isTutorial && BattleTutorialManager.singleton.minionPause) return;

        if (!isSpawn)
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0)
            {
                RunAction();
                isSpawn = true;
                spawnTimer = spawnCooldown;
            }
        }
    }

    /// <summary>
    /// A minion already in the list is ignored, so it cannot be hit twice by one melee attack.
    /// </summary>
    public void AddMinionInRange(GameObject _minion)
    {
        if (!minionInRange.Contains(_minion))
        {
            minionInRange.Add(_minion);
        }
    }

    /// <summary>
    /// The null check covers calls made before Start has created the list. When the last minion
    /// leaves, the attack colliders turn off and the cooldown resets to a full attackCd.
    /// </summary>
    public void RemoveMinionInRange(GameObject _minion)
    {
        if (minionInRange == null)
        {
            return;
        }

        if (minionInRange.Contains(_minion))
        {
            minionInRange.Remove(_minion);

            if (minionInRange.Count <= 0)
            {
                DisableAttack();
                coolDownTimer = attackCd;
            }
        }
    }

    /// <summary>
    /// Melee hit. It loops over a copy because RemoveMinionInRange changes minionInRange. Each
    /// living minion receives damage through ReceiveDamage(true, damage), and the float it returns
    /// is truncated and subtracted from bossHP. Dead minions, and every minion while a sub boss
    /// lives, are removed from the range list instead of being hit.
    /// </summary>
    public void DamageNearByMinion()
    {
        bool skillUsed = false;
        if (isMainBoss)
        {
            if ((subBoss[0] != null && subBoss[0].alive) || (subBoss[1] != null && subBoss[1].alive))
            {
                skillUsed = true;
            }
        }
        List<GameObject> myList = new List<GameObject>(minionInRange);
        foreach (GameObject minion in myList)
        {
            MinionBehaviour minionBehaviour = minion.GetComponent<MinionBehaviour>();
            if (minionBehaviour.alive == true && skillUsed == false)
            {
                bossHP -= (int)minionBehaviour.ReceiveDamage(true, damage);
            }
            else
            {
                RemoveMinionInRange(minion);
            }
        }
    }

    /// <summary>
    /// Adds HP and updates only the bar. bossHP is not capped at bossMaxHP here.
    /// </summary>
    public void RestoreHp(int _healAmount)
    {
        bossHP += _healAmount;
        bossHPBar.fillAmount = bossHP / (float)bossMaxHP;
    }

    /// <summary>
    /// Adds the amount last given to SetUnitDeadHealAmount. With the default of 0 it changes
    /// nothing.
    /// </summary>
    public void HealWhenEnemyMinionDead()
    {
        bossHP += unitDeadRecover;
        bossHPBar.fillAmount = bossHP / (float)bossMaxHP;
    }

    public void SetUnitDeadHealAmount(int _healAmount)
    {
        unitDeadRecover = _healAmount;
    }

    public float GetExtraSkillDamage()
    {
        return extraSkillDamage;
    }

    public void SetExtraSkillDamage(float _extraDamage)
    {
        extraSkillDamage = _extraDamage;
    }

    public void StartAttack()
    {
        attackRoutine = StartCoroutine(IEnAttack());
    }

    /// <summary>
    /// Hides the melee effect, cancels a pending IEnAttack and clears isAttack so RunAtkSequence
    /// can count down again.
    /// </summary>
    public void StopAttack()
    {
        if (!isRange)
        {
            attackEffect.SetActive(false);
        }

        if (attackRoutine != null)
        {
            StopCoroutine(attackRoutine);
        }

        isAttack = false;
    }

    /// <summary>
    /// Tutorial helper. It spawns from the first normal pool at the current spawnLoc, which is 0
    /// until RunAction has run, and hands the minion's transform to BattleTutorialManager.
    /// </summary>
    public void SpawnFirstMinion()
    {
        BattleTutorialManager.singleton.eTransform = minionPoolList[0].SpawnAndReturnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation).transform;

        bossAnim.SetTrigger("Spawn");
    }

    public void SpawnSecondMinion()
    {
        BattleTutorialManager.singleton.secondMinion = minionPoolList[0].SpawnAndReturnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation);

        bossAnim.SetTrigger("Spawn");
    }

    /// <summary>
    /// Turns off both attack colliders and clears isAttack, so the attack countdown restarts when
    /// minions return.
    /// </summary>
    private void DisableAttack()
    {
        atkCollider.SetActive(false);
        atkCollider2.SetActive(false);
        isAttack = false;
    }

    private void RestartSpawn()
    {
        isSpawn = false;
    }

    /// <summary>
    /// Until this is called, Update does nothing past its guards.
    /// </summary>
    public void ReadyBoss()
    {
        bossReadyAtk = true;
    }

    /// <summary>
    /// At or below hpThreshold all four chances sit at their max. Above it, each grows linearly
    /// with lost HP. Example: max 1000, threshold 0.5, multiple 0.05 to 0.15, rate 0.2. At HP 800
    /// the lost fraction is 0.2, giving 0.05 + 0.2*0.2 = 0.09; at 500 the chance reaches 0.15.
    /// </summary>
    private void RefreshActionChance()
    {
        if (bossHP <= hpThreshold)
        {
            // max value
            multipleCurrentPerc = multipleMinionMaxSpawnChance;
            specialCurrentPerc = specialMinionMaxSpawnChance;
            skill1CurrentPerc = useSkill1MaxChance;
            skill2CurrentPerc = useSkill2MaxChance;
        }
        else
        {
            // The float cast keeps the lost-HP fraction fractional; without it, integer division
            // would give 0 above the threshold.
            multipleCurrentPerc = multipleMinionMinSpawnChance + (bossMaxHP - bossHP) / (float)bossMaxHP * multipleMinionRate;
            specialCurrentPerc = specialMinionMinSpawnChance + (bossMaxHP - bossHP) / (float)bossMaxHP * specialMinionRate;
            skill1CurrentPerc = useSkill1MinChance + (bossMaxHP - bossHP) / (float)bossMaxHP * skill1Rate;
            skill2CurrentPerc = useSkill2MinChance + (bossMaxHP - bossHP) / (float)bossMaxHP * skill2Rate;
        }
    }

    /// <summary>
    /// Weighted roll over five actions. Normal summon gets 1 minus the multiple and special
    /// chances, and the two skills add their own chances. The roll is drawn from 0 to the sum of
    /// all five, so each action's real odds are its share of that sum: 0.8, 0.1, 0.1, 0.05, 0.05
    /// sum to 1.1, and normal summon wins 0.8/1.1, about 73%.
    /// </summary>
    private BossAction GetBossAction()
    {
        // sum chance for normal spawn
        float normalSummonPerc = 1 - multipleCurrentPerc - specialCurrentPerc;
        float[] percentageSet = { normalSummonPerc, multipleCurrentPerc, specialCurrentPerc, skill1CurrentPerc, skill2CurrentPerc };
        byte[] indexSet = { 0, 1, 2, 3, 4 };

        List<float> tempPercList = new List<float>(percentageSet);
        List<byte> tempIndexList = new List<byte>(indexSet);

        List<float> finalPercList = new List<float>();
        List<byte> finalIndexList = new List<byte>();

        // Shuffles values and their action indexes together, moving each pair as a unit so every
        // value stays matched to its action. Only the order along the cumulative scale changes,
        // not the odds.
        while (tempPercList.Count > 0)
        {
            int randIndex = UnityEngine.Random.Range(0, tempPercList.Count);

            finalPercList.Add(tempPercList[randIndex]);
            tempPercList.RemoveAt(randIndex);
            finalIndexList.Add(tempIndexList[randIndex]);
            tempIndexList.RemoveAt(randIndex);
        }

        float sum = 0;
        for (int i = 0; i < finalPercList.Count; ++i)
        {
            sum += finalPercList[i];
        }

        // Cumulative scan: the first entry whose running total exceeds the roll wins.
        float roll = UnityEngine.Random.Range(0.0f, sum);
        float tempSum = 0;
        for (int i = 0; i < finalPercList.Count; ++i)
        {
            tempSum += finalPercList[i];
            if (roll < tempSum)
            {
                return (BossAction)finalIndexList[i];
            }
        }

        // no action matched the roll
        return (BossAction)99;
    }

    #region Coroutines

    /// <summary>
    /// Delays ReadyBoss so the intro animation can play before the boss acts.
    /// </summary>
    private IEnumerator IEnWaitAndReadyBoss(float _time)
    {
        yield return new WaitForSeconds(_time);

        ReadyBoss();
    }

    /// <summary>
    /// After damageDelay it plays the attack sound. A melee boss then shows the effect and hits
    /// every minion in range. A ranged boss fires one pooled projectile at the closest minion in
    /// range, passing it this boss as owner and the target's MinionBehaviour.
    /// </summary>
    IEnumerator IEnAttack()
    {
        yield return new WaitForSeconds(damageDelay);

        audioSource.PlayOneShot(attackSound);

        if (!isRange)
        {
            attackEffect.SetActive(true);
            DamageNearByMinion();
        }
        else
        {

            int index = 0;
            // 1000 seeds the nearest-so-far distance. Because the test uses <=, a tie goes to the
            // later minion in the list.
            float dist = 1000;
            List<GameObject> myList = new List<GameObject>(minionInRange);
            if (myList.Count != 0)
            {
                for (int i = 0; i < myList.Count; i++)
                {
                    float tempdist = Vector3.Distance(transform.position, myList[i].transform.position);
                    if (tempdist <= dist)
                    {
                        dist = tempdist;
                        index = i;
                    }
                }
                BossProjectileBehaviour projectile = projectilePool.SpawnAndReturnObject(throwingSpot.position, Quaternion.identity, myList[index].transform.position, 100, damage) as BossProjectileBehaviour;
                projectile.targetBehaviour = myList[index].GetComponent<MinionBehaviour>();
                projectile.owner = this;
            }
        }

    }

    /// <summary>
    /// Shows damageColor for 0.25 s, then restores oriColor. When hits overlap, each one restores
    /// the colour after its own delay.
    /// </summary>
    IEnumerator IEnFlashBodyColor()
    {
        renderer.material.color = damageColor;

        yield return new WaitForSeconds(0.25f);

        renderer.material.color = oriColor;
    }

    #endregion
}
