/*
 * Runs the two summoner skill slots of a battle. A button press enters PrepareCastSkill, which
 * either casts at once or arms a slot for aiming, and Update then turns a touch on the playfield
 * into a target point shown by an aim circle. Slot 0 casts directly through CastSkill, which
 * spends mana, starts IEnSkillCooldown and spawns SummonerSkillBehaviour objects from the slot's
 * SkillPool according to the skill's attack and target type. Slot 1 goes through
 * PlaySkillCastEffectAndCast instead, whose coroutine freezes game time while a portrait animation
 * and particle effect play, then spawns the skill and starts its cooldown. The prepared flags, the
 * minion spawner switch and the skillInCoolDown array are shared by all these paths, so a change
 * to one path must keep the others in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Other scripts reach it through the static singleton; skillList, poolList and skillInCoolDown are
/// all indexed by slot, 0 or 1.
/// </summary>
public class SkillCaster : MonoBehaviour
{
    /// <summary>
    /// Spawn point for Boss-target skills and the destination for untargeted Projectile skills; the
    /// Projectile branches look it up by the "Boss" tag whenever it is null.
    /// </summary>
    [SerializeField] Transform bossTransform;
    /// <summary>
    /// Origin for untargeted projectiles and the base of the forward z offset used by
    /// projectileStatic and wall skills.
    /// </summary>
    [SerializeField] Transform startingTransform;

    /// <summary>
    /// Corners of the box where an untargeted Aoe skill lands: x and z are drawn between the two
    /// transforms, while y comes from the min transform only.
    /// </summary>
    [SerializeField] Transform randomMinTransform;
    [SerializeField] Transform randomMaxTransform;

    /// <summary>
    /// While game time is frozen for the slot-1 cast, this effect is advanced by hand in unscaled
    /// time.
    /// </summary>
    [SerializeField] ParticleSystem skillcastEffect;
    [SerializeField] Animator playerPotraitAnimator;
    [SerializeField] Image playerPotrait;
    /// <summary>
    /// Length of that frozen pause in real seconds; it is counted with unscaled delta time, so it
    /// elapses even at time scale 0.
    /// </summary>
    [SerializeField] float effectPlayTime;

    /// <summary>
    /// Canvas groups over each slot's button; ToggleSkillCasting switches their interactable flag,
    /// which gates the buttons beneath them separately from the per-button flag set by the
    /// cooldown.
    /// </summary>
    [SerializeField] CanvasGroup skill1ButtonBlock;
    [SerializeField] CanvasGroup skill2ButtonBlock;
    [SerializeField] Button skill1Button;
    [SerializeField] Button skill2Button;
    [SerializeField] Image skill1Icon;
    [SerializeField] Image skill2Icon;
    /// <summary>
    /// Fill overlays that IEnSkillCooldown drains from 1 to 0 across the cooldown.
    /// </summary>
    [SerializeField] Image skill1CooldownDarken;
    [SerializeField] Image skill2CooldownDarken;
    /// <summary>
    /// Ready particles show while a slot is armed; release particles are shown on cast and hidden
    /// again one scaled second later.
    /// </summary>
    [SerializeField] GameObject skill1readyParticle;
    [SerializeField] GameObject skill1releaseParticle;
    [SerializeField] GameObject skill2readyParticle;
    [SerializeField] GameObject skill2releaseParticle;

    /// <summary>
    /// Marker that follows the touch while a slot is armed; its anchored position is the raycast
    /// hit converted to canvas space.
    /// </summary>
    [SerializeField] RectTransform aimCircle;
    /// <summary>
    /// One pool per slot, indexed like skillList; every cast draws its SummonerSkillBehaviour
    /// instances from the pool of that slot.
    /// </summary>
    private SkillPool[] poolList;

    private AudioSource audioSource;

    /// <summary>
    /// True for a slot from the moment its cast is committed until its cooldown ends;
    /// PlaySkillCastEffectAndCast sets it early, so slot 1 counts as busy during the frozen effect.
    /// </summary>
    public bool[] skillInCoolDown { get; set; }

    /// <summary>
    /// The two equipped skills. Start creates the array with empty entries, and every prepare and
    /// cast reads it by index, so both entries must be filled before a button is pressed.
    /// </summary>
    public SummonerSkill[] skillList { get; set; }

    /// <summary>
    /// Skill of the slot being armed; cleared when an instant skill fires or when mana is too low
    /// to arm.
    /// </summary>
    private SummonerSkill skillPrepared;
    /// <summary>
    /// After PrepareCastSkill returns, at most one of these is true, because arming one slot first
    /// disarms the other; Update reads touches only while either is set.
    /// </summary>
    private bool skill1Prepared = false;
    private bool skill2Prepared = false;
    /// <summary>
    /// Set only when a touch begins on a collider away from UI, so a gesture that began over a
    /// button or off every collider cannot cast on release.
    /// </summary>
    private bool skillAoeInitiated = false;
    private Vector3 aimPosition;

    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their own Start onward; if two instances
    /// exist, the last one to wake is kept.
    /// </summary>
    public static SkillCaster singleton { get; private set; }

    private void Awake()
    {
        singleton = this;

        // An AudioSource must sit on the same GameObject; the summoner's cast voice plays through
        // it.
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        // Both slots start off cooldown.
        skillInCoolDown = new bool[2];
        skillInCoolDown[0] = false;
        skillInCoolDown[1] = false;

        // The portrait shows the summoner picked in save data, found by its stored index in the
        // summoner list.
        playerPotrait.sprite = SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].potrait;

        skillList = new SummonerSkill[2];
        poolList = new SkillPool[2];
    }

    private void Update()
    {
        // Touches are processed here only while a slot is armed; otherwise they pass through
        // untouched.
        if (skill1Prepared || skill2Prepared)
        {
            if (Input.touchCount > 0)
            {
                // Touches over UI elements are ignored, which includes the skill buttons, so
                // pressing a button to arm or disarm a slot does not also move the aim circle.
                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                    RaycastHit hit;

                    // If the ray hits no collider, nothing happens this frame; a release off every
                    // collider leaves the slot armed and the circle where it was.
                    if (Physics.Raycast(ray, out hit))
                    {
                        switch (Input.GetTouch(0).phase)
                        {
                            case TouchPhase.Began:
                                // Marks that this gesture began on the playfield; only a gesture
                                // marked this way may cast on release.
                                skillAoeInitiated = true;

                                aimCircle.gameObject.SetActive(true);
                                // The circle jumps to the touched world point, converted to a
                                // canvas position with the fixed 720 by 1280 vector passed here.
                                aimCircle.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(hit.point, new Vector2(720, 1280));

                                break;

                            case TouchPhase.Moved:
                                // Shows the circle again if a drag continues while it is hidden.
                                if (!aimCircle.gameObject.activeSelf)
                                {
                                    aimCircle.gameObject.SetActive(true);
                                }

                                aimCircle.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(hit.point, new Vector2(720, 1280));

                                break;

                            // A release casts at the last hit point. Slot 0 goes through
                            // CastSkill, which checks readiness and mana itself; slot 1 checks and
                            // spends mana here, then hands over to the frozen cast effect. Either
                            // way the slot is disarmed and minion spawning resumes.
                            case TouchPhase.Ended:
                                if (skillAoeInitiated)
                                {
                                    if (skill1Prepared)
                                    {
                                        CastSkill(0, hit.point);
                                        aimCircle.gameObject.SetActive(false);
                                        skill1Prepared = false;
                                        skillAoeInitiated = false;
                                        MinionSpawner.singleton.minionSpawnEnable = true;
                                    }
                                    else
                                    {
                                        // Example: with 50 mana and a cost of 60 the cast is
                                        // skipped, but the slot is still disarmed below, so the
                                        // player has to arm it again.
                                        if (GameStarter.singleton.gameIsReady && PlayerStat.instance.mana >= skillList[1].currentManaCost)
                                        {
                                            // Mana is spent here because the coroutine reached
                                            // through PlaySkillCastEffectAndCast never checks or
                                            // spends it.
                                            PlayerStat.instance.ConsumeMana(skillList[1].currentManaCost);
                                            PlaySkillCastEffectAndCast(1, hit.point);
                                        }
                                        aimCircle.gameObject.SetActive(false);
                                        skill2Prepared = false;
                                        skillAoeInitiated = false;
                                        MinionSpawner.singleton.minionSpawnEnable = true;
                                    }
                                }

                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Enables or disables both skill buttons together through their canvas groups and leaves the
    /// per-button cooldown lock as it is.
    /// </summary>
    public void ToggleSkillCasting(bool _bool)
    {
        skill1ButtonBlock.interactable = _bool;
        skill2ButtonBlock.interactable = _bool;
    }

    /// <summary>
    /// Handles a skill button press. Attack and Recover skills need no target, so any armed slot is
    /// disarmed and the skill goes straight to CastSkill. Other skill types act as a toggle:
    /// pressing an armed slot disarms it, pressing the other slot moves the arming across, and a
    /// slot is armed only if current mana covers its cost.
    /// </summary>
    public void PrepareCastSkill(int _index)
    {
        skillPrepared = skillList[_index];

        if (skillPrepared.skillType == SummonerSkill.SkillType.Attack || skillPrepared.skillType == SummonerSkill.SkillType.Recover)
        {
            if (skill1Prepared)
            {
                skill1readyParticle.SetActive(false);
                skill1Prepared = false;
                MinionSpawner.singleton.minionSpawnEnable = true;
            }
            if (skill2Prepared)
            {
                skill2readyParticle.SetActive(false);
                skill2Prepared = false;
                MinionSpawner.singleton.minionSpawnEnable = true;
            }

            // An instant skill is never kept as the prepared one.
            skillPrepared = null;
            CastSkill(_index);
        }
        else
        {
            // Example: slot 1 is armed and slot 0 is pressed. Slot 1 is disarmed and control falls
            // through to arm slot 0. Pressing slot 0 again while it is armed disarms it and
            // returns.
            if (_index == 0)
            {
                if (skill1Prepared)
                {
                    skill1readyParticle.SetActive(false);
                    skill1Prepared = false;
                    MinionSpawner.singleton.minionSpawnEnable = true;
                    return;
                }
                else if (skill2Prepared)
                {
                    skill2readyParticle.SetActive(false);
                    skill2Prepared = false;
                    MinionSpawner.singleton.minionSpawnEnable = true;
                }
            }
            else
            {
                if (skill2Prepared)
                {
                    skill2readyParticle.SetActive(false);
                    skill2Prepared = false;
                    MinionSpawner.singleton.minionSpawnEnable = true;
                    return;
                }
                else if (skill1Prepared)
                {
                    skill1readyParticle.SetActive(false);
                    skill1Prepared = false;
                    MinionSpawner.singleton.minionSpawnEnable = true;
                }
            }

            // This check comes after the disarming above, so pressing a slot the player cannot
            // afford still cancels the other armed slot.
            if (PlayerStat.instance.mana < skillPrepared.currentManaCost)
            {
                skillPrepared = null;
                return;
            }

            // Arming pauses minion spawning until a cast or a cancel turns it back on.
            if (_index == 0)
            {
                skill1readyParticle.SetActive(true);
                skill1Prepared = true;
                MinionSpawner.singleton.minionSpawnEnable = false;
            }
            else
            {
                skill2readyParticle.SetActive(true);
                skill2Prepared = true;
                MinionSpawner.singleton.minionSpawnEnable = false;
            }
        }
    }

    /// <summary>
    /// Untargeted cast. It returns without effect before the game is ready or while mana is below
    /// the cost, and otherwise spends the cost. Slot 1 then hands over to
    /// PlaySkillCastEffectAndCast; slot 0 shows its release particle, starts its cooldown and
    /// spawns according to attack and target type.
    /// </summary>
    public void CastSkill(int _index)
    {
        if (!GameStarter.singleton.gameIsReady)
        {
            return;
        }

        // The entry for this slot must be non-null, because its cost is read straight away.
        SummonerSkill skill = skillList[_index];
        if (PlayerStat.instance.mana < skill.currentManaCost)
        {
            return;
        }

        PlayerStat.instance.ConsumeMana(skill.currentManaCost);

        // For skill 2, mana is spent and the button blocked here, but the cooldown timer and
        // spawn wait until the portrait pause is over.
        if (_index == 1)
        {
            PlaySkillCastEffectAndCast(_index);

            return;
        }

        // The release particle hides after one second of scaled time through
        // DeactivateObjAfterDelay.
        skill1readyParticle.SetActive(false);
        skill1releaseParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(skill1releaseParticle, 1));

        SkillPool skillPool = poolList[_index];
        // The cooldown runs as a separate coroutine alongside the spawning below.
        StartCoroutine(IEnSkillCooldown(_index, skill.coolDown));

        // Skills with attack type all spawn one instance per tagged object; if none are found,
        // nothing spawns, but the mana and cooldown are already spent.
        if (skill.attackType == SummonerSkill.AttackType.all)
        {
            //If skill is casted on all minion
            if (skill.targetType == SummonerSkill.TargetType.Minion)
            {
                //If skill is casted on minion
                GameObject[] allies = GameObject.FindGameObjectsWithTag("Troop");
                for (int i = 0; i < allies.Length; i++)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(allies[i].transform.position, Quaternion.identity);
                    Debug.Log("name: " + skillBehav.name);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    // Parenting the instance and zeroing its local position keep the effect
                    // centred on the minion as it moves.
                    skillBehav.transform.parent = allies[i].transform;
                    skillBehav.transform.localPosition = Vector3.zero;
                    skillBehav.targetObject = allies[i];
                }
            }
            else if (skill.targetType == SummonerSkill.TargetType.enemy)
            {
                //If skill is casted on enemies
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject enemy in enemies)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(enemy.transform.position, Quaternion.identity);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    // Parented to the enemy so it follows it; its position at spawn equals the
                    // enemy's.
                    skillBehav.transform.parent = enemy.transform;
                    skillBehav.targetObject = enemy;
                }
            }
        }
        else
        {

            if (skill.targetType == SummonerSkill.TargetType.Boss)
            {
                //If skill is casted on boss
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(bossTransform.position, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Projectile)
            {
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(startingTransform.position, Quaternion.identity);
                skillBehav.skill = skill;

                // The boss is found by tag the first time a projectile needs it and is kept for
                // later casts.
                if(bossTransform == null)
                {
                    bossTransform = GameObject.FindGameObjectWithTag("Boss").transform;
                }

                skillBehav.targetPosition = bossTransform.position;
                // The instance travels from startingTransform toward the boss position captured at
                // cast time, not toward the boss as it moves later.
                skillBehav.isMoving = true;
            }
            else if (skill.targetType == SummonerSkill.TargetType.projectileStatic)
            {
                //If skill is casted as a projectile/line from string point, targeting forward 
                Vector3 skillPosition = startingTransform.position + new Vector3(0, 0, skill.skillRangeLimit);
                // Example: startingTransform at z -17 and a range limit of 10 place the static
                // effect at z -7, keeping x and y.
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Aoe)
            {
                //If skill is casted as circle at random location
                Vector3 skillRandomMinPosition = randomMinTransform.position;
                Vector3 skillRandomMaxPosition = randomMaxTransform.position;

                // Example: min (-3, 0, 2) and max (3, 5, 8) give x between -3 and 3, y fixed at 0,
                // and z between 2 and 8.
                float randomX = Random.Range(skillRandomMinPosition.x, skillRandomMaxPosition.x);
                float randomY = skillRandomMinPosition.y;
                float randomZ = Random.Range(skillRandomMinPosition.z, skillRandomMaxPosition.z);
                Vector3 skillPosition = new Vector3(randomX, randomY, randomZ);

                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.wall)
            {
                //if skill is wall
                Vector3 skillPosition = startingTransform.position + new Vector3(0, 0, skill.skillRangeLimit);
                // A wall uses the same forward offset as projectileStatic and does not move.
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
        }
    }

    /// <summary>
    /// Targeted cast, used when slot 0 is released in Update. Readiness, mana and the slot-1
    /// handover match the untargeted version; the difference is placement: projectiles fly from a
    /// fixed world point toward the touched point, Aoe lands on it, and a wall takes only its z.
    /// </summary>
    public void CastSkill(int _index, Vector3 _targetPosition)
    {
        if (!GameStarter.singleton.gameIsReady)
        {
            return;
        }

        SummonerSkill skill = skillList[_index];
        if (PlayerStat.instance.mana < skill.currentManaCost)
        {
            return;
        }

        PlayerStat.instance.ConsumeMana(skill.currentManaCost);

        // This handover calls the untargeted PlaySkillCastEffectAndCast, so the spawn follows the
        // untargeted rules of IEnWaitAndCastSkill(int).
        if (_index == 1)
        {
            PlaySkillCastEffectAndCast(_index);

            return;
        }

        skill1readyParticle.SetActive(false);
        skill1releaseParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(skill1releaseParticle, 1));

        SkillPool skillPool = poolList[_index];
        StartCoroutine(IEnSkillCooldown(_index, skill.coolDown));

        if (skill.attackType == SummonerSkill.AttackType.all)
        {
            //If skill is casted on all minion
            if (skill.targetType == SummonerSkill.TargetType.Minion)
            {
                //If skill is casted on minion
                GameObject[] allies = GameObject.FindGameObjectsWithTag("Troop");
                for (int i = 0; i < allies.Length; i++)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(allies[i].transform.position, Quaternion.identity);
                    Debug.Log("name: " + skillBehav.name);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    skillBehav.transform.parent = allies[i].transform;
                    skillBehav.transform.localPosition = Vector3.zero;
                    skillBehav.targetObject = allies[i];
                }
            }
            else if (skill.targetType == SummonerSkill.TargetType.enemy)
            {
                //If skill is casted on enemies
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject enemy in enemies)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(enemy.transform.position, Quaternion.identity);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    skillBehav.transform.parent = enemy.transform;
                    skillBehav.targetObject = enemy;
                }
            }
        }
        else
        {
            if (skill.targetType == SummonerSkill.TargetType.Boss)
            {
                //If skill is casted on boss
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(bossTransform.position, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Projectile)
            {
                // Spawns at a fixed world point rather than at startingTransform;
                // LookAtTargetPosition turns the instance toward the touched point before it
                // starts moving.
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(new Vector3 (0.2f,2.8f,-17.7f), Quaternion.identity);
                skillBehav.skill = skill;

                skillBehav.targetPosition = _targetPosition;
                skillBehav.LookAtTargetPosition();
                skillBehav.isMoving = true;
            }
            else if (skill.targetType == SummonerSkill.TargetType.projectileStatic)
            {
                //If skill is casted as a projectile/line from string point, targeting forward 
                Vector3 skillPosition = new Vector3(0.2f, 2.8f, -17.7f) + new Vector3(0, 0, skill.skillRangeLimit);
                // Offsets forward along z from the same fixed point the targeted projectile uses;
                // the touch is ignored.
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Aoe)
            {
                //If skill is casted as circle at specific touched location
                Vector3 skillPosition = _targetPosition;
                // The Aoe lands exactly on the raycast hit point.
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.wall)
            {
                //if skill is wall
                Vector3 skillPosition = new Vector3(0,0, _targetPosition.z);
                // Example: a touch at (2.5, 0.4, 6) puts the wall at (0, 0, 6); only the depth is
                // taken.
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
        }
    }

    /// <summary>
    /// Commits a slot to the frozen cast. It marks the slot busy and disables its button straight
    /// away, so the button cannot be pressed during the effect, then starts the coroutine. The
    /// caller must already have spent the mana.
    /// </summary>
    public void PlaySkillCastEffectAndCast(int _index)
    {
        skillInCoolDown[_index] = true;
        (_index == 0 ? skill1Button : skill2Button).interactable = false;
        StartCoroutine(IEnWaitAndCastSkill(_index));
    }

    /// <summary>
    /// Same as the untargeted overload, but the touched point goes on to the coroutine.
    /// </summary>
    public void PlaySkillCastEffectAndCast(int _index, Vector3 _targetPosition)
    {
        skillInCoolDown[_index] = true;
        (_index == 0 ? skill1Button : skill2Button).interactable = false;
        StartCoroutine(IEnWaitAndCastSkill(_index, _targetPosition));
    }

    /// <summary>
    /// Drives the overlay and button lock. The fill falls linearly from 1 to 0: with coolDownTime
    /// 4, the fill is 0.75 after one second. It uses scaled delta time, so it stands still while
    /// time scale is 0. A zero or negative cooldown skips the loop and frees the slot at once.
    /// </summary>
    IEnumerator IEnSkillCooldown(int _index, float coolDownTime)
    {
        skillInCoolDown[_index] = true;

        //Block use of skill
        Button button = null;
        // Only indexes 0 and 1 select a button and overlay.
        Image image = null;
        if (_index == 0)
        {
            button = skill1Button;
            image = skill1CooldownDarken;

            image.fillAmount = 1f;
        }
        else if (_index == 1)
        {
            button = skill2Button;
            image = skill2CooldownDarken;

            image.fillAmount = 1f;
        }

        button.interactable = false;

        //CountDownCoolDown
        float cooldownTimer = 0;
        while (cooldownTimer < coolDownTime)
        {
            // Recomputed before the timer advances, so the first frame always shows a full
            // overlay.
            image.fillAmount = 1f - (cooldownTimer / coolDownTime);

            cooldownTimer += Time.deltaTime;

            yield return null;
        }

        //Skill is Available again
        image.fillAmount = 0f;

        // Clears the busy flag even if the button stays locked below.
        skillInCoolDown[_index] = false;

        // The button comes back only when mana strictly exceeds the cost. Example: with cost 30
        // and mana 30 it stays disabled until something else enables it.
        if (skillList[_index].currentManaCost < PlayerStat.instance.mana)
        {
            button.interactable = true;
        }
    }

    /// <summary>
    /// Frozen cast for slot 1 with no touch target. Time scale 0 halts scaled-time game logic while
    /// the portrait animation, voice and effect play. After effectPlayTime real seconds it resumes
    /// spawning and time, shows the release particle, starts the cooldown and spawns by the same
    /// rules as the untargeted CastSkill.
    /// </summary>
    IEnumerator IEnWaitAndCastSkill(int _index)
    {
        float timer = 0;

        skillcastEffect.gameObject.SetActive(true);
        playerPotraitAnimator.gameObject.SetActive(true);
        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].skillCastVoice);
        // Spawning is switched off for the pause and back on afterwards, whatever its state was
        // before.
        MinionSpawner.singleton.minionSpawnEnable = false;
        // The freeze also stalls running cooldown coroutines and any WaitForSeconds timers until
        // time is restored.
        Time.timeScale = 0;
        playerPotraitAnimator.Play("SkillAnim");

        while (timer < effectPlayTime)
        {
            //Play skillcast effect here & stop all game logic
            skillcastEffect.Simulate(Time.unscaledDeltaTime, true, false);

            // Scaled delta is 0 during the freeze, so both the timer and the particle Simulate
            // call use real frame time; restart is false, so each call continues the effect.
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        //Casting Skill
        skillcastEffect.Stop();
        // The effect is stopped and hidden before time resumes.
        skillcastEffect.gameObject.SetActive(false);
        playerPotraitAnimator.StopPlayback();
        playerPotraitAnimator.gameObject.SetActive(false);
        MinionSpawner.singleton.minionSpawnEnable = true;
        // Time resumes at 1.1, not at the value it had before the freeze.
        Time.timeScale = 1.1f;


        // These lines always drive slot 2's particles, whatever index is given.
        skill2readyParticle.SetActive(false);
        skill2releaseParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(skill2releaseParticle, 1));



        SummonerSkill skill = skillList[_index];

        SkillPool skillPool = poolList[_index];
        // The cooldown starts only after the freeze; the button has been disabled since
        // PlaySkillCastEffectAndCast.
        StartCoroutine(IEnSkillCooldown(_index, skill.coolDown));

        if (skill.attackType == SummonerSkill.AttackType.all)
        {
            //If skill is casted on all minion
            if (skill.targetType == SummonerSkill.TargetType.Minion)
            {
                //If skill is casted on minion
                GameObject[] allies = GameObject.FindGameObjectsWithTag("Troop");
                for (int i = 0; i < allies.Length; i++)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(allies[i].transform.position, Quaternion.identity);
                    Debug.Log("name: " + skillBehav.name);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    skillBehav.transform.parent = allies[i].transform;
                    skillBehav.transform.localPosition = Vector3.zero;
                    skillBehav.targetObject = allies[i];
                }
            }
            else if (skill.targetType == SummonerSkill.TargetType.enemy)
            {
                //If skill is casted on enemies
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject enemy in enemies)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(enemy.transform.position, Quaternion.identity);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    skillBehav.transform.parent = enemy.transform;
                    skillBehav.targetObject = enemy;
                }
            }
        }
        else
        {
            if (skill.targetType == SummonerSkill.TargetType.Boss)
            {
                //If skill is casted on boss
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(bossTransform.position, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Projectile)
            {
                // Same spawn rules as the untargeted CastSkill, including the lazy boss lookup.
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(startingTransform.position, Quaternion.identity);
                skillBehav.skill = skill;

                if (bossTransform == null)
                {
                    bossTransform = GameObject.FindGameObjectWithTag("Boss").transform;
                }

                skillBehav.targetPosition = bossTransform.position;
                skillBehav.isMoving = true;
            }
            else if (skill.targetType == SummonerSkill.TargetType.projectileStatic)
            {
                //If skill is casted as a projectile/line from string point, targeting forward 
                Vector3 skillPosition = startingTransform.position + new Vector3(0, 0, skill.skillRangeLimit);
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Aoe)
            {
                //If skill is casted as circle at random location
                Vector3 skillRandomMinPosition = randomMinTransform.position;
                Vector3 skillRandomMaxPosition = randomMaxTransform.position;

                float randomX = Random.Range(skillRandomMinPosition.x, skillRandomMaxPosition.x);
                float randomY = skillRandomMinPosition.y;
                float randomZ = Random.Range(skillRandomMinPosition.z, skillRandomMaxPosition.z);
                Vector3 skillPosition = new Vector3(randomX, randomY, randomZ);

                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.wall)
            {
                //if skill is wall
                Vector3 skillPosition = startingTransform.position + new Vector3(0, 0, skill.skillRangeLimit);
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
        }
    }

    /// <summary>
    /// Targeted frozen cast, reached from Update when slot 1 is released. The freeze sequence is
    /// the same; afterwards projectiles fly from startingTransform to the touched point, Aoe lands
    /// on it, a wall takes its z, and other types ignore it.
    /// </summary>
    IEnumerator IEnWaitAndCastSkill(int _index, Vector3 _targetPosition)
    {
        float timer = 0;

        skillcastEffect.gameObject.SetActive(true);
        playerPotraitAnimator.gameObject.SetActive(true);
        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].skillCastVoice);
        MinionSpawner.singleton.minionSpawnEnable = false;
        Time.timeScale = 0;
        playerPotraitAnimator.Play("SkillAnim");

        while (timer < effectPlayTime)
        {
            //Play skillcast effect here & stop all game logic
            skillcastEffect.Simulate(Time.unscaledDeltaTime, true, false);

            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        //Casting Skill
        skillcastEffect.Stop();
        skillcastEffect.gameObject.SetActive(false);
        playerPotraitAnimator.StopPlayback();
        playerPotraitAnimator.gameObject.SetActive(false);
        MinionSpawner.singleton.minionSpawnEnable = true;
        // Time resumes at 1.1 here as well.
        Time.timeScale = 1.1f;

        skill2readyParticle.SetActive(false);
        skill2releaseParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(skill2releaseParticle, 1));



        SummonerSkill skill = skillList[_index];

        SkillPool skillPool = poolList[_index];
        // The cooldown starts only once the freeze is over.
        StartCoroutine(IEnSkillCooldown(_index, skill.coolDown));

        if (skill.attackType == SummonerSkill.AttackType.all)
        {
            //If skill is casted on all minion
            if (skill.targetType == SummonerSkill.TargetType.Minion)
            {
                //If skill is casted on minion
                GameObject[] allies = GameObject.FindGameObjectsWithTag("Troop");
                for (int i = 0; i < allies.Length; i++)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(allies[i].transform.position, Quaternion.identity);
                    Debug.Log("name: " + skillBehav.name);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    skillBehav.transform.parent = allies[i].transform;
                    skillBehav.transform.localPosition = Vector3.zero;
                    skillBehav.targetObject = allies[i];
                }
            }
            else if (skill.targetType == SummonerSkill.TargetType.enemy)
            {
                //If skill is casted on enemies
                GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject enemy in enemies)
                {
                    SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(enemy.transform.position, Quaternion.identity);
                    skillBehav.skill = skill;
                    skillBehav.isMoving = false;
                    skillBehav.transform.parent = enemy.transform;
                    skillBehav.targetObject = enemy;
                }
            }
        }
        else
        {
            if (skill.targetType == SummonerSkill.TargetType.Boss)
            {
                //If skill is casted on boss
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(bossTransform.position, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Projectile)
            {
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(startingTransform.position, Quaternion.identity);
                skillBehav.skill = skill;

                // Unlike the targeted CastSkill, the projectile is not turned toward its target
                // before it starts moving.
                skillBehav.targetPosition = _targetPosition;
                skillBehav.isMoving = true;
            }
            else if (skill.targetType == SummonerSkill.TargetType.projectileStatic)
            {
                //If skill is casted as a projectile/line from string point, targeting forward 
                Vector3 skillPosition = startingTransform.position + new Vector3(0, 0, skill.skillRangeLimit);
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
            else if (skill.targetType == SummonerSkill.TargetType.Aoe)
            {
                //If skill is casted as circle at specific location
                Vector3 skillPosition = _targetPosition;
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
            }
            else if (skill.targetType == SummonerSkill.TargetType.wall)
            {
                //if skill is wall
                Vector3 skillPosition = new Vector3 (0,0,_targetPosition.z);
                // Example: a touch at z 6 puts the wall at (0, 0, 6).
                SummonerSkillBehaviour skillBehav = skillPool.SpawnAndReturn(skillPosition, Quaternion.identity);
                skillBehav.skill = skill;
                skillBehav.isMoving = false;
            }
        }
    }

    /// <summary>
    /// Hides an object after a delay in scaled seconds; while time scale is 0 the wait does not
    /// advance.
    /// </summary>
    IEnumerator DeactivateObjAfterDelay(GameObject _obj, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        _obj.SetActive(false);
    }
}
