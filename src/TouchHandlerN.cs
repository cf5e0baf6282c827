/*
 * Turns touches into attacks and minion summons. Start reads the chosen summoner, skills, supports
 * and minions from the save and databases, awaits the summoner model, then pre-fills pools of
 * minions, projectiles and skill objects. After a start delay, Update decays tap progress, handles
 * touches and ticks cooldowns. A tap with no minion selected shoots, steps the burst meter, builds
 * minion charges and regenerates mana, while a spawn-area tap with a minion selected spends its
 * charge and mana to place it. Charges, selection, cooldowns and the enemies target list are
 * fields shared by Update, the button methods and the skill coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using WelviLio.Game.AssetLoader;

public class TouchHandlerN : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; a later instance leaves it unchanged and is not
    /// destroyed, so both stay alive.
    /// </summary>
    public static TouchHandlerN instance { get; private set; }
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Cumulative hold times in seconds for the preview stages of the hold-to-charge methods: under
    /// 1 s nothing is shown, 1 to 2.25 s gives the first minion, 2.25 to 3.75 s the second, and
    /// from 3.75 s the third.
    /// </summary>
    public float minion1ChargeTime = 1f; public float minion2ChargeTime = 2.25f; public float minion3ChargeTime = 3.75f;
    /// <summary>
    /// finalMask is built in Start as the union of landMask and uiMask, so the one raycast in
    /// Update can report a hit on either layer set.
    /// </summary>
    public LayerMask landMask; public LayerMask uiMask; private LayerMask finalMask;
    /// <summary>
    /// Collider names compared in Update: a hit on either name counts as a plain tap, while placing
    /// a selected minion needs a hit on spawnAreaName.
    /// </summary>
    public string spawnAreaName; public string landName;

    /// <summary>
    /// Seconds held on the first and second hold-to-charge tracks; each goes back to zero when its
    /// preview is released or cancelled.
    /// </summary>
    private float chargeTimer; private float chargeTimer2;

    public Transform chargeCircleCanvas; public Transform chargingEffect; public GameObject chargedEffect; public Transform chargeCircleCanvas2; public Transform chargingEffect2; public GameObject chargedEffect2;

    /// <summary>
    /// Start and end uniform scales of the charging effect for each stage, interpolated by the
    /// fraction of that stage's threshold time reached so far.
    /// </summary>
    public float charging1MinSize; public float charging1MaxSize; public float charging2MinSize; public float charging2MaxSize; public float charging3MinSize; public float charging3MaxSize;

    public AudioSource myAudioSource; public AudioClip chargedAudio; public AudioClip spawnAudio;

    [Header("Summoner")]
    public float summonerDamage;
    /// <summary>
    /// Burst projectiles fired by the burst meter; Start puts ten in it and
    /// GetBurstProjectileFromPool adds more when none is free.
    /// </summary>
    private List<ProjectileN> burstProjectilePooled = new List<ProjectileN>();
    public Animator summonerAnim;
    public Image summonerThumb;
    public int summonerProjectilePoolAmount;
    /// <summary>
    /// Muzzle points: the single tap shot alternates between indices 0 and 1, and the level 4 burst
    /// uses indices 0 through 9, so ten entries are needed.
    /// </summary>
    public Transform[] projectileShootPoint;
    /// <summary>
    /// Taps needed per burst level, indexed by currentProjectileLevel from 0 to 4, so five entries
    /// are read; a level fires once the tap count goes above its entry.
    /// </summary>
    public int[] projectileShootNeededCharges;
    public Image projectileChargeFill;
    public Image projectileMaxChargeFill;
    public GameObject projectileChargeFlash;
    public GameObject projectileMaxChargeFlash;
    /// <summary>
    /// Live targets for summoner shots, maintained through AddNewEnemy and RemoveDeadEnemy; both
    /// shot methods return at once when it is empty.
    /// </summary>
    public List<Transform> enemies;
    public AudioClip burstAttackSound;
    public GameObject burstProjectile;
    public Text burstLevelText;
    /// <summary>
    /// Burst level from 0 to 4; ResetProjectileBurstLevelCorou sets it back to 0 after the meter
    /// drains.
    /// </summary>
    private int currentProjectileLevel;
    /// <summary>
    /// Taps since the last burst fired, compared against the current level's entry in
    /// projectileShootNeededCharges and reset to 0 on every burst.
    /// </summary>
    private float currentProjectileChargeCount;
    private float maxProjectileBurstDisable;
    private List<ProjectileN> pooledSummonerProjectiles = new List<ProjectileN>();
    private GameObject summonerProjectile;

    [Header("Minion Prefab")]
    public int minion1PoolAmount;
    public int minion2PoolAmount;
    public int minion3PoolAmount;
    /// <summary>
    /// Prefabs taken from the chosen summoner's three minion entries in Start; pooled minions,
    /// troops and previews are all instantiated from them.
    /// </summary>
    private GameObject minion1Prefab;
    private GameObject minion2Prefab;
    private GameObject minion3Prefab;
    /// <summary>
    /// Preview minions of the first hold-to-charge track, one per stage; creating a later stage
    /// destroys the earlier preview.
    /// </summary>
    private GameObject tempMinionLv1; private GameObject tempMinionLv2; private GameObject tempMinionLv3;
    private Renderer tempMinionLv1Renderer; private Renderer tempMinionLv2Renderer; private Renderer tempMinionLv3Renderer;
    /// <summary>
    /// Original shared-material colours read from the prefabs in Start and put back on a preview
    /// when charging resumes after a pause.
    /// </summary>
    private Color minionLv1MaterialColor; private Color minionLv2MaterialColor; private Color minionLv3MaterialColor;
    /// <summary>
    /// Second track's previews, renderers and colours, mirroring the first set; its colours are
    /// read from the same three prefabs.
    /// </summary>
    private GameObject tempMinion2Lv1; private GameObject tempMinion2Lv2; private GameObject tempMinion2Lv3;
    private Renderer tempMinion2Lv1Renderer; private Renderer tempMinion2Lv2Renderer; private Renderer tempMinion2Lv3Renderer;
    private Color minion2Lv1MaterialColor; private Color minion2Lv2MaterialColor; private Color minion2Lv3MaterialColor;

    /// <summary>
    /// Summoner data selected in the save; support1 and support2 stay null when the save names no
    /// support or the database returns none for the id.
    /// </summary>
    private SummonerN summonerChosen;
    private SummonerN support1, support2;

    /// <summary>
    /// Minion data behind the three summon buttons, taken from minionIds 0, 1 and 2 of the chosen
    /// summoner.
    /// </summary>
    private MinionN summonerMinion1, summonerMinion2, summonerMinion3;

    [Header("New Minion Summon Test")]
    //get data tap needed for summone: data from summoner VO script
    public float minionLv1NeededTap;
    /// <summary>
    /// Overwritten in Start with each minion's tapPerCharge, so any inspector value is replaced.
    /// </summary>
    public float minionLv2NeededTap;
    public float minionLv3NeededTap;
    //get data max charge amount from summoner VO script
    public float minionLv1MaxCharge;
    /// <summary>
    /// Overwritten in Start with maxChargeCount; tap progress stops building once a type's charge
    /// count reaches this value.
    /// </summary>
    public float minionLv2MaxCharge;
    public float minionLv3MaxCharge;
    //get data tap reduction rate of each minion from data summoner 
    public float minionLv1TapReductionRate;
    /// <summary>
    /// Tap units lost per second while Update decays progress; Start does not assign these, so the
    /// inspector values apply.
    /// </summary>
    public float minionLv2TapReductionRate;
    public float minionLv3TapReductionRate;
    //filing ui each minion
    public Image[] minionTapFilingBar;
    /// <summary>
    /// Three bars per minion type: minionTapFilingBar fills while charges are below max minus one,
    /// minionTapFilingBar3 fills for the last charge, and minionTapFilingBar2 only receives shifted
    /// fill in the SpawnLv methods.
    /// </summary>
    public Image[] minionTapFilingBar2;
    public Image[] minionTapFilingBar3;
    //minion icon that show current charge
    public Image[] minionIcon;
    //animation for filing icon
    public Animator[] minionTapChargeIconAnim;
    //flash effect while keep summon a minion
    public GameObject[] minion1SummonFlash;
    /// <summary>
    /// Up to three flash objects per minion type; a spawn activates the first inactive one, and
    /// when all three are active it sets the third active again.
    /// </summary>
    public GameObject[] minion2SummonFlash;
    public GameObject[] minion3SummonFlash;
    //minion charge count
    public GameObject[] minionChargeCount;
    //indicator for which number minion being select
    public GameObject[] minionSelectedIndicator;
    //charge count in minion charge button
    public Text[] minionChargeCountText;

    /// <summary>
    /// Reference point for automatic, skill and quick spawns; random offsets are added to its x and
    /// z.
    /// </summary>
    public Transform spawnPoint;

    /// <summary>
    /// Fractional tap progress per minion type, raised by one per tap and decayed each frame;
    /// reaching the needed tap count turns it into a charge and resets it to zero.
    /// </summary>
    private float currentMinionLv1Tap;
    private float currentMinionLv2Tap;
    private float currentMinionLv3Tap;

    /// <summary>
    /// Stored charges per minion type; every spawn path needs a nonzero count and decrements it by
    /// one.
    /// </summary>
    private float currentMinionLv1Charges;
    private float currentMinionLv2Charges;
    private float currentMinionLv3Charges;
    /// <summary>
    /// Index 0 to 2 of the minion chosen for placement, or -1 for none; Update uses it to decide
    /// whether a tap attacks or places a minion.
    /// </summary>
    private int currentSelectedMinion = -1;

    /// <summary>
    /// Flips between 0 and 1 after every single shot, so consecutive shots leave from alternating
    /// muzzles.
    /// </summary>
    private int currentSummonerProjectileSpawnPoint;

    /// <summary>
    /// Minion pools per type; an entry counts as free when its GameObject is inactive in the
    /// hierarchy, and the Get methods append a new instance when none is free, so the lists only
    /// grow.
    /// </summary>
    private List<MinionBehaviourN> minion1Pooled = new List<MinionBehaviourN>();
    private List<MinionBehaviourN> minion2Pooled = new List<MinionBehaviourN>();
    private List<MinionBehaviourN> minion3Pooled = new List<MinionBehaviourN>();

    [SerializeField]
    private MinionSummonButton[] btnMinionSummon;

    [Header("Skills")]
    [SerializeField]private Sprite noSuportIcon;
    [SerializeField] private Animator castSkillAnim;
    [SerializeField] private Image castSkillAnimSummonerPortrait;
    [SerializeField] private Button[] skillButtons;
    [SerializeField] private Image[] skillIcons;
    [SerializeField] private Image[] skillCooldownFilings;
    [SerializeField] private Text[] skillManacosts;
    /// <summary>
    /// Per skill slot: remaining cooldown seconds, whether the slot is cooling down, the skill
    /// data, and the objects built for it in Start.
    /// </summary>
    private float[] skillTimers = new float[2];
    private bool[] skillOnCooldown = new bool[2];
    private SkillN[] activeSkills = new SkillN[2];
    private List<GameObject>[] activeSkillsPooled = new List<GameObject>[2];
    [Header("Support")]
    [SerializeField]private Button[] supportButtons;
    [SerializeField]private Image[] supportIcons;
    [SerializeField]private Image[] supportCooldowns;

    /// <summary>
    /// Latest raycast results; hit is written by the touch raycast in Update and read by the first
    /// hold-to-charge track, hit2 is read by the second track.
    /// </summary>
    private RaycastHit hit; private RaycastHit hit2;

    /// <summary>
    /// Found in Start; enemyboss is only assigned outside the arena and enemyArenaBoss only inside
    /// it, so code reads whichever matches ArenaEnemyBehaviour.instance.
    /// </summary>
    private EnemyBossBehaviour enemyboss; private EnemySubBossBehaviour[] enemySubBoss;
    private SummonerBehaviourN summoner;
    /// <summary>
    /// Minion bonuses summed from up to two passive skills in Start and handed to every pooled
    /// minion when it is set up.
    /// </summary>
    private PassiveSkillMinion passiveSkillMinion;

    /// <summary>
    /// Touch handling starts waitTime seconds after the startTime that Start records.
    /// </summary>
    private float startTime; private float waitTime = 3.1f;

    //Supporter SKill
    [Header( "Supporter SKill")]
    private bool supportSummoned;
    /// <summary>
    /// Checked on every touch and skill cast; while its support skill is active, taps charge that
    /// skill instead of attacking or spawning, and skill casts are refused.
    /// </summary>
    public AllySupportBehaviourN allySupportBehaviour;
    public ArenaEnemyBehaviour enemyArenaBoss;

    /// <summary>
    /// Clips played on a cast when their asset name equals the chosen summoner's id.
    /// </summary>
    public AudioClip[] skillSound;

    [Space(10)]
    [Header("Quick Spawn Settings")]
    [SerializeField]
    private float quickSpawnWindow;
    [SerializeField]
    private float quickSpawnRadius;

    [Space(10)]
    [Header("Quick Spawn (Read-only)")]
    [SerializeField]
    private float quickSpawnTimer = 0f;

    [Space(10)]
    [Header("References")]
    [SerializeField] private Transform modelParent;
    [SerializeField] private Transform minionPoolParent;
    [SerializeField] private Transform projectilePoolParent;
    [SerializeField] private Transform skillProjectilePoolParent;
    [SerializeField] private Transform skillPoolParent;
    [Space(10)]
    [Header("References")]
    [SerializeField] private float[] minionManaCost;

    private GameplaySceneConstants gameplayConstants;

    /// <summary>
    /// Runs as a coroutine because the summoner model loads asynchronously; everything after the
    /// yield, including pools and skill objects, is set up only once the load finishes, while
    /// Update is already being called each frame.
    /// </summary>
    IEnumerator Start()
    {
        gameplayConstants = GameplaySceneConstants.Instance;

        // The presence of an arena boss singleton selects the arena boss and the arena summoner
        // slot of the save; otherwise the normal boss and summoner slot are used.
        if (ArenaEnemyBehaviour.instance != null)
        {
            enemyArenaBoss = GameObject.FindGameObjectWithTag("Boss").GetComponent<ArenaEnemyBehaviour>(); // parent script
            summonerChosen = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.arenaSummonerChosen); // summoner chosen
        }
        else
        {
            enemyboss = GameObject.FindGameObjectWithTag("Boss").GetComponent<EnemyBossBehaviour>();
            summonerChosen = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.summonerChosen);// summoner chosen
        }

        // Every sub-boss in the scene; the staged skill targeting treats a count of exactly two as
        // a special case.
        enemySubBoss = FindObjectsOfType<EnemySubBossBehaviour>();
        summoner = GameObject.FindGameObjectWithTag("Summoner").GetComponent<SummonerBehaviourN>();

        startTime = Time.time;

        finalMask = landMask | uiMask;

        summonerThumb.sprite = summonerChosen.portrait;
        castSkillAnimSummonerPortrait.sprite = summonerChosen.portrait;

        // The model is looked up by the summoner id in lower case; if nothing loads, an error is
        // logged and summonerAnim keeps whatever it held before.
        AssetLoadRequest req = AssetLoader.Instance.LoadAsset("gameplay/prefabs/summoner", summonerChosen.id.ToLower());
        yield return req.loadRoutine;
        if (req.loadedAsset != null)
        {        
            GameObject newSummoner = Instantiate((GameObject)req.loadedAsset);
            newSummoner.transform.SetParent(modelParent, false);
            newSummoner.SetActive(true);
            // Hands the new model to the scene's summoner, and its Animator becomes the one played
            // by shots, spawns and skills.
            summoner.Init(newSummoner);

            summonerAnim = newSummoner.GetComponent<Animator>();
        }
        else
        {
            Debug.LogError("Summoner Prefab not found in Resources: " + summonerChosen.id.ToLower());
        }

        // Slot 0 uses skillIds[0] and slot 1 uses skillIds[2]; indices 1 and 3 are the passives
        // read further down. A missing skill or one at level 0 shows a dash, a full cooldown
        // overlay and a disabled button.
        activeSkills[0] = SkillDatabase.instance.GetSkill(summonerChosen.skillIds[0]);
        if (activeSkills[0] != null)
        {
            // The icon is set even for a level 0 skill, so the locked skill still shows its
            // picture under the full overlay.
            skillIcons[0].sprite = activeSkills[0].icon;
            if(activeSkills[0].level > 0)
            {
                skillManacosts[0].text = activeSkills[0].GetCurrentManaCost().ToString("F0");
                skillCooldownFilings[0].fillAmount = 0f;
                skillButtons[0].enabled = true;
            }
            else
            {
                skillManacosts[0].text = "-";
                skillCooldownFilings[0].fillAmount = 1f;
                skillButtons[0].enabled = false;
            }
        }
        else
        {
            skillManacosts[0].text = "-";
            skillCooldownFilings[0].fillAmount = 1f;
            skillButtons[0].enabled = false;
        }
        // active skill script
        activeSkills[1] = SkillDatabase.instance.GetSkill(summonerChosen.skillIds[2]);
        if (activeSkills[1] != null)
        {
            skillIcons[1].sprite = activeSkills[1].icon;
            if (activeSkills[1].level > 0)
            {
                skillManacosts[1].text = activeSkills[1].GetCurrentManaCost().ToString("F0");
                skillCooldownFilings[1].fillAmount = 0f;
                skillButtons[1].enabled = true;
            }
            else
            {
                skillManacosts[1].text = "-";
                skillCooldownFilings[1].fillAmount = 1f;
                skillButtons[1].enabled = false;
            }
        }
        else
        {
            skillManacosts[1].text = "-";
            skillCooldownFilings[1].fillAmount = 1f;
            skillButtons[1].enabled = false;
        }
        // A support slot is looked up only when the save names a support id; otherwise its button
        // shows noSuportIcon and is disabled.
        if (!string.IsNullOrEmpty(SaveDataManagerN.instance.saveData.support1Chosen))
        {
            support1 = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support1Chosen);
        }
        
        if(support1 != null)
        {
            supportIcons[0].sprite = support1.thumb;
            supportButtons[0].enabled = true;
        }
        else
        {
            supportIcons[0].sprite = noSuportIcon;
            supportButtons[0].enabled = false;
        }

        if (!string.IsNullOrEmpty(SaveDataManagerN.instance.saveData.support2Chosen))
        {
            support2 = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support2Chosen);
        }
        if (support2 != null)
        {
            supportIcons[1].sprite = support2.thumb;
            supportButtons[1].enabled = true;
        }
        else
        {
            supportIcons[1].sprite = noSuportIcon;
            supportButtons[1].enabled = false;
        }

        summonerMinion1 = MinionDatabaseN.instance.GetMinionWithId(summonerChosen.minionIds[0]); // minion summon script group this 1
        ///use in minion spawn button//////////
        summonerMinion2 = MinionDatabaseN.instance.GetMinionWithId(summonerChosen.minionIds[1]);
        summonerMinion3 = MinionDatabaseN.instance.GetMinionWithId(summonerChosen.minionIds[2]);

        // Damage of each single shot; burst projectiles multiply it by
        // ConstantsN.BURST_PROJECTILE_DMG_MULT.
        summonerDamage = summonerChosen.GetCurrentDamage();

        // Passive minion bonuses start at summoner level 3, and a second passive adds on top from
        // level 7. A missing passive skill is skipped.
        if (summonerChosen.level >= 3 && SkillDatabase.instance.GetSkill(summonerChosen.skillIds[1]) != null)
        {
            SkillN pSkill = SkillDatabase.instance.GetSkill(summonerChosen.skillIds[1]);

            passiveSkillMinion.passiveHealth = pSkill.GetCurrentPassiveMinionHealth();
            passiveSkillMinion.passiveManaCostReduction = pSkill.GetCurrentPassiveMinionManaCostReduction();
            passiveSkillMinion.passiveSpeed = pSkill.GetCurrentPassiveMinionSpeed();
            
            if (summonerChosen.level >= 7 && SkillDatabase.instance.GetSkill(summonerChosen.skillIds[3]) != null)
            {
                SkillN nSkill = SkillDatabase.instance.GetSkill(summonerChosen.skillIds[3]);
                Debug.Log("B: " + passiveSkillMinion.passiveManaCostReduction);
                passiveSkillMinion.passiveHealth += nSkill.GetCurrentPassiveMinionHealth();
                passiveSkillMinion.passiveManaCostReduction += nSkill.GetCurrentPassiveMinionManaCostReduction();
                Debug.Log("A: " + passiveSkillMinion.passiveManaCostReduction);
                passiveSkillMinion.passiveSpeed += nSkill.GetCurrentPassiveMinionSpeed();
            }
               
        }

        // A reduction of zero means no passive supplied one, so it becomes a factor of 1 and
        // leaves the minion mana costs unchanged.
        if(passiveSkillMinion.passiveManaCostReduction == 0)
        {
            passiveSkillMinion.passiveManaCostReduction = 1f;
        }

        // Each button cost is the minion's mana cost times the reduction factor, never below 1: a
        // cost of 40 with factor 0.8 gives 32, and a cost of 1 with factor 0.5 gives 0.5, raised
        // to 1.
        btnMinionSummon[0].Init(Mathf.Clamp(summonerMinion1.manaCost * passiveSkillMinion.passiveManaCostReduction, 1, float.MaxValue), summoner);
        btnMinionSummon[1].Init(Mathf.Clamp(summonerMinion2.manaCost * passiveSkillMinion.passiveManaCostReduction, 1, float.MaxValue), summoner);
        btnMinionSummon[2].Init(Mathf.Clamp(summonerMinion3.manaCost * passiveSkillMinion.passiveManaCostReduction, 1, float.MaxValue), summoner);
        //set minion icon vice versa in summoner UI
        minionIcon[0].sprite = summonerMinion1.thumb;
        minionIcon[1].sprite = summonerMinion2.thumb;
        minionIcon[2].sprite = summonerMinion3.thumb;
        //get data from summoner VO and assign to local variable on summoner script
        minionLv1NeededTap = summonerMinion1.tapPerCharge;
        minionLv2NeededTap = summonerMinion2.tapPerCharge;
        minionLv3NeededTap = summonerMinion3.tapPerCharge;
        minionLv1MaxCharge = summonerMinion1.maxChargeCount;
        minionLv2MaxCharge = summonerMinion2.maxChargeCount;
        minionLv3MaxCharge = summonerMinion3.maxChargeCount;
        summonerProjectile = summonerChosen.projectilePrefab; // summoner projectile script

        minion1Prefab = summonerMinion1.prefab; // minion summon script
        minion2Prefab = summonerMinion2.prefab; // minion summon script
        minion3Prefab = summonerMinion3.prefab; // minion summon script

        // The prefabs' shared-material colours are saved before any preview tints its material
        // red, so ChangeModelColorNormal has the originals to restore.
        minionLv1MaterialColor = minion1Prefab.GetComponent<MinionBehaviourN>().GetMyRenderer().sharedMaterial.color;
        minionLv2MaterialColor = minion2Prefab.GetComponent<MinionBehaviourN>().GetMyRenderer().sharedMaterial.color;
        minionLv3MaterialColor = minion3Prefab.GetComponent<MinionBehaviourN>().GetMyRenderer().sharedMaterial.color;
        minion2Lv1MaterialColor = minion1Prefab.GetComponent<MinionBehaviourN>().GetMyRenderer().sharedMaterial.color;
        minion2Lv2MaterialColor = minion2Prefab.GetComponent<MinionBehaviourN>().GetMyRenderer().sharedMaterial.color;
        minion2Lv3MaterialColor = minion3Prefab.GetComponent<MinionBehaviourN>().GetMyRenderer().sharedMaterial.color;

        // Pools are pre-filled so spawns reuse instances; each minion receives its data and the
        // passive bonuses once, when it is created.
        for (int i = 0; i < minion1PoolAmount; i++) //get data minion lvl 1 from minion object
        {
            GameObject minion = Instantiate(minion1Prefab);
            minion1Pooled.Add(minion.GetComponent<MinionBehaviourN>());
            minion.transform.SetParent(minionPoolParent);
            minion1Pooled[minion1Pooled.Count-1].SetupProperties(summonerMinion1, passiveSkillMinion);
        }
        for (int i = 0; i < minion2PoolAmount; i++)
        {
            GameObject minion = Instantiate(minion2Prefab);
            minion2Pooled.Add(minion.GetComponent<MinionBehaviourN>());
            minion.transform.SetParent(minionPoolParent);
            minion2Pooled[minion2Pooled.Count - 1].SetupProperties(summonerMinion2, passiveSkillMinion);
        }
        for (int i = 0; i < minion3PoolAmount; i++)
        {
            GameObject minion = Instantiate(minion3Prefab);
            minion3Pooled.Add(minion.GetComponent<MinionBehaviourN>());
            minion.transform.SetParent(minionPoolParent);
            minion3Pooled[minion3Pooled.Count - 1].SetupProperties(summonerMinion3, passiveSkillMinion);
        }

        // Single-shot projectiles get the SummonerProjectile tag and the projectile pool parent.
        for (int i = 0; i < summonerProjectilePoolAmount; i++) // projectile from summoner object
        {
            GameObject proj = Instantiate(summonerProjectile);
            proj.tag = "SummonerProjectile";
            proj.transform.SetParent(projectilePoolParent);
            pooledSummonerProjectiles.Add(proj.GetComponent<ProjectileN>());
        }

        // The burst pool starts at ten, the number fired by the largest burst.
        for (int i = 0; i < 10; i++)
        {
            GameObject proj = Instantiate(burstProjectile);
            proj.tag = "SummonerProjectile";
            proj.transform.SetParent(projectilePoolParent);
            burstProjectilePooled.Add(proj.GetComponent<ProjectileN>());
        }

        // Skill
        for (int i = 0; i < activeSkills.Length; i++) // skill setup
        {
            if (activeSkills[i] == null)
                continue;
            List<GameObject> temp = new List<GameObject>();
            switch (activeSkills[i].type)
            {
                case SkillTypeN.projectile:
                    for (int j = 0; j < activeSkills[i].GetCurrentProjectileCount(); j++)// projectiles from skill object
                    {
                        GameObject s = Instantiate(activeSkills[i].prefab);
                        s.transform.SetParent(skillPoolParent);
                        s.GetComponent<SkillProjectileBehaviour>().SetOwner(summoner);
                        s.GetComponent<SkillProjectileBehaviour>().SetupProperties(activeSkills[i]);
                        temp.Add(s);
                    }
                    activeSkillsPooled[i] = temp;
                    continue;
                
                case SkillTypeN.aoe:
                    for (int j = 0; j < activeSkills[i].GetCurrentAoeImpactCount(); j++)// prefab aoe from skill object
                    {
                        GameObject s = Instantiate(activeSkills[i].prefab);
                        s.transform.SetParent(skillPoolParent);
                        s.GetComponent<SkillAoeBehaviour>().SetOwner(summoner);
                        s.GetComponent<SkillAoeBehaviour>().SetupProperties(activeSkills[i]);
                        temp.Add(s);
                    }
                    activeSkillsPooled[i] = temp;
                    continue;

                case SkillTypeN.buff:
                    GameObject p = Instantiate(activeSkills[i].prefab);
                    p.transform.SetParent(skillPoolParent);
                    p.GetComponent<SkillBuffBehaviour>().SetTag("AllySkill");
                    p.GetComponent<SkillBuffBehaviour>().SetupProperties(activeSkills[i]);
                    temp.Add(p);
                    activeSkillsPooled[i] = temp;
                    continue;

                case SkillTypeN.spawn:
                    GameObject m = Instantiate(activeSkills[i].prefab);
                    m.transform.SetParent(skillPoolParent);
                    MinionBehaviourN mScript = m.GetComponent<MinionBehaviourN>();
                    // The summoned minion's data is a new MinionN built from the database entry,
                    // with level and stats replaced by the skill's spawn values before setup.
                    MinionN mData = new MinionN(MinionDatabaseN.instance.GetMinionWithId(activeSkills[i].spawnMinionId));
                    mData.level = activeSkills[i].level;
                    mData.baseHealth = activeSkills[i].spawnMinionHealth;
                    mData.healthIncMult = activeSkills[i].spawnMinionHealthIncMult;
                    mData.baseDamage = activeSkills[i].spawnMinionAttack;
                    mData.dmgIncMult = activeSkills[i].spawnMinionAttackIncMult;
                    mData.attackSpeed = activeSkills[i].spawnMinionAttackSpeed;
                    mData.movementSpeed = activeSkills[i].spawnMinionMoveSpeed;
                    mData.lifeTime = activeSkills[i].spawnMinionLifeTime;
                    mScript.SetupProperties(mData);
                    temp.Add(m);
                    activeSkillsPooled[i] = temp;
                    continue;
            }
        }
    }

    /// <summary>
    /// Frame loop in a fixed order: advance the quick-spawn timer, wait out the start delay, stop
    /// while either side is dead, decay tap progress, handle new touches, tick skill cooldowns,
    /// then colour the mana-cost labels.
    /// </summary>
    void Update()
    {
        if(quickSpawnTimer < quickSpawnWindow)
        {
            quickSpawnTimer += Time.deltaTime;
        }

        //time game allow to touch screen
        if (Time.time < startTime + waitTime)
        {
            return;
        }

        // Once the boss or the summoner is dead, touches, decay and cooldown ticks all stop; only
        // the quick-spawn timer above keeps running.
        if(ArenaEnemyBehaviour.instance != null)
        {
            if (enemyArenaBoss.IsDead() || summoner.IsDead())
            {
                return;
            }
        }
        else
        {
            if (enemyboss.IsDead() || summoner.IsDead())
            {
                return;
            }
        }

        // The tutorial step fires once, the first frame any minion type holds a charge.
        if (currentMinionLv1Charges >= 1 || currentMinionLv2Charges >= 1 || currentMinionLv3Charges >= 1)
        {
            if (TutorialManager.instance.tutorial && !TutorialManager.instance.summonMinion)
            {
                TutorialManager.instance.SummonMinion();
                TutorialManager.instance.summonMinion = true;
            }
        }

        //minion lv1 current charge 
        //when reach first level of charges
        if (currentMinionLv1Charges < minionLv1MaxCharge-1)
        {
            //when amount of charges more than 0
            if (currentMinionLv1Tap > 0)
            {
                // Progress drains at the reduction rate per second and the bar shows progress over
                // needed taps: with 5 needed, rate 0.5 and progress 3, one second brings it to 2.5
                // and the bar to 0.5. The check comes before the subtraction, so progress can end
                // a little below zero.
                currentMinionLv1Tap -= (minionLv1TapReductionRate * Time.deltaTime);
                minionTapFilingBar[0].fillAmount = currentMinionLv1Tap / minionLv1NeededTap;
            }
        }
        //when reach second level of charges (max charges - 1)
        else if (currentMinionLv1Charges == minionLv1MaxCharge -1)
        {
            if (currentMinionLv1Tap > 0)
            {
                // At the last charge before the cap the same decay drives the final bar instead;
                // once charges reach the cap neither branch runs and progress stays where it is.
                currentMinionLv1Tap -= (minionLv1TapReductionRate * Time.deltaTime);
                minionTapFilingBar3[0].fillAmount = currentMinionLv1Tap / minionLv1NeededTap;
            }
        }

        // The second and third minion types follow the same decay rules with their own rates and
        // bars.
        if (currentMinionLv2Charges < minionLv2MaxCharge - 1)
        {
            if (currentMinionLv2Tap > 0)
            {
                currentMinionLv2Tap -= (minionLv2TapReductionRate * Time.deltaTime);
                minionTapFilingBar[1].fillAmount = currentMinionLv2Tap / minionLv2NeededTap;
            }
        }
        else if (currentMinionLv2Charges == minionLv2MaxCharge - 1)
        {
            if (currentMinionLv2Tap > 0)
            {
                currentMinionLv2Tap -= (minionLv2TapReductionRate * Time.deltaTime);
                minionTapFilingBar3[1].fillAmount = currentMinionLv2Tap / minionLv2NeededTap;
            }
        }

        if (currentMinionLv3Charges < minionLv3MaxCharge - 1)
        {
            if (currentMinionLv3Tap > 0)
            {
                currentMinionLv3Tap -= (minionLv3TapReductionRate * Time.deltaTime);
                minionTapFilingBar[2].fillAmount = currentMinionLv3Tap / minionLv3NeededTap;
            }
        }
        else if (currentMinionLv3Charges == minionLv3MaxCharge - 1)
        {
            if (currentMinionLv3Tap > 0)
            {
                currentMinionLv3Tap -= (minionLv3TapReductionRate * Time.deltaTime);
                minionTapFilingBar3[2].fillAmount = currentMinionLv3Tap / minionLv3NeededTap;
            }
        }

        // Only touches in their Began phase act; moved, stationary and ended touches are ignored.
        foreach (Touch touch in Input.touches)
        {
            // The loop stops at the first touch whose fingerId is 2, so that touch and any after
            // it in the array are skipped this frame.
            if (touch.fingerId == 2)
            {
                break;
            }
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    // Ray length is 100 units against land and UI layers; a miss does nothing.
                    if (Physics.Raycast(ray, out hit, 100, finalMask))
                    {
                        if (!allySupportBehaviour.GetSupportSkillActived()) // if not area ally supporter skill
                        {
                            // With no minion selected, a tap on land or the spawn area runs the
                            // tap actions in this order: a single shot, a burst-meter step, minion
                            // tap progress, then mana regeneration.
                            if (currentSelectedMinion == -1)
                            {
                                if (hit.collider.name == landName || hit.collider.name == spawnAreaName)
                                {
                                    SummonerShootProjectile();
                                    ChargeProjectileTap();
                                    ChargeMinionSummonTap();
                                    summoner.TapRegenMana();
                                }
                            }
                            else if (hit.collider.name == spawnAreaName)
                            {
                                if (currentSelectedMinion == 0)
                                {
                                    // With a minion selected, only a tap on the spawn area places
                                    // it at the hit point, and the selection then clears even if
                                    // the spawn was refused for lack of mana. A tap on land leaves
                                    // the selection in place.
                                    TapSpawnLv1Minion(hit.point);
                                }
                                else if (currentSelectedMinion == 1)
                                {
                                    TapSpawnLv2Minion(hit.point);
                                }
                                else
                                {
                                    TapSpawnLv3Minion(hit.point);
                                }
                                minionSelectedIndicator[currentSelectedMinion].SetActive(false);
                                currentSelectedMinion = -1;
                            }
                        }
                        // if touch area on ally supporter skill
                        else
                        {
                            // During the support skill, a tap on any raycast target charges it.
                            allySupportBehaviour.ChargeSupporterSkillTap();
                        }
                    }
                    break;
            }
        }

        // Cooldowns tick in scaled time and the overlay shows the remaining fraction: with a
        // cooldown of 10 s, after 4 s the fill is 0.6. The slot frees once the timer reaches zero
        // or below.
        for (int i = 0; i < 2; i++)
        {
            if (skillOnCooldown[i])
            {
                skillTimers[i] -= Time.deltaTime;
                skillCooldownFilings[i].fillAmount = skillTimers[i] / activeSkills[i].cooldown;
                if(skillTimers[i] <= 0)
                {
                    skillOnCooldown[i] = false;
                }
            }
        }

        // Each mana-cost label switches every frame between the sufficient and insufficient
        // colours from GameplaySceneConstants, depending on current mana.
        if (activeSkills[0] != null)
        {
            if (summoner.GetCurrentMana() >= activeSkills[0].GetCurrentManaCost()) 
            {
                skillManacosts[0].color = gameplayConstants.sufficientColor1;
            }
            else
            {
                skillManacosts[0].color = gameplayConstants.insufficientColor1;
            }
        }
        if (activeSkills[1] != null)
        {
            if (summoner.GetCurrentMana() >= activeSkills[1].GetCurrentManaCost())
            {
                skillManacosts[1].color = gameplayConstants.sufficientColor1;
            }
            else
            {
                skillManacosts[1].color = gameplayConstants.insufficientColor1;
            }
        }
    }

    /// <summary>
    /// Adds one tap of progress to each minion type below its cap, then turns completed progress
    /// into a charge. With 5 needed taps and a cap of 3: the first bar fills while 0 or 1 charges
    /// are held, the last bar at 2, and at 3 taps add nothing.
    /// </summary>
    void ChargeMinionSummonTap()
    {
        //charge lv 1
        if(currentMinionLv1Charges < minionLv1MaxCharge - 1)
        {
            currentMinionLv1Tap++;
            minionTapFilingBar[0].fillAmount = currentMinionLv1Tap / minionLv1NeededTap;
        }
        else if (currentMinionLv1Charges == minionLv1MaxCharge - 1)
        {
            currentMinionLv1Tap++;
            minionTapFilingBar3[0].fillAmount = currentMinionLv1Tap / minionLv1NeededTap;
        }

        if (currentMinionLv2Charges < minionLv2MaxCharge - 1)
        {
            currentMinionLv2Tap++;
            minionTapFilingBar[1].fillAmount = currentMinionLv2Tap / minionLv2NeededTap;
        }
        else if (currentMinionLv2Charges == minionLv2MaxCharge - 1)
        {
            currentMinionLv2Tap++;
            minionTapFilingBar3[1].fillAmount = currentMinionLv2Tap / minionLv2NeededTap;
        }

        if (currentMinionLv3Charges < minionLv3MaxCharge - 1)
        {
            currentMinionLv3Tap++;
            minionTapFilingBar[2].fillAmount = currentMinionLv3Tap / minionLv3NeededTap;
        }
        else if (currentMinionLv3Charges == minionLv3MaxCharge - 1)
        {
            currentMinionLv3Tap++;
            minionTapFilingBar3[2].fillAmount = currentMinionLv3Tap / minionLv3NeededTap;
        }

        if (currentMinionLv1Tap >= minionLv1NeededTap)
        {
            // A completed charge plays a sound whose volume rises with the minion type, shows or
            // re-pops the count badge, and resets progress and the first bar to zero.
            myAudioSource.PlayOneShot(chargedAudio, 0.3f);
            currentMinionLv1Charges++;
            if (!minionChargeCount[0].activeInHierarchy)
            {
                minionChargeCount[0].SetActive(true);
            }
            else
            {
                minionChargeCount[0].GetComponent<Animator>().Play("pop", 0, 0f);
            }
            minionChargeCountText[0].text = currentMinionLv1Charges.ToString();
            minionTapChargeIconAnim[0].Play("pop", 0, 0f);
            currentMinionLv1Tap = 0f;
            minionTapFilingBar[0].fillAmount = 0f;
        }
        if (currentMinionLv2Tap >= minionLv2NeededTap)
        {
            // Same steps as the first type, at volume 0.45.
            myAudioSource.PlayOneShot(chargedAudio, 0.45f);
            currentMinionLv2Charges++;
            if (!minionChargeCount[1].activeInHierarchy)
            {
                minionChargeCount[1].SetActive(true);
            }
            else
            {
                minionChargeCount[1].GetComponent<Animator>().Play("pop", 0, 0f);
            }
            minionChargeCountText[1].text = currentMinionLv2Charges.ToString();
            minionTapChargeIconAnim[1].Play("pop", 0, 0f);
            currentMinionLv2Tap = 0f;
            minionTapFilingBar[1].fillAmount = 0f;
        }
        if (currentMinionLv3Tap >= minionLv3NeededTap)
        {
            // Same steps again, at volume 0.6.
            myAudioSource.PlayOneShot(chargedAudio, 0.6f);
            currentMinionLv3Charges++;
            if (!minionChargeCount[2].activeInHierarchy)
            {
                minionChargeCount[2].SetActive(true);
            }
            else
            {
                minionChargeCount[2].GetComponent<Animator>().Play("pop", 0, 0f);
            }
            minionChargeCountText[2].text = currentMinionLv3Charges.ToString();
            minionTapChargeIconAnim[2].Play("pop", 0, 0f);
            currentMinionLv3Tap = 0f;
            minionTapFilingBar[2].fillAmount = 0f;
        }
    }

    /// <summary>
    /// Returns the first pooled minion whose GameObject is inactive; when all are active it
    /// creates, sets up and appends a new one.
    /// </summary>
    MinionBehaviourN GetLevel1MinionFromPool()
    {
        for (int i = 0; i < minion1Pooled.Count; i++)
        {
            if (!minion1Pooled[i].gameObject.activeInHierarchy)
            {
                return minion1Pooled[i];
            }
        }
        GameObject newMinion = Instantiate(minion1Prefab);
        newMinion.transform.SetParent(minionPoolParent);
        MinionBehaviourN newMinionScript = newMinion.GetComponent<MinionBehaviourN>();
        newMinionScript.SetupProperties(summonerMinion1, passiveSkillMinion);
        minion1Pooled.Add(newMinionScript);
        return newMinionScript;
    }

    /// <summary>
    /// Same lookup for the second minion type's pool.
    /// </summary>
    MinionBehaviourN GetLevel2MinionFromPool()
    {
        for (int i = 0; i < minion2Pooled.Count; i++)
        {
            if (!minion2Pooled[i].gameObject.activeInHierarchy)
            {
                return minion2Pooled[i];
            }
        }
        GameObject newMinion = Instantiate(minion2Prefab);
        newMinion.transform.SetParent(minionPoolParent);
        MinionBehaviourN newMinionScript = newMinion.GetComponent<MinionBehaviourN>();
        newMinionScript.SetupProperties(summonerMinion2, passiveSkillMinion);
        minion2Pooled.Add(newMinionScript);
        return newMinionScript;
    }

    /// <summary>
    /// Same lookup for the third minion type's pool.
    /// </summary>
    MinionBehaviourN GetLevel3MinionFromPool()
    {
        for (int i = 0; i < minion3Pooled.Count; i++)
        {
            if (!minion3Pooled[i].gameObject.activeInHierarchy)
            {
                return minion3Pooled[i];
            }
        }
        GameObject newMinion = Instantiate(minion3Prefab);
        newMinion.transform.SetParent(minionPoolParent);
        MinionBehaviourN newMinionScript = newMinion.GetComponent<MinionBehaviourN>();
        newMinionScript.SetupProperties(summonerMinion3, passiveSkillMinion);
        minion3Pooled.Add(newMinionScript);
        return newMinionScript;
    }

    /// <summary>
    /// Spends one charge of the first type without a mana check and places the minion near
    /// spawnPoint at random. Registration always goes to EnemyBossBehaviour.instance, whereas the
    /// tap variants pick the arena boss when one exists.
    /// </summary>
    public void SpawnLv1Minion()
    {
        //summoner spawn minion
        if (currentMinionLv1Charges != 0)
        {
            myAudioSource.PlayOneShot(spawnAudio, 0.6f);
            summonerAnim.Play("spawn", 0, 0f);
            // Picks the first inactive of the three flashes; when all are active the third is set
            // active again.
            if (!minion1SummonFlash[0].activeInHierarchy)
            {
                minion1SummonFlash[0].SetActive(true);
            }
            else
            {
                if (!minion1SummonFlash[1].activeInHierarchy)
                {
                    minion1SummonFlash[1].SetActive(true);
                }
                else
                {
                    minion1SummonFlash[2].SetActive(true);
                }
            }
            MinionBehaviourN inactiveMinion = GetLevel1MinionFromPool();
            // Offset x is uniform in -5 to 5 and z in 3 to 5; x strictly between -3 and 3 is
            // pushed out to -3 or 3, leaving a gap in front of spawnPoint. For example x = -1.2
            // becomes -3, x = 2 becomes 3, x = 4.1 stays; only exactly 0 remains.
            Vector2 randomCircle = new Vector2(-5, 3) + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));
            if (randomCircle.x > -3 && randomCircle.x < 0)
            {
                randomCircle.x = -3;
            }
            if (randomCircle.x > 0 && randomCircle.x < 3)
            {
                randomCircle.x = 3;
            }
            // Only x and z come from the spawn point; the minion keeps its own current y.
            inactiveMinion.transform.position = new Vector3(spawnPoint.position.x + randomCircle.x, inactiveMinion.transform.position.y, spawnPoint.position.z + randomCircle.y);
            // Activating the main minion before the troop search matters: that search takes
            // inactive pool entries, so it cannot pick the main minion.
            inactiveMinion.gameObject.SetActive(true);
            if(inactiveMinion.TroopCount() == 0)
            {
                inactiveMinion.Spawned();
                EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
            }
            else
            {
                // A minion with troops gets them with a 7 percent chance, a roll from 0 to 100 at
                // or below 7. Troop i stands 3 times (i + 1) units along negative x, so two troops
                // sit at x minus 3 and x minus 6.
                float troopChance = Random.Range(0f, 100f);
                if(troopChance <= 7)
                {
                    for(int i = 0; i < inactiveMinion.TroopCount(); i++)
                    {
                        MinionBehaviourN inactiveTroop = null;
                        // Each troop is activated before the next search, so no pooled minion is
                        // picked twice.
                        for (int j = 0; j < minion1Pooled.Count; j++)
                        {
                            if (!minion1Pooled[j].gameObject.activeInHierarchy)
                            {
                                inactiveTroop = minion1Pooled[j];
                                break;
                            }
                        }
                        if(inactiveTroop == null)
                        {
                            inactiveTroop = Instantiate(minion1Prefab).GetComponent<MinionBehaviourN>();
                            inactiveTroop.transform.SetParent(minionPoolParent);
                            inactiveTroop.SetupProperties(summonerMinion1, passiveSkillMinion);
                            minion1Pooled.Add(inactiveTroop);
                        }

                        inactiveTroop.transform.position = new Vector3(inactiveMinion.transform.position.x - ((i+1) * 3), inactiveTroop.transform.position.y, inactiveMinion.transform.position.z);
                        inactiveTroop.gameObject.SetActive(true);
                        inactiveTroop.Spawned();
                        EnemyBossBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                    }
                }
                inactiveMinion.Spawned();
                EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
            }
            // After spending, the fill display shifts down one bar: at 2 charges the last bar
            // clears, at 1 the middle bar takes the last bar's fill, and at 0 the badge hides and
            // the first bar takes the middle bar's fill.
            currentMinionLv1Charges--;
            //remove charge 1 if already summon a minion and reset tap ui
            if (currentMinionLv1Charges == 2)
            {
                minionChargeCountText[0].text = currentMinionLv1Charges.ToString();
                minionTapFilingBar3[0].fillAmount = 0f;
            }
            else if (currentMinionLv1Charges == 1)
            {
                minionChargeCountText[0].text = currentMinionLv1Charges.ToString();
                minionTapFilingBar2[0].fillAmount = minionTapFilingBar3[0].fillAmount;
                minionTapFilingBar3[0].fillAmount = 0f;
            }
            else
            {
                minionChargeCount[0].SetActive(false);
                minionTapFilingBar[0].fillAmount = minionTapFilingBar2[0].fillAmount;
                minionTapFilingBar2[0].fillAmount = 0f;
            }

            // Marks the tutorial's minion-summoned step once.
            if (TutorialManager.instance.tutorial && !TutorialManager.instance.minionSummoned)
            {
                TutorialManager.instance.MinionSummoned();
                TutorialManager.instance.minionSummoned = true;
            }
        }
    }

    /// <summary>
    /// Same as SpawnLv1Minion for the second minion type, with the flash chosen before the sound
    /// plays.
    /// </summary>
    public void SpawnLv2Minion()
    {
        //summoner spawn minion
        if (currentMinionLv2Charges != 0)
        {
            if (!minion2SummonFlash[0].activeInHierarchy)
            {
                minion2SummonFlash[0].SetActive(true);
            }
            else
            {
                if (!minion2SummonFlash[1].activeInHierarchy)
                {
                    minion2SummonFlash[1].SetActive(true);
                }
                else
                {
                    minion2SummonFlash[2].SetActive(true);
                }
            }
            myAudioSource.PlayOneShot(spawnAudio, 0.6f);
            summonerAnim.Play("spawn", 0, 0f);

            MinionBehaviourN inactiveMinion = GetLevel2MinionFromPool();
            Vector2 randomCircle = (new Vector2(-5, 3)) + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));
            if (randomCircle.x > -3 && randomCircle.x < 0)
            {
                randomCircle.x = -3;
            }
            if (randomCircle.x > 0 && randomCircle.x < 3)
            {
                randomCircle.x = 3;
            }
            inactiveMinion.transform.position = new Vector3(spawnPoint.position.x + randomCircle.x, inactiveMinion.transform.position.y, spawnPoint.position.z + randomCircle.y);
            inactiveMinion.gameObject.SetActive(true);
            if (inactiveMinion.TroopCount() == 0)
            {
                inactiveMinion.Spawned();
                EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
            }
            else
            {
                float troopChance = Random.Range(0f, 100f);
                if (troopChance <= 7)
                {
                    for (int i = 0; i < inactiveMinion.TroopCount(); i++)
                    {
                        MinionBehaviourN inactiveTroop = null;
                        for (int j = 0; j < minion2Pooled.Count; j++)
                        {
                            if (!minion2Pooled[j].gameObject.activeInHierarchy)
                            {
                                inactiveTroop = minion2Pooled[j];
                                break;
                            }
                        }
                        if (inactiveTroop == null)
                        {
                            inactiveTroop = Instantiate(minion2Prefab).GetComponent<MinionBehaviourN>();
                            inactiveTroop.transform.SetParent(minionPoolParent);
                            inactiveTroop.SetupProperties(summonerMinion2, passiveSkillMinion);
                            minion2Pooled.Add(inactiveTroop);
                        }

                        inactiveTroop.transform.position = new Vector3(inactiveMinion.transform.position.x - ((i + 1) * 3), inactiveTroop.transform.position.y, inactiveMinion.transform.position.z);
                        inactiveTroop.gameObject.SetActive(true);
                        inactiveTroop.Spawned();
                        EnemyBossBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                    }
                }
                inactiveMinion.Spawned();
                EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
            }
            currentMinionLv2Charges--;
            if (currentMinionLv2Charges == 2)
            {
                minionChargeCountText[1].text = currentMinionLv2Charges.ToString();
                minionTapFilingBar3[1].fillAmount = 0f;
            }
            else if (currentMinionLv2Charges == 1)
            {
                minionChargeCountText[1].text = currentMinionLv2Charges.ToString();
                minionTapFilingBar2[1].fillAmount = minionTapFilingBar3[1].fillAmount;
                minionTapFilingBar3[1].fillAmount = 0f;
            }
            else
            {
                minionChargeCount[1].SetActive(false);
                minionTapFilingBar[1].fillAmount = minionTapFilingBar2[1].fillAmount;
                minionTapFilingBar2[1].fillAmount = 0f;
            }
            if (TutorialManager.instance.tutorial && !TutorialManager.instance.minionSummoned)
            {
                TutorialManager.instance.MinionSummoned();
                TutorialManager.instance.minionSummoned = true;
            }
        }
    }

    /// <summary>
    /// Same as SpawnLv1Minion for the third minion type.
    /// </summary>
    public void SpawnLv3Minion()
    {
        //summoner spawn minion
        if (currentMinionLv3Charges != 0)
        {
            if (!minion3SummonFlash[0].activeInHierarchy)
            {
                minion3SummonFlash[0].SetActive(true);
            }
            else
            {
                if (!minion3SummonFlash[1].activeInHierarchy)
                {
                    minion3SummonFlash[1].SetActive(true);
                }
                else
                {
                    minion3SummonFlash[2].SetActive(true);
                }
            }
            myAudioSource.PlayOneShot(spawnAudio, 0.6f);
            summonerAnim.Play("spawn", 0, 0f);

            MinionBehaviourN inactiveMinion = GetLevel3MinionFromPool();
            Vector2 randomCircle = (new Vector2(-5, 3)) + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));
            if (randomCircle.x > -3 && randomCircle.x < 0)
            {
                randomCircle.x = -3;
            }
            if (randomCircle.x > 0 && randomCircle.x < 3)
            {
                randomCircle.x = 3;
            }
            inactiveMinion.transform.position = new Vector3(spawnPoint.position.x + randomCircle.x, inactiveMinion.transform.position.y, spawnPoint.position.z + randomCircle.y);
            inactiveMinion.gameObject.SetActive(true);
            if (inactiveMinion.TroopCount() == 0)
            {
                inactiveMinion.Spawned();
                EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
            }
            else
            {
                float troopChance = Random.Range(0f, 100f);
                if (troopChance <= 7)
                {
                    for (int i = 0; i < inactiveMinion.TroopCount(); i++)
                    {
                        MinionBehaviourN inactiveTroop = null;
                        for (int j = 0; j < minion3Pooled.Count; j++)
                        {
                            if (!minion3Pooled[j].gameObject.activeInHierarchy)
                            {
                                inactiveTroop = minion3Pooled[j];
                                break;
                            }
                        }
                        if (inactiveTroop == null)
                        {
                            inactiveTroop = Instantiate(minion3Prefab).GetComponent<MinionBehaviourN>();
                            inactiveTroop.transform.SetParent(minionPoolParent);
                            inactiveTroop.SetupProperties(summonerMinion3, passiveSkillMinion);
                            minion3Pooled.Add(inactiveTroop);
                        }

                        inactiveTroop.transform.position = new Vector3(inactiveMinion.transform.position.x - ((i + 1) * 3), inactiveTroop.transform.position.y, inactiveMinion.transform.position.z);
                        inactiveTroop.gameObject.SetActive(true);
                        inactiveTroop.Spawned();
                        EnemyBossBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                    }
                }
                inactiveMinion.Spawned();
                EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
            }
            currentMinionLv3Charges--;
            if (currentMinionLv3Charges == 2)
            {
                minionChargeCountText[2].text = currentMinionLv3Charges.ToString();
                minionTapFilingBar3[2].fillAmount = 0f;
            }
            else if (currentMinionLv3Charges == 1)
            {
                minionChargeCountText[2].text = currentMinionLv3Charges.ToString();
                minionTapFilingBar2[2].fillAmount = minionTapFilingBar3[2].fillAmount;
                minionTapFilingBar3[2].fillAmount = 0f;
            }
            else
            {
                minionChargeCount[2].SetActive(false);
                minionTapFilingBar[2].fillAmount = minionTapFilingBar2[2].fillAmount;
                minionTapFilingBar2[2].fillAmount = 0f;
            }
            if (TutorialManager.instance.tutorial && !TutorialManager.instance.minionSummoned)
            {
                TutorialManager.instance.MinionSummoned();
                TutorialManager.instance.minionSummoned = true;
            }
        }
    }

    /// <summary>
    /// Places a first-type minion at the given point, costing mana as well as a charge. The pooled
    /// minion is fetched before the mana check, so with too little mana the method returns with the
    /// charge kept, though the pool may have grown by one.
    /// </summary>
    public void TapSpawnLv1Minion(Vector3 _spawnPoint)
    {
        //summoner spawn minion
        if (currentMinionLv1Charges != 0)
        {
            MinionBehaviourN inactiveMinion = GetLevel1MinionFromPool();
            if(summoner.GetCurrentMana() < inactiveMinion.GetManaCost())
            {
                return;
            }
            summoner.UseMana(inactiveMinion.GetManaCost());
            myAudioSource.PlayOneShot(spawnAudio, 0.6f);
            summonerAnim.Play("spawn", 0, 0f);
            if (!minion1SummonFlash[0].activeInHierarchy)
            {
                minion1SummonFlash[0].SetActive(true);
            }
            else
            {
                if (!minion1SummonFlash[1].activeInHierarchy)
                {
                    minion1SummonFlash[1].SetActive(true);
                }
                else
                {
                    minion1SummonFlash[2].SetActive(true);
                }
            }
            // The minion takes x and z from the given point and keeps its own y.
            inactiveMinion.transform.position = new Vector3(_spawnPoint.x, inactiveMinion.transform.position.y, _spawnPoint.z);
            inactiveMinion.gameObject.SetActive(true);
            if (inactiveMinion.TroopCount() == 0)
            {
                inactiveMinion.Spawned();
                // Minions go to the arena boss's list when an arena boss exists, else to the
                // normal boss's list.
                if(ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
            }
            else
            {
                float troopChance = Random.Range(0f, 100f);
                if (troopChance <= 7)
                {
                    for (int i = 0; i < inactiveMinion.TroopCount(); i++)
                    {
                        MinionBehaviourN inactiveTroop = null;
                        for (int j = 0; j < minion1Pooled.Count; j++)
                        {
                            if (!minion1Pooled[j].gameObject.activeInHierarchy)
                            {
                                inactiveTroop = minion1Pooled[j];
                                break;
                            }
                        }
                        if (inactiveTroop == null)
                        {
                            inactiveTroop = Instantiate(minion1Prefab).GetComponent<MinionBehaviourN>();
                            inactiveTroop.transform.SetParent(minionPoolParent);
                            inactiveTroop.SetupProperties(summonerMinion1, passiveSkillMinion);
                            minion1Pooled.Add(inactiveTroop);
                        }

                        // Troops line up from the placed minion toward negative x, 3 units apart.
                        inactiveTroop.transform.position = new Vector3(inactiveMinion.transform.position.x - ((i + 1) * 3), inactiveTroop.transform.position.y, inactiveMinion.transform.position.z);
                        inactiveTroop.gameObject.SetActive(true);
                        inactiveTroop.Spawned();
                        if (ArenaEnemyBehaviour.instance != null)
                        {
                            ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                        }
                        else
                        {
                            EnemyBossBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                        }
                    }
                }
                inactiveMinion.Spawned();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
            }
            // Unlike SpawnLv1Minion, no fill shifts between bars: the last bar clears, the count
            // text updates, and the badge hides at zero.
            currentMinionLv1Charges--;
            //remove charge 1 if already summon a minion and reset tap ui
            minionTapFilingBar3[0].fillAmount = 0f;
            minionChargeCountText[0].text = currentMinionLv1Charges.ToString();
            if (currentMinionLv1Charges == 0)
            {
                minionChargeCount[0].SetActive(false);
            }

            if (TutorialManager.instance.tutorial && !TutorialManager.instance.minionSummoned)
            {
                TutorialManager.instance.MinionSummoned();
                TutorialManager.instance.minionSummoned = true;
            }
        }
    }

    /// <summary>
    /// Same as TapSpawnLv1Minion for the second minion type.
    /// </summary>
    public void TapSpawnLv2Minion(Vector3 _spawnPoint)
    {
        //summoner spawn minion
        if (currentMinionLv2Charges != 0)
        {
            MinionBehaviourN inactiveMinion = GetLevel2MinionFromPool();
            if (summoner.GetCurrentMana() < inactiveMinion.GetManaCost())
            {
                return;
            }
            summoner.UseMana(inactiveMinion.GetManaCost());
            if (!minion2SummonFlash[0].activeInHierarchy)
            {
                minion2SummonFlash[0].SetActive(true);
            }
            else
            {
                if (!minion2SummonFlash[1].activeInHierarchy)
                {
                    minion2SummonFlash[1].SetActive(true);
                }
                else
                {
                    minion2SummonFlash[2].SetActive(true);
                }
            }
            myAudioSource.PlayOneShot(spawnAudio, 0.6f);
            summonerAnim.Play("spawn", 0, 0f);

            inactiveMinion.transform.position = new Vector3(_spawnPoint.x, inactiveMinion.transform.position.y, _spawnPoint.z);
            inactiveMinion.gameObject.SetActive(true);
            if (inactiveMinion.TroopCount() == 0)
            {
                inactiveMinion.Spawned();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
            }
            else
            {
                float troopChance = Random.Range(0f, 100f);
                if (troopChance <= 7)
                {
                    for (int i = 0; i < inactiveMinion.TroopCount(); i++)
                    {
                        MinionBehaviourN inactiveTroop = null;
                        for (int j = 0; j < minion2Pooled.Count; j++)
                        {
                            if (!minion2Pooled[j].gameObject.activeInHierarchy)
                            {
                                inactiveTroop = minion2Pooled[j];
                                break;
                            }
                        }
                        if (inactiveTroop == null)
                        {
                            inactiveTroop = Instantiate(minion2Prefab).GetComponent<MinionBehaviourN>();
                            inactiveTroop.transform.SetParent(minionPoolParent);
                            inactiveTroop.SetupProperties(summonerMinion2, passiveSkillMinion);
                            minion2Pooled.Add(inactiveTroop);
                        }

                        inactiveTroop.transform.position = new Vector3(inactiveMinion.transform.position.x - ((i + 1) * 3), inactiveTroop.transform.position.y, inactiveMinion.transform.position.z);
                        inactiveTroop.gameObject.SetActive(true);
                        inactiveTroop.Spawned();
                        if (ArenaEnemyBehaviour.instance != null)
                        {
                            ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                        }
                        else
                        {
                            EnemyBossBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                        }
                    }
                }
                inactiveMinion.Spawned();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
            }
            currentMinionLv2Charges--;
            minionTapFilingBar3[1].fillAmount = 0f;
            minionChargeCountText[1].text = currentMinionLv2Charges.ToString();
            if (currentMinionLv2Charges == 0)
            {
                minionChargeCount[1].SetActive(false);
            }

            if (TutorialManager.instance.tutorial && !TutorialManager.instance.minionSummoned)
            {
                TutorialManager.instance.MinionSummoned();
                TutorialManager.instance.minionSummoned = true;
            }
        }
    }

    /// <summary>
    /// Same as TapSpawnLv1Minion for the third minion type.
    /// </summary>
    public void TapSpawnLv3Minion(Vector3 _spawnPoint)
    {
        //summoner spawn minion
        if (currentMinionLv3Charges != 0)
        {
            MinionBehaviourN inactiveMinion = GetLevel3MinionFromPool();
            if (summoner.GetCurrentMana() < inactiveMinion.GetManaCost())
            {
                return;
            }
            summoner.UseMana(inactiveMinion.GetManaCost());
            if (!minion3SummonFlash[0].activeInHierarchy)
            {
                minion3SummonFlash[0].SetActive(true);
            }
            else
            {
                if (!minion3SummonFlash[1].activeInHierarchy)
                {
                    minion3SummonFlash[1].SetActive(true);
                }
                else
                {
                    minion3SummonFlash[2].SetActive(true);
                }
            }
            myAudioSource.PlayOneShot(spawnAudio, 0.6f);
            summonerAnim.Play("spawn", 0, 0f);

            inactiveMinion.transform.position = new Vector3(_spawnPoint.x, inactiveMinion.transform.position.y, _spawnPoint.z);
            inactiveMinion.gameObject.SetActive(true);
            if (inactiveMinion.TroopCount() == 0)
            {
                inactiveMinion.Spawned();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
            }
            else
            {
                float troopChance = Random.Range(0f, 100f);
                if (troopChance <= 7)
                {
                    for (int i = 0; i < inactiveMinion.TroopCount(); i++)
                    {
                        MinionBehaviourN inactiveTroop = null;
                        for (int j = 0; j < minion3Pooled.Count; j++)
                        {
                            if (!minion3Pooled[j].gameObject.activeInHierarchy)
                            {
                                inactiveTroop = minion3Pooled[j];
                                break;
                            }
                        }
                        if (inactiveTroop == null)
                        {
                            inactiveTroop = Instantiate(minion3Prefab).GetComponent<MinionBehaviourN>();
                            inactiveTroop.transform.SetParent(minionPoolParent);
                            inactiveTroop.SetupProperties(summonerMinion3, passiveSkillMinion);
                            minion3Pooled.Add(inactiveTroop);
                        }

                        inactiveTroop.transform.position = new Vector3(inactiveMinion.transform.position.x - ((i + 1) * 3), inactiveTroop.transform.position.y, inactiveMinion.transform.position.z);
                        inactiveTroop.gameObject.SetActive(true);
                        inactiveTroop.Spawned();
                        if (ArenaEnemyBehaviour.instance != null)
                        {
                            ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                        }
                        else
                        {
                            EnemyBossBehaviour.instance.AddNewEnemy(inactiveTroop.transform);
                        }
                    }
                }
                inactiveMinion.Spawned();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
            }
            currentMinionLv3Charges--;
            minionTapFilingBar3[2].fillAmount = 0f;
            minionChargeCountText[2].text = currentMinionLv3Charges.ToString();
            if (currentMinionLv3Charges == 0)
            {
                minionChargeCount[2].SetActive(false);
            }

            if (TutorialManager.instance.tutorial && !TutorialManager.instance.minionSummoned)
            {
                TutorialManager.instance.MinionSummoned();
                TutorialManager.instance.minionSummoned = true;
            }
        }
    }

    /// <summary>
    /// Called with 0, 1 or 2 from a minion button. Pressing another button selects it if it holds a
    /// charge and opens the quick-spawn window; pressing the selected button again deselects it,
    /// first spawning the minion near spawnPoint if within quickSpawnWindow seconds.
    /// </summary>
    public void ReadySpawnMinion(int _level)
    {
        // The old indicator is hidden first, even when the new choice has no charge and does not
        // become selected.
        if(currentSelectedMinion != -1)
        {
            minionSelectedIndicator[currentSelectedMinion].SetActive(false);
        }

        if (_level != currentSelectedMinion)
        {
            switch (_level)
            {
                case 0:
                    if(currentMinionLv1Charges > 0)
                    {
                        currentSelectedMinion = _level;
                        minionSelectedIndicator[currentSelectedMinion].SetActive(true);
                        StartQuickSpawn();
                    }
                    break;
                case 1:
                    if (currentMinionLv2Charges > 0)
                    {
                        currentSelectedMinion = _level;
                        minionSelectedIndicator[currentSelectedMinion].SetActive(true);
                        StartQuickSpawn();
                    }
                   break;
                case 2:
                    if (currentMinionLv3Charges > 0)
                    {
                        currentSelectedMinion = _level;
                        minionSelectedIndicator[currentSelectedMinion].SetActive(true);
                        StartQuickSpawn();
                    }
                    break;
            }
        }
        else
        {
            if(QuickSpawnAvailable())
            {
                // The quick-spawn point moves spawnPoint by independent uniform offsets in x and z
                // from minus to plus quickSpawnRadius and keeps its y; with radius 2 it lies in a
                // 4 by 4 square.
                Vector3 tempSpawnPos = new Vector3(spawnPoint.position.x + Random.Range(quickSpawnRadius * -1f, quickSpawnRadius), 
                    spawnPoint.position.y, 
                    spawnPoint.position.z + Random.Range(quickSpawnRadius * -1f, quickSpawnRadius));
                switch (_level)
                {
                    case 0:
                        TapSpawnLv1Minion(tempSpawnPos);
                        break;
                    case 1:
                        TapSpawnLv2Minion(tempSpawnPos);
                        break;
                    case 2:
                        TapSpawnLv3Minion(tempSpawnPos);
                        break;
                }
                ResetQuickSpawn();
            }

            // The selection clears whether or not the quick spawn happened, so a late second press
            // just deselects.
            minionSelectedIndicator[currentSelectedMinion].SetActive(false);
            currentSelectedMinion = -1;
        }
    }

    /// <summary>
    /// Drains the normal burst bar at a rate that empties a full bar in _delay seconds, then clears
    /// the max bar and returns to level 0. With _delay 5 the bar loses 0.2 per second, so a bar at
    /// 0.9 empties in 4.5 s.
    /// </summary>
    IEnumerator ResetProjectileBurstLevelCorou(float _delay)
    {
        float fillRemoveSpeed = (1 / _delay);
        while (projectileChargeFill.fillAmount > 0f)
        {
            projectileChargeFill.fillAmount -= fillRemoveSpeed * Time.deltaTime;
            yield return null;
        }
        projectileMaxChargeFill.fillAmount = 0f;
        currentProjectileLevel = 0;
        burstLevelText.text = "1";
    }

    /// <summary>
    /// Advances the burst meter by one tap. A level fires when the count exceeds its entry, so with
    /// 5 needed the sixth tap bursts; levels 0 to 3 then move up, while level 4 stays and flashes
    /// the max effect.
    /// </summary>
    void ChargeProjectileTap()
    {
        currentProjectileChargeCount++;
        if (currentProjectileChargeCount > projectileShootNeededCharges[currentProjectileLevel])
        {
            SummonerShootProjectile(currentProjectileLevel);
            if(currentProjectileLevel < 4)
            {
                projectileChargeFlash.SetActive(true);
                if(currentProjectileLevel == 3)
                {
                    // Only the step from level 3 to 4 starts the drain; until it finishes, taps
                    // keep firing level 4 bursts on the max bar.
                    StartCoroutine(ResetProjectileBurstLevelCorou(5f));
                }
                currentProjectileLevel++;
                // The label counts levels from 1.
                burstLevelText.text = (currentProjectileLevel + 1).ToString();
            }
            else
            {
                projectileMaxChargeFlash.SetActive(true);
            }
            currentProjectileChargeCount = 0;
        }
        // Levels below 4 draw on the normal bar and level 4 on the max bar; right after a burst
        // the count is 0, so the bar restarts empty.
        if(currentProjectileLevel < 4)
        {
            projectileChargeFill.fillAmount = (currentProjectileChargeCount / projectileShootNeededCharges[currentProjectileLevel]);
        }
        else
        {
            projectileMaxChargeFill.fillAmount = (currentProjectileChargeCount / projectileShootNeededCharges[currentProjectileLevel]);
        }
    }

    /// <summary>
    /// Returns the first inactive single-shot projectile or appends a new one; instances made here
    /// skip the tag and parent that Start sets.
    /// </summary>
    ProjectileN GetNormalProjectileFromPool()
    {
        for (int i = 0; i < pooledSummonerProjectiles.Count; i++)
        {
            if (!pooledSummonerProjectiles[i].gameObject.activeInHierarchy)
            {
                return pooledSummonerProjectiles[i];
            }
        }
        GameObject go = Instantiate(summonerProjectile);
        ProjectileN proj = go.GetComponent<ProjectileN>();
        pooledSummonerProjectiles.Add(proj);
        return proj;
    }

    /// <summary>
    /// Same lookup for burst projectiles, with the same difference for instances made here.
    /// </summary>
    ProjectileN GetBurstProjectileFromPool()
    {
        for (int i = 0; i < burstProjectilePooled.Count; i++)
        {
            if (!burstProjectilePooled[i].gameObject.activeInHierarchy)
            {
                return burstProjectilePooled[i];
            }
        }
        GameObject go = Instantiate(burstProjectile);
        ProjectileN proj = go.GetComponent<ProjectileN>();
        burstProjectilePooled.Add(proj);
        return proj;
    }

    /// <summary>
    /// Fires one projectile at a random entry of enemies from the current muzzle, then flips the
    /// muzzle.
    /// </summary>
    void SummonerShootProjectile()
    {
        if (enemies.Count == 0) return;

        int target = Random.Range(0, enemies.Count);

        // The attack animation never starts over the spawn animation, and an attack already
        // playing restarts only past its halfway point, so rapid taps do not keep snapping it back
        // to frame 0.
        if (!summonerAnim.GetCurrentAnimatorStateInfo(0).IsName("spawn"))
        {
            if (summonerAnim.GetCurrentAnimatorStateInfo(0).IsName("attack1"))
            {
                if (summonerAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
                {
                    summonerAnim.Play("attack1", 0, 0f);
                }
            }
            else
            {
                summonerAnim.Play("attack1", 0, 0f);
            }
        }

        ProjectileN tempProj = GetNormalProjectileFromPool();
        tempProj.transform.position = projectileShootPoint[currentSummonerProjectileSpawnPoint].position;
        tempProj.transform.forward = projectileShootPoint[currentSummonerProjectileSpawnPoint].forward;
        tempProj.Setup(enemies[target], summonerDamage, true);
        tempProj.gameObject.SetActive(true);
        currentSummonerProjectileSpawnPoint = currentSummonerProjectileSpawnPoint == 0 ? 1 : 0;
    }

    /// <summary>
    /// Fires 2, 4, 6, 8 or 10 projectiles for levels 0 to 4, each from its own muzzle at a random
    /// target, so targets may repeat; each deals summonerDamage times the burst multiplier.
    /// </summary>
    void SummonerShootProjectile(int _projectileShootLevel)
    {
        if (enemies.Count == 0) return;

        summonerAnim.Play("attack1", 0, 0f);
        myAudioSource.PlayOneShot(burstAttackSound, 0.5f);
        switch (_projectileShootLevel)
        {
            case 0:
                for (int i = 0; i < 2; i++)
                {
                    int target = Random.Range(0, enemies.Count);
                    ProjectileN tempProj = GetBurstProjectileFromPool();
                    tempProj.transform.position = projectileShootPoint[i].position;
                    tempProj.transform.forward = projectileShootPoint[i].forward;
                    tempProj.Setup(enemies[target], summonerDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    tempProj.gameObject.SetActive(true);
                }
                break;
            case 1:
                for (int i = 0; i < 4; i++)
                {
                    int target = Random.Range(0, enemies.Count);
                    ProjectileN tempProj = GetBurstProjectileFromPool();
                    tempProj.transform.position = projectileShootPoint[i].position;
                    tempProj.transform.forward = projectileShootPoint[i].forward;
                    tempProj.Setup(enemies[target], summonerDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    tempProj.gameObject.SetActive(true);
                }
                break;
            case 2:
                for (int i = 0; i < 6; i++)
                {
                    int target = Random.Range(0, enemies.Count);
                    ProjectileN tempProj = GetBurstProjectileFromPool();
                    tempProj.transform.position = projectileShootPoint[i].position;
                    tempProj.transform.forward = projectileShootPoint[i].forward;
                    tempProj.Setup(enemies[target], summonerDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    tempProj.gameObject.SetActive(true);
                }
                break;
            case 3:
                for (int i = 0; i < 8; i++)
                {
                    int target = Random.Range(0, enemies.Count);
                    ProjectileN tempProj = GetBurstProjectileFromPool();
                    tempProj.transform.position = projectileShootPoint[i].position;
                    tempProj.transform.forward = projectileShootPoint[i].forward;
                    tempProj.Setup(enemies[target], summonerDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    tempProj.gameObject.SetActive(true);
                }
                break;
            case 4:
                for (int i = 0; i < 10; i++)
                {
                    int target = Random.Range(0, enemies.Count);
                    ProjectileN tempProj = GetBurstProjectileFromPool();
                    tempProj.transform.position = projectileShootPoint[i].position;
                    tempProj.transform.forward = projectileShootPoint[i].forward;
                    tempProj.Setup(enemies[target], summonerDamage * ConstantsN.BURST_PROJECTILE_DMG_MULT, true);
                    tempProj.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Per-frame step of the first hold-to-charge track, placing previews at hit. It shows the
    /// effect and restores preview colour after a pause, then runs the stage whose threshold
    /// chargeTimer has not passed; beyond the last, the third preview just follows.
    /// </summary>
    void ChargingMinion()
    {
        if (!chargingEffect.gameObject.activeInHierarchy)
        {
            chargingEffect.gameObject.SetActive(true);
            ChangeModelColorNormal();
        }

        if (chargeTimer < minion1ChargeTime)
        {
            ChargingMinionLv0ToLv1();
        }
        else if (chargeTimer < minion2ChargeTime)
        {
            ChargingMinionLv1ToLv2();
        }
        else if (chargeTimer < minion3ChargeTime)
        {
            ChargingMinionLv2ToLv3();
        }
        else
        {
            MinionLv3ModelFollowCursor(hit.point);
        }
    }

    /// <summary>
    /// Pauses the first track without losing progress: hides the effect, tints the current preview
    /// red and keeps it under the cursor.
    /// </summary>
    void StopMinionCharging()
    {
        if (chargeTimer > 0)
        {
            if (chargingEffect.gameObject.activeInHierarchy)
            {
                chargingEffect.gameObject.SetActive(false);
                ChangeModelColorRed();
            }
            MinionModelFollowCursor(hit.point);
        }
    }

    /// <summary>
    /// Same pause for the second track, using hit2.
    /// </summary>
    void StopMinionCharging2()
    {
        if (chargeTimer2 > 0)
        {
            if (chargingEffect2.gameObject.activeInHierarchy)
            {
                chargingEffect2.gameObject.SetActive(false);
                ChangeModel2ColorRed();
            }
            MinionModel2FollowCursor(hit2.point);
        }
    }

    /// <summary>
    /// Stage 1 adds frame time and grows the effect; crossing minion1ChargeTime plays the charged
    /// sound and creates the first preview at the hit point.
    /// </summary>
    void ChargingMinionLv0ToLv1()
    {
        chargeTimer += Time.deltaTime;
        SetChargingLv1Scale();
        if (chargeTimer >= minion1ChargeTime)
        {
            myAudioSource.PlayOneShot(chargedAudio, 0.6f);
            chargedEffect.SetActive(true);
            ShowMinionLv1Model(hit.point);
        }
    }

    /// <summary>
    /// Stage 2 also moves the first preview; crossing minion2ChargeTime replaces it with the second
    /// preview.
    /// </summary>
    void ChargingMinionLv1ToLv2()
    {
        chargeTimer += Time.deltaTime;
        SetChargingLv2Scale();
        MinionLv1ModelFollowCursor(hit.point);
        if (chargeTimer >= minion2ChargeTime)
        {
            myAudioSource.PlayOneShot(chargedAudio, 0.8f);
            chargedEffect.SetActive(true);
            ShowMinionLv2Model(hit.point);
        }
    }

    /// <summary>
    /// Stage 3 likewise swaps the second preview for the third at minion3ChargeTime, at full
    /// volume.
    /// </summary>
    void ChargingMinionLv2ToLv3()
    {
        chargeTimer += Time.deltaTime;
        SetChargingLv3Scale();
        MinionLv2ModelFollowCursor(hit.point);
        if (chargeTimer >= minion3ChargeTime)
        {
            myAudioSource.PlayOneShot(chargedAudio, 1f);
            chargedEffect.SetActive(true);
            ShowMinionLv3Model(hit.point);
        }
    }

    /// <summary>
    /// Scale runs from minimum to maximum size by chargeTimer over the stage threshold; with sizes
    /// 1 to 2 and a 1 s threshold, 0.5 s gives 1.5.
    /// </summary>
    void SetChargingLv1Scale()
    {
        float pct = chargeTimer / minion1ChargeTime;
        float scaleSet = charging1MinSize + ((charging1MaxSize - charging1MinSize) * pct);
        chargingEffect.localScale = new Vector3(scaleSet, scaleSet, scaleSet);
    }

    /// <summary>
    /// The fraction is measured from zero rather than the start of the stage, so stage 2 begins at
    /// 1/2.25, about 0.44 of its range: with sizes 1 to 3 the effect starts near 1.89.
    /// </summary>
    void SetChargingLv2Scale()
    {
        float pct = chargeTimer / minion2ChargeTime;
        float scaleSet = charging2MinSize + ((charging2MaxSize - charging2MinSize) * pct);
        chargingEffect.localScale = new Vector3(scaleSet, scaleSet, scaleSet);
    }

    /// <summary>
    /// Stage 3 likewise begins at 2.25/3.75, which is 0.6 of its range.
    /// </summary>
    void SetChargingLv3Scale()
    {
        float pct = chargeTimer / minion3ChargeTime;
        float scaleSet = charging3MinSize + ((charging3MaxSize - charging3MinSize) * pct);
        chargingEffect.localScale = new Vector3(scaleSet, scaleSet, scaleSet);
    }

    /// <summary>
    /// Creates the first preview straight from the prefab, not from the pool, at the cursor's x and
    /// z.
    /// </summary>
    void ShowMinionLv1Model(Vector3 _cursorPos)
    {
        tempMinionLv1 = Instantiate(minion1Prefab);
        tempMinionLv1Renderer = tempMinionLv1.GetComponent<MinionBehaviourN>().GetMyRenderer();
        tempMinionLv1.transform.position = new Vector3(_cursorPos.x, tempMinionLv1.transform.position.y, _cursorPos.z);
        tempMinionLv1.SetActive(true);
    }

    /// <summary>
    /// Destroys the first preview before making the second; the first renderer field is left
    /// assigned.
    /// </summary>
    void ShowMinionLv2Model(Vector3 _cursorPos)
    {
        Destroy(tempMinionLv1);
        tempMinionLv2 = Instantiate(minion2Prefab);
        tempMinionLv2Renderer = tempMinionLv2.GetComponent<MinionBehaviourN>().GetMyRenderer();
        tempMinionLv2.transform.position = new Vector3(_cursorPos.x, tempMinionLv2.transform.position.y, _cursorPos.z);
        tempMinionLv2.SetActive(true);
    }

    void ShowMinionLv3Model(Vector3 _cursorPos)
    {
        Destroy(tempMinionLv2);
        tempMinionLv3 = Instantiate(minion3Prefab);
        tempMinionLv3Renderer = tempMinionLv3.GetComponent<MinionBehaviourN>().GetMyRenderer();
        tempMinionLv3.transform.position = new Vector3(_cursorPos.x, tempMinionLv3.transform.position.y, _cursorPos.z);
        tempMinionLv3.SetActive(true);
    }

    /// <summary>
    /// Moves whichever preview matches the elapsed time; at or below minion1ChargeTime there is
    /// none to move.
    /// </summary>
    void MinionModelFollowCursor(Vector3 _cursorPos)
    {
        if (chargeTimer > minion1ChargeTime)
        {
            if (chargeTimer < minion2ChargeTime)
            {
                tempMinionLv1.transform.position = new Vector3(_cursorPos.x, tempMinionLv1.transform.position.y, _cursorPos.z);
            }
            else
            {
                if (chargeTimer < minion3ChargeTime)
                {
                    tempMinionLv2.transform.position = new Vector3(_cursorPos.x, tempMinionLv2.transform.position.y, _cursorPos.z);
                }
                else
                {
                    tempMinionLv3.transform.position = new Vector3(_cursorPos.x, tempMinionLv3.transform.position.y, _cursorPos.z);
                }
            }
        }
    }

    void MinionLv1ModelFollowCursor(Vector3 _cursorPos)
    {
        tempMinionLv1.transform.position = new Vector3(_cursorPos.x, tempMinionLv1.transform.position.y, _cursorPos.z);
    }

    void MinionLv2ModelFollowCursor(Vector3 _cursorPos)
    {
        tempMinionLv2.transform.position = new Vector3(_cursorPos.x, tempMinionLv2.transform.position.y, _cursorPos.z);
    }

    void MinionLv3ModelFollowCursor(Vector3 _cursorPos)
    {
        tempMinionLv3.transform.position = new Vector3(_cursorPos.x, tempMinionLv3.transform.position.y, _cursorPos.z);
    }

    /// <summary>
    /// Restores the original colour on the first preview renderer that still compares as non-null,
    /// checking stage 1, then 2, then 3; Unity's overloaded null check reports a destroyed renderer
    /// as null.
    /// </summary>
    void ChangeModelColorNormal()
    {
        if (tempMinionLv1Renderer != null)
        {
            tempMinionLv1Renderer.material.color = minionLv1MaterialColor;
        }
        else
        {
            if (tempMinionLv2Renderer != null)
            {
                tempMinionLv2Renderer.material.color = minionLv2MaterialColor;
            }
            else
            {
                if (tempMinionLv3Renderer != null)
                {
                    tempMinionLv3Renderer.material.color = minionLv3MaterialColor;
                }
            }
        }
    }

    /// <summary>
    /// Same order as ChangeModelColorNormal, tinting the preview red.
    /// </summary>
    void ChangeModelColorRed()
    {
        if (tempMinionLv1Renderer != null)
        {
            tempMinionLv1Renderer.material.color = Color.red;
        }
        else
        {
            if (tempMinionLv2Renderer != null)
            {
                tempMinionLv2Renderer.material.color = Color.red;
            }
            else
            {
                if (tempMinionLv3Renderer != null)
                {
                    tempMinionLv3Renderer.material.color = Color.red;
                }
            }
        }
    }

    /// <summary>
    /// Releases the first track: hides the effect and, if more than minion1ChargeTime was held,
    /// spawns the reached stage's preview, then resets the timer. Previews and troops here are new
    /// instances, not pool entries, and are not passed to AddNewEnemy.
    /// </summary>
    void SpawnChargedMinion()
    {
        if (chargeTimer > 0)
        {
            chargingEffect.gameObject.SetActive(false);
            if (chargeTimer > minion1ChargeTime)
            {
                if (chargeTimer < minion2ChargeTime)
                {
                    MinionBehaviourN minion = tempMinionLv1.GetComponent<MinionBehaviourN>();
                    if(minion.TroopCount() == 0)
                    {
                        minion.Spawned();
                        tempMinionLv1 = null;
                    }
                    else
                    {
                        // Same 7 percent troop roll and 3-unit spacing as the pooled spawns, but
                        // each troop is a new instance of the prefab.
                        float troopChance = Random.Range(0f, 100f);
                        if (troopChance <= 7)
                        {
                            for (int i = 0; i < minion.TroopCount(); i++)
                            {
                                GameObject temp = Instantiate(minion1Prefab);
                                temp.transform.position = new Vector3(tempMinionLv1.transform.position.x - ((i+1) * 3), temp.transform.position.y, tempMinionLv1.transform.position.z);
                                temp.SetActive(true);
                                temp.GetComponent<MinionBehaviourN>().Spawned();
                            }
                        }
                        minion.Spawned();
                        tempMinionLv1 = null;
                    }
                }
                else
                {
                    if (chargeTimer < minion3ChargeTime)
                    {
                        MinionBehaviourN minion = tempMinionLv2.GetComponent<MinionBehaviourN>();
                        if (minion.TroopCount() == 0)
                        {
                            minion.Spawned();
                            tempMinionLv2 = null;
                        }
                        else
                        {
                            float troopChance = Random.Range(0f, 100f);
                            if (troopChance <= 7)
                            {
                                for (int i = 0; i < minion.TroopCount(); i++)
                                {
                                    GameObject temp = Instantiate(minion2Prefab);
                                    temp.transform.position = new Vector3(tempMinionLv2.transform.position.x - ((i + 1) * 3), temp.transform.position.y, tempMinionLv2.transform.position.z);
                                    temp.SetActive(true);
                                    temp.GetComponent<MinionBehaviourN>().Spawned();
                                }
                            }
                            minion.Spawned();
                            tempMinionLv2 = null;
                        }
                    }
                    else
                    {
                        MinionBehaviourN minion = tempMinionLv3.GetComponent<MinionBehaviourN>();
                        if (minion.TroopCount() == 0)
                        {
                            minion.Spawned();
                            tempMinionLv3 = null;
                        }
                        else
                        {
                            float troopChance = Random.Range(0f, 100f);
                            if (troopChance <= 7)
                            {
                                for (int i = 0; i < minion.TroopCount(); i++)
                                {
                                    GameObject temp = Instantiate(minion3Prefab);
                                    temp.transform.position = new Vector3(tempMinionLv3.transform.position.x - ((i + 1) * 3), temp.transform.position.y, tempMinionLv3.transform.position.z);
                                    temp.SetActive(true);
                                    temp.GetComponent<MinionBehaviourN>().Spawned();
                                }
                            }
                            minion.Spawned();
                            tempMinionLv3 = null;
                        }
                    }
                }
            }
            chargeTimer = 0;
        }
    }

    /// <summary>
    /// Cancels the first track: destroys the current preview, if any, and resets the timer.
    /// </summary>
    void DespawnChargedMinion()
    {
        if (chargeTimer > 0)
        {
            chargingEffect.gameObject.SetActive(false);
            if (chargeTimer > minion1ChargeTime)
            {
                if (chargeTimer < minion2ChargeTime)
                {
                    Destroy(tempMinionLv1);
                    tempMinionLv1 = null;
                }
                else
                {
                    if (chargeTimer < minion3ChargeTime)
                    {
                        Destroy(tempMinionLv2);
                        tempMinionLv2 = null;
                    }
                    else
                    {
                        Destroy(tempMinionLv3);
                        tempMinionLv3 = null;
                    }
                }
            }
            chargeTimer = 0;
        }
    }

    /// <summary>
    /// Second hold-to-charge track with the same stages and thresholds as ChargingMinion, driven by
    /// chargeTimer2, hit2 and the second effect objects.
    /// </summary>
    void ChargingMinion2()
    {
        if (!chargingEffect2.gameObject.activeInHierarchy)
        {
            chargingEffect2.gameObject.SetActive(true);
            ChangeModel2ColorNormal();
        }

        if (chargeTimer2 < minion1ChargeTime)
        {
            ChargingMinion2Lv0ToLv1();
        }
        else if (chargeTimer2 < minion2ChargeTime)
        {
            ChargingMinion2Lv1ToLv2();
        }
        else if (chargeTimer2 < minion3ChargeTime)
        {
            ChargingMinion2Lv2ToLv3();
        }
        else
        {
            Minion2Lv3ModelFollowCursor(hit2.point);
        }
    }

    /// <summary>
    /// Colour restore for the second track's previews, in stage order.
    /// </summary>
    void ChangeModel2ColorNormal()
    {
        if (tempMinion2Lv1Renderer != null)
        {
            tempMinion2Lv1Renderer.material.color = minion2Lv1MaterialColor;
        }
        else
        {
            if (tempMinion2Lv2Renderer != null)
            {
                tempMinion2Lv2Renderer.material.color = minion2Lv2MaterialColor;
            }
            else
            {
                if (tempMinion2Lv3Renderer != null)
                {
                    tempMinion2Lv3Renderer.material.color = minion2Lv3MaterialColor;
                }
            }
        }
    }

    /// <summary>
    /// Red tint for the second track's previews, in stage order.
    /// </summary>
    void ChangeModel2ColorRed()
    {
        if (tempMinion2Lv1Renderer != null)
        {
            tempMinion2Lv1Renderer.material.color = Color.red;
        }
        else
        {
            if (tempMinion2Lv2Renderer != null)
            {
                tempMinion2Lv2Renderer.material.color = Color.red;
            }
            else
            {
                if (tempMinion2Lv3Renderer != null)
                {
                    tempMinion2Lv3Renderer.material.color = Color.red;
                }
            }
        }
    }

    /// <summary>
    /// Stage 1 of the second track; the later stages below mirror the first track's.
    /// </summary>
    void ChargingMinion2Lv0ToLv1()
    {
        chargeTimer2 += Time.deltaTime;
        SetCharging2Lv1Scale();
        if (chargeTimer2 >= minion1ChargeTime)
        {
            myAudioSource.PlayOneShot(chargedAudio, 0.6f);
            chargedEffect2.SetActive(true);
            ShowMinion2Lv1Model(hit2.point);
        }
    }

    void ChargingMinion2Lv1ToLv2()
    {
        chargeTimer2 += Time.deltaTime;
        SetCharging2Lv2Scale();
        Minion2Lv1ModelFollowCursor(hit2.point);
        if (chargeTimer2 >= minion2ChargeTime)
        {
            myAudioSource.PlayOneShot(chargedAudio, 0.8f);
            chargedEffect2.SetActive(true);
            ShowMinion2Lv2Model(hit2.point);
        }
    }

    void ChargingMinion2Lv2ToLv3()
    {
        chargeTimer2 += Time.deltaTime;
        SetCharging2Lv3Scale();
        Minion2Lv2ModelFollowCursor(hit2.point);
        if (chargeTimer2 >= minion3ChargeTime)
        {
            myAudioSource.PlayOneShot(chargedAudio, 1f);
            chargedEffect2.SetActive(true);
            ShowMinion2Lv3Model(hit2.point);
        }
    }

    /// <summary>
    /// Uses the same sizes as the first track's scales.
    /// </summary>
    void SetCharging2Lv1Scale()
    {
        float pct = chargeTimer2 / minion1ChargeTime;
        float scaleSet = charging1MinSize + ((charging1MaxSize - charging1MinSize) * pct);
        chargingEffect2.localScale = new Vector3(scaleSet, scaleSet, scaleSet);
    }

    void SetCharging2Lv2Scale()
    {
        float pct = chargeTimer2 / minion2ChargeTime;
        float scaleSet = charging2MinSize + ((charging2MaxSize - charging2MinSize) * pct);
        chargingEffect2.localScale = new Vector3(scaleSet, scaleSet, scaleSet);
    }

    void SetCharging2Lv3Scale()
    {
        float pct = chargeTimer2 / minion3ChargeTime;
        float scaleSet = charging3MinSize + ((charging3MaxSize - charging3MinSize) * pct);
        chargingEffect2.localScale = new Vector3(scaleSet, scaleSet, scaleSet);
    }

    /// <summary>
    /// Second-track previews, created from the same three prefabs.
    /// </summary>
    void ShowMinion2Lv1Model(Vector3 _cursorPos)
    {
        tempMinion2Lv1 = Instantiate(minion1Prefab);
        tempMinion2Lv1Renderer = tempMinion2Lv1.GetComponent<MinionBehaviourN>().GetMyRenderer();
        tempMinion2Lv1.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv1.transform.position.y, _cursorPos.z);
        tempMinion2Lv1.SetActive(true);
    }

    void ShowMinion2Lv2Model(Vector3 _cursorPos)
    {
        Destroy(tempMinion2Lv1);
        tempMinion2Lv2 = Instantiate(minion2Prefab);
        tempMinion2Lv2Renderer = tempMinion2Lv2.GetComponent<MinionBehaviourN>().GetMyRenderer();
        tempMinion2Lv2.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv2.transform.position.y, _cursorPos.z);
        tempMinion2Lv2.SetActive(true);
    }

    void ShowMinion2Lv3Model(Vector3 _cursorPos)
    {
        Destroy(tempMinion2Lv2);
        tempMinion2Lv3 = Instantiate(minion3Prefab);
        tempMinion2Lv3Renderer = tempMinion2Lv3.GetComponent<MinionBehaviourN>().GetMyRenderer();
        tempMinion2Lv3.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv3.transform.position.y, _cursorPos.z);
        tempMinion2Lv3.SetActive(true);
    }

    /// <summary>
    /// Moves the second-track preview that matches chargeTimer2.
    /// </summary>
    void MinionModel2FollowCursor(Vector3 _cursorPos)
    {
        if (chargeTimer2 > minion1ChargeTime)
        {
            if (chargeTimer2 < minion2ChargeTime)
            {
                tempMinion2Lv1.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv1.transform.position.y, _cursorPos.z);
            }
            else
            {
                if (chargeTimer2 < minion3ChargeTime)
                {
                    tempMinion2Lv2.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv2.transform.position.y, _cursorPos.z);
                }
                else
                {
                    tempMinion2Lv3.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv3.transform.position.y, _cursorPos.z);
                }
            }
        }
    }

    void Minion2Lv1ModelFollowCursor(Vector3 _cursorPos)
    {
        tempMinion2Lv1.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv1.transform.position.y, _cursorPos.z);
    }

    void Minion2Lv2ModelFollowCursor(Vector3 _cursorPos)
    {
        tempMinion2Lv2.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv2.transform.position.y, _cursorPos.z);
    }

    void Minion2Lv3ModelFollowCursor(Vector3 _cursorPos)
    {
        tempMinion2Lv3.transform.position = new Vector3(_cursorPos.x, tempMinion2Lv3.transform.position.y, _cursorPos.z);
    }

    /// <summary>
    /// Release for the second track, following the same rules as SpawnChargedMinion.
    /// </summary>
    void SpawnChargedMinion2()
    {
        if (chargeTimer2 > 0)
        {
            chargingEffect2.gameObject.SetActive(false);
            if (chargeTimer2 > minion1ChargeTime)
            {
                if (chargeTimer2 < minion2ChargeTime)
                {
                    MinionBehaviourN minion = tempMinion2Lv1.GetComponent<MinionBehaviourN>();
                    if(minion.TroopCount() == 0)
                    {
                        minion.Spawned();
                        tempMinion2Lv1 = null;
                    }
                    else
                    {
                        float troopChance = Random.Range(0f, 100f);
                        if (troopChance <= 7)
                        {
                            for (int i = 0; i < minion.TroopCount(); i++)
                            {
                                GameObject temp =  Instantiate(minion1Prefab);
                                temp.transform.position = new Vector3(tempMinion2Lv1.transform.position.x - ((i+1) * 3), temp.transform.position.y, tempMinion2Lv1.transform.position.z);
                                temp.SetActive(true);
                                temp.GetComponent<MinionBehaviourN>().Spawned();
                            }
                        }
                        minion.Spawned();
                        tempMinion2Lv1 = null;
                    }
                }
                else
                {
                    if (chargeTimer2 < minion3ChargeTime)
                    {
                        MinionBehaviourN minion = tempMinion2Lv2.GetComponent<MinionBehaviourN>();
                        if (minion.TroopCount() == 0)
                        {
                            minion.Spawned();
                            tempMinion2Lv2 = null;
                        }
                        else
                        {
                            float troopChance = Random.Range(0f, 100f);
                            if (troopChance <= 7)
                            {
                                for (int i = 0; i < minion.TroopCount(); i++)
                                {
                                    GameObject temp = Instantiate(minion2Prefab);
                                    temp.transform.position = new Vector3(tempMinion2Lv2.transform.position.x - ((i + 1) * 3), temp.transform.position.y, tempMinion2Lv2.transform.position.z);
                                    temp.SetActive(true);
                                    temp.GetComponent<MinionBehaviourN>().Spawned();
                                }
                            }
                            minion.Spawned();
                            tempMinion2Lv2 = null;
                        }
                    }
                    else
                    {
                        MinionBehaviourN minion = tempMinion2Lv3.GetComponent<MinionBehaviourN>();
                        if (minion.TroopCount() == 0)
                        {
                            minion.Spawned();
                            tempMinion2Lv3 = null;
                        }
                        else
                        {
                            float troopChance = Random.Range(0f, 100f);
                            if (troopChance <= 7)
                            {
                                for (int i = 0; i < minion.TroopCount(); i++)
                                {
                                    GameObject temp = Instantiate(minion3Prefab);
                                    temp.transform.position = new Vector3(tempMinion2Lv3.transform.position.x - ((i + 1) * 3), temp.transform.position.y, tempMinion2Lv3.transform.position.z);
                                    temp.SetActive(true);
                                    temp.GetComponent<MinionBehaviourN>().Spawned();
                                }
                            }
                            minion.Spawned();
                            tempMinion2Lv3 = null;
                        }
                    }
                }
            }
            chargeTimer2 = 0;
        }
    }

    /// <summary>
    /// Cancel for the second track, following the same rules as DespawnChargedMinion.
    /// </summary>
    void DespawnChargedMinion2()
    {
        if (chargeTimer2 > 0)
        {
            chargingEffect2.gameObject.SetActive(false);
            if (chargeTimer2 > minion1ChargeTime)
            {
                if (chargeTimer2 < minion2ChargeTime)
                {
                    Destroy(tempMinion2Lv1);
                    tempMinion2Lv1 = null;
                }
                else
                {
                    if (chargeTimer2 < minion3ChargeTime)
                    {
                        Destroy(tempMinion2Lv2);
                        tempMinion2Lv2 = null;
                    }
                    else
                    {
                        Destroy(tempMinion2Lv3);
                        tempMinion2Lv3 = null;
                    }
                }
            }
            chargeTimer2 = 0;
        }
    }

    /// <summary>
    /// Adds a shot target; adding the same transform twice keeps two entries.
    /// </summary>
    public void AddNewEnemy(Transform _newEnemy)
    {
        enemies.Add(_newEnemy);
    }

    /// <summary>
    /// Removes the first matching entry; a transform not in the list leaves it unchanged.
    /// </summary>
    public void RemoveDeadEnemy(Transform _deadEnemy)
    {
        enemies.Remove(_deadEnemy);
    }

    /// <summary>
    /// Button entry for skills 0 and 1. Nothing happens while the support skill is active, for slot
    /// 1 below summoner level 5, during cooldown, or with too little mana; otherwise mana is spent,
    /// the cooldown starts and CastSkillCorou plays the skill.
    /// </summary>
    public void CastSkill(int _skillIndex)
    {
        if (allySupportBehaviour.GetSupportSkillActived())
        {
            return;
        }
        if (_skillIndex == 1 && summonerChosen.level < 5)
        {
            return;
        }

        if (!skillOnCooldown[_skillIndex] && activeSkills[_skillIndex].GetCurrentManaCost() <= summoner.GetCurrentMana())
        {
            summoner.UseMana(activeSkills[_skillIndex].GetCurrentManaCost());
            SkillCooldown(_skillIndex);
            StartCoroutine(CastSkillCorou(_skillIndex));

            // Plays every clip whose asset name equals the summoner id; none play if no name
            // matches.
            for (int i = 0; i < skillSound.Length; i++)
            {
                if (skillSound[i].name.Equals(summonerChosen.id))
                {
                    myAudioSource.PlayOneShot(skillSound[i]);
                }
            }
        }
    }

    /// <summary>
    /// Starts a cooldown at the skill's full duration; Update counts it down and frees the slot.
    /// </summary>
    void SkillCooldown(int _skillIndex)
    {
        skillCooldownFilings[_skillIndex].fillAmount = 1;
        skillOnCooldown[_skillIndex] = true;
        skillTimers[_skillIndex] = activeSkills[_skillIndex].cooldown;
    }

    /// <summary>
    /// Freezes game time for 0.75 real seconds while the cast animation shows, resumes at 1.1
    /// speed, plays skill1 or skill2, and after 0.5 scaled seconds releases the skill's objects by
    /// type.
    /// </summary>
    IEnumerator CastSkillCorou(int _index)
    {
        Time.timeScale = 0f;
        castSkillAnim.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(0.75f);
        Time.timeScale = 1.1f;
        castSkillAnim.gameObject.SetActive(false);

        summonerAnim.Play("skill"+(_index + 1));
        yield return new WaitForSeconds(0.5f);

        switch (activeSkills[_index].type)
        {
            case SkillTypeN.projectile:
                // Targets: in the arena, the boss if alive. Otherwise, with exactly two
                // sub-bosses, the living ones, or the main boss once both are dead; with any other
                // count, only the main boss.
                List<Transform> bossTransforms = new List<Transform>();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    if (!enemyArenaBoss.IsDead())
                    {
                        bossTransforms.Add(enemyArenaBoss.transform);
                    }
                }
                else
                {
                    if (enemySubBoss.Length == 2)
                    {
                        if (enemySubBoss[0].IsDead() && enemySubBoss[1].IsDead())
                        {
                            if (!enemyboss.IsDead())
                            {
                                bossTransforms.Add(enemyboss.transform);
                            }
                        }
                        else
                        {
                            if (!enemySubBoss[0].IsDead())
                            {
                                bossTransforms.Add(enemySubBoss[0].transform);
                            }
                            if (!enemySubBoss[1].IsDead())
                            {
                                bossTransforms.Add(enemySubBoss[1].transform);
                            }
                        }
                    }
                    else if (!enemyboss.IsDead())
                    {
                        bossTransforms.Add(enemyboss.transform);
                    }
                }
                // surviveCount keeps the first target count for batching, even as the list shrinks
                // and refills.
                int surviveCount = bossTransforms.Count;

                for (int i = 0; i < activeSkillsPooled[_index].Count; i++)
                {
                    // Each projectile takes a random target and removes it, and the list is
                    // rebuilt when empty, so targets are used in rounds: with two living
                    // sub-bosses and six projectiles each is hit three times.
                    int randomTarget = Random.Range(0, bossTransforms.Count);
                    activeSkillsPooled[_index][i].GetComponent<SkillProjectileBehaviour>().SetTarget(bossTransforms[randomTarget].transform);
                    // Direct-hit projectiles start at their target; others start at the summoner's
                    // body.
                    if (activeSkills[_index].projectileDirectHit)
                    {
                        activeSkillsPooled[_index][i].transform.position = bossTransforms[randomTarget].transform.position;
                    }
                    else
                    {
                        activeSkillsPooled[_index][i].transform.position = summoner.GetBodyMidPos();
                    }
                    bossTransforms.RemoveAt(randomTarget);
                    if (bossTransforms.Count == 0)
                    {
                        if (ArenaEnemyBehaviour.instance != null)
                        {
                            if (!enemyArenaBoss.IsDead())
                            {
                                bossTransforms.Add(enemyArenaBoss.transform);
                            }
                        }
                        else
                        {
                            if (enemySubBoss.Length == 2)
                            {
                                if (enemySubBoss[0].IsDead() && enemySubBoss[1].IsDead())
                                {
                                    Debug.Log("GG");
                                    if (!enemyboss.IsDead())
                                    {
                                        bossTransforms.Add(enemyboss.transform);
                                    }
                                }
                                else
                                {
                                    Debug.Log("OI");
                                    if (!enemySubBoss[0].IsDead())
                                    {
                                        bossTransforms.Add(enemySubBoss[0].transform);
                                    }
                                    if (!enemySubBoss[1].IsDead())
                                    {
                                        bossTransforms.Add(enemySubBoss[1].transform);
                                    }
                                }
                            }
                            else if (!enemyboss.IsDead())
                            {
                                bossTransforms.Add(enemyboss.transform);
                            }
                        }
                    }

                    activeSkillsPooled[_index][i].SetActive(true);

                    // A batch pause follows every surviveCount projectiles: with a count of 2,
                    // after the second, fourth and sixth. normalDelay adds a pause after each
                    // projectile.
                    if ((i + 1) % surviveCount == 0 && activeSkills[_index].batchDelay > 0)
                    {
                        yield return new WaitForSeconds(activeSkills[_index].batchDelay);
                    }
                    if (activeSkills[_index].normalDelay > 0)
                    {
                        yield return new WaitForSeconds(activeSkills[_index].normalDelay);
                    }
                }
                break;

            case SkillTypeN.aoe:
                for (int i = 0; i < activeSkillsPooled[_index].Count; i++)
                {
                    // AoE objects are placed at the world origin and released one by one.
                    activeSkillsPooled[_index][i].transform.position = Vector3.zero;
                    activeSkillsPooled[_index][i].SetActive(true);

                    if (activeSkills[_index].normalDelay > 0)
                    {
                        yield return new WaitForSeconds(activeSkills[_index].normalDelay);
                    }
                }
                break;

            case SkillTypeN.buff:
                // Buff skills use their single object at the summoner's body.
                activeSkillsPooled[_index][0].transform.position = summoner.GetBodyMidPos();
                activeSkillsPooled[_index][0].SetActive(true);
                break;

            case SkillTypeN.spawn:
                // Spawn skills place their single minion with the same offset rule as
                // SpawnLv1Minion and register it with whichever boss is present.
                myAudioSource.PlayOneShot(spawnAudio, 0.6f);
                summonerAnim.Play("spawn", 0, 0f);
                MinionBehaviourN inactiveMinion = activeSkillsPooled[_index][0].GetComponent<MinionBehaviourN>();
                Vector2 randomCircle = (new Vector2(-5, 3)) + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));

                if (randomCircle.x > -3 && randomCircle.x < 0)
                {
                    randomCircle.x = -3;
                }
                if (randomCircle.x > 0 && randomCircle.x < 3)
                {
                    randomCircle.x = 3;
                }
                inactiveMinion.transform.position = new Vector3(spawnPoint.position.x + randomCircle.x, inactiveMinion.transform.position.y, spawnPoint.position.z + randomCircle.y);
                inactiveMinion.gameObject.SetActive(true);
                inactiveMinion.Spawned();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                break;
        }
    }

    /// <summary>
    /// Public variant taking the animator and skill arrays from its caller; these parameters hide
    /// the fields of the same names, while bosses, summoner, spawnPoint and audio still come from
    /// this component. It waits 1.5 real seconds without freezing time and always plays skill1.
    /// </summary>
    public IEnumerator CastSkillCorou(int _index, Animator summonerAnim2, SkillN[] activeSkills, List<GameObject>[] activeSkillsPooled)
    {
        yield return new WaitForSecondsRealtime(1.5f);
        summonerAnim2.Play("skill1");
        yield return new WaitForSeconds(0.5f);

        switch (activeSkills[_index].type)
        {
            case SkillTypeN.projectile:
                List<Transform> bossTransforms = new List<Transform>();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    if (!enemyArenaBoss.IsDead())
                    {
                        bossTransforms.Add(enemyArenaBoss.transform);
                    }
                }
                else
                {
                    // Here the target list holds the main boss and both sub-bosses together,
                    // whichever are alive, with no staging.
                    if (!enemyboss.IsDead())
                    {
                        bossTransforms.Add(enemyboss.transform);
                    }
                    if (enemySubBoss.Length == 2)
                    {
                        if (!enemySubBoss[0].IsDead())
                        {
                            bossTransforms.Add(enemySubBoss[0].transform);
                        }
                        if (!enemySubBoss[1].IsDead())
                        {
                            bossTransforms.Add(enemySubBoss[1].transform);
                        }
                    }
                }

                int surviveCount = bossTransforms.Count;

                for (int i = 0; i < activeSkillsPooled[_index].Count; i++)
                {
                    int randomTarget = Random.Range(0, bossTransforms.Count);
                    activeSkillsPooled[_index][i].GetComponent<SkillProjectileBehaviour>().SetTarget(bossTransforms[randomTarget].transform);
                    if (activeSkills[_index].projectileDirectHit)
                    {
                        activeSkillsPooled[_index][i].transform.position = bossTransforms[randomTarget].transform.position;
                    }
                    else
                    {
                        activeSkillsPooled[_index][i].transform.position = summoner.GetBodyMidPos();
                    }
                    bossTransforms.RemoveAt(randomTarget);
                    if (bossTransforms.Count == 0)
                    {
                        if (ArenaEnemyBehaviour.instance != null)
                        {
                            if (!enemyArenaBoss.IsDead())
                            {
                                bossTransforms.Add(enemyArenaBoss.transform);
                            }
                        }
                        else
                        {
                            if (!enemyboss.IsDead())
                            {
                                bossTransforms.Add(enemyboss.transform);
                            }
                            if (enemySubBoss.Length == 2)
                            {
                                if (!enemySubBoss[0].IsDead())
                                {
                                    bossTransforms.Add(enemySubBoss[0].transform);
                                }
                                if (!enemySubBoss[1].IsDead())
                                {
                                    bossTransforms.Add(enemySubBoss[1].transform);
                                }
                            }
                        }
                    }

                    activeSkillsPooled[_index][i].SetActive(true);

                    if ((i + 1) % surviveCount == 0 && activeSkills[_index].batchDelay > 0)
                    {
                        yield return new WaitForSeconds(activeSkills[_index].batchDelay);
                    }
                    if (activeSkills[_index].normalDelay > 0)
                    {
                        yield return new WaitForSeconds(activeSkills[_index].normalDelay);
                    }
                }
                break;

            case SkillTypeN.aoe:
                for (int i = 0; i < activeSkillsPooled[_index].Count; i++)
                {
                    activeSkillsPooled[_index][i].transform.position = Vector3.zero;
                    activeSkillsPooled[_index][i].SetActive(true);

                    if (activeSkills[_index].normalDelay > 0)
                    {
                        yield return new WaitForSeconds(activeSkills[_index].normalDelay);
                    }
                }
                break;

            case SkillTypeN.buff:
                activeSkillsPooled[_index][0].transform.position = summoner.GetBodyMidPos();
                activeSkillsPooled[_index][0].SetActive(true);
                break;

            case SkillTypeN.spawn:
                myAudioSource.PlayOneShot(spawnAudio, 0.6f);
                summonerAnim2.Play("spawn", 0, 0f);
                MinionBehaviourN inactiveMinion = activeSkillsPooled[_index][0].GetComponent<MinionBehaviourN>();
                Vector2 randomCircle = (new Vector2(-5, 3)) + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));

                if (randomCircle.x > -3 && randomCircle.x < 0)
                {
                    randomCircle.x = -3;
                }
                if (randomCircle.x > 0 && randomCircle.x < 3)
                {
                    randomCircle.x = 3;
                }
                inactiveMinion.transform.position = new Vector3(spawnPoint.position.x + randomCircle.x, inactiveMinion.transform.position.y, spawnPoint.position.z + randomCircle.y);
                inactiveMinion.gameObject.SetActive(true);
                inactiveMinion.Spawned();
                if (ArenaEnemyBehaviour.instance != null)
                {
                    ArenaEnemyBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                else
                {
                    EnemyBossBehaviour.instance.AddNewEnemy(inactiveMinion.transform);
                }
                break;
        }
    }

    /// <summary>
    /// Support overlays show the remaining fraction: current 3 of max 10 gives 0.7 for the first,
    /// and of max 5 gives 0.4 for the second. The float cast keeps the division fractional.
    /// </summary>
    public void UpdateSupportUi(int _currentCharge, int _maxCharge1, int _maxCharge2)
    {
        supportCooldowns[0].fillAmount = 1f - (_currentCharge / (float)_maxCharge1);
        supportCooldowns[1].fillAmount = 1f - (_currentCharge / (float)_maxCharge2);
    }

    private void StartQuickSpawn()
    {
        quickSpawnTimer = 0f;
    }

    /// <summary>
    /// True while the window opened by the last selection is still running.
    /// </summary>
    private bool QuickSpawnAvailable()
    {
        if (quickSpawnTimer < quickSpawnWindow)
        {
            return true;
        }
        return false;
    }

    private void ResetQuickSpawn()
    {
        quickSpawnTimer = 0f;
    }
}
