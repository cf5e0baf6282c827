/*
 * Runs one battle skill button. Start looks up the selected summoner's skill for this button's
 * slot, records its type and mana cost, and instantiates a pool of copies of the skill object, or
 * locks the button if the skill is not unlocked. A press calls PrepareSkill. Buff and minion-spawn
 * skills cast at once; projectile and direct-target skills go on standby so Update can raycast the
 * next touch against land or bosses. Every cast coroutine plays voice and animation, waits half a
 * second, activates an inactive pooled copy, then starts the cooldown, spends mana and turns
 * minion spawning and touch input back on. Pressing one button cancels its sibling's standby, and
 * slot 1 first plays a portrait effect with game time frozen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script is attached to all button that will let player cast skill.
///
/// </summary>
public class SkillButton : MonoBehaviour
{
    /// <summary>
    /// Passed to GetSkillFromSummoner to pick the skill, and used with one added to name the
    /// animator state, so index 2 plays "skill3". Only index 1 sets the portrait sprite in Awake
    /// and runs IEnWaitAndCastSkill before casting.
    /// </summary>
    public int buttonIndex; // 0, 1 or 2.
    /// <summary>
    /// Buff and minion-spawn skills set this true at press time, before their 0.5 s wait, so a
    /// second press only shows the cooldown text. SkillCooldownCorou clears it. While it is set,
    /// Update leaves the darken fill to that coroutine.
    /// </summary>
    public bool isOnCooldown;
    /// <summary>
    /// True while a projectile or direct-target skill waits for its target touch. It is public
    /// because the sibling button reads it in PrepareSkill and cancels it.
    /// </summary>
    public bool isOnStandby;

    /// <summary>
    /// A per-button flag, separate from MinionSpawner.singleton.isTutorial, which the runtime
    /// branches check. When set, Awake skips the battle singletons and Start takes skills from
    /// summoner 0 instead of the saved selection.
    /// </summary>
    [SerializeField] bool istutorial;
    [SerializeField] AudioClip noManaSound;

    /// <summary>
    /// PrepareSkill shows these markers only for bosses that are alive, and DirectCastSkillAnim
    /// hides all three after the cast.
    /// </summary>
    [SerializeField] GameObject directLeftTarget;
    [SerializeField] GameObject directRightTarget;
    [SerializeField] GameObject directMidTarget;


    [SerializeField] Button myButton;
    [SerializeField] GameObject skillLock;
    [SerializeField] Image skillIcon;
    [SerializeField] Image skillDarken;
    [SerializeField] GameObject readyParticle;
    [SerializeField] GameObject castParticle;
    /// <summary>
    /// The sibling button. When this button is pressed outside the tutorial, PrepareSkill cancels
    /// the sibling's standby and resets its spawn animation and indicator, which C# allows because
    /// both are SkillButton.
    /// </summary>
    [SerializeField] SkillButton anotherButton;

    /// <summary>
    /// The ground marker that follows the touch while a projectile is aimed. Its material is
    /// switched between aoeMaterial and the wall material depending on the projectile kind.
    /// </summary>
    [SerializeField] GameObject pointTargetIndicator;
    /// <summary>
    /// Played at speed 8 while a projectile or direct target is being aimed, and set back to 1 on
    /// cast or cancel.
    /// </summary>
    [SerializeField] Animator spawnAreaAnim;

    /// <summary>
    /// Projectile targeting raycasts only against landMask; direct targeting raycasts only against
    /// bossMask.
    /// </summary>
    [SerializeField] LayerMask landMask;
    [SerializeField] LayerMask bossMask;
    /// <summary>
    /// Parent for most pooled copies. Boss debuffs are parented to their boss, and summoner buffs
    /// to the object tagged "Player".
    /// </summary>
    [SerializeField] Transform skillPool;

    [SerializeField] Text manaCostText;

	/// <summary>
	/// Optional. If it is null, the wall indicator keeps whatever material it already has.
	/// </summary>
	[SerializeField] Material wallSkillIndicatorMaterial;

	[SerializeField] ParticleSystem skillcastEffect; // Casting visual effect, kept outside the pooled skill objects.

	[SerializeField] Animator playerPotraitAnimator; // For casting effect.
	[SerializeField] Image playerPotrait;

	/// <summary>
	/// Length, in unscaled seconds, of the portrait effect that IEnWaitAndCastSkill plays while
	/// Time.timeScale is 0.
	/// </summary>
	[SerializeField] float effectPlayTime;

    /// <summary>
    /// Update ignores touches while standby is active until this counts down to zero. PrepareSkill
    /// resets it to 0.25 s on each entry to standby.
    /// </summary>
    float prepareTimer = 0.25f;

    /// <summary>
    /// currentCooldown is the full length and cooldownTimer the time left. The fill is left divided
    /// by full, so a 5 s cooldown with 2 s left gives 0.4.
    /// </summary>
    float currentCooldown;
    float cooldownTimer;

	/// <summary>
	/// Copied from the skill at Start and compared with playerStat.mana in Update and PrepareSkill.
	/// It stays 0 when the skill is locked.
	/// </summary>
	int currentManacost;

    AllSummonerSkillHolder allSummonerSkillHolder;
    SummonerManager summonerManager;
    PlayerStat playerStat;

    #region SKILL REFERENCE
    /// <summary>
    /// The skill returned by the holder. Its component fields are read at Start, but casts use the
    /// instantiated copies in the lists below.
    /// </summary>
    SkillNEW skill;
    SkillProjectileNEW projectile;
    SkillBuff buff;
    SkillDirectTarget directTarget;
    SkillSpawnMinion spawnMinion;

    /// <summary>
    /// Pools of copies made in Start. Each Get method returns the first copy whose GameObject is
    /// inactive in the hierarchy.
    /// </summary>
    List<SkillProjectileNEW> projectiles = new List<SkillProjectileNEW>();
    List<SkillBuff> buffs = new List<SkillBuff>();
    List<SkillDirectTarget> directTargets = new List<SkillDirectTarget>();
    List<SkillSpawnMinion> spawnMinions = new List<SkillSpawnMinion>();

    /// <summary>
    /// Start sets exactly one of these from skillType. Update and PrepareSkill branch on them.
    /// </summary>
    bool isProjectile;
    bool isBuff;
    bool isDirectTarget;
    bool isSpawnMinion;
    #endregion

    /// <summary>
    /// Set to 1 when a warning text is shown and counted down by a coroutine, so each warning
    /// appears at most once per second.
    /// </summary>
    float cdTextTimer;
    float manaTextTimer;

    /// <summary>
    /// Set as soon as a target touch commits. isOnStandby stays true until the cast coroutine calls
    /// CancelPreparation after its 0.5 s wait, so without this flag every later touch frame would
    /// start another cast. The projectile and direct coroutines clear it.
    /// </summary>
    bool hasCasted;

	DifficultyBossActivation bosses;
	SelectedStage selectedStage;
	AudioSource audioSource;
	Material aoeMaterial;

	/// <summary>
	/// Caches components and singletons. The battle singletons are fetched only outside the
	/// tutorial, and slot 1 takes its portrait from the saved summoner.
	/// </summary>
	void Awake()
    {
		audioSource = GetComponent<AudioSource>();
		// Renderer.material gives this renderer its own material instance. Keeping it lets static
		// and random projectiles restore it after the wall material has replaced it.
		aoeMaterial = pointTargetIndicator.GetComponent<MeshRenderer>().material;

		if (!istutorial)
		{
			bosses = DifficultyBossActivation.instance;
			summonerManager = SummonerManager.singleton;
			selectedStage = SelectedStage.instance;

			if (buttonIndex == 1)
			{
				playerPotrait.sprite = summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].potrait;
			}
		}

		// Fetched in both modes because Start needs the holder either way.
		allSummonerSkillHolder = AllSummonerSkillHolder.instance;
	}

    void Start()
    {

		// In a tutorial battle, every button replaces its portrait sprite, whatever its index.
		if (MinionSpawner.singleton.isTutorial)
		{
			playerPotrait.sprite = BattleTutorialManager.singleton.playerPotrait;
		}

		playerStat = PlayerStat.instance;

        // Instantiate all the skill.
        if (!istutorial)
        {
            // The skill is chosen by the saved summoner's id and this button's slot.
            skill = allSummonerSkillHolder.GetSkillFromSummoner(summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].id, buttonIndex);
            skillIcon.sprite = skill.icon;
        }
        else
        {
            // In the tutorial every button takes the first summoner's skill; only button 0 is
            // unlocked here and given its damage and icon.
            skill = allSummonerSkillHolder.GetSkillFromSummoner(0, buttonIndex);
            // Tutorial buttons other than 0 keep their skill's own unlocked flag. LockSkill
            // returns early in the tutorial, so they are not visually locked here.
            if (buttonIndex == 0)
            {
                // Set before any copies are instantiated below, so every copy carries the 15
                // damage and the unlocked flag.
                skill.GetComponent<SkillProjectileNEW>().currentDamage = 15f;
                skill.unlocked = true; // For tutorial, unlock the prefab manually. 

                skillIcon.sprite = skill.icon;
            }
        }

        // Source object for the buff copies.
        GameObject go = skill.gameObject;

        if (skill.skillType == SkillType.Projectile)
        {
            projectile = skill.GetComponent<SkillProjectileNEW>();
            isProjectile = true;

            if (skill.unlocked)
            {
                currentManacost = projectile.currentManaCost;
                manaCostText.text = projectile.currentManaCost.ToString();

                // Random projectiles get one copy per blast, so currentNumberOfBlast 3 makes 3
                // copies. Every other projectile gets 2.
                if (projectile.isRandom)
                {
                    for (int i = 0; i < projectile.currentNumberOfBlast; i++)
                    {
                        GameObject temp = Instantiate(skill.gameObject);

                        SkillProjectileNEW tempSkill = temp.GetComponent<SkillProjectileNEW>();
                        tempSkill.instantiatedInBattle = true;
                        temp.transform.SetParent(skillPool);

                        projectiles.Add(tempSkill);
                    }
                }
                else
                {
                    for (int i = 0; i < 2; i++)
                    {
                        GameObject temp = Instantiate(skill.gameObject);

                        SkillProjectileNEW tempSkill = temp.GetComponent<SkillProjectileNEW>();
                        tempSkill.instantiatedInBattle = true;
                        temp.transform.SetParent(skillPool);

                        projectiles.Add(tempSkill);
                    }
                }
            }
            else
            {
                LockSkill();
            }

        }
        else if (skill.skillType == SkillType.Buff)
        {
            buff = skill.GetComponent<SkillBuff>();
            isBuff = true;

            if (skill.unlocked)
            {
                currentManacost = buff.currentManaCost;
                manaCostText.text = buff.currentManaCost.ToString();

                if (buff.isDebuff)
                {
                    if(buff.target == BuffTarget.Boss)
                    {
                        // This local array hides the bosses field inside this block. One copy is
                        // made for each boss present at Start, placed 1 unit above it and bound to
                        // it through AssignBossToBuff. Bosses spawned later get no copy.
                        BossBehaviour[] bosses = FindObjectsOfType<BossBehaviour>();

                        for (int i = 0; i < bosses.Length; i++)
                        {
                            GameObject temp = Instantiate(go);
                            SkillBuff tempBuff = temp.GetComponent<SkillBuff>();
                            tempBuff.instantiatedInBattle = true;

                            temp.transform.SetParent(bosses[i].transform);
                            temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                            tempBuff.AssignBossToBuff(bosses[i]);

                            buffs.Add(tempBuff);
                        }
                    }
                    else if(buff.target == BuffTarget.EnemyMinion)
                    {
                        // 40 copies are pooled. BuffCastSkillAnim draws one per living enemy
                        // minion and re-parents it to that minion.
                        for (int i = 0; i < 40; i++)
                        {
                            GameObject temp = Instantiate(go);
                            SkillBuff tempBuff = temp.GetComponent<SkillBuff>();
                            tempBuff.instantiatedInBattle = true;

                            temp.transform.SetParent(skillPool);

                            buffs.Add(tempBuff);
                        }
                    }
                }
                else
                {
                    if(buff.target == BuffTarget.Summoner)
                    {
                        // A single copy, parented 1 unit above the object tagged "Player".
                        GameObject temp = Instantiate(go);
                        SkillBuff tempBuff = temp.GetComponent<SkillBuff>();
                        tempBuff.instantiatedInBattle = true;

                        temp.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                        temp.transform.localPosition = new Vector3(0f, 1f, 0f);
                        buffs.Add(tempBuff);

                    }
                    else if(buff.target == BuffTarget.AllyMinion)
                    {
                        // The same 40-copy pool as enemy debuffs, drawn one per living ally minion
                        // at cast time.
                        for (int i = 0; i < 40; i++)
                        {
                            GameObject temp = Instantiate(go);
                            SkillBuff tempBuff = temp.GetComponent<SkillBuff>();
                            tempBuff.instantiatedInBattle = true;

                            temp.transform.SetParent(skillPool);

                            buffs.Add(tempBuff);
                        }
                    }
                }
            }
            else
            {
                LockSkill();
            }
        }
        else if (skill.skillType == SkillType.Direct)
        {
            directTarget = skill.GetComponent<SkillDirectTarget>();
            isDirectTarget = true;

            if (skill.unlocked)
            {
                currentManacost = directTarget.currentManaCost;
                manaCostText.text = directTarget.currentManaCost.ToString();

                // Direct-target and minion-spawn skills each pool two copies.
                for (int i = 0; i < 2; i++)
                {
                    GameObject temp = Instantiate(skill.gameObject);
                    SkillDirectTarget tempdirect = temp.GetComponent<SkillDirectTarget>();
                    tempdirect.instantiatedInBattle = true;

                    temp.transform.SetParent(skillPool);

                    directTargets.Add(tempdirect);
                }
            }
            else
            {
                LockSkill();
            }
        }
        else if (skill.skillType == SkillType.SpawnMinion)
        {
            spawnMinion = skill.GetComponent<SkillSpawnMinion>();
            isSpawnMinion = true;

            if (skill.unlocked)
            {
                currentManacost = spawnMinion.currentManaCost;
                manaCostText.text = spawnMinion.currentManaCost.ToString();

                for (int i = 0; i < 2; i++)
                {
                    GameObject temp = Instantiate(skill.gameObject);
                    SkillSpawnMinion tempSpawnMinion = temp.GetComponent<SkillSpawnMinion>();
                    tempSpawnMinion.instantiatedInBattle = true;

                    temp.transform.SetParent(skillPool);

                    spawnMinions.Add(tempSpawnMinion);
                }
            }
            else
            {
                LockSkill();
            }
        }

    }


    /// <summary>
    /// With standby on, Update waits out prepareTimer, then reads only the first touch and casts on
    /// it. With standby off and no cooldown running, it darkens the icon while mana is short. A
    /// stun during standby cancels it, but CancelPreparation does not restore spawning or touch
    /// input itself.
    /// </summary>
    void Update()
    {
        if (isOnStandby)
        {
            if (MinionSpawner.singleton.stunned)
            {
                CancelPreparation();
            }

            if(prepareTimer > 0f)
            {
                prepareTimer -= Time.deltaTime;
            }
            else
            {
                if (isProjectile)
                {
                    // If the ray misses land within 100 units, that frame's touch is ignored,
                    // including a release.
                    if (Input.touchCount > 0 && !hasCasted)
                    {
                        Debug.Log("Got Touch");
                        Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                        RaycastHit hit;

                        if (Physics.Raycast(ray, out hit, 100f, landMask))
                        {
                            Debug.Log("Touch Land");

                            switch (Input.GetTouch(0).phase)
                            {
                                case TouchPhase.Began:

                                    // Static AoE scale is radius / 3.7, so radius 7.4 gives 2.
                                    // Random scale adds half the spread, so radius 3.7 with
                                    // xRandom 4 gives 1 + 2 = 3.
                                    float scaleDown = 1f;

                                    if(projectile.isStatic)
                                    {
                                        scaleDown = (projectile.GetComponent<SphereCollider>().radius) / 3.7f;
                                        pointTargetIndicator.SetActive(true);
                                        pointTargetIndicator.GetComponent<MeshRenderer>().material = aoeMaterial;
                                        pointTargetIndicator.transform.localScale = new Vector3(scaleDown, 1f, scaleDown);
                                        pointTargetIndicator.transform.position = new Vector3(hit.point.x, 1.441766f, hit.point.z);
                                    }
                                    else if(projectile.isRandom)
                                    {
                                        scaleDown = (projectile.GetComponent<SphereCollider>().radius) / 3.7f + projectile.xRandom / 2f;
                                        pointTargetIndicator.SetActive(true);
                                        pointTargetIndicator.GetComponent<MeshRenderer>().material = aoeMaterial;
                                        pointTargetIndicator.transform.localScale = new Vector3(scaleDown, 1f, scaleDown);
                                        pointTargetIndicator.transform.position = new Vector3(hit.point.x, 1.441766f, hit.point.z);
                                    }
                                    else if(projectile.isWall)
                                    {
                                        pointTargetIndicator.SetActive(true);

                                        if(wallSkillIndicatorMaterial != null)
                                        {
                                            pointTargetIndicator.GetComponent<MeshRenderer>().material = wallSkillIndicatorMaterial;
                                        }

										pointTargetIndicator.transform.localScale = new Vector3(5f, 1f, 1f);
										// A wall keeps x at 0 and clamps z to at most 8, so a
										// touch at z 11 puts the marker at 8 and a touch at z 5
										// puts it at 5. The marker width is fixed at 5.
										pointTargetIndicator.transform.position = new Vector3(0f, 1.441766f, hit.point.z > 8f ? 8f : hit.point.z);
                                    }

                                    break;
                                case TouchPhase.Moved:

									// If the Began frame's ray missed land, the indicator was
									// never shown. Moving onto land shows it with whatever scale
									// and material it last had.
									if (!pointTargetIndicator.activeSelf)
									{
										pointTargetIndicator.SetActive(true);
									}

                                    if (projectile.isWall)
                                    {
                                        pointTargetIndicator.transform.position = new Vector3(0f, 1.441766f, hit.point.z > 8f ? 8f : hit.point.z);
                                    }
                                    else
                                    {
										pointTargetIndicator.transform.position = new Vector3(hit.point.x, 1.441766f, hit.point.z);
									}

                                    break;

                                case TouchPhase.Ended:

                                    pointTargetIndicator.SetActive(false);

                                    // Set before the coroutine starts so the frames during its
                                    // wait skip this branch. The cast uses the release point.
                                    hasCasted = true;
                                    CastProjectile(hit.point);

									// In the tutorial, a projectile release also clears the
									// tutorial's boss indicator.
									if (MinionSpawner.singleton.isTutorial)
									{
										BattleTutorialManager.singleton.DisableBossIndicator();
									}

                                    break;
                            }
                        }
                    }
                }
                else if (isDirectTarget)
                {
					if (Input.touchCount > 0 && !hasCasted)
					{
						Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
						RaycastHit hit;

                        // Direct skills cast on the first frame a touch begins over a bossMask
                        // collider. The BossBehaviour is read from that collider's object.
                        if (Physics.Raycast(ray, out hit, 100f, bossMask))
                        {
                            switch (Input.GetTouch(0).phase)
                            {
                                case TouchPhase.Began:
                                    hasCasted = true;
                                    CastDirect(hit.collider.GetComponent<BossBehaviour>());
                                    break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Skipped during cooldown so the cooldown coroutine's fill is not overwritten.
            // Otherwise the fill is full whenever mana is below the cost.
            if(!isOnCooldown)
            {
				if (playerStat.mana < currentManacost)
				{
					skillDarken.fillAmount = 1f;
				}
				else
				{
					skillDarken.fillAmount = 0f; 
				}
			}
        }
    }

    /// <summary>
    /// Does nothing in the tutorial. Otherwise it disables the Button component so clicks can no
    /// longer reach PrepareSkill.
    /// </summary>
    void LockSkill()
    {
        if (MinionSpawner.singleton.isTutorial)
		{
            return;
		}

        manaCostText.text = "LOCK";
        skillDarken.fillAmount = 1f;
        skillLock.SetActive(true);
        myButton.enabled = false;
    }

    /// <summary>
    /// Starts the darken fill full and lets SkillCooldownCorou drain it. Both cast paths that skip
    /// standby have already set isOnCooldown.
    /// </summary>
    void SkillCooldown(float _cooldown)
    {
        currentCooldown = _cooldown;
        cooldownTimer = _cooldown;
        skillDarken.fillAmount = 1f;
        isOnCooldown = true;

        StartCoroutine("SkillCooldownCorou");
    }

    IEnumerator SkillCooldownCorou()
    {
        // Counts scaled time, so the cooldown freezes while IEnWaitAndCastSkill holds timeScale at
        // 0. A zero cooldown skips the loop and the division, and ends at once.
        while(cooldownTimer > 0f)
        {
            cooldownTimer -= Time.deltaTime;
            skillDarken.fillAmount = cooldownTimer / currentCooldown;
            yield return null;
        }

        isOnCooldown = false;
    }

    void CastProjectile(Vector3 _touchPos)
    {
        StartCoroutine(ProjectileCastSkillAnim(_touchPos));
    }

    void CastDirect(BossBehaviour _bossTargeted)
    {
        StartCoroutine(DirectCastSkillAnim(_bossTargeted));
    }

    /// <summary>
    /// A linear scan for the first inactive copy. It returns null with a log message when every
    /// copy is active; the other three Get methods work the same way on their own lists.
    /// </summary>
    SkillProjectileNEW GetProjectile()
    {
        for (int i = 0; i < projectiles.Count; i++)
        {
            if (!projectiles[i].gameObject.activeInHierarchy)
            {
                return projectiles[i];
            }
        }

        Debug.Log("no inactive projectile. unexpected situation in SkillButton.cs");
        return null;
    }

    SkillSpawnMinion GetSpawnMinion()
    {
        for (int i = 0; i < spawnMinions.Count; i++)
        {
            if (!spawnMinions[i].gameObject.activeInHierarchy)
            {
                return spawnMinions[i];
            }
        }

        Debug.Log("no inactive spawn minion. unexpected situation in SkillButton.cs");
        return null;
    }

    SkillBuff GetBuff()
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            if (!buffs[i].gameObject.activeInHierarchy)
            {
                return buffs[i];
            }
        }

        Debug.Log("no inactive buff. unexpected situation in SkillButton.cs");
        return null;
    }

    SkillDirectTarget GetDirect()
    {
        for (int i = 0; i < directTargets.Count; i++)
        {
            if (!directTargets[i].gameObject.activeInHierarchy)
            {
                return directTargets[i];
            }
        }

        Debug.Log("no inactive direct target. unexpected situation in SkillButton.cs");
        return null;
    }

    /// <summary>
    /// Clears only the standby flag and the ready particle. Each caller restores the spawn
    /// animation, indicator, minion spawning and touch input itself as needed.
    /// </summary>
    public void CancelPreparation()
    {
        isOnStandby = false;
        readyParticle.SetActive(false);
    }

    /// <summary>
    /// Rate-limits the no-mana text. The text is shown only when the timer has run out, and the
    /// timer then counts 1 s in scaled time.
    /// </summary>
    void ShowNoManaText()
    {
        if (manaTextTimer <= 0f)
        {

            UIElementSpawner.singleton.SpawnTextWithSound(new Vector2(0f, -354f), "No mana.", Color.red, noManaSound);
            manaTextTimer = 1f;
            StartCoroutine("NoManaTimerCorou");
        }
    }

    IEnumerator NoManaTimerCorou()
    {

        while (manaTextTimer > 0f)
        {
            manaTextTimer -= Time.deltaTime;
            yield return null;
        }

    }

    /// <summary>
    /// The same one-second throttle as the no-mana text, using its own timer and coroutine.
    /// </summary>
    void ShowCooldownText()
    {
        if (cdTextTimer <= 0f)
        {

            UIElementSpawner.singleton.SpawnTextWithSound(new Vector2(0f, -354f), "Not ready yet.", Color.red, noManaSound);
            cdTextTimer = 1f;
            StartCoroutine("CooldownTimerCorou");
        }

    }

    IEnumerator CooldownTimerCorou()
    {
        while (cdTextTimer > 0f)
        {
            cdTextTimer -= Time.deltaTime;
            yield return null;
        }

    }

    /// <summary>
    /// The button's click entry. A stun blocks it. Outside the tutorial, it first cancels the
    /// sibling's standby. A press while standing by cancels; otherwise the cooldown check comes
    /// first, then the mana check (skipped in the tutorial), then dispatch by skill type.
    /// </summary>
    public void PrepareSkill()
    {
        if (MinionSpawner.singleton.stunned)
        {
            return;
        }

        if(!MinionSpawner.singleton.isTutorial)
		{
			// Undoes what the sibling's standby changed, so only one button aims at a time.
			if (anotherButton.isOnStandby)
			{
				anotherButton.CancelPreparation();

				anotherButton.spawnAreaAnim.speed = 1f;
				anotherButton.pointTargetIndicator.SetActive(false);
				MinionSpawner.singleton.minionSpawnEnable = true;
				TouchInputManager.canTouch = true;
			}
		}

        // A second press while aiming backs out and restores spawning and touch input.
        if (isOnStandby)
        {
            CancelPreparation();

            spawnAreaAnim.speed = 1f;
            pointTargetIndicator.SetActive(false);
            MinionSpawner.singleton.minionSpawnEnable = true;
            TouchInputManager.canTouch = true;

        }
        else if(isOnCooldown)
        {
            ShowCooldownText();
        }
        else if (playerStat.mana < currentManacost && !MinionSpawner.singleton.isTutorial)
        {
            ShowNoManaText();
        }
        else
        {

            // Projectile and direct skills disable touch input and minion spawning and speed up
            // the spawn-area animation until the cast coroutine or a cancel restores them.
            if (isProjectile)
            {
                isOnStandby = true;

                readyParticle.SetActive(true);
                prepareTimer = 0.25f;

                spawnAreaAnim.speed = 8f;
                TouchInputManager.canTouch = false;
                MinionSpawner.singleton.minionSpawnEnable = false;

            }
            else if (isBuff)
            {
                isOnCooldown = true;
                StartCoroutine(BuffCastSkillAnim());
            }
            else if (isDirectTarget)
            {
                isOnStandby = true;

                readyParticle.SetActive(true);
                prepareTimer = 0.25f;

                spawnAreaAnim.speed = 8f;
                TouchInputManager.canTouch = false;
                MinionSpawner.singleton.minionSpawnEnable = false;

                // Difficulty 0 reads the easy bosses, 1 the medium ones, and any other value the
                // hard ones. The middle boss is read without a null check; the side bosses are
                // checked for null before alive.
                if (selectedStage.selectedDifficulty == 0)
				{
                    if(bosses.easyBoss.alive)
					{
                        directMidTarget.SetActive(true);
					}

                    if(bosses.easyLeftBoss != null && bosses.easyLeftBoss.alive)
					{
                        directLeftTarget.SetActive(true);
					}

                    if(bosses.easyRightBoss != null && bosses.easyRightBoss.alive)
					{
                        directRightTarget.SetActive(true);
					}
                }
                else if (selectedStage.selectedDifficulty == 1)
				{
                    if (bosses.mediumBoss.alive)
                    {
                        directMidTarget.SetActive(true);
                    }

                    if (bosses.mediumLeftBoss != null && bosses.mediumLeftBoss.alive)
                    {
                        directLeftTarget.SetActive(true);
                    }

                    if (bosses.mediumRightBoss != null && bosses.mediumRightBoss.alive)
                    {
                        directRightTarget.SetActive(true);
                    }
                }
                else
				{
                    if (bosses.hardBoss.alive)
                    {
                        directMidTarget.SetActive(true);
                    }

                    if (bosses.hardLeftBoss != null && bosses.hardLeftBoss.alive)
                    {
                        directLeftTarget.SetActive(true);
                    }

                    if (bosses.hardRightBoss != null && bosses.hardRightBoss.alive)
                    {
                        directRightTarget.SetActive(true);
                    }
                }

            }
            else if (isSpawnMinion)
            {
                isOnCooldown = true;
                StartCoroutine(SpawnMinionCastSkillAnim());
            }
        }
    }

    /// <summary>
    /// Slot 1 waits for the frozen-time portrait effect; other slots play the normal cast voice,
    /// taken from summoner 0 in the tutorial. The 0.5 s wait counts scaled time, so it starts after
    /// the portrait effect ends.
    /// </summary>
    IEnumerator ProjectileCastSkillAnim(Vector3 _touchPos)
    {
        if(buttonIndex == 1)
		{
            yield return StartCoroutine(IEnWaitAndCastSkill());
        }
        else
		{
            audioSource.PlayOneShot(!MinionSpawner.singleton.isTutorial ? summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].normalSkillCastVoice : SummonerManager.singleton.summonerList[0].normalSkillCastVoice);
        }

        playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));

        yield return new WaitForSeconds(0.5f);

        // Spawn is given the touch point before the copy is activated.
        SkillProjectileNEW temp = GetProjectile();
		temp.CastShakeCamera();
        temp.Spawn(_touchPos);
        temp.gameObject.SetActive(true);

        CancelPreparation();
        // Particle below.
        castParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));

        // Cooldown and mana cost come from the pooled copy. Mana is spent here, after the wait,
        // not when the button was pressed.
        SkillCooldown(temp.currentCooldown);
        hasCasted = false;
        playerStat.ConsumeMana(temp.currentManaCost);

        spawnAreaAnim.speed = 1f;
        MinionSpawner.singleton.minionSpawnEnable = true;
        TouchInputManager.canTouch = true;

    }

    IEnumerator DirectCastSkillAnim(BossBehaviour _targetedBoss)
    {
		if (buttonIndex == 1)
		{
			yield return StartCoroutine(IEnWaitAndCastSkill());
		}
		else
		{
			audioSource.PlayOneShot(summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].normalSkillCastVoice);
		}
		
		playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));

        yield return new WaitForSeconds(0.5f);

        SkillDirectTarget temp = GetDirect();
		temp.CastShakeCamera();
        temp.gameObject.SetActive(true);
        // Each direct copy returns to the pool by deactivating 2 s after activation. It is moved
        // onto the boss before HitBoss is called.
        StartCoroutine(DeactivateObjAfterDelay(temp.gameObject, 2f));

        temp.transform.position = _targetedBoss.transform.position;
        temp.HitBoss(_targetedBoss);

        CancelPreparation();
        // Particle below.
        castParticle.SetActive(true);
        // All three boss markers are hidden, whichever boss was hit.
        directMidTarget.SetActive(false);
        directLeftTarget.SetActive(false);
        directRightTarget.SetActive(false);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));

        SkillCooldown(temp.currentCooldown);
        hasCasted = false;
        playerStat.ConsumeMana(temp.currentManaCost);

        spawnAreaAnim.speed = 1f;
        MinionSpawner.singleton.minionSpawnEnable = true;
        TouchInputManager.canTouch = true;

    }

    IEnumerator SpawnMinionCastSkillAnim()
    {
		if (buttonIndex == 1)
		{
			yield return StartCoroutine(IEnWaitAndCastSkill());
		}
		else
		{
			audioSource.PlayOneShot(summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].normalSkillCastVoice);
		}

		playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));

        yield return new WaitForSeconds(0.5f);

        SkillSpawnMinion temp = GetSpawnMinion();
        // The copy spawns at the object tagged "Player", found at cast time, and deactivates after
        // 1 s.
        Transform playerPos = GameObject.FindGameObjectWithTag("Player").transform;

		temp.CastShakeCamera();
        temp.gameObject.SetActive(true);
        temp.transform.position = playerPos.position;
        temp.SpawnMinion(playerPos);
        StartCoroutine(DeactivateObjAfterDelay(temp.gameObject, 1f));

        CancelPreparation();
        // Particle below.
        castParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));

        SkillCooldown(temp.currentCooldown);
        playerStat.ConsumeMana(temp.currentManaCost);

        spawnAreaAnim.speed = 1f;
        MinionSpawner.singleton.minionSpawnEnable = true;
        TouchInputManager.canTouch = true;

    }

    /// <summary>
    /// Casts a buff from the pool. For boss debuffs, the loop runs buffs.Count times, and because
    /// each copy is activated before the next GetBuff, every copy fires: 2 bosses means 2
    /// activations. Minion buffs take one copy per living minion at cast time and move it onto that
    /// minion. The cooldown and cost are read from buffs[0].
    /// </summary>
    IEnumerator BuffCastSkillAnim()
    {
        if(buttonIndex == 1)
		{
            yield return StartCoroutine(IEnWaitAndCastSkill());
        }
        else
		{
            audioSource.PlayOneShot(summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].normalSkillCastVoice);
        }

		playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));

        yield return new WaitForSeconds(0.5f);

        if (buff.isDebuff)
        {
            if(buff.target == BuffTarget.Boss)
            {
                for (int i = 0; i < buffs.Count; i++)
                {
                    SkillBuff temp = GetBuff();
					temp.CastShakeCamera();
                    temp.gameObject.SetActive(true);
                    temp.DebuffHeroStart();
                }
            }
            else if (buff.target == BuffTarget.EnemyMinion)
            {
                List<MinionBehaviour> enemyMinion = MinionPoolManager.singleton.aliveUnFriendlyMinion;

                for (int i = 0; i < enemyMinion.Count; i++)
                {
                    SkillBuff temp = GetBuff();
					temp.CastShakeCamera();
                    temp.transform.SetParent(enemyMinion[i].transform);
                    temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                    temp.AssignMinionToBuff(enemyMinion[i]);

                    temp.gameObject.SetActive(true);
                    temp.BuffMinionStart();
                }
            }
        }
        else
        {
            if(buff.target == BuffTarget.Summoner)
            {
                SkillBuff temp = GetBuff();
				temp.CastShakeCamera();
                temp.transform.position = PlayerStat.instance.playerPosition;
                temp.gameObject.SetActive(true);
            	temp.BuffHeroStart();
            }
            else if (buff.target == BuffTarget.AllyMinion)
            {
                List<MinionBehaviour> allyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;

                for (int i = 0; i < allyMinion.Count; i++)
				{
                    SkillBuff temp = GetBuff();
					temp.CastShakeCamera();
                    temp.transform.SetParent(allyMinion[i].transform);
                    temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                    temp.AssignMinionToBuff(allyMinion[i]);

                    temp.gameObject.SetActive(true);
                    temp.BuffMinionStart();
                }
            }
        }




        CancelPreparation();
        // Particle below.
        castParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));

        SkillCooldown(buffs[0].currentCooldown);
        playerStat.ConsumeMana(buffs[0].currentManaCost);

        spawnAreaAnim.speed = 1f;
        MinionSpawner.singleton.minionSpawnEnable = true;
        TouchInputManager.canTouch = true;

    }

    /// <summary>
    /// The delay counts scaled time, so it stalls while timeScale is 0.
    /// </summary>
    IEnumerator DeactivateObjAfterDelay(GameObject _obj, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        _obj.SetActive(false);
    }

	/// <summary>
	/// Freezes the game by setting Time.timeScale to 0, then advances the cast particle by hand
	/// with Simulate on unscaled delta until effectPlayTime has passed; 1.5 s at 60 frames per
	/// second is about 90 frames. Afterwards it hides the effect and portrait, re-enables spawning
	/// and touch, and sets timeScale to 1.1 before the caller's cast continues.
	/// </summary>
	public IEnumerator IEnWaitAndCastSkill()
	{
		float timer = 0f;

		skillcastEffect.gameObject.SetActive(true);
		playerPotraitAnimator.gameObject.SetActive(true);  

		if (!MinionSpawner.singleton.isTutorial)
		{
			audioSource.PlayOneShot(summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].skillCastVoice);
		}
		else
		{
			audioSource.PlayOneShot(BattleTutorialManager.singleton.castUltiVoice);
		}

		MinionSpawner.singleton.minionSpawnEnable = false;
		Time.timeScale = 0f;

		playerPotraitAnimator.Play("SkillAnim");

		while (timer < effectPlayTime)
		{
			// The last argument, false, continues the simulation from its current state instead of
			// restarting it each frame.
			skillcastEffect.Simulate(Time.unscaledDeltaTime, true, false);

			timer += Time.unscaledDeltaTime;
			yield return null;
		}

		skillcastEffect.Stop();
		skillcastEffect.gameObject.SetActive(false);

		playerPotraitAnimator.StopPlayback();
		playerPotraitAnimator.gameObject.SetActive(false);

		MinionSpawner.singleton.minionSpawnEnable = true;
		TouchInputManager.canTouch = true;
        Time.timeScale = 1.1f;
    }
}
