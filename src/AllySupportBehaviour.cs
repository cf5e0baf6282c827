/*
 * Runs a timed support phase in which one of two chosen ally summoners is charged up by taps and
 * then casts its skills. Awake reads the saved support choices and gives each support two skills
 * and a pool of instantiated skill objects. When the summoner has at least 30 support soul,
 * StartSupportActiveTime spends it, resets the charge UI and starts activeSkillTime. That
 * coroutine freezes scaled game time, runs the countdown drawn by TimerUICorou, and then starts
 * SupporterCastSkill and restores time. While the phase runs, ChargeSupporterSkillTap advances the
 * per-level fill bars, the band effects and the chargeLevel and upgradeLevel counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllySupportBehaviour : MonoBehaviour
{
    /// <summary>
    /// One entry per upgrade level, indexed by upgradeLevel. ChargeSupporterSkillTap reads indexes
    /// 0 to 2, so at least three entries are needed. Each entry's multiplier, skillEffect1 and
    /// skillEffect2 arrays also need at least three slots.
    /// </summary>
    public SupportCharge[] supportCharge;

    [SerializeField] private GameObject supportCastAnimationGO;
    [SerializeField] private Image timerUIFillBar;
    [SerializeField] private Image summonerPortrait;
    [SerializeField] private Image[] skillIcon;
    [SerializeField] private SummonerBehaviourN summoner;
    [SerializeField] private Animator runeScale;
    [SerializeField] private Text timerText;
    public bool[] chargeFinished;
    /// <summary>
    /// chargeLevel counts taps that land on a full bar at the current level and runs from 0 to 2.
    /// upgradeLevel picks the supportCharge entry and reaches 3 once all three levels are done.
    /// </summary>
    public int chargeLevel;
    public int upgradeLevel;
    /// <summary>
    /// Snapshot of the summoner's support charge soul taken at activation. It is not refreshed
    /// after the 30-point cost is spent.
    /// </summary>
    public float supporterSoulPoint;

    public enum ChargeUpgradeLevel
    {
        Level_1,
        Level_2,
        Level_3
    }

    public bool supportSkillActived;

    /// <summary>
    /// One flag per fill band (0.38 to 0.63, 0.63 to 1, full), so each band's effects and
    /// multiplier text fire once per upgrade level. The flags are cleared on activation and on each
    /// level advance.
    /// </summary>
    private bool[] oneTime = new bool[3];

    /// <summary>
    /// Remaining and starting countdown length in real seconds; their ratio drives timerUIFillBar.
    /// </summary>
    private float timerSec;
    private float timerMaxSec;

    public GameObject[] summonerGO;
    /// <summary>
    /// A value of 0 selects support1Chosen and any other value selects support2Chosen, both for the
    /// portrait and for which summoner casts.
    /// </summary>
    private int supportIndex;

    /// <summary>
    /// Slot 0 holds the support summoner's skillIds[0] and slot 1 its skillIds[2].
    /// activeSkillsPooled[i] holds the instances built for activeSkills1[i], and the second support
    /// uses the same pairing.
    /// </summary>
    public SkillN[] activeSkills1 = new SkillN[2];
    public SkillN[] activeSkills2 = new SkillN[2];
    /// <summary>
    /// Awake fills only slots 0 and 1. The other slots stay null, as does any slot whose skill type
    /// matches no case.
    /// </summary>
    public List<GameObject>[] activeSkillsPooled = new List<GameObject>[4];
    public List<GameObject>[] activeSkillsPooled2 = new List<GameObject>[4];

    void Awake()
    {
        // With an empty support1Chosen nothing is looked up, and activeSkills1 keeps two null
        // entries.
        if (SaveDataManagerN.instance.saveData.support1Chosen != string.Empty)
        {
            activeSkills1[0] = SkillDatabase.instance.GetSkill(SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support1Chosen).skillIds[0]);
            activeSkills1[1] = SkillDatabase.instance.GetSkill(SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support1Chosen).skillIds[2]);

            for (int i = 0; i < activeSkills1.Length; i++)
            {
                List<GameObject> skillGO = new List<GameObject>();

                // Projectile and AoE skills get one instance per current projectile or impact
                // count, each owned by summoner. Buffs get one instance tagged AllySkill, and
                // spawns get one minion.
                switch (activeSkills1[i].type)
                {
                    case SkillTypeN.projectile:
                        // A skill reporting a count of 3 yields three instances; a count of 0
                        // stores an empty list in the slot.
                        for (int j = 0; j < activeSkills1[i].GetCurrentProjectileCount(); j++)
                        {
                            Debug.Log("create");
                            GameObject go = Instantiate(activeSkills1[i].prefab);
                            go.GetComponent<SkillProjectileBehaviour>().SetOwner(summoner);
                            go.GetComponent<SkillProjectileBehaviour>().SetupProperties(activeSkills1[i]);
                            skillGO.Add(go);
                        }
                        activeSkillsPooled[i] = skillGO;
                        break;
                    case SkillTypeN.aoe:
                        for (int j = 0; j < activeSkills1[i].GetCurrentAoeImpactCount(); j++)
                        {
                            GameObject go = Instantiate(activeSkills1[i].prefab);
                            go.GetComponent<SkillAoeBehaviour>().SetOwner(summoner);
                            go.GetComponent<SkillAoeBehaviour>().SetupProperties(activeSkills1[i]);
                            skillGO.Add(go);
                        }
                        activeSkillsPooled[i] = skillGO;
                        break;
                    case SkillTypeN.buff:
                        Debug.Log("create");
                        GameObject go2 = Instantiate(activeSkills1[i].prefab);
                        go2.GetComponent<SkillBuffBehaviour>().SetTag("AllySkill");
                        go2.GetComponent<SkillBuffBehaviour>().SetupProperties(activeSkills1[i]);
                        skillGO.Add(go2);
                        activeSkillsPooled[i] = skillGO;
                        break;
                    case SkillTypeN.spawn:
                        Debug.Log("create");
                        GameObject go3 = Instantiate(activeSkills1[i].prefab);
                        MinionBehaviourN minion = go3.GetComponent<MinionBehaviourN>();
                        // A new MinionN is built from the database entry, then its level and
                        // combat stats are overwritten with the skill's spawn values. This means
                        // the skill decides how strong the minion is.
                        MinionN minionData = new MinionN(MinionDatabaseN.instance.GetMinionWithId(activeSkills1[i].spawnMinionId));
                        minionData.level = activeSkills1[i].level;
                        minionData.baseHealth = activeSkills1[i].spawnMinionHealth;
                        minionData.healthIncMult = activeSkills1[i].spawnMinionHealthIncMult;
                        minionData.baseDamage = activeSkills1[i].spawnMinionAttack;
                        minionData.dmgIncMult = activeSkills1[i].spawnMinionAttackIncMult;
                        minionData.attackSpeed = activeSkills1[i].spawnMinionAttackSpeed;
                        minionData.movementSpeed = activeSkills1[i].spawnMinionMoveSpeed;
                        minionData.lifeTime = activeSkills1[i].spawnMinionLifeTime;
                        minion.SetupProperties(minionData);
                        skillGO.Add(go3);
                        activeSkillsPooled[i] = skillGO;
                        break;
                }
            }
        }

        // Same construction as above for the second support, filling activeSkills2 and
        // activeSkillsPooled2.
        if (SaveDataManagerN.instance.saveData.support2Chosen != string.Empty)
        {
            activeSkills2[0] = SkillDatabase.instance.GetSkill(SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support2Chosen).skillIds[0]);
            activeSkills2[1] = SkillDatabase.instance.GetSkill(SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support2Chosen).skillIds[2]);
            for (int i = 0; i < activeSkills2.Length; i++)
            {
                List<GameObject> skillGO = new List<GameObject>();

                switch (activeSkills2[i].type)
                {
                    case SkillTypeN.projectile:
                        for (int j = 0; j < activeSkills2[i].GetCurrentProjectileCount(); j++)
                        {
                            GameObject go = Instantiate(activeSkills2[i].prefab);
                            go.GetComponent<SkillProjectileBehaviour>().SetOwner(summoner);
                            go.GetComponent<SkillProjectileBehaviour>().SetupProperties(activeSkills2[i]);
                            skillGO.Add(go);
                        }
                        activeSkillsPooled2[i] = skillGO;
                        break;
                    case SkillTypeN.aoe:
                        for (int j = 0; j < activeSkills2[i].GetCurrentAoeImpactCount(); j++)
                        {
                            GameObject go = Instantiate(activeSkills2[i].prefab);
                            go.GetComponent<SkillAoeBehaviour>().SetOwner(summoner);
                            go.GetComponent<SkillAoeBehaviour>().SetupProperties(activeSkills2[i]);
                            skillGO.Add(go);
                        }
                        activeSkillsPooled2[i] = skillGO;
                        break;
                    case SkillTypeN.buff:
                        GameObject go2 = Instantiate(activeSkills2[i].prefab);
                        go2.GetComponent<SkillBuffBehaviour>().SetTag("AllySkill");
                        go2.GetComponent<SkillBuffBehaviour>().SetupProperties(activeSkills2[i]);
                        skillGO.Add(go2);
                        activeSkillsPooled2[i] = skillGO;
                        break;
                    case SkillTypeN.spawn:
                        GameObject go3 = Instantiate(activeSkills2[i].prefab);
                        MinionBehaviourN minion = go3.GetComponent<MinionBehaviourN>();
                        MinionN minionData = new MinionN(MinionDatabaseN.instance.GetMinionWithId(activeSkills2[i].spawnMinionId));
                        minionData.level = activeSkills2[i].level;
                        minionData.baseHealth = activeSkills2[i].spawnMinionHealth;
                        minionData.healthIncMult = activeSkills2[i].spawnMinionHealthIncMult;
                        minionData.baseDamage = activeSkills2[i].spawnMinionAttack;
                        minionData.dmgIncMult = activeSkills2[i].spawnMinionAttackIncMult;
                        minionData.attackSpeed = activeSkills2[i].spawnMinionAttackSpeed;
                        minionData.movementSpeed = activeSkills2[i].spawnMinionMoveSpeed;
                        minionData.lifeTime = activeSkills2[i].spawnMinionLifeTime; 
                        minion.SetupProperties(minionData);
                        skillGO.Add(go3);
                        activeSkillsPooled2[i] = skillGO;
                        break;
                }
            }
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// The portrait and supportIndex change on every call, even when a phase is already running or
    /// the soul check fails.
    /// </summary>
    public void StartSupportActiveTime(int index)
    {
        supportIndex = index;
        if (supportIndex == 0)
        {
            summonerPortrait.sprite = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support1Chosen).portrait;
        }
        else
        {
            summonerPortrait.sprite = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support2Chosen).portrait;
        }
        // activeSkillTime sets the flag before its first yield, so a second call in the same frame
        // is already rejected here.
        if (!GetSupportSkillActived())
        {
            // The timer and fill bar are reset before the soul check, so they change even when the
            // activation is refused.
            timerSec = timerMaxSec = 10;
            timerUIFillBar.fillAmount = 1;

            supporterSoulPoint = summoner.GetCurrentSupportChargeSoul();
            
            // Activation costs a fixed 30 support soul; with 29 nothing further happens.
            if(supporterSoulPoint >= 30)
            {
                summoner.UseSupportChargeSoul(30);
                chargeLevel = 0;
                upgradeLevel = 0;
                timerText.text = "00:00:00";

                for (int i = 0; i < chargeFinished.Length; i++)
                {
                    chargeFinished[i] = false;
                }
                        
                for (int i = 0; i < supportCharge.Length; i++)
                {
                    supportCharge[i].supportUpgradeLevelFillBar.fillAmount = 0;
                    supportCharge[i].currentTap = 0;

                    // skillEffect2 is indexed with the multiplier index, so it must have at least
                    // as many entries as multiplier.
                    for (int j = 0; j < supportCharge[i].multiplier.Length; j++)
                    {
                        supportCharge[i].multiplier[j].text = "x0";
                        supportCharge[i].skillEffect2[j].SetActive(false);
                    }
                }

                StartCoroutine(activeSkillTime(timerSec));

                oneTime[0] = false;
                oneTime[1] = false;
                oneTime[2] = false;
            }
        }
    }
 
    /// <summary>
    /// Handles one charge tap. It raises the tap count and fill of the current level, fires the
    /// effect for the band the fill reached, and on a full bar advances chargeLevel and
    /// upgradeLevel.
    /// </summary>
    public void ChargeSupporterSkillTap()
    {
        // After three completed levels upgradeLevel is 3, one past the last supportCharge entry
        // that is read, so taps stop here.
        if(upgradeLevel >= 3)
        {
            return;
        }

        // Once the bar is full the tap count stops rising, but the full-bar branch below still
        // runs on each tap.
        if (supportCharge[upgradeLevel].currentTap < supportCharge[upgradeLevel].chargeNeededTap)
        {
            Debug.Log("TAP");
            supportCharge[upgradeLevel].currentTap += 1;

            supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount = (supportCharge[upgradeLevel].currentTap / supportCharge[upgradeLevel].chargeNeededTap);
        }

        // Bands are tested on the fill after this tap: 0.5 falls in the first band, 0.75 in the
        // second and 1 in the last; below 0.38 nothing fires.
        if (supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount >= 0.38 && supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount < 0.63)
        {
            // This off call runs on every tap in the band, but the on call below runs only the
            // first time. Turning the object off and on again re-runs its OnDisable and OnEnable.
            // Later taps in the same band leave skillEffect1[0] inactive.
            supportCharge[upgradeLevel].skillEffect1[0].SetActive(false);
            if (!oneTime[0])
            {
                // The color and text mark the level: level 0 is white x1, level 1 green x2, level
                // 2 red x3.
                if (upgradeLevel == 0)
                {
                    supportCharge[upgradeLevel].skillEffect2[0].GetComponent<Image>().color = Color.white;
                    supportCharge[upgradeLevel].multiplier[0].text = "x1";
                }
                else if(upgradeLevel == 1)
                {
                    supportCharge[upgradeLevel].skillEffect2[0].GetComponent<Image>().color = Color.green;
                    supportCharge[upgradeLevel].multiplier[0].text = "x2";
                }
                else if (upgradeLevel == 2)
                {
                    supportCharge[upgradeLevel].skillEffect2[0].GetComponent<Image>().color = Color.red;
                    supportCharge[upgradeLevel].multiplier[0].text = "x3";
                }
                // Restarts RuneAreaScale from its first frame on layer 0 whenever a band is first
                // reached.
                runeScale.Play("RuneAreaScale", 0, 0.0f);
                supportCharge[upgradeLevel].skillEffect1[0].SetActive(true);
                supportCharge[upgradeLevel].skillEffect2[0].SetActive(true);
                oneTime[0] = true;
            }
        }

        else if (supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount >= 0.63 && supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount < 1f)
        {
            // Same pattern as the first band, using slot 1.
            supportCharge[upgradeLevel].skillEffect1[1].SetActive(false);
            if (!oneTime[1])
            {
                if (upgradeLevel == 0)
                {
                    supportCharge[upgradeLevel].skillEffect2[1].GetComponent<Image>().color = Color.white;
                    supportCharge[upgradeLevel].multiplier[1].text = "x1";
                }
                else if (upgradeLevel == 1)
                {
                    supportCharge[upgradeLevel].skillEffect2[1].GetComponent<Image>().color = Color.green;
                    supportCharge[upgradeLevel].multiplier[1].text = "x2";
                }
                else if (upgradeLevel == 2)
                {
                    supportCharge[upgradeLevel].skillEffect2[1].GetComponent<Image>().color = Color.red;
                    supportCharge[upgradeLevel].multiplier[1].text = "x3";
                }
                runeScale.Play("RuneAreaScale", 0, 0.0f);
                supportCharge[upgradeLevel].skillEffect1[1].SetActive(true);
                supportCharge[upgradeLevel].skillEffect2[1].SetActive(true);
                oneTime[1] = true;
            }
        }

        else if (supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount >= 1)
        {
            // Same pattern again with slot 2, plus the level counting below.
            supportCharge[upgradeLevel].skillEffect1[2].SetActive(false);
            if (!oneTime[2])
            {
                if (upgradeLevel == 0)
                {
                    supportCharge[upgradeLevel].skillEffect2[2].GetComponent<Image>().color = Color.white;
                    supportCharge[upgradeLevel].multiplier[2].text = "x1";
                }
                else if (upgradeLevel == 1)
                {
                    supportCharge[upgradeLevel].skillEffect2[2].GetComponent<Image>().color = Color.green;
                    supportCharge[upgradeLevel].multiplier[2].text = "x2";
                }
                else if (upgradeLevel == 2)
                {
                    supportCharge[upgradeLevel].skillEffect2[2].GetComponent<Image>().color = Color.red;
                    supportCharge[upgradeLevel].multiplier[2].text = "x3";
                }
                runeScale.Play("RuneAreaScale", 0, 0.0f);
                supportCharge[upgradeLevel].skillEffect1[2].SetActive(true);
                supportCharge[upgradeLevel].skillEffect2[2].SetActive(true);
                oneTime[2] = true;
            }
            // Every tap that finds the bar full counts here. The tap that fills it takes
            // chargeLevel from 0 to 1, the next takes it to 2, and the third resets it to 0 and
            // moves to the next level. That third tap also clears the band flags so the new
            // level's effects can fire.
            if (chargeLevel < 2)
            {
                chargeLevel++;
            }
            else
            {
                chargeLevel = 0;
                upgradeLevel++;
                oneTime[0] = false;
                oneTime[1] = false;
                oneTime[2] = false;
            }
        }
    }

    /// <summary>
    /// The 0.25 s delay runs in scaled time. activeSkillTime starts this coroutine in the same
    /// frame it sets timeScale back to 1, so the delay does not stall.
    /// </summary>
    IEnumerator SupporterCastSkill()
    {
        yield return new WaitForSeconds(0.25f);

        if (supportIndex == 0)
        {
            // Each summonerGO entry whose SummonerIdMark id matches the chosen support is shown,
            // casts through TouchHandlerN with index 0, and is hidden 3 s later. If two entries
            // match, they cast one after the other.
            for(int i = 0; i < summonerGO.Length; i++)
            {
                if(summonerGO[i].GetComponent<SummonerIdMark>().summonerId == SaveDataManagerN.instance.saveData.support1Chosen)
                {
                    summonerGO[i].SetActive(true);
                    StartCoroutine(TouchHandlerN.instance.CastSkillCorou(0, summonerGO[i].GetComponent<Animator>(), activeSkills1, activeSkillsPooled));
                    yield return new WaitForSeconds(3f);
                    summonerGO[i].SetActive(false);
                }
            }
        }
        else
        {
            // Same as above for the second support's skills and pools.
            for (int i = 0; i < summonerGO.Length; i++)
            {
                if (summonerGO[i].GetComponent<SummonerIdMark>().summonerId == SaveDataManagerN.instance.saveData.support2Chosen)
                {
                    summonerGO[i].SetActive(true);
                    StartCoroutine(TouchHandlerN.instance.CastSkillCorou(0, summonerGO[i].GetComponent<Animator>(), activeSkills2, activeSkillsPooled2));
                    yield return new WaitForSeconds(3f);
                    summonerGO[i].SetActive(false);
                }
            }
        }
    }

    private void UpgradeSkillLevel(ChargeUpgradeLevel upgradeLevel)
    {
        switch (upgradeLevel)
        {
            case ChargeUpgradeLevel.Level_1:
                break;
            case ChargeUpgradeLevel.Level_2:
                break;
            case ChargeUpgradeLevel.Level_3:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Freezes scaled time and shows the cast animation for 2.5 s, then runs the countdown for
    /// _time seconds and plays the close clip for 1 s before ending the phase. With _time at 10
    /// this takes about 13.5 real seconds.
    /// </summary>
    IEnumerator activeSkillTime(float _time)
    {
        // The waits below must be realtime, because with timeScale at 0 a WaitForSeconds would
        // never finish.
        Time.timeScale = 0;
        supportSkillActived = true;
        supportCastAnimationGO.SetActive(true);
        yield return new WaitForSecondsRealtime(2.5f);

        StartCoroutine(TimerUICorou());
 
        yield return new WaitForSecondsRealtime(_time);

        supportCastAnimationGO.GetComponent<Animator>().Play("SupportCastAnimatorClose", 0, 0);
        yield return new WaitForSecondsRealtime(1f);

        supportCastAnimationGO.SetActive(false);
        // The flag is cleared before the cast starts, so a new activation is accepted from this
        // point on.
        supportSkillActived = false;

        StartCoroutine(SupporterCastSkill());

        // Sets timeScale to 1 whatever it was before the phase.
        Time.timeScale = 1;
    }

    /// <summary>
    /// Counts timerSec down by unscaled frame time, because scaled time is frozen during the phase.
    /// It updates the text and fill each frame until timerSec is zero or below.
    /// </summary>
    IEnumerator TimerUICorou()
    {
        while (timerSec > 0)
        {
            timerSec -= Time.unscaledDeltaTime;
            // Shows whole seconds, then hundredths, then the next two digits, with no padding:
            // 7.25 gives 7:25:0.
            timerText.text = Mathf.FloorToInt(timerSec).ToString() + ":" + ((int)((timerSec - Mathf.FloorToInt(timerSec)) * 100)).ToString() 
                + ":" + ((int)((timerSec - Mathf.FloorToInt(timerSec)) * 10000) % 100).ToString();
            // With timerMaxSec at 10, a timerSec of 2.5 gives a fill of 0.25.
            timerUIFillBar.fillAmount = (timerSec / timerMaxSec);
            yield return null;
        }
    }

    public bool GetSupportSkillActived()
    {
        return supportSkillActived;
    }

    /// <summary>
    /// Linear remap from [inMin, inMax] to [outMin, outMax]: Map(5, 0, 10, 0, 1) is 0.5. Results
    /// are not clamped, and equal inMin and inMax give infinity or NaN.
    /// </summary>
    private float Map(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }
}
