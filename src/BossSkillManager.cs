/*
 * Sets up and fires the two skills of the current stage's boss. Awake registers the singleton and
 * caches the stage and skill-holder singletons. Start uses them to find the main boss, reads the
 * skills in slots 0 and 1, and fills pooled copies of each into one of four typed lists per slot,
 * chosen by skill type and buff target. CastSkill1 and CastSkill2 start coroutines that find which
 * list their slot filled, play the boss animation and voice, wait half a second, and then activate
 * idle copies. Those copies are aimed at the player position, at minions from the pool manager's
 * alive lists, or at the bosses. Direct-target copies are switched off by a delayed coroutine so
 * that later casts can pick them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossSkillManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only by the first Awake that finds it empty. A later manager leaves the existing
    /// instance in place but still caches its own references and builds its own pools.
    /// </summary>
    public static BossSkillManager instance { get; private set; }

    /// <summary>
    /// Holds the skill prefabs that Start looks up by boss index and slot number.
    /// </summary>
    private AllSummonerSkillHolder allSummonerSkillHolder;
    /// <summary>
    /// Supplies selectedBossIndex, where -1 skips all setup, and selectedBossSkillLevel, which is
    /// applied to every pooled copy.
    /// </summary>
    private SelectedStage selectedStage;
    /// <summary>
    /// Scratch reference: it holds slot 0's prefab first and is then overwritten with slot 1's.
    /// Each is only cloned, never activated itself.
    /// </summary>
    private SkillNEW skill;
    /// <summary>
    /// Plays the cast voice lines. It is fetched from this GameObject, so the cast coroutines need
    /// an AudioSource here.
    /// </summary>
    private AudioSource audioSource;
    /// <summary>
    /// The first boss whose GetIsMainBoss returns true. Its position seeds projectiles and spawns,
    /// and its animator plays every cast animation.
    /// </summary>
    private BossBehaviour mainBossBehaviour;
    private Animator bossAnim;

    /// <summary>
    /// Pools for slot 0, read by CastSkill1Corou. Start fills at most one of these four lists, and
    /// the coroutine tests them in this same order to find which one.
    /// </summary>
    private List<SkillProjectileNEW> projectiles1 = new List<SkillProjectileNEW>();
    private List<SkillBuff> buffs1 = new List<SkillBuff>();
    private List<SkillDirectTarget> directTargets1 = new List<SkillDirectTarget>();
    private List<SkillSpawnMinion> spawnMinions1 = new List<SkillSpawnMinion>();

    /// <summary>
    /// Pools for slot 1, read by CastSkill2Corou. They are filled and tested exactly like the slot
    /// 0 lists.
    /// </summary>
    private List<SkillProjectileNEW> projectiles2 = new List<SkillProjectileNEW>();
    private List<SkillBuff> buffs2 = new List<SkillBuff>();
    private List<SkillDirectTarget> directTargets2 = new List<SkillDirectTarget>();
    private List<SkillSpawnMinion> spawnMinions2 = new List<SkillSpawnMinion>();

    private void Awake()
    {
        // First manager wins; later ones do not replace it.
        if(instance == null)
        {
            instance = this;
        }
        // Cached here for Start, which Unity calls after every Awake of objects loaded with the
        // scene.
        allSummonerSkillHolder = AllSummonerSkillHolder.instance;
        selectedStage = SelectedStage.instance;
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        // An index of -1 leaves all eight lists empty. Later casts then start a coroutine that
        // matches no branch and ends at once.
        if (selectedStage.selectedBossIndex == -1)
            return;

        // Takes the first boss reporting itself as main and stops searching. If none does,
        // mainBossBehaviour and bossAnim stay null.
        BossBehaviour[] allBosses = FindObjectsOfType<BossBehaviour>();
        for (int i = 0; i < allBosses.Length; i++)
        {
            if (allBosses[i].GetIsMainBoss())
            {
                mainBossBehaviour = allBosses[i];
                bossAnim = mainBossBehaviour.GetAnim();
                break;
            }
        }


        // Slot 0 is the skill that CastSkill1 fires with the skill1 animation.
        skill = allSummonerSkillHolder.GetSkillFromSummoner(selectedStage.selectedBossIndex,0);
        if (skill.skillType == SkillType.Projectile)
        {
            // Two projectile copies are pooled for this slot. Each is marked as a boss skill owned
            // by the main boss and parked at the boss's position under this manager.
            for (int i = 0; i < 2; i++)
            {
                SkillNEW newSkill = Instantiate(skill);
                SkillProjectileNEW newProjectile = newSkill.GetComponent<SkillProjectileNEW>();
                newProjectile.isBossSkill = true;
                newProjectile.ownerOfSkill = mainBossBehaviour;
                newSkill.gameObject.SetActive(true);
                // Every copy in both slots gets ResetLevelForBoss and then ForceLevelUp with the
                // stage's boss skill level, in that order, before it is pooled.
                newSkill.ResetLevelForBoss();
                newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                
                newSkill.transform.SetParent(transform);
                newSkill.transform.position = mainBossBehaviour.transform.position;
               
                projectiles1.Add(newProjectile);
            }
        }
        else if(skill.skillType == SkillType.Buff)
        {
            // The debuff flag and target are read from the prefab itself to decide how many copies
            // to make and where to parent them. The cast coroutines later read the same fields
            // from the first pooled copy.
            SkillBuff tempBuff = skill.GetComponent<SkillBuff>();
            if(tempBuff.isDebuff)
            {
                // A hero debuff gets a single copy, parented to the object tagged Player and
                // placed one unit above it.
                if(tempBuff.target == BuffTarget.PlayerHero)
                {
                    SkillNEW newSkill = Instantiate(skill);
                    SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                    newSkill.gameObject.SetActive(true);
                    newSkill.ResetLevelForBoss();
                    newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                    // Requires an object tagged Player in the scene at Start; the copy then moves
                    // with it.
                    newSkill.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                    newSkill.transform.localPosition = new Vector3(0f, 1f, 0f);
                    newBuff.isBossSkill = true;
                    buffs1.Add(newBuff);
                }
                else if(tempBuff.target == BuffTarget.EnemyMinion)
                {
                    // Minion debuffs get a pool of 40 copies kept under this manager. The cast
                    // coroutine reparents them onto individual minions when it fires.
                    for (int i = 0; i < 40; i++)
                    {
                        SkillNEW newSkill = Instantiate(skill);
                        SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                        newSkill.gameObject.SetActive(true);
                        newSkill.ResetLevelForBoss();
                        newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                        newBuff.isBossSkill = true;
                        newSkill.transform.SetParent(transform);
                        buffs1.Add(newBuff);
                    }
                }
                
            }
            else
            {
                if (tempBuff.target == BuffTarget.Summoner)
                {
                    // Makes one copy per boss in the scene, not per pool size. Each copy is
                    // parented one unit above its boss and bound to it with AssignBossToBuff;
                    // three bosses yield three copies.
                    allBosses = FindObjectsOfType<BossBehaviour>();
                    for (int i = 0; i < allBosses.Length; i++)
                    {
                        SkillNEW newSkill = Instantiate(skill);
                        SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                        newSkill.gameObject.SetActive(true);
                        newSkill.ResetLevelForBoss();
                        newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                        // Parenting to each boss keeps the buff effect on that boss as it moves.
                        newSkill.transform.SetParent(allBosses[i].transform);
                        newSkill.transform.localPosition = new Vector3(0f, 1f, 0f);
                        newBuff.isBossSkill = true;
                        newBuff.AssignBossToBuff(allBosses[i]);
                        buffs1.Add(newBuff);
                    }
                }
                else if (tempBuff.target == BuffTarget.AllyMinion)
                {
                    // Ally minion buffs use the same 40-copy layout under this manager as minion
                    // debuffs.
                    for (int i = 0; i < 40; i++)
                    {
                        SkillNEW newSkill = Instantiate(skill);
                        SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                        newSkill.gameObject.SetActive(true);
                        newSkill.ResetLevelForBoss();
                        newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                        newSkill.transform.SetParent(transform);
                        newBuff.isBossSkill = true;
                        buffs1.Add(newBuff);
                    }
                }
            }
        }
        else if(skill.skillType == SkillType.Direct)
        {
            // Two direct-target copies are owned by the main boss and kept under this manager
            // until a cast activates one.
            for (int i = 0; i < 2; i++)
            {
                SkillNEW newSkill = Instantiate(skill);
                SkillDirectTarget newDirect = newSkill.GetComponent<SkillDirectTarget>();
                newSkill.gameObject.SetActive(true);
                newSkill.ResetLevelForBoss();
                newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                newSkill.transform.SetParent(transform);
                newDirect.isBossSkill = true;
                newDirect.ownerOfSkill = mainBossBehaviour;
                directTargets1.Add(newDirect);
            }
        }
        else if (skill.skillType == SkillType.SpawnMinion)
        {
            // Two spawner copies are made; the boss transform is passed in at cast time rather
            // than stored on them.
            for (int i = 0; i < 2; i++)
            {
                SkillNEW newSkill = Instantiate(skill);
                SkillSpawnMinion newSpawn = newSkill.GetComponent<SkillSpawnMinion>();
                newSkill.gameObject.SetActive(true);
                newSkill.ResetLevelForBoss();
                newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                newSkill.transform.SetParent(transform);
                newSpawn.isBossSkill = true;
                spawnMinions1.Add(newSpawn);
            }
        }

        // Slot 1 repeats the slot 0 setup into the second set of lists. It is fired by CastSkill2
        // with the skill2 animation.
        skill = allSummonerSkillHolder.GetSkillFromSummoner(selectedStage.selectedBossIndex, 1);
        if (skill.skillType == SkillType.Projectile)
        {
            for (int i = 0; i < 2; i++)
            {
                SkillNEW newSkill = Instantiate(skill);
                SkillProjectileNEW newProjectile = newSkill.GetComponent<SkillProjectileNEW>();
                newProjectile.isBossSkill = true;
                newProjectile.ownerOfSkill = mainBossBehaviour;
                newSkill.gameObject.SetActive(true);
                newSkill.ResetLevelForBoss();
                newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                newSkill.transform.SetParent(transform);
                // The start position is taken from the main boss here, so a missing main boss
                // stops setup at this point for a projectile skill.
                newSkill.transform.position = mainBossBehaviour.transform.position;
               
                projectiles2.Add(newProjectile);
            }
        }
        else if (skill.skillType == SkillType.Buff)
        {
            SkillBuff tempBuff = skill.GetComponent<SkillBuff>();
            if (tempBuff.isDebuff)
            {
                if (tempBuff.target == BuffTarget.PlayerHero)
                {
                    SkillNEW newSkill = Instantiate(skill);
                    SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                    newSkill.gameObject.SetActive(true);
                    newSkill.ResetLevelForBoss();
                    newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                    newSkill.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                    newSkill.transform.localPosition = new Vector3(0f, 1f, 0f);
                    newBuff.isBossSkill = true;
                    buffs2.Add(newBuff);
                }
                else if (tempBuff.target == BuffTarget.EnemyMinion)
                {
                    for (int i = 0; i < 40; i++)
                    {
                        SkillNEW newSkill = Instantiate(skill);
                        SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                        newSkill.gameObject.SetActive(true);
                        newSkill.ResetLevelForBoss();
                        newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                        newSkill.transform.SetParent(transform);
                        newBuff.isBossSkill = true;
                        buffs2.Add(newBuff);
                    }
                }
            }
            else
            {
                if (tempBuff.target == BuffTarget.Summoner)
                {
                    // Searches the scene again rather than reusing the earlier array, giving one
                    // copy per boss for slot 1 as well.
                    allBosses = FindObjectsOfType<BossBehaviour>();
                    for (int i = 0; i < allBosses.Length; i++)
                    {
                        SkillNEW newSkill = Instantiate(skill);
                        SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                        newSkill.gameObject.SetActive(true);
                        newSkill.ResetLevelForBoss();
                        newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                        newSkill.transform.SetParent(allBosses[i].transform);
                        newSkill.transform.localPosition = new Vector3(0f, 1f, 0f);
                        newBuff.isBossSkill = true;
                        newBuff.AssignBossToBuff(allBosses[i]);
                        buffs2.Add(newBuff);
                    }
                }
                else if (tempBuff.target == BuffTarget.AllyMinion)
                {
                    for (int i = 0; i < 40; i++)
                    {
                        SkillNEW newSkill = Instantiate(skill);
                        SkillBuff newBuff = newSkill.GetComponent<SkillBuff>();
                        newSkill.gameObject.SetActive(true);
                        newSkill.ResetLevelForBoss();
                        newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                        newSkill.transform.SetParent(transform);
                        newBuff.isBossSkill = true;
                        buffs2.Add(newBuff);
                    }
                }
            }
        }
        else if(skill.skillType == SkillType.Direct)
        {
            // Unlike slot 0, slot 1 direct-target copies are parented one unit above the
            // Player-tagged object and get no ownerOfSkill.
            for (int i = 0; i < 2; i++)
            {
                SkillNEW newSkill = Instantiate(skill);
                SkillDirectTarget newDirect = newSkill.GetComponent<SkillDirectTarget>();
                newSkill.gameObject.SetActive(true);
                newSkill.ResetLevelForBoss();
                newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                newSkill.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                newSkill.transform.localPosition = new Vector3(0f, 1f, 0f);
                newDirect.isBossSkill = true;
                directTargets2.Add(newDirect);
            }
        }
        else if (skill.skillType == SkillType.SpawnMinion)
        {
            for (int i = 0; i < 2; i++)
            {
                SkillNEW newSkill = Instantiate(skill);
                SkillSpawnMinion newSpawn = newSkill.GetComponent<SkillSpawnMinion>();
                newSkill.gameObject.SetActive(true);
                newSkill.ResetLevelForBoss();
                newSkill.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                newSkill.transform.SetParent(transform);
                newSpawn.isBossSkill = true;
                spawnMinions2.Add(newSpawn);
            }
        }
    }


    /// <summary>
    /// Public trigger for slot 0. The work runs in a coroutine so the half-second wind-up does not
    /// block the caller.
    /// </summary>
    public void CastSkill1()
    {
        StartCoroutine(CastSkill1Corou());
    }

    /// <summary>
    /// A List's Capacity is zero until something is added and grows with Add, so the first list
    /// here with nonzero capacity is the one Start filled. Every branch plays skill1 and the
    /// summoner's normalSkillCastVoice, waits 0.5 s, and then triggers the effect.
    /// </summary>
    IEnumerator CastSkill1Corou()
    {
        if (projectiles1.Capacity > 0)
        {
            // The first pooled projectile's isMoving flag picks how to aim. True aims at the
            // player's recorded position; false picks a random minion.
            if (projectiles1[0].isMoving)
            {
                SkillProjectileNEW  inactiveProjectile = null;
                // Picks the first copy whose GameObject is inactive, meaning it is not currently
                // in flight.
                for (int i = 0; i < projectiles1.Count; i++)
                {
                    if(projectiles1[i].gameObject.activeInHierarchy == false)
                    {
                        inactiveProjectile = projectiles1[i];
                        break;
                    }
                }
                bossAnim.Play("skill1");
                // The voice comes from the summoner entry at the boss index, the same index used
                // to fetch the skill in Start.
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                // The animation plays during this wait. The target is read after it, so the player
                // position is the one at release time.
                yield return new WaitForSeconds(0.5f);
                
                // The copy is activated before SpawnForBoss so that it runs as a live object from
                // the target position onward.
                inactiveProjectile.gameObject.SetActive(true);
                inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
            }
            else
            {
                SkillProjectileNEW inactiveProjectile = null;
                for (int i = 0; i < projectiles1.Count; i++)
                {
                    if (projectiles1[i].gameObject.activeInHierarchy == false)
                    {
                        inactiveProjectile = projectiles1[i];
                        break;
                    }
                }
                bossAnim.Play("skill1");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                yield return new WaitForSeconds(0.5f);
                
                // The candidate targets come from the pool manager's aliveFriendlyMinion list,
                // read after the wait.
                List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;
                if (aliveEnemyMinion.Count > 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so with 3 alive
                    // minions it returns 0, 1 or 2.
                    int randomIndex = Random.Range(0, aliveEnemyMinion.Count);
                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(aliveEnemyMinion[randomIndex].transform.position);
                }
                else
                {
                    // With no alive minion, the projectile falls back to the player position.
                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
                }
            }
        }
        else if (buffs1.Capacity > 0)
        {
            // Buff branches read the flag and target from the first copy, because every copy in a
            // list was cloned from one prefab.
            if (buffs1[0].isDebuff)
            {
                if(buffs1[0].target == BuffTarget.PlayerHero)
                {
                    bossAnim.Play("skill1");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                    yield return new WaitForSeconds(0.5f);
                    // Loops over the whole list, which for this target holds the single
                    // Player-parented copy that Start made.
                    for (int i = 0; i < buffs1.Count; i++)
                    {
                        buffs1[i].gameObject.SetActive(true);
                        buffs1[i].DebuffHeroStart();
                    }
                }
                else if (buffs1[0].target == BuffTarget.EnemyMinion)
                {
                    // With no alive minion, nothing plays and nothing waits; the cast is skipped.
                    List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;
                    if (aliveEnemyMinion.Count > 0)
                    {
                        bossAnim.Play("skill1");
                        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                        yield return new WaitForSeconds(0.5f);
                        for (int i = 0; i < aliveEnemyMinion.Count; i++)
                        {
                            // The inner search has no break, so it keeps the last inactive copy.
                            // Activating that copy below makes the next minion's search land on an
                            // earlier one. Example: with 40 idle copies and 2 minions, the first
                            // minion gets copy 39 and the second gets copy 38.
                            SkillBuff inactiveBuff = null;
                            for (int j = 0; j < buffs1.Count; j++)
                            {
                                if(buffs1[j].gameObject.activeInHierarchy == false)
                                {
                                    inactiveBuff = buffs1[j];
                                }
                            }
                            // Reparenting places the buff one unit above the minion so it follows
                            // it. The copy is bound with AssignMinionToBuff and activated before
                            // BuffMinionStart runs.
                            inactiveBuff.transform.SetParent(aliveEnemyMinion[i].transform);
                            inactiveBuff.transform.localPosition = new Vector3(0f, 1f, 0f);
                            inactiveBuff.AssignMinionToBuff(aliveEnemyMinion[i]);
                            inactiveBuff.gameObject.SetActive(true);
                            inactiveBuff.BuffMinionStart();
                        }
                    }

                }

            }
            else
            {
                if( buffs1[0].target == BuffTarget.Summoner)
                {
                    bossAnim.Play("skill1");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                    yield return new WaitForSeconds(0.5f);
                    // Activates the one-per-boss copies made in Start. Each one was already bound
                    // to its boss by AssignBossToBuff.
                    for (int i = 0; i < buffs1.Count; i++)
                    {
                        buffs1[i].gameObject.SetActive(true);
                        buffs1[i].BuffHeroStart();
                    }
                }
                else if(buffs1[0].target == BuffTarget.AllyMinion)
                {
                    // Ally buffs draw from aliveUnFriendlyMinion, the other list from the one the
                    // debuff branch uses. They also skip the whole cast when that list is empty.
                    List<MinionBehaviour> aliveAllyMinion = MinionPoolManager.singleton.aliveUnFriendlyMinion;
                    if (aliveAllyMinion.Count > 0)
                    {
                        bossAnim.Play("skill1");
                        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);

                        yield return new WaitForSeconds(0.5f);
                        for (int i = 0; i < aliveAllyMinion.Count; i++)
                        {
                            SkillBuff inactiveBuff = null;
                            for (int j = 0; j < buffs1.Count; j++)
                            {
                                if (buffs1[j].gameObject.activeInHierarchy == false)
                                {
                                    inactiveBuff = buffs1[j];
                                }
                            }
                            inactiveBuff.transform.SetParent(aliveAllyMinion[i].transform);
                            inactiveBuff.transform.localPosition = new Vector3(0f, 1f, 0f);
                            inactiveBuff.AssignMinionToBuff(aliveAllyMinion[i]);
                            inactiveBuff.gameObject.SetActive(true);
                            inactiveBuff.BuffMinionStart();
                        }
                    }
                }
            }
        }
        else if(directTargets1.Capacity > 0)
        {
            // Direct skills take the first inactive copy and call HitPlayer right after the
            // wind-up. The copy is switched off 2 s later, which lets this search pick it again.
            SkillDirectTarget inactiveDirect = null;
            for (int i = 0; i < directTargets1.Count; i++)
            {
                if (directTargets1[i].gameObject.activeInHierarchy == false)
                {
                    inactiveDirect = directTargets1[i];
                    break;
                }
            }
            bossAnim.Play("skill1");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
            yield return new WaitForSeconds(0.5f);
            inactiveDirect.gameObject.SetActive(true);
            inactiveDirect.HitPlayer();
            StartCoroutine(DeactivateObjAfterDelay(inactiveDirect.gameObject, 2f));
        }
        else if (spawnMinions1.Capacity > 0)
        {
            // Spawner casts take the first inactive copy and pass the main boss's transform at
            // spawn time.
            SkillSpawnMinion inactiveSpawn = null;
            for (int i = 0; i < spawnMinions1.Count; i++)
            {
                if (spawnMinions1[i].gameObject.activeInHierarchy == false)
                {
                    inactiveSpawn = spawnMinions1[i];
                    break;
                }
            }
            bossAnim.Play("skill1");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
            yield return new WaitForSeconds(0.5f);
            inactiveSpawn.gameObject.SetActive(true);
            // SpawnMinion receives the transform itself, so it sees the boss's position as of this
            // call.
            inactiveSpawn.SpawnMinion(mainBossBehaviour.transform);
        }

    }

    /// <summary>
    /// Public trigger for slot 1, mirroring CastSkill1.
    /// </summary>
    public void CastSkill2()
    {
        StartCoroutine(CastSkill2Corou());
    }

    /// <summary>
    /// Same dispatch as CastSkill1Corou, run over the slot 1 lists. It plays the skill2 animation
    /// and the summoner's skillCastVoice instead of normalSkillCastVoice.
    /// </summary>
    IEnumerator CastSkill2Corou()
    {
        if (projectiles2.Capacity > 0)
        {
            // The same isMoving test chooses between aiming at the player and aiming at a random
            // minion.
            if (projectiles2[0].isMoving)
            {
                SkillProjectileNEW inactiveProjectile = null;
                for (int i = 0; i < projectiles2.Count; i++)
                {
                    if (projectiles2[i].gameObject.activeInHierarchy == false)
                    {
                        inactiveProjectile = projectiles2[i];
                        break;
                    }
                }
                bossAnim.Play("skill2");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                yield return new WaitForSeconds(0.5f);
                inactiveProjectile.gameObject.SetActive(true);
                inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
            }
            else
            {
                SkillProjectileNEW inactiveProjectile = null;
                for (int i = 0; i < projectiles2.Count; i++)
                {
                    if (projectiles2[i].gameObject.activeInHierarchy == false)
                    {
                        inactiveProjectile = projectiles2[i];
                        break;
                    }
                }
                bossAnim.Play("skill2");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                yield return new WaitForSeconds(0.5f);
                // Read after the wait, so minions that died during the wind-up are no longer
                // candidates.
                List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;
                if (aliveEnemyMinion.Count > 0)
                {
                    // The upper bound is exclusive here as well, so every alive minion can be
                    // chosen.
                    int randomIndex = Random.Range(0, aliveEnemyMinion.Count);
                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(aliveEnemyMinion[randomIndex].transform.position);
                }
                else
                {
                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
                }
            }
        }
        else if (buffs2.Capacity > 0)
        {
            // The debuff flag and target come from the first slot 1 copy; all copies share them.
            if (buffs2[0].isDebuff)
            {
                if (buffs2[0].target == BuffTarget.PlayerHero)
                {
                    bossAnim.Play("skill2");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                    yield return new WaitForSeconds(0.5f);
                    for (int i = 0; i < buffs2.Count; i++)
                    {
                        buffs2[i].gameObject.SetActive(true);
                        buffs2[i].DebuffHeroStart();
                    }
                }
                else if (buffs2[0].target == BuffTarget.EnemyMinion)
                {
                    List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;
                    if (aliveEnemyMinion.Count > 0)
                    {
                        bossAnim.Play("skill2");
                        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                        yield return new WaitForSeconds(0.5f);
                        for (int i = 0; i < aliveEnemyMinion.Count; i++)
                        {
                            SkillBuff inactiveBuff = null;
                            // Same last-inactive search as slot 0: each activated copy is skipped
                            // when the next minion searches.
                            for (int j = 0; j < buffs2.Count; j++)
                            {
                                if (buffs2[j].gameObject.activeInHierarchy == false)
                                {
                                    inactiveBuff = buffs2[j];
                                }
                            }
                            inactiveBuff.transform.SetParent(aliveEnemyMinion[i].transform);
                            inactiveBuff.transform.localPosition = new Vector3(0f, 1f, 0f);
                            inactiveBuff.AssignMinionToBuff(aliveEnemyMinion[i]);
                            inactiveBuff.gameObject.SetActive(true);
                            inactiveBuff.BuffMinionStart();
                        }
                    }

                }

            }
            else
            {
                if (buffs2[0].target == BuffTarget.Summoner)
                {
                    bossAnim.Play("skill2");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                    yield return new WaitForSeconds(0.5f);
                    for (int i = 0; i < buffs2.Count; i++)
                    {
                        buffs2[i].gameObject.SetActive(true);
                        buffs2[i].BuffHeroStart();
                    }
                }
                else if (buffs2[0].target == BuffTarget.AllyMinion)
                {
                    List<MinionBehaviour> aliveAllyMinion = MinionPoolManager.singleton.aliveUnFriendlyMinion;
                    if (aliveAllyMinion.Count > 0)
                    {
                        bossAnim.Play("skill2");
                        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                        // The wait happens only when at least one ally minion is alive at cast
                        // time.
                        yield return new WaitForSeconds(0.5f);
                        for (int i = 0; i < aliveAllyMinion.Count; i++)
                        {
                            SkillBuff inactiveBuff = null;
                            // Picks the highest-index idle copy for each minion, as in the slot 0
                            // ally branch.
                            for (int j = 0; j < buffs2.Count; j++)
                            {
                                if (buffs2[j].gameObject.activeInHierarchy == false)
                                {
                                    inactiveBuff = buffs2[j];
                                }
                            }
                            inactiveBuff.transform.SetParent(aliveAllyMinion[i].transform);
                            inactiveBuff.transform.localPosition = new Vector3(0f, 1f, 0f);
                            inactiveBuff.AssignMinionToBuff(aliveAllyMinion[i]);
                            inactiveBuff.gameObject.SetActive(true);
                            inactiveBuff.BuffMinionStart();
                        }
                    }
                }
            }
        }
        else if (directTargets2.Capacity > 0)
        {
            SkillDirectTarget inactiveDirect = null;
            for (int i = 0; i < directTargets2.Count; i++)
            {
                if (directTargets2[i].gameObject.activeInHierarchy == false)
                {
                    inactiveDirect = directTargets2[i];
                    break;
                }
            }
            bossAnim.Play("skill2");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
            yield return new WaitForSeconds(0.5f);
            // Slot 1 direct copies sit on the player object, and here they are activated and hit
            // at once.
            inactiveDirect.gameObject.SetActive(true);
            inactiveDirect.HitPlayer();
            StartCoroutine(DeactivateObjAfterDelay(inactiveDirect.gameObject, 2f));
        }
        else if (spawnMinions2.Capacity > 0)
        {
            SkillSpawnMinion inactiveSpawn = null;
            for (int i = 0; i < spawnMinions2.Count; i++)
            {
                if (spawnMinions2[i].gameObject.activeInHierarchy == false)
                {
                    inactiveSpawn = spawnMinions2[i];
                    break;
                }
            }
            bossAnim.Play("skill2");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
            yield return new WaitForSeconds(0.5f);
            inactiveSpawn.gameObject.SetActive(true);
            // The spawner copy stays active after spawning; only direct-target copies are switched
            // off on a timer.
            inactiveSpawn.SpawnMinion(mainBossBehaviour.transform);
        }
    }

    /// <summary>
    /// Waits the given number of seconds and then deactivates the object. The coroutine runs on
    /// this manager, so it stops if this manager's GameObject is deactivated or destroyed first.
    /// </summary>
    IEnumerator DeactivateObjAfterDelay(GameObject _obj, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        _obj.SetActive(false);
    }
}
