/*
 * Turns held touches into minion summons and fires the player's projectiles at enemies or bosses.
 * Start copies the chosen summoner's three minion slots into parallel arrays and registers minion
 * and projectile pools. Update then tracks up to two touch pointers: it adds up hold time and
 * moves each pointer through stages 0 to 3, which drive the charge ring, the slot icons and a
 * preview model. When a touch ends, ReleaseTouch reads the stage reached, resets that pointer and,
 * if asked, spends mana to spawn the matching minion aimed at a boss picked by screen side.
 * SpawnProjectile picks the nearest live enemy and plays the attack animation; ShootProjectile
 * later launches one shot or a burst at that enemy or at a boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State comes in two shapes: arrays of length 2 indexed by touch pointer id, and arrays of length
/// 3 indexed by minion slot. The per-touch inspector arrays need at least two entries, and each
/// indicator array needs at least three.
/// </summary>
public class MinionSpawner : MonoBehaviour
{
    #region Variable
    /// <summary>
    /// When set, Start leaves spawning and shooting disabled, uses summoner 0 and unlocks only slot
    /// 0. ReleaseTouch then routes summons through the tutorial manager.
    /// </summary>
    [SerializeField] public bool isTutorial;

    /// <summary>
    /// Passed with the world summon position to UsefulFunction.WorldPosToCanvasPos, so the charge
    /// ring is placed on the canvas under the finger.
    /// </summary>
    [SerializeField] Vector2 canvasReferenceResolution = new Vector2(720, 1280);
    /// <summary>
    /// Seconds the full-charge flash stays visible in IEnFlashCircle before its object and animator
    /// are turned off again.
    /// </summary>
    [SerializeField] float fullChargeFxDisableTime = 0.5f;

    [Header("Spawn Config")]
    [SerializeField] float minionYPosOffset;

    /// <summary>
    /// Per-touch objects: circleHolder follows the finger, circle is the ring rotated from 0 to 90
    /// degrees across stages, and fxTrans is the ring whose scale shows progress inside the current
    /// stage.
    /// </summary>
    [SerializeField] RectTransform[] circleHolder;
    [SerializeField] RectTransform[] circle;
    [SerializeField] RectTransform[] fxTrans;
    /// <summary>
    /// minionIndicator1 belongs to touch 0 and minionIndicator2 to touch 1, with one icon per
    /// minion slot. summonCircle is indexed by the selected summoner's world value.
    /// </summary>
    [SerializeField] GameObject[] minionIndicator1, minionIndicator2, summonCircle;
    /// <summary>
    /// Scale fxTrans reaches at the end of each stage; progress interpolates linearly from
    /// startingCircleScale up to this value.
    /// </summary>
    [SerializeField] float circleMaxchargeScale;
    [SerializeField] Animator[] fullChargeFx;
    [SerializeField] AudioClip barChargedSound;
    /// <summary>
    /// One preview per touch. It appears when stage 1 is reached and switches model only when the
    /// next slot is unlocked.
    /// </summary>
    [SerializeField] PreSpawnMinionBehaviour[] preSpawnMinion;
    [SerializeField] Text[] minionNameText;
    [SerializeField] AudioClip noManaSound;

    /// <summary>
    /// Per-slot data copied from the summoner's minion list in Start. minionHoldTime holds
    /// cumulative thresholds that are compared against the total time held, not against the time
    /// spent in each stage.
    /// </summary>
    string[] minionName;
    bool[] minionUnlocked;
    float[] minionHoldTime;
    float[] minionCost;
    /// <summary>
    /// timer is the seconds a pointer has been held. holdStage is 0 before the first threshold and
    /// becomes 1, 2 and 3 as each threshold passes.
    /// </summary>
    float[] timer;
    int[] holdStage;
    int[] minionIndex;
    bool[] minionActivated;
    /// <summary>
    /// Half the screen width in pixels. ReleaseTouch compares the touch x against it to prefer the
    /// left or the right boss.
    /// </summary>
    float screenThreshold;
    AudioSource audioSource;
    MinionPool[] minionPoolList;
    /// <summary>
    /// Read from fxTrans[0] in Start and used as the rest scale for both rings.
    /// </summary>
    float startingCircleScale;

    /// <summary>
    /// Assigned in Awake, so if several instances exist the last one to wake is the one that stays
    /// set.
    /// </summary>
    public static MinionSpawner singleton;
    #endregion


    #region Player's Attack Config
    /// <summary>
    /// Start divides playerAttackRate by playerAttackSpeed, so the cooldown waited in
    /// IEnCoolDownProjectile matches the faster animation: 0.25 / 2 = 0.125 seconds.
    /// </summary>
    [Header("Player's Projectile")]
    [SerializeField] private float playerAttackRate = 0.25f;
    [SerializeField] private float playerAttackSpeed = 2f;
    
    /// <summary>
    /// Two muzzle points; every shot picks one of them at random.
    /// </summary>
    [SerializeField] private Transform[] projectilePoint = new Transform[2];
    ProjectilePool projectilePool;
    /// <summary>
    /// Enemy chosen by the latest SpawnProjectile call. Null means shots aim at a boss position
    /// instead.
    /// </summary>
    GameObject projectileTarget;
    /// <summary>
    /// Number of projectiles per shot. Any value above 1 makes ShootProjectile fire a burst.
    /// </summary>
    private int projectileNum;
    SkillCasterNEW skillCaster;

    /// <summary>
    /// mainBoss is dereferenced without a null check in every fallback, so it must be assigned.
    /// leftBoss and rightBoss may be null, and most lookups skip them when they are null or not
    /// alive.
    /// </summary>
    [Space()]
    public BossBehaviour mainBoss;
    public BossBehaviour leftBoss;
    public BossBehaviour rightBoss;

    /// <summary>
    /// projectileRate is the gap between shots inside a burst; shootDelay is the wait before the
    /// first shot.
    /// </summary>
    [Space()]
    [SerializeField] private float projectileRate = 0.05f;
    [SerializeField] private float shootDelay = 0.5f;
    [SerializeField] private bool testMultipleProjectile;
    [SerializeField] private int testAmount;
    bool[] projectileShooted;

    /// <summary>
    /// Summoner levels per extra projectile. The count is 1 + level / projectileIncreaseLevel with
    /// integer division, so level 12 with a value of 5 gives 3.
    /// </summary>
    [SerializeField] int projectileIncreaseLevel = 5;


    /// <summary>
    /// Toggled by EnableShoot, DisableShoot and the cooldown coroutine.
    /// </summary>
    bool canShootProjectile = true;

    #endregion
    /// <summary>
    /// Jagged array indexed [touch][slot] holding the indicator icons' RectTransforms. It is filled
    /// in Start so Update and ReleaseTouch can scale the icons directly.
    /// </summary>
    RectTransform[][] minionIndicatorTransform;
    /// <summary>
    /// minionSpawnEnable gates Update, EnableChargeCircle and ReleaseTouch; projectileEnable gates
    /// SpawnProjectile. Both start false in the tutorial.
    /// </summary>
    public bool minionSpawnEnable { get; set; }
    public bool projectileEnable { get; set; }
    /// <summary>
    /// Set by Stunned and cleared by StunEnd. While it is true, Update stops advancing charge.
    /// </summary>
    public bool stunned { get; set; }
    /// <summary>
    /// Time.time at which the current stun ends. Stunned only ever moves it later.
    /// </summary>
    float stunEndTime;

    #region Initialize
    /// <summary>
    /// Awake runs before any Start, so components that read singleton in their own Start find it
    /// already set.
    /// </summary>
    private void Awake(){
        singleton = this;
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Needs the summoner, save data, pool managers and PlayerStat singletons to be ready. It sizes
    /// every array before Update can index into them.
    /// </summary>
    void Start()
    {
        // The skill caster's passive reduction is subtracted from each slot cost below.
        skillCaster = SkillCasterNEW.instance;

        minionSpawnEnable = !isTutorial;
        projectileEnable = !isTutorial;

        // Slot arrays hold three entries. The loop below fills as many as minionList has, so a
        // summoner with more than three minions would index past the end.
        minionPoolList = new MinionPool[3];
        minionName = new string[3];
        minionUnlocked = new bool[3];
        minionHoldTime = new float[3];
        minionCost = new float[3];

        Minion[] minionList;

        if(!isTutorial){
            // The selected summoner index from save data picks the minion list. The same
            // summoner's world value chooses which summonCircle to show.
            minionList = SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].minion;
            summonCircle[SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].world].SetActive(true);

            projectilePool = ProjectilePoolManager.singleton.AddPool(
                SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].projectilePrefab
            );
        }
        else{
            minionList = SummonerManager.singleton.summonerList[0].minion;

            projectilePool = ProjectilePoolManager.singleton.AddPool(
                SummonerManager.singleton.summonerList[0].projectilePrefab
            );
        }

        // Each slot's duration becomes its cumulative hold threshold, and each minion prefab gets
        // its own pool.
        for (int i = 0; i < minionList.Length; i++)
        {
            minionName[i] = minionList[i].name;
            minionUnlocked[i] = minionList[i].unlocked;
            minionHoldTime[i] = minionList[i].duration;
            minionCost[i] = minionList[i].currentManaCost;

            if(!isTutorial){
                // The reduction is applied once here; for example a cost of 20 with a reduction of
                // 3 becomes 17 for the rest of the battle.
                minionCost[i] -= skillCaster.passiveMinionCostReduction;

                minionPoolList[i] = MinionPoolManager.singleton.AddPool(
                    SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].minion[i].minionPrefab
                );
            }
            else{
                minionPoolList[i] = MinionPoolManager.singleton.AddPool(
                    SummonerManager.singleton.summonerList[0].minion[i].minionPrefab
                );
            }
        }

        // Whatever the summoner data says, the tutorial starts with only slot 0 usable.
        // UnlockMinion can open the others later.
        if(isTutorial){
            minionUnlocked[0] = true;
            minionUnlocked[1] = false;
            minionUnlocked[2] = false;
        }

        // Screen.width is read once, so this threshold keeps the width from battle start.
        screenThreshold = Screen.width * 0.5f;
        timer = new float[2];
        holdStage = new int[2];
        minionIndex = new int[2];
        minionActivated = new bool[2];

        // Both rings share the rest scale read from ring 0.
        startingCircleScale = fxTrans[0].localScale.x;

        PlayerStat.instance.playerAnimator.SetFloat("AttackSpeed", playerAttackSpeed);
        // This must follow the animator speed, because the cooldown is scaled by the same factor.
        playerAttackRate /= playerAttackSpeed;

        #region testingMultipleProjectile
        // A normal run starts at one projectile plus one per projectileIncreaseLevel summoner
        // levels; the tutorial stays at one. The test flag replaces this with testAmount.
        if(!testMultipleProjectile){
            projectileNum = 1;

            if(!isTutorial){
                projectileNum += SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].GetCurrentLevel() / projectileIncreaseLevel;
            }
        }
        else{
            projectileNum = testAmount;
        }
        #endregion

        projectileShooted = new bool[2];


        // Icons start at zero scale, so none shows until a stage brings it up.
        minionIndicatorTransform = new RectTransform[][]{
            new RectTransform[3],
            new RectTransform[3]
        };

        for (int i = 0; i < 3; i++)
        {
            minionIndicatorTransform[0][i] = minionIndicator1[i].GetComponent<RectTransform>();
            minionIndicatorTransform[0][i].localScale = Vector3.zero;

            minionIndicatorTransform[1][i] = minionIndicator2[i].GetComponent<RectTransform>();
            minionIndicatorTransform[1][i].localScale = Vector3.zero;
        }
    }
    #endregion
    void Update()
    {
        // While the game is not ready, while stunned or while spawning is disabled, timers freeze.
        // A touch can still end through ReleaseTouch, which checks only minionSpawnEnable.
        if (!GameStarter.singleton.gameIsReady) return;
        if (stunned) return;
        if (!minionSpawnEnable) return;

        // Each pointer is handled on its own, so two fingers can charge different summons at the
        // same time.
        for (int i = 0; i < 2; i++)
        {
            if (TouchInputManager.singleton.IsPointerTouching(i))
            {
                // The ring and the preview are moved to the current summon position every frame
                // while the pointer is held.
                circleHolder[i].anchoredPosition = UsefulFunction
                                                   .WorldPosToCanvasPos(
                                                       TouchInputManager.singleton.GetSummonPos(i),
                                                       canvasReferenceResolution
                                                   );
                timer[i] += Time.deltaTime;

                preSpawnMinion[i].SetPosition(TouchInputManager.singleton.GetSummonPos(i));

                // Stage machine per pointer. Each case either completes its threshold and
                // advances, or draws progress toward it. Stage 3 has no case, so after the last
                // threshold the visuals stay put until release.
                switch (holdStage[i])
                {
                    case 0: // hold stage 0
                        // Stage 0 completion flashes the ring, resets its scale, plays the charge
                        // sound and reveals the slot 0 preview and label.
                        if (timer[i] >= minionHoldTime[0])
                        {
                            StartCoroutine(IEnFlashCircle(i));

                            fxTrans[i].localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);
                            audioSource.PlayOneShot(barChargedSound);
                            holdStage[i] = 1;
                            
                            float t = timer[i] - minionHoldTime[0];

                            // The label uses slot holdStage - 1, which is 0 here, and truncates
                            // the cost; a cost of 12.7 shows as "12 " followed by the name.
                            string text = ((int)minionCost[holdStage[i] - 1]).ToString() + " ";

                            preSpawnMinion[i].transform.position = TouchInputManager.singleton.GetSummonPos(i);

                            preSpawnMinion[i].SwitchModel(0);

                            preSpawnMinion[i].gameObject.SetActive(true);
                            minionNameText[i].gameObject.SetActive(true);

                            minionNameText[i].text = text + minionName[holdStage[i] - 1];
                            minionNameText[i].rectTransform.parent.gameObject.SetActive(true);
                            minionActivated[i] = true;
                        }
                        else
                        {
                            // Progress is timer / minionHoldTime[0]. At 0.25 s of a 0.5 s
                            // threshold the ring sits halfway between the rest scale and the max
                            // scale.
                            float percentage = timer[i] / minionHoldTime[0];
                            float scaleDiff = circleMaxchargeScale - startingCircleScale;
                            fxTrans[i].localScale = new Vector3(
                                startingCircleScale + scaleDiff * percentage,
                                startingCircleScale + scaleDiff * percentage,
                                1f
                            );

                            // The slot 0 icon stays at full 1.5 scale throughout stage 0.
                            minionIndicatorTransform[i][0].localScale = Vector3.one * 1.5f;
                        }
                        break;

                    case 1: // hold stage 1
                        // holdStage moves to 2 even when slot 1 is locked. In that case the
                        // preview, label and icons stay on slot 0, and ReleaseTouch falls back to
                        // spawning slot 0.
                        if (timer[i] >= minionHoldTime[1])
                        {
                            StartCoroutine(IEnFlashCircle(i));

                            fxTrans[i].localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);
                            audioSource.PlayOneShot(barChargedSound);
                            holdStage[i] = 2;

                            if(minionUnlocked[1])
                            {
                                string text = ((int)minionCost[holdStage[i] - 1]).ToString() + " ";
                                preSpawnMinion[i].SwitchModel(1);
                                minionNameText[i].text = text + minionName[holdStage[i] - 1];

                                circle[i].rotation = Quaternion.Euler(new Vector3(0f, 0f, 45f));

                                minionIndicatorTransform[i][1].localScale = Vector3.one * 1.5f;
                                minionIndicatorTransform[i][0].localScale = Vector3.zero;
                            }
                        }
                        else
                        {
                            // Progress inside stage 1 needs strictly increasing thresholds. With
                            // thresholds 0.5, 1.5 and 3 and a timer of 1.0, percentage = (1.0 -
                            // 0.5) / (1.5 - 0.5) = 0.5.
                            float percentage = (timer[i] - minionHoldTime[0]) / (minionHoldTime[1] - minionHoldTime[0]);
                            float scaleDiff = circleMaxchargeScale - startingCircleScale;
                            fxTrans[i].localScale = new Vector3(
                                startingCircleScale + scaleDiff * percentage,
                                startingCircleScale + scaleDiff * percentage,
                                1f
                            );

                            // The same fraction turns the ring from 0 to 45 degrees and crossfades
                            // the icons. At 0.5 the ring sits at 22.5 degrees and both the slot 1
                            // and slot 0 icons are at 0.75 scale.
                            float cPercentage = (timer[i] - minionHoldTime[0]) / (minionHoldTime[1] - minionHoldTime[0]);
                            circle[i].rotation = Quaternion.Euler(new Vector3(0f, 0f, cPercentage * 45f));

                            minionIndicatorTransform[i][1].localScale = Vector3.one * 1.5f * cPercentage;
                            minionIndicatorTransform[i][0].localScale = Vector3.one * (1.5f - 1.5f * cPercentage);
                        }
                        break;

                    case 2: // hold stage 2
                        // Stage 2 completion leaves the ring at max scale rather than resetting
                        // it, and sets stage 3 whether or not slot 2 is unlocked.
                        if (timer[i] >= minionHoldTime[2])
                        {
                            StartCoroutine(IEnFlashCircle(i));

                            fxTrans[i].localScale = new Vector3(circleMaxchargeScale, circleMaxchargeScale, 1f);
                            audioSource.PlayOneShot(barChargedSound);
                            holdStage[i] = 3;

                            if(minionUnlocked[2])
                            {
                                string text = ((int)minionCost[holdStage[i] - 1]).ToString() + " ";
                                
                                preSpawnMinion[i].SwitchModel(2);
                                minionNameText[i].text = text + minionName[holdStage[i] - 1];

                                // 90 degrees marks the last slot, continuing the 0, 45, 90
                                // sequence across stages.
                                circle[i].rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));

                                minionIndicatorTransform[i][2].localScale = Vector3.one * 1.5f;
                                minionIndicatorTransform[i][1].localScale = Vector3.zero;
                            }
                        }
                        else
                        {
                            // Stage 2 progress runs from 45 to 90 degrees. With thresholds 1.5 and
                            // 3 and a timer of 2.25, p = 0.5 and the ring sits at 67.5 degrees.
                            float percentage = (timer[i] - minionHoldTime[1]) / (minionHoldTime[2] - minionHoldTime[1]);
                            float scaleDiff = circleMaxchargeScale - startingCircleScale;
                            fxTrans[i].localScale = new Vector3(
                                startingCircleScale + scaleDiff * percentage,
                                startingCircleScale + scaleDiff * percentage,
                                1f
                            );

                            float cPercentage = (timer[i] - minionHoldTime[1]) / (minionHoldTime[2] - minionHoldTime[1]);
                            circle[i].rotation = Quaternion.Euler(new Vector3(0f, 0f, 45f + cPercentage * 45f));

                            minionIndicatorTransform[i][2].localScale = Vector3.one * 1.5f * cPercentage;
                            minionIndicatorTransform[i][1].localScale = Vector3.one * (1.5f - 1.5f * cPercentage);
                        }
                        break;
                }
            }
        }
    }

    #region Function
    /// <summary>
    /// Adds to both the live count and the test amount. Once projectileNum exceeds 1,
    /// ShootProjectile switches to the burst coroutine.
    /// </summary>
    public void IncreaseProjectileAmount(int _amount){
        testAmount += _amount;
        projectileNum += _amount;
    }

    /// <summary>
    /// The index must be 0 to 2. Unlocking changes the next stage transition in Update and the slot
    /// chosen in ReleaseTouch.
    /// </summary>
    public void UnlockMinion(int x) {
        minionUnlocked[x] = true;
    }

    /// <summary>
    /// FindObjectsOfType returns every active MinionBehaviour in the scene. This includes enemy
    /// minions, since SpawnProjectile reads MinionBehaviour from Enemy-tagged objects.
    /// </summary>
    public void DespawnAllMinion()
    {
        MinionBehaviour[] allMinionList = FindObjectsOfType<MinionBehaviour>();
        for (int i = 0; i < allMinionList.Length; i++)
        {
            allMinionList[i].Despawn();
        }
    }

    /// <summary>
    /// Scans the scene the same way as DespawnAllMinion and pauses every minion found.
    /// </summary>
    public void PauseAllMinion()
    {
        MinionBehaviour[] allMinionList = FindObjectsOfType<MinionBehaviour>();
        for (int i = 0; i < allMinionList.Length; i++)
        {
            allMinionList[i].PauseAllAction();
        }
    }

    /// <summary>
    /// Counterpart to PauseAllMinion, resuming every active minion found.
    /// </summary>
    public void ResumeAllAction()
    {
        MinionBehaviour[] allMinionList = FindObjectsOfType<MinionBehaviour>();
        if (allMinionList == null || allMinionList.Length == 0) return;

        for (int i = 0; i < allMinionList.Length; i++)
        {
            allMinionList[i].ResumeAction();
        }
    }

    /// <summary>
    /// Overlapping stuns last until the latest scheduled end.
    /// </summary>
    public void Stunned(float _stunDuration){
        // Stunned at time 10 for 2 s ends at 12. A 1 s stun at time 11 keeps the end at 12 and
        // reschedules StunEnd 1 s later, while a 3 s stun at time 11 moves it to 14.
        stunned = true;
        stunEndTime = Mathf.Max(stunEndTime, Time.time + _stunDuration);
        // The pending call is cancelled by name, so only one StunEnd is ever queued. The string
        // must match the method name.
        CancelInvoke("StunEnd");
        Invoke("StunEnd", stunEndTime - Time.time);
    }

    /// <summary>
    /// Called only through Invoke by name from Stunned.
    /// </summary>
    void StunEnd(){
        stunned = false;
    }

    /// <summary>
    /// Resets both touch pointers the way ReleaseTouch does, but never spawns and leaves the
    /// indicator icon scales as they are. Only indices 0 and 1 are touched.
    /// </summary>
    public void StopAllActionAndReset()
    {
        for (int i = 0; i < 3; i++)
        {
            if (i < 2)
            {
                timer[i] = 0f;
                circle[i].gameObject.SetActive(false);
                fxTrans[i].localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                holdStage[i] = 0;
                minionIndex[i] = 99;
                minionActivated[i] = false;

                preSpawnMinion[i].gameObject.SetActive(false);
                minionNameText[i].rectTransform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Tells each existing boss to drop this minion from its in-range tracking. mainBoss is always
    /// called; the side bosses only when they exist.
    /// </summary>
    public void RemoveMinionFromBoss(GameObject _minion){
        mainBoss.RemoveMinionInRange(_minion);

        if(leftBoss != null){
            leftBoss.RemoveMinionInRange(_minion);
        }
        if(rightBoss != null){
            rightBoss.RemoveMinionInRange(_minion);
        }
    }

    /// <summary>
    /// Index mapping shared with GetBossPosition: 0 is the left boss, 1 the right boss, anything
    /// else the main boss.
    /// </summary>
    public bool CheckBossAlive(int _boss){
        if(_boss == 0){
            return leftBoss.alive;
        }
        else if(_boss == 1){
            return rightBoss.alive;
        }
        else{
            return mainBoss.alive;
        }
    }

    /// <summary>
    /// Uses the same index mapping as CheckBossAlive, with no null or alive check.
    /// </summary>
    public Vector3 GetBossPosition(int _boss){
        if(_boss == 0) return leftBoss.transform.position;
        else if(_boss == 1) return rightBoss.transform.position;
        else return mainBoss.transform.position;
    }

    /// <summary>
    /// Priority order is left, then right, then main. A side boss counts only if it exists and is
    /// alive.
    /// </summary>
    public Vector3 GetNewBossPos(){
        if(leftBoss != null && leftBoss.alive){
            return leftBoss.transform.position;
        }
        else if (rightBoss != null && rightBoss.alive){
            return rightBoss.transform.position;
        }
        else{
            return mainBoss.transform.position;
        }
    }

    /// <summary>
    /// The random roll picks the preferred side. Cases 0 and 1 each fall back to the other side and
    /// then to main, and case 2 goes straight to main. The shooting coroutines repeat this same
    /// selection inline.
    /// </summary>
    public Vector3 GetRandomBossPos(){
        int rand = UsefulFunction.RandomInt(0,2);
        Vector3 rTarget = Vector3.zero;

        switch (rand)
        {
            case 0:
                if(leftBoss != null && leftBoss.alive){
                    rTarget = leftBoss.transform.position;
                }
                else if (rightBoss != null && rightBoss.alive){
                    rTarget = rightBoss.transform.position;
                }
                else{
                    rTarget = mainBoss.transform.position;
                }

                break;

            case 1:
                if(rightBoss != null && rightBoss.alive){
                    rTarget = rightBoss.transform.position;
                }
                else if (leftBoss != null && leftBoss.alive){
                    rTarget = leftBoss.transform.position;
                }
                else{
                    rTarget = mainBoss.transform.position;
                }

                break;

            case 2:
                rTarget = mainBoss.transform.position;
                break;
        }

        return rTarget;
    }

    /// <summary>
    /// Same left, right, main priority as GetNewBossPos, but returns the boss itself.
    /// </summary>
    public BossBehaviour GetNewBoss(){
        if(leftBoss != null && leftBoss.alive){
            return leftBoss;
        }
        else if (rightBoss != null && rightBoss.alive){
            return rightBoss;
        }
        else{
            return mainBoss;
        }
    }

    /// <summary>
    /// Right-first variant of GetNewBoss.
    /// </summary>
    public BossBehaviour GetNewBossRight(){
        if(rightBoss != null && rightBoss.alive){
            return rightBoss;
        }
        else if (leftBoss != null && leftBoss.alive){
            return leftBoss;
        }
        else{
            return mainBoss;
        }
    }

    /// <summary>
    /// Both coroutines wait shootDelay and then read projectileTarget, so they use whatever
    /// SpawnProjectile last stored.
    /// </summary>
    public void ShootProjectile(){
        if(projectileNum > 1)
            StartCoroutine(IEnShootMultipleProjectile());
        else
            StartCoroutine(IEnShootProjectile());
    }

    public void EnableShoot(){
        canShootProjectile = true;
    }

    public void DisableShoot(){
        canShootProjectile = false;
    }

    /// <summary>
    /// Called when a touch begins, with a canvas position. The ring rotation is reset because
    /// stages leave it turned up to 90 degrees.
    /// </summary>
    public void EnableChargeCircle(int _id, Vector2 _pos){
        if (!minionSpawnEnable) return;

        circleHolder[_id].anchoredPosition = _pos;

        circle[_id].rotation = Quaternion.identity;
        circle[_id].gameObject.SetActive(true);
        fxTrans[_id].GetComponent<Animator>().Play("ChargeFx");
    }

    /// <summary>
    /// Ends a hold: it resets that pointer's charge visuals and state, then, only if _summonMinion
    /// is true, picks a target and spends mana for the slot the reached stage maps to.
    /// </summary>
    public void ReleaseTouch(int _id, float _touchPosX, bool _summonMinion)
    {
        if (!minionSpawnEnable) return;

        // Read before the reset so the spawn and preview use the final finger position.
        Vector3 summonPos = TouchInputManager.singleton.GetSummonPos(_id);
        Vector3 summonTarget = Vector3.zero;
        BossBehaviour targetFinal = null;
        int currentHoldStage = 99;

        timer[_id] = 0f;

        circle[_id].gameObject.SetActive(false);
        fxTrans[_id].localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

        minionNameText[_id].gameObject.SetActive(true);

        // The stage is captured before the reset. A release at stage 0, before the first
        // threshold, matches no case below and so spawns nothing.
        currentHoldStage = holdStage[_id];

        holdStage[_id] = 0;
        minionIndex[_id] = 99;
        minionActivated[_id] = false;

        // Hides all three icons of the released pointer's indicator set.
        if (_id == 0)
        {
            for (int i = 0; i < minionIndicator1.Length; i++)
            {
                minionIndicatorTransform[0][i].localScale = Vector3.zero;
            }
        }
        else
        {
            for (int i = 0; i < minionIndicator2.Length; i++)
            {
                minionIndicatorTransform[1][i].localScale = Vector3.zero;
            }
        }

        preSpawnMinion[_id].SetPosition(summonPos);

        preSpawnMinion[_id].gameObject.SetActive(false);
        minionNameText[_id].rectTransform.parent.gameObject.SetActive(false);

        // With _summonMinion false the touch is cancelled after the visuals are cleared.
        if(!_summonMinion) return;

        // On a 720-pixel-wide screen the threshold is 360. A touch at x 200 targets the left boss
        // if it exists and is alive, else the right one, else main; the right half mirrors this
        // order.
        if (_touchPosX < screenThreshold)
        {
            if (leftBoss != null && leftBoss.alive)
            {
                summonTarget = leftBoss.transform.position;
                targetFinal = leftBoss;
            }
            else if (rightBoss != null && rightBoss.alive)
            {
                summonTarget = rightBoss.transform.position;
                targetFinal = rightBoss;
            }
            else
            {
                summonTarget = mainBoss.transform.position;
                targetFinal = mainBoss;
            }
        }
        else
        {
            if (rightBoss != null && rightBoss.alive)
            {
                summonTarget = rightBoss.transform.position;
                targetFinal = rightBoss;
            }
            else if (leftBoss != null && leftBoss.alive)
            {
                summonTarget = leftBoss.transform.position;
                targetFinal = leftBoss;
            }
            else
            {
                summonTarget = mainBoss.transform.position;
                targetFinal = mainBoss;
            }
        }

        // Stage to slot: 1 spawns slot 0; 2 spawns slot 1 if unlocked, else slot 0; 3 spawns slot
        // 2, else slot 1, else slot 0. Each spawn checks mana first and otherwise shows a "No
        // mana" text.
        switch (currentHoldStage)
        {
            case 1:
                if (PlayerStat.instance.mana >= minionCost[0])
                {
                    // In the tutorial a short hold spawns only outside the strong-minion test. The
                    // cost is truncated to int here, and the first spawn is handed to the tutorial
                    // manager for tracking.
                    if(isTutorial){
                        if(!BattleTutorialManager.singleton.strongMinionTest){
                            PlayerStat.instance.ConsumeMana((int)minionCost[0]);
                            MinionBehaviour mb = minionPoolList[0].SpawnAndReturnMinion(
                                                        summonPos,
                                                        Quaternion.identity,
                                                        summonTarget
                                                    );
                            mb.SetTarget(targetFinal);

                            if(!BattleTutorialManager.singleton.firstMinionSpawned){
                                BattleTutorialManager.singleton.mInfo = mb.minionInfo;
                                BattleTutorialManager.singleton.mTransform = mb.transform;
                                BattleTutorialManager.singleton.DisableSpawnIndicator();
                            }
                            else{
                                BattleTutorialManager.singleton.CheckMinionSpawn();
                            }
                        }
                        else{
                            // During the strong-minion test a stage 1 release opens a dialogue
                            // instead of spawning.
                            DialogueManager.instance.StartDialogue("Tutorial Hold");
                        }
                    }
                    else{
                        PlayerStat.instance.ConsumeMana(minionCost[0]);
                        MinionBehaviour mb = minionPoolList[0].SpawnAndReturnMinion(
                                                    summonPos,
                                                    Quaternion.identity,
                                                    summonTarget
                                                );
                        mb.SetTarget(targetFinal);

                        // Quest progress slot 1 counts every summon outside the tutorial branches.
                        SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                    }
                }
                else
                {
                    UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                }

                break;

            case 2:
                if (minionUnlocked[1])
                {
                    if(!isTutorial){
                        if (PlayerStat.instance.mana >= minionCost[1])
                        {
                            PlayerStat.instance.ConsumeMana(minionCost[1]);
                            minionPoolList[1].SpawnAndReturnMinion(
                                                    summonPos,
                                                    Quaternion.identity,
                                                    summonTarget
                                                )
                                                .SetTarget(targetFinal);

                            SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                        }
                        else
                        {
                            UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                        }
                    }
                    else{
                        // In the strong-minion test slot 1 is summoned even without enough mana;
                        // mana is set to zero instead of being consumed.
                        if(BattleTutorialManager.singleton.strongMinionTest){
                            if (PlayerStat.instance.mana >= minionCost[1])
                            {
                                PlayerStat.instance.ConsumeMana((int)minionCost[1]);
                            }
                            else
                            {
                                PlayerStat.instance.mana = 0;
                            }

                            minionPoolList[1].SpawnAndReturnMinion(
                                                        summonPos,
                                                        Quaternion.identity,
                                                        summonTarget
                                                    )
                                                    .SetTarget(targetFinal);

                            BattleTutorialManager.singleton.StrongMinionSummoned();
                        }
                        else{
                            if (PlayerStat.instance.mana >= minionCost[1])
                            {
                                PlayerStat.instance.ConsumeMana(minionCost[1]);
                                minionPoolList[1].SpawnAndReturnMinion(
                                                        summonPos,
                                                        Quaternion.identity,
                                                        summonTarget
                                                    )
                                                    .SetTarget(targetFinal);

                                SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                            }
                            else
                            {
                                UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                            }
                        }
                    }
                }
                else
                {
                    // Locked slot 1 falls back to slot 0. This branch has no tutorial check, so it
                    // also counts toward the quest in the tutorial.
                    if (PlayerStat.instance.mana >= minionCost[0])
                    {
                        PlayerStat.instance.ConsumeMana(minionCost[0]);
                        MinionBehaviour mb = minionPoolList[0].SpawnAndReturnMinion(
                                                    summonPos,
                                                    Quaternion.identity,
                                                    summonTarget
                                                );
                        mb.SetTarget(targetFinal);

                        SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                    }
                    else
                    {
                        UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                    }
                }
                break;
            case 3:
                // A full hold prefers slot 2, then drops to slot 1 and slot 0 by unlock state. The
                // slot 1 path repeats the tutorial handling used by stage 2.
                if (minionUnlocked[2])
                {
                    if (PlayerStat.instance.mana >= minionCost[2])
                    {
                        PlayerStat.instance.ConsumeMana(minionCost[2]);
                        minionPoolList[2].SpawnAndReturnMinion(
                            summonPos,
                            Quaternion.identity,
                            summonTarget
                        )
                        .SetTarget(targetFinal);

                        SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                    }
                    else
                    {
                        UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                    }
                }
                else if (minionUnlocked[1])
                {
                    // The slot 1 fallback repeats the stage 2 logic, including the strong-minion
                    // test that zeroes mana.
                    if (minionUnlocked[1])
                    {
                        if(!isTutorial){
                            if (PlayerStat.instance.mana >= minionCost[1])
                            {
                                PlayerStat.instance.ConsumeMana(minionCost[1]);
                                minionPoolList[1].SpawnAndReturnMinion(
                                                        summonPos,
                                                        Quaternion.identity,
                                                        summonTarget
                                                    )
                                                    .SetTarget(targetFinal);

                                SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                            }
                            else
                            {
                                UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                            }
                        }
                        else{
                            if(BattleTutorialManager.singleton.strongMinionTest){
                                if (PlayerStat.instance.mana >= minionCost[1])
                                {
                                    PlayerStat.instance.ConsumeMana(minionCost[1]);
                                }
                                else
                                {
                                    PlayerStat.instance.mana = 0;
                                }

                                minionPoolList[1].SpawnAndReturnMinion(
                                                            summonPos,
                                                            Quaternion.identity,
                                                            summonTarget
                                                        )
                                                        .SetTarget(targetFinal);

                                BattleTutorialManager.singleton.StrongMinionSummoned();
                            }
                            else{
                                if (PlayerStat.instance.mana >= minionCost[1])
                                {
                                    PlayerStat.instance.ConsumeMana(minionCost[1]);
                                    minionPoolList[1].SpawnAndReturnMinion(
                                                            summonPos,
                                                            Quaternion.identity,
                                                            summonTarget
                                                        )
                                                        .SetTarget(targetFinal);

                                    SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                                }
                                else
                                {
                                    UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (PlayerStat.instance.mana >= minionCost[0])
                    {
                        PlayerStat.instance.ConsumeMana(minionCost[0]);
                        MinionBehaviour mb = minionPoolList[0].SpawnAndReturnMinion(
                                                    summonPos,
                                                    Quaternion.identity,
                                                    summonTarget
                                                );
                        mb.SetTarget(targetFinal);

                        SaveDataManager.singleton.saveData.activeQuestSaveDatas[1].currentCount += 1;
                    }
                    else
                    {
                        UIElementSpawner.singleton.SpawnTextWithSound(summonPos, "No mana", Color.red, noManaSound);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Every Enemy-tagged object must carry a MinionBehaviour, since each one is read without a
    /// null check.
    /// </summary>
    public void SpawnProjectile()
    {
        if (!projectileEnable) return;

        // 1000 works as the maximum range: only alive enemies within 1000 units are considered.
        // Because the comparison is <=, a tie keeps the later index.
        float closestEnemy = 1000f;
        int index = 0;

        GameObject[] closestEnemies = GameObject.FindGameObjectsWithTag("Enemy");

        if (closestEnemies.Length == 0)
        {
            projectileTarget = null;
        }
        else
        {
            for (int i = 0; i < closestEnemies.Length; i++)
            {
                float distToPlayer = Vector3.Distance(PlayerStat.instance.playerPosition, closestEnemies[i].transform.position);

                if (closestEnemies[i].GetComponent<MinionBehaviour>().alive && distToPlayer <= closestEnemy)
                {
                    closestEnemy = distToPlayer;
                    index = i;
                }
            }

            // When no alive enemy is within range the starting value is unchanged, so shots go to
            // a boss instead.
            if (closestEnemy == 1000)
            {
                projectileTarget = null;
            }
            else
            {
                projectileTarget = closestEnemies[index];
            }
        }

        // Only starts the animation; the stored target is read later, when the shoot coroutines
        // run.
        PlayerStat.instance.playerAnimator.Play("attack");
    }
    #endregion

    #region Coroutine
    /// <summary>
    /// The flash object and its animator are switched on only for fullChargeFxDisableTime seconds
    /// per stage completion.
    /// </summary>
    IEnumerator IEnFlashCircle(int _id)
    {
        fullChargeFx[_id].gameObject.SetActive(true);
        fullChargeFx[_id].enabled = true;
        fullChargeFx[_id].Play("ChargeFxFull");

        yield return new WaitForSeconds(fullChargeFxDisableTime);

        fullChargeFx[_id].gameObject.SetActive(false);
        fullChargeFx[_id].enabled = false;
    }

    /// <summary>
    /// Waits the speed-scaled attack rate, then allows shooting again.
    /// </summary>
    IEnumerator IEnCoolDownProjectile(){
        yield return new WaitForSeconds(playerAttackRate);
        canShootProjectile = true;
    }

    /// <summary>
    /// The target is read after shootDelay, so an enemy picked earlier may have been replaced by a
    /// later SpawnProjectile call.
    /// </summary>
    IEnumerator IEnShootProjectile(){
        yield return new WaitForSeconds(shootDelay);

        // With int arguments Random.Range excludes the upper bound, so this picks muzzle 0 or 1.
        int rPoint = UnityEngine.Random.Range(0, 2);

        // With no enemy, the boss is chosen exactly as in GetRandomBossPos, and the projectile
        // gets a fixed point. With an enemy it gets the MinionBehaviour to follow.
        if (projectileTarget == null)
        {
            int rand = UsefulFunction.RandomInt(0,2);
            Vector3 rTarget = Vector3.zero;

            switch (rand)
            {
                case 0:
                    if(leftBoss != null && leftBoss.alive){
                        rTarget = leftBoss.transform.position;
                    }
                    else if (rightBoss != null && rightBoss.alive){
                        rTarget = rightBoss.transform.position;
                    }
                    else{
                        rTarget = mainBoss.transform.position;
                    }

                    break;

                case 1:
                    if(rightBoss != null && rightBoss.alive){
                        rTarget = rightBoss.transform.position;
                    }
                    else if (leftBoss != null && leftBoss.alive){
                        rTarget = leftBoss.transform.position;
                    }
                    else{
                        rTarget = mainBoss.transform.position;
                    }

                    break;

                case 2:
                    rTarget = mainBoss.transform.position;
                    break;
            }

            (projectilePool.SpawnAndReturnObject(
                projectilePoint[rPoint].position,
                projectilePoint[rPoint].rotation,
                rTarget,
                999f,
                0
            ) as PlayerProjectileBehaviour).target = rTarget;
        }
        else
        {
            (projectilePool.SpawnAndReturnObject(
                projectilePoint[rPoint].position,
                projectilePoint[rPoint].rotation,
                projectileTarget.transform.position,
                999f,
                0
            ) as PlayerProjectileBehaviour).targetBehaviour = projectileTarget.GetComponent<MinionBehaviour>();
        }
    }

    /// <summary>
    /// With three projectiles, a 0.5 s shootDelay and a 0.05 s projectileRate, shots leave at 0.5,
    /// 0.55 and 0.6 s after the call.
    /// </summary>
    IEnumerator IEnShootMultipleProjectile(){
        yield return new WaitForSeconds(shootDelay);

        for (int i = 0; i < projectileNum; i++)
        {
            // A muzzle is chosen per shot, so a burst can alternate between the two points.
            int rPoint = UsefulFunction.RandomInt(0,1);

            // projectileTarget is re-read for every shot, so a target change in the middle of a
            // burst redirects the remaining shots.
            if (projectileTarget == null)
            {
                int rand = UsefulFunction.RandomInt(0,2);
                Vector3 rTarget = Vector3.zero;

                switch (rand)
                {
                    case 0:
                        if(leftBoss != null && leftBoss.alive){
                            rTarget = leftBoss.transform.position;
                        }
                        else if (rightBoss != null && rightBoss.alive){
                            rTarget = rightBoss.transform.position;
                        }
                        else{
                            rTarget = mainBoss.transform.position;
                        }

                        break;

                    case 1:
                        if(rightBoss != null && rightBoss.alive){
                            rTarget = rightBoss.transform.position;
                        }
                        else if (leftBoss != null && leftBoss.alive){
                            rTarget = leftBoss.transform.position;
                        }
                        else{
                            rTarget = mainBoss.transform.position;
                        }

                        break;

                    case 2:
                        rTarget = mainBoss.transform.position;
                        break;
                }

                (projectilePool.SpawnAndReturnObject(
                    projectilePoint[rPoint].position,
                    projectilePoint[rPoint].rotation,
                    rTarget,
                    999f,
                    0
                ) as PlayerProjectileBehaviour).target = rTarget;
            }
            else
            {
                (projectilePool.SpawnAndReturnObject(
                    projectilePoint[rPoint].position,
                    projectilePoint[rPoint].rotation,
                    projectileTarget.transform.position,
                    999f,
                    0
                ) as PlayerProjectileBehaviour).targetBehaviour = projectileTarget.GetComponent<MinionBehaviour>();
            }

            // Also runs after the last shot, so the coroutine ends one projectileRate after the
            // final projectile.
            yield return new WaitForSeconds(projectileRate);
        }
    }
    #endregion
}
