/*
 * Runs a support summon. Awake loads up to two chosen support summoners from save data, works out
 * their passive minion bonuses and pre-builds a pool of their three minion types.
 * StartSupportActiveTime spends 30 support soul, freezes game time and opens a cast screen. During
 * the 10 s real-time window that ActiveSkillTime keeps open, ChargeSupporterSkillTap fills a bar
 * across up to three upgrade levels and stores a count per fill band in multiplierValue. When the
 * window closes, SupportSummon turns each band's count into that many spawns of the matching
 * minion, drawn from the pools and registered with EnemyBossBehaviour.instance, while
 * castInProgress, supportSkillActived and supportIndex carry the cast's state between these steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the pools, the charge UI state and the three coroutines of a cast, so every step of a cast
/// runs on this one component.
/// </summary>
public class AllySupportBehaviourN : MonoBehaviour
{
    /// <summary>
    /// Level_1 to Level_3 have the values 0 to 2, the same range upgradeLevel steps through while
    /// charging.
    /// </summary>
    public enum ChargeUpgradeLEvel
    {
        Level_1,
        Level_2,
        Level_3
    }

    /// <summary>
    /// Indexed by upgradeLevel 0 to 2, so it needs at least three entries; each entry is used for
    /// its own fill bar, tap count, three multiplier labels and three pairs of band effects.
    /// </summary>
    public SupportCharge[] supportCharge;
    /// <summary>
    /// One flag per fill band, so each band fires its effects and sets its count only once per
    /// upgrade level; cleared at cast start and whenever upgradeLevel advances.
    /// </summary>
    bool[] oneTime = new bool[3];
    /// <summary>
    /// Only ever cleared here, at cast start.
    /// </summary>
    public bool[] chargeFinished;
    /// <summary>
    /// Counts taps made while the current bar is full: the tap that fills it sets 1, the next sets
    /// 2, and the one after resets it to 0 and advances upgradeLevel.
    /// </summary>
    public int chargeLevel;
    /// <summary>
    /// Runs from 0 to 3, and at 3 further taps do nothing; its value when a band fires sets that
    /// band's count to upgradeLevel + 1.
    /// </summary>
    public int upgradeLevel;

    [Header("Cast UI")]
    [SerializeField] GameObject supportCastAnimationGO;
    [SerializeField] Image summonerPortrait;
    [SerializeField] Image[] minionIcon;

    /// <summary>
    /// Holds the support soul that StartSupportActiveTime reads and spends.
    /// </summary>
    [SerializeField] SummonerBehaviourN summoner;

    /// <summary>
    /// Restarted from its first frame each time a band fires.
    /// </summary>
    [SerializeField] Animator runeScale;
    [SerializeField] Text timerText;

    [SerializeField] AudioSource myAudioSource;
    [SerializeField] AudioClip spawnAudio;
    /// <summary>
    /// Replaced by ActiveSkillTime with the Animator of the summonerGO entry that matches the cast
    /// supporter, so spawn animations play on that model.
    /// </summary>
    [SerializeField] Animator supportAnimator;
    public GameObject summonerModel;
    /// <summary>
    /// Matched to the cast supporter by summonerId against supportSummoner.id; matches are shown
    /// when the window closes and hidden 3 s after the summons.
    /// </summary>
    public SummonerIdMark[] summonerGO;
    /// <summary>
    /// Two slots: slot 0 is filled from support1Chosen and slot 1 from support2Chosen, each only
    /// when its choice is not empty.
    /// </summary>
    public SupporterDetail[] supporterDetail;
    /// <summary>
    /// One count per fill band, 0 to 3; slot 0 summons minion1, slot 1 minion2 and slot 2 minion3.
    /// Cast start zeroes one slot per supportCharge entry, so it needs at least that many slots.
    /// </summary>
    public int[] multiplierValue;

    /// <summary>
    /// Spawn x and z are offsets from this transform; spawn height comes from the minion itself.
    /// </summary>
    public Transform spawnPoint;

    /// <summary>
    /// Soul read at cast start and compared with the 30 cost.
    /// </summary>
    public float supporterSoulPoint;

    /// <summary>
    /// True only from the end of the 1 s opening to the end of the closing animation.
    /// </summary>
    public bool supportSkillActived;
    /// <summary>
    /// Set once the 30 soul is spent and cleared at the end of ActiveSkillTime, together with
    /// supportSkillActived.
    /// </summary>
    bool castInProgress;
    /// <summary>
    /// Real seconds left in the charge window; TimerUICorou counts it down.
    /// </summary>
    float timerSec;
    float timerMaxSec;
    /// <summary>
    /// Per-supporter passive bonuses, same indexes as supporterDetail; the slots start zeroed
    /// because the array holds structs.
    /// </summary>
    PassiveSkillMinion[] passiveSkillMinion;
    /// <summary>
    /// Taken from the button's index; the portrait UI uses slot 0 for 0 and slot 1 otherwise, while
    /// pools, bonuses and id matches index supporterDetail with it directly, so it is expected to
    /// be 0 or 1.
    /// </summary>
    int supportIndex;
    public AudioSource tapSoundSource;
    public AudioClip tapSound;
    /// <summary>
    /// Muted for the whole cast window and unmuted as the close animation starts.
    /// </summary>
    public AudioSource gameBGM;
    /// <summary>
    /// Shown for 0.25 s of real time at the end of the window.
    /// </summary>
    public GameObject flash;

    /// <summary>
    /// Matched by clip name against the supporter id followed by " SUMMON"; every matching clip
    /// plays.
    /// </summary>
    public AudioClip[] summonerSound;
    public AudioSource summonerSoundSource;

    /// <summary>
    /// Needs SaveDataManagerN, SummonerDatabaseN, MinionDatabaseN and SkillDatabase instances ready
    /// before this runs. Both supporter slots go through the same steps: details, passive bonus,
    /// prefabs, then a pre-built pool.
    /// </summary>
    private void Awake()
    {
        // Both arrays are rebuilt here, so any supporterDetail set in the Inspector is replaced.
        supporterDetail = new SupporterDetail[2];
        passiveSkillMinion = new PassiveSkillMinion[2];

        // An empty choice skips slot 0 entirely: no details, no bonus and no pool.
        if (SaveDataManagerN.instance.saveData.support1Chosen != string.Empty)
        {
            SupporterDetail detail = new SupporterDetail();
            detail.supportSummoner = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support1Chosen);
            // Each supporter brings exactly three minions, read from minionIds 0 to 2.
            detail.summonerMinion1 = MinionDatabaseN.instance.GetMinionWithId(detail.supportSummoner.minionIds[0]);
            detail.summonerMinion2 = MinionDatabaseN.instance.GetMinionWithId(detail.supportSummoner.minionIds[1]);
            detail.summonerMinion3 = MinionDatabaseN.instance.GetMinionWithId(detail.supportSummoner.minionIds[2]);

            supporterDetail[0] = detail;

            // Bonus tiers: from level 3 the skill at skillIds[1] sets the bonus, and from level 7
            // the skill at skillIds[3] adds to it, so a level 5 summoner gets only the first.
            // Without the first skill the second is never checked.
            if (supporterDetail[0].supportSummoner.level >= 3 && SkillDatabase.instance.GetSkill(supporterDetail[0].supportSummoner.skillIds[1]) != null)
            {
                SkillN passiveSkill = SkillDatabase.instance.GetSkill(supporterDetail[0].supportSummoner.skillIds[1]);
                // Writing through the array element changes passiveSkillMinion[0] in place,
                // because array elements of a struct type are variables.
                this.passiveSkillMinion[0].passiveHealth = passiveSkill.GetCurrentPassiveMinionHealth();
                this.passiveSkillMinion[0].passiveManaCostReduction = passiveSkill.GetCurrentPassiveMinionManaCostReduction();
                this.passiveSkillMinion[0].passiveSpeed = passiveSkill.GetCurrentPassiveMinionSpeed();

                if (supporterDetail[0].supportSummoner.level >= 7 && SkillDatabase.instance.GetSkill(supporterDetail[0].supportSummoner.skillIds[3]) != null)
                {
                    SkillN passiveSkill2 = SkillDatabase.instance.GetSkill(supporterDetail[0].supportSummoner.skillIds[3]);
                    this.passiveSkillMinion[0].passiveHealth += passiveSkill2.GetCurrentPassiveMinionHealth();
                    this.passiveSkillMinion[0].passiveManaCostReduction += passiveSkill2.GetCurrentPassiveMinionManaCostReduction();
                    this.passiveSkillMinion[0].passiveSpeed += passiveSkill2.GetCurrentPassiveMinionSpeed();
                }
            }

            // Prefabs are kept on the detail so the pool getters can instantiate more later.
            this.supporterDetail[0].minion1Prefab = supporterDetail[0].summonerMinion1.prefab;
            this.supporterDetail[0].minion2Prefab = supporterDetail[0].summonerMinion2.prefab;
            this.supporterDetail[0].minion3Prefab = supporterDetail[0].summonerMinion3.prefab;

            // Pre-builds three of each minion type per supporter, nine objects in all, parented
            // under this object; the pool getters add more on demand.
            for (int i = 0; i < 3; i++)
            {
                GameObject minionGo1 = Instantiate(this.supporterDetail[0].minion1Prefab);
                GameObject minionGo2 = Instantiate(this.supporterDetail[0].minion2Prefab);
                GameObject minionGo3 = Instantiate(this.supporterDetail[0].minion3Prefab);

                minionGo1.transform.SetParent(transform);
                minionGo2.transform.SetParent(transform);
                minionGo3.transform.SetParent(transform);

                this.supporterDetail[0].minion1Pooled.Add(minionGo1.GetComponent<MinionBehaviourN>());
                this.supporterDetail[0].minion2Pooled.Add(minionGo2.GetComponent<MinionBehaviourN>());
                this.supporterDetail[0].minion3Pooled.Add(minionGo3.GetComponent<MinionBehaviourN>());

                // Indexing by i relies on each pool list being empty before this loop, so that
                // entry i is the object just added.
                this.supporterDetail[0].minion1Pooled[i].SetupProperties(
                    supporterDetail[0].summonerMinion1, passiveSkillMinion[0]);
                this.supporterDetail[0].minion2Pooled[i].SetupProperties(
                    supporterDetail[0].summonerMinion2, passiveSkillMinion[0]);
                this.supporterDetail[0].minion3Pooled[i].SetupProperties(
                    supporterDetail[0].summonerMinion3, passiveSkillMinion[0]);
            }
        }
        // Same steps as slot 0, except the looked-up summoner is passed to a new SummonerN before
        // use.
        if (SaveDataManagerN.instance.saveData.support2Chosen != string.Empty)
        {
            SupporterDetail detail = new SupporterDetail();
            detail.supportSummoner = new SummonerN(
                SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.support2Chosen));
            detail.summonerMinion1 = MinionDatabaseN.instance.GetMinionWithId(detail.supportSummoner.minionIds[0]);
            detail.summonerMinion2 = MinionDatabaseN.instance.GetMinionWithId(detail.supportSummoner.minionIds[1]);
            detail.summonerMinion3 = MinionDatabaseN.instance.GetMinionWithId(detail.supportSummoner.minionIds[2]);

            supporterDetail[1] = detail;

            if (supporterDetail[1].supportSummoner.level >= 3 && SkillDatabase.instance.GetSkill(supporterDetail[1].supportSummoner.skillIds[1]) != null)
            {
                SkillN passiveSkill = SkillDatabase.instance.GetSkill(supporterDetail[1].supportSummoner.skillIds[1]);
                this.passiveSkillMinion[1].passiveHealth = passiveSkill.GetCurrentPassiveMinionHealth();
                this.passiveSkillMinion[1].passiveManaCostReduction = passiveSkill.GetCurrentPassiveMinionManaCostReduction();
                this.passiveSkillMinion[1].passiveSpeed = passiveSkill.GetCurrentPassiveMinionSpeed();

                if (supporterDetail[1].supportSummoner.level >= 7 && SkillDatabase.instance.GetSkill(supporterDetail[1].supportSummoner.skillIds[3]) != null)
                {
                    SkillN passiveSkill2 = SkillDatabase.instance.GetSkill(supporterDetail[1].supportSummoner.skillIds[3]);
                    this.passiveSkillMinion[1].passiveHealth += passiveSkill2.GetCurrentPassiveMinionHealth();
                    this.passiveSkillMinion[1].passiveManaCostReduction += passiveSkill2.GetCurrentPassiveMinionManaCostReduction();
                    this.passiveSkillMinion[1].passiveSpeed += passiveSkill2.GetCurrentPassiveMinionSpeed();
                }
            }

            this.supporterDetail[1].minion1Prefab = supporterDetail[1].summonerMinion1.prefab;
            this.supporterDetail[1].minion2Prefab = supporterDetail[1].summonerMinion2.prefab;
            this.supporterDetail[1].minion3Prefab = supporterDetail[1].summonerMinion3.prefab;

            for (int i = 0; i < 3; i++)
            {
                GameObject minionGo1 = Instantiate(this.supporterDetail[1].minion1Prefab);
                GameObject minionGo2 = Instantiate(this.supporterDetail[1].minion2Prefab);
                GameObject minionGo3 = Instantiate(this.supporterDetail[1].minion3Prefab);

                minionGo1.transform.SetParent(transform);
                minionGo2.transform.SetParent(transform);
                minionGo3.transform.SetParent(transform);

                this.supporterDetail[1].minion1Pooled.Add(minionGo1.GetComponent<MinionBehaviourN>());
                this.supporterDetail[1].minion2Pooled.Add(minionGo2.GetComponent<MinionBehaviourN>());
                this.supporterDetail[1].minion3Pooled.Add(minionGo3.GetComponent<MinionBehaviourN>());

                this.supporterDetail[1].minion1Pooled[i].SetupProperties(
                    supporterDetail[1].summonerMinion1, passiveSkillMinion[1]);
                this.supporterDetail[1].minion2Pooled[i].SetupProperties(
                    supporterDetail[1].summonerMinion2, passiveSkillMinion[1]);
                this.supporterDetail[1].minion3Pooled[i].SetupProperties(
                    supporterDetail[1].summonerMinion3, passiveSkillMinion[1]);
            }
        }
    }

    private void Start()
    {

    }

    //Support Active Button
    public void StartSupportActiveTime(int index)
    {
        // Entry point for a support button. A cast in progress or an open window makes the press a
        // no-op, with no soul spent.
        if (GetSupportSkillActived() || castInProgress)
        {
            return;
        }

        supporterSoulPoint = summoner.GetCurrentSupportChargeSoul();

        // 30 soul is the fixed price; with less, nothing changes and no soul is spent.
        if (supporterSoulPoint < 30)
        {
            return;
        }

        // Soul is spent and castInProgress set before anything else, so a second press during the
        // setup below is ignored.
        summoner.UseSupportChargeSoul(30);
        castInProgress = true;

        supportIndex = index;

        // Index 0 shows supporter 0; every other index shows supporter 1.
        if (supportIndex == 0)
        {
            summonerPortrait.sprite = supporterDetail[0].supportSummoner.portrait;
            minionIcon[0].sprite = supporterDetail[0].summonerMinion1.thumb;
            minionIcon[1].sprite = supporterDetail[0].summonerMinion2.thumb;
            minionIcon[2].sprite = supporterDetail[0].summonerMinion3.thumb;
        }
        else
        {
            summonerPortrait.sprite = supporterDetail[1].supportSummoner.portrait;
            minionIcon[0].sprite = supporterDetail[1].summonerMinion1.thumb;
            minionIcon[1].sprite = supporterDetail[1].summonerMinion2.thumb;
            minionIcon[2].sprite = supporterDetail[1].summonerMinion3.thumb;
        }

        // The window is 10 s of real time, reset for each cast.
        timerSec = timerMaxSec = 10f;
        chargeLevel = 0;
        upgradeLevel = 0;
        timerText.text = "00:00:00";

        for (int i = 0; i < chargeFinished.Length; i++)
        {
            chargeFinished[i] = false;
        }

        // Clears every level's bar, tap count, labels and second-stage effects so a new cast
        // starts from nothing.
        for (int i = 0; i < supportCharge.Length; i++)
        {
            supportCharge[i].supportUpgradeLevelFillBar.fillAmount = 0;
            supportCharge[i].currentTap = 0;

            for (int e = 0; e < supportCharge[i].multiplier.Length; e++)
            {
                supportCharge[i].multiplier[e].text = "x0";
                supportCharge[i].skillEffect2[e].SetActive(false);
            }

            // Zeroing the counts means a band that never fires summons nothing.
            multiplierValue[i] = 0;
        }
        // The coroutine runs up to its first yield right away, so timeScale is already 0 and the
        // cast screen open before the lines below run.
        StartCoroutine(ActiveSkillTime(timerSec));

        // ActiveSkillTime never reads oneTime, so clearing it after the coroutine starts changes
        // nothing.
        oneTime[0] = false;
        oneTime[1] = false;
        oneTime[2] = false;

        gameBGM.mute = true;
        flash.SetActive(false);
    }

    /// <summary>
    /// Called per tap. It advances the bar of supportCharge[upgradeLevel] and fires each of three
    /// bands once per level, for up to three levels.
    /// </summary>
    public void ChargeSupporterSkillTap()
    {
        if (upgradeLevel >= 3)
        {
            //nothing
        }
        else
        {
            // Taps stop counting once currentTap reaches chargeNeededTap, so the fill stays at its
            // top while further taps drive chargeLevel.
            if (supportCharge[upgradeLevel].currentTap < supportCharge[upgradeLevel].chargeNeededTap)
            {
                tapSoundSource.PlayOneShot(tapSound);
                supportCharge[upgradeLevel].currentTap++;
                // Fill is currentTap divided by chargeNeededTap.
                supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount =
                    supportCharge[upgradeLevel].currentTap / supportCharge[upgradeLevel].chargeNeededTap;
            }

            // Band 0 covers fill 0.38 up to below 0.63; a fill of 0.5 lands here, 0.7 in band 1
            // and 1 in band 2. A jump straight past a band leaves that band unfired for this
            // level.
            if (supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount >= 0.38 && supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount < 0.63)
            {
                // The band's first effect is switched off on every tap inside the band and back on
                // only by the first one, so it shows until the next tap.
                supportCharge[upgradeLevel].skillEffect1[0].SetActive(false);
                if (oneTime[0] == false)
                {
                    // Level 0 gives white and x1, level 1 green and x2, level 2 red and x3; the
                    // count is always upgradeLevel + 1.
                    if (upgradeLevel == 0)
                    {
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<Image>().color = Color.white;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[0].text = "x1";
                        multiplierValue[0] = 1;
                    }
                    else if (upgradeLevel == 1)
                    {
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<Image>().color = Color.green;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[0].text = "x2";
                        multiplierValue[0] = 2;
                    }
                    else if (upgradeLevel == 2)
                    {
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<Image>().color = Color.red;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[0].text = "x3";
                        multiplierValue[0] = 3;
                    }
                    runeScale.Play("RuneAreaScale", 0, 0);
                    supportCharge[upgradeLevel].skillEffect1[0].SetActive(true);
                    supportCharge[upgradeLevel].skillEffect2[0].SetActive(true);
                    oneTime[0] = true;
                }
            }
            else if (supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount >= 0.63 && supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount < 1f)
            {
                // Band 1 covers fill 0.63 up to below 1, with the same per-level colour and count
                // as band 0.
                supportCharge[upgradeLevel].skillEffect1[1].SetActive(false);
                if (oneTime[1] == false)
                {
                    if (upgradeLevel == 0)
                    {
                        supportCharge[upgradeLevel].skillEffect2[1].GetComponent<Image>().color = Color.white;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[1].text = "x1";
                        multiplierValue[1] = 1;
                    }
                    else if (upgradeLevel == 1)
                    {
                        supportCharge[upgradeLevel].skillEffect2[1].GetComponent<Image>().color = Color.green;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[1].text = "x2";
                        multiplierValue[1] = 2;
                    }
                    else if (upgradeLevel == 2)
                    {
                        supportCharge[upgradeLevel].skillEffect2[1].GetComponent<Image>().color = Color.red;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[1].text = "x3";
                        multiplierValue[1] = 3;
                    }
                    runeScale.Play("RuneAreaScale", 0, 0);
                    supportCharge[upgradeLevel].skillEffect1[1].SetActive(true);
                    supportCharge[upgradeLevel].skillEffect2[1].SetActive(true);
                    oneTime[1] = true;
                }
            }
            else if (supportCharge[upgradeLevel].supportUpgradeLevelFillBar.fillAmount >= 1f)
            {
                // Band 2 is the full bar; besides firing once, every tap here advances
                // chargeLevel.
                supportCharge[upgradeLevel].skillEffect1[2].SetActive(false);
                if (oneTime[2] == false)
                {
                    if (upgradeLevel == 0)
                    {
                        supportCharge[upgradeLevel].skillEffect2[2].GetComponent<Image>().color = Color.white;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[2].text = "x1";
                        multiplierValue[2] = 1;
                    }
                    else if (upgradeLevel == 1)
                    {
                        supportCharge[upgradeLevel].skillEffect2[2].GetComponent<Image>().color = Color.green;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[2].text = "x2";
                        multiplierValue[2] = 2;
                    }
                    else if (upgradeLevel == 2)
                    {
                        supportCharge[upgradeLevel].skillEffect2[2].GetComponent<Image>().color = Color.red;
                        supportCharge[upgradeLevel].skillEffect2[0].GetComponent<AudioSource>().Play();
                        supportCharge[upgradeLevel].multiplier[2].text = "x3";
                        multiplierValue[2] = 3;
                    }
                    runeScale.Play("RuneAreaScale", 0, 0);
                    supportCharge[upgradeLevel].skillEffect1[2].SetActive(true);
                    supportCharge[upgradeLevel].skillEffect2[2].SetActive(true);
                    oneTime[2] = true;
                }

                // With a full bar, the filling tap sets chargeLevel to 1, the next tap to 2, and
                // the third moves to the next level, so three taps at full are needed per level.
                if (chargeLevel < 2)
                {
                    chargeLevel++;
                }
                else
                {
                    chargeLevel = 0;
                    // The next level starts its own bar at a new supportCharge entry, and at 3 the
                    // outer check ends charging. Later levels overwrite the band counts, so each
                    // band keeps the count of the highest level at which it fired.
                    upgradeLevel++;
                    oneTime[0] = false;
                    oneTime[1] = false;
                    oneTime[2] = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first pooled minion1 that is inactive in the hierarchy, else builds, configures
    /// and adds a new one. A pooled result is still inactive, so the caller must activate it before
    /// the next call or the same object comes back.
    /// </summary>
    MinionBehaviourN GetLevel1MinionFromPool(int index)
    {
        for (int i = 0; i < this.supporterDetail[index].minion1Pooled.Count; i++)
        {
            if (supporterDetail[index].minion1Pooled[i].gameObject.activeInHierarchy == false)
            {
                return supporterDetail[index].minion1Pooled[i];
            }
        }

        // The pool grows by one only when every entry is in use, and nothing here ever removes
        // entries.
        GameObject newMinion = Instantiate(this.supporterDetail[index].minion1Prefab);
        newMinion.transform.SetParent(transform);
        MinionBehaviourN behaviour = newMinion.GetComponent<MinionBehaviourN>();
        behaviour.SetupProperties(this.supporterDetail[index].summonerMinion1, passiveSkillMinion[index]);
        this.supporterDetail[index].minion1Pooled.Add(behaviour);

        return behaviour;
    }

    /// <summary>
    /// Same search and growth as the minion1 getter, over the minion2 pool with the minion2 data.
    /// </summary>
    MinionBehaviourN GetLevel2MinionFromPool(int index)
    {
        for (int i = 0; i < this.supporterDetail[index].minion2Pooled.Count; i++)
        {
            if (supporterDetail[index].minion2Pooled[i].gameObject.activeInHierarchy == false)
            {
                return supporterDetail[index].minion2Pooled[i];
            }
        }

        GameObject newMinion = Instantiate(this.supporterDetail[index].minion2Prefab);
        newMinion.transform.SetParent(transform);
        MinionBehaviourN behaviour = newMinion.GetComponent<MinionBehaviourN>();
        behaviour.SetupProperties(this.supporterDetail[index].summonerMinion2, passiveSkillMinion[index]);
        this.supporterDetail[index].minion2Pooled.Add(behaviour);

        return behaviour;
    }

    /// <summary>
    /// Same search and growth as the minion1 getter, over the minion3 pool with the minion3 data.
    /// </summary>
    MinionBehaviourN GetLevel3MinionFromPool(int index)
    {
        for (int i = 0; i < this.supporterDetail[index].minion3Pooled.Count; i++)
        {
            if (supporterDetail[index].minion3Pooled[i].gameObject.activeInHierarchy == false)
            {
                return supporterDetail[index].minion3Pooled[i];
            }
        }

        GameObject newMinion = Instantiate(this.supporterDetail[index].minion3Prefab);
        newMinion.transform.SetParent(transform);
        MinionBehaviourN behaviour = newMinion.GetComponent<MinionBehaviourN>();
        behaviour.SetupProperties(this.supporterDetail[index].summonerMinion3, passiveSkillMinion[index]);
        this.supporterDetail[index].minion3Pooled.Add(behaviour);

        return behaviour;
    }

    /// <summary>
    /// Spawns one minion1 of the current supporter near spawnPoint and, for minions with a troop
    /// count, sometimes a line of extra copies behind it.
    /// </summary>
    public void SupporterSummonMinion1()
    {
        myAudioSource.PlayOneShot(spawnAudio, 0.6f);
        // Plays on the Animator that ActiveSkillTime took from the shown supporter model.
        supportAnimator.Play("spawn", 0, 0f);

        MinionBehaviourN minion = GetLevel1MinionFromPool(supportIndex);

        // x starts in -5 to 5 and y in 3 to 5.
        Vector2 offset = new Vector2(-5f, 3f)
            + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));

        // x values strictly between -3 and 3 are pushed out to the nearer edge: a roll of 3.5
        // gives x = -1.5, which becomes -3, and a roll of 6 gives 1, which becomes 3. An x of
        // exactly 0 is left as is.
        if (offset.x > -3f && offset.x < 0f)
        {
            offset.x = -3f;
        }

        if (offset.x > 0f && offset.x < 3f)
        {
            offset.x = 3f;
        }

        // offset.y is used as a world z offset, and the minion keeps its own height.
        minion.transform.position
            = new Vector3(spawnPoint.position.x + offset.x,
            minion.transform.position.y,
            spawnPoint.position.z + offset.y);
        // Activating it now makes the follower search below skip it.
        minion.gameObject.SetActive(true);

        // A troop count of 0 means a single minion with no extra roll.
        if (minion.TroopCount() == 0)
        {
            minion.Spawned();
            EnemyBossBehaviour.instance.AddNewEnemy(minion.transform);
        }
        else
        {//summoner card minion count is above 1
            // Random.Range with floats can return either end, so a roll of 0 to 7 out of 0 to 100
            // gives about a 7 percent chance.
            float randSec = Random.Range(0f, 100f);

            // 7 percent for forced spawn
            if (randSec <= 7f)
            {
                // TroopCount is read again on each pass, so the follower count is whatever it
                // returns during the loop.
                for (int i = 0; i < minion.TroopCount(); i++)
                {
                    MinionBehaviourN followingTroop = null;

                    // Same search as GetLevel1MinionFromPool; each follower is activated before
                    // the next search, so none is picked twice.
                    for (int j = 0; j < supporterDetail[supportIndex].minion1Pooled.Count; j++)
                    {
                        if (supporterDetail[supportIndex].minion1Pooled[j].gameObject.activeInHierarchy == false)
                        {
                            followingTroop = supporterDetail[supportIndex].minion1Pooled[j];
                            break;
                        }
                    }

                    if (followingTroop == null)
                    {
                        GameObject newMinion = Instantiate(this.supporterDetail[supportIndex].minion1Prefab);
                        newMinion.transform.SetParent(transform);
                        followingTroop = newMinion.GetComponent<MinionBehaviourN>();
                        followingTroop.SetupProperties(this.supporterDetail[supportIndex].summonerMinion1, passiveSkillMinion[supportIndex]);
                        this.supporterDetail[supportIndex].minion1Pooled.Add(followingTroop);
                    }

                    // Followers line up 3 units apart along -x from the leader at the leader's z:
                    // with a troop count of 2 and the leader at x = 10 they stand at 7 and 4.
                    followingTroop.transform.position
                        = new Vector3(minion.transform.position.x - (i + 1) * 3f,
                        followingTroop.transform.position.y,
                        minion.transform.position.z);
                    followingTroop.gameObject.SetActive(true);

                    followingTroop.Spawned();

                    EnemyBossBehaviour.instance.AddNewEnemy(followingTroop.transform);
                }
            }

            // The leader's Spawned call and registration come after its followers.
            minion.Spawned();
            EnemyBossBehaviour.instance.AddNewEnemy(minion.transform);
        }
    }

    /// <summary>
    /// Same flow as SupporterSummonMinion1, using the minion2 pool and minion2 data.
    /// </summary>
    public void SupporterSummonMinion2()
    {
        myAudioSource.PlayOneShot(spawnAudio, 0.6f);
        supportAnimator.Play("spawn", 0, 0f);

        // The minion2 pool of the current supporter feeds both the leader and any followers.
        MinionBehaviourN minion = GetLevel2MinionFromPool(supportIndex);

        Vector2 offset = new Vector2(-5f, 3f)
            + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));

        if (offset.x > -3f && offset.x < 0f)
        {
            offset.x = -3f;
        }

        if (offset.x > 0f && offset.x < 3f)
        {
            offset.x = 3f;
        }

        minion.transform.position
            = new Vector3(spawnPoint.position.x + offset.x,
            minion.transform.position.y,
            spawnPoint.position.z + offset.y);
        minion.gameObject.SetActive(true);

        if (minion.TroopCount() == 0)
        {
            minion.Spawned();
            EnemyBossBehaviour.instance.AddNewEnemy(minion.transform);
        }
        else
        {//summoner card minion count is above 1
            float randSec = Random.Range(0f, 100f);

            // 7 percent for forced spawn
            if (randSec <= 7f)
            {
                for (int i = 0; i < minion.TroopCount(); i++)
                {
                    MinionBehaviourN followingTroop = null;

                    for (int j = 0; j < supporterDetail[supportIndex].minion2Pooled.Count; j++)
                    {
                        if (supporterDetail[supportIndex].minion2Pooled[j].gameObject.activeInHierarchy == false)
                        {
                            followingTroop = supporterDetail[supportIndex].minion2Pooled[j];
                            break;
                        }
                    }

                    if (followingTroop == null)
                    {
                        GameObject newMinion = Instantiate(this.supporterDetail[supportIndex].minion2Prefab);
                        newMinion.transform.SetParent(transform);
                        followingTroop = newMinion.GetComponent<MinionBehaviourN>();
                        followingTroop.SetupProperties(this.supporterDetail[supportIndex].summonerMinion2, passiveSkillMinion[supportIndex]);
                        this.supporterDetail[supportIndex].minion2Pooled.Add(followingTroop);
                    }

                    followingTroop.transform.position
                        = new Vector3(minion.transform.position.x - (i + 1) * 3f,
                        followingTroop.transform.position.y,
                        minion.transform.position.z);
                    followingTroop.gameObject.SetActive(true);

                    followingTroop.Spawned();

                    EnemyBossBehaviour.instance.AddNewEnemy(followingTroop.transform);
                }
            }

            minion.Spawned();
            EnemyBossBehaviour.instance.AddNewEnemy(minion.transform);
        }
    }

    /// <summary>
    /// Same flow as SupporterSummonMinion1, using the minion3 pool and minion3 data.
    /// </summary>
    public void SupporterSummonMinion3()
    {
        myAudioSource.PlayOneShot(spawnAudio, 0.6f);
        supportAnimator.Play("spawn", 0, 0f);

        // The minion3 pool of the current supporter feeds both the leader and any followers.
        MinionBehaviourN minion = GetLevel3MinionFromPool(supportIndex);

        Vector2 offset = new Vector2(-5f, 3f)
            + new Vector2(Random.Range(0f, 10f), Random.Range(0f, 2f));

        if (offset.x > -3f && offset.x < 0f)
        {
            offset.x = -3f;
        }

        if (offset.x > 0f && offset.x < 3f)
        {
            offset.x = 3f;
        }

        minion.transform.position
            = new Vector3(spawnPoint.position.x + offset.x,
            minion.transform.position.y,
            spawnPoint.position.z + offset.y);
        minion.gameObject.SetActive(true);

        if (minion.TroopCount() == 0)
        {
            minion.Spawned();
            EnemyBossBehaviour.instance.AddNewEnemy(minion.transform);
        }
        else
        {//summoner card minion count is above 1
            float randSec = Random.Range(0f, 100f);

            // 7 percent for forced spawn
            if (randSec <= 7f)
            {
                for (int i = 0; i < minion.TroopCount(); i++)
                {
                    MinionBehaviourN followingTroop = null;

                    for (int j = 0; j < supporterDetail[supportIndex].minion3Pooled.Count; j++)
                    {
                        if (supporterDetail[supportIndex].minion3Pooled[j].gameObject.activeInHierarchy == false)
                        {
                            followingTroop = supporterDetail[supportIndex].minion3Pooled[j];
                            break;
                        }
                    }

                    if (followingTroop == null)
                    {
                        GameObject newMinion = Instantiate(this.supporterDetail[supportIndex].minion3Prefab);
                        newMinion.transform.SetParent(transform);
                        followingTroop = newMinion.GetComponent<MinionBehaviourN>();
                        followingTroop.SetupProperties(this.supporterDetail[supportIndex].summonerMinion3, passiveSkillMinion[supportIndex]);
                        this.supporterDetail[supportIndex].minion3Pooled.Add(followingTroop);
                    }

                    followingTroop.transform.position
                        = new Vector3(minion.transform.position.x - (i + 1) * 3f,
                        followingTroop.transform.position.y,
                        minion.transform.position.z);
                    followingTroop.gameObject.SetActive(true);

                    followingTroop.Spawned();

                    EnemyBossBehaviour.instance.AddNewEnemy(followingTroop.transform);
                }
            }

            minion.Spawned();
            EnemyBossBehaviour.instance.AddNewEnemy(minion.transform);
        }
    }

    /// <summary>
    /// Started by ActiveSkillTime when the window closes; it turns the band counts into spawns and
    /// then swaps the models back.
    /// </summary>
    public System.Collections.IEnumerator SupportSummon()
    {
        // WaitForSeconds uses scaled time, which ActiveSkillTime sets back to 1 right after
        // starting this coroutine.
        yield return new WaitForSeconds(0.5f);

        // Slot i summons minion type i + 1 as many times as its count. Counts of 3, 3 and 2 give
        // three minion1, then three minion2, then two minion3.
        for (int i = 0; i < multiplierValue.Length; i++)
        {
            // A count of 0, or any value outside 1 to 3, summons nothing for that slot.
            if (multiplierValue[i] == 1)
            {
                if (i == 0)
                {
                    SupporterSummonMinion1();
                }
                else if (i == 1)
                {
                    SupporterSummonMinion2();
                }
                else
                {
                    SupporterSummonMinion3();
                }
            }
            else if (multiplierValue[i] == 2)
            {
                if (i == 0)
                {
                    SupporterSummonMinion1();
                    // Copies within a slot are 0.2 s apart, and the next slot starts right after
                    // the last copy of the previous one.
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion1();
                }

                else if (i == 1)
                {
                    SupporterSummonMinion2();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion2();
                }
                else
                {
                    SupporterSummonMinion3();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion3();
                }
            }
            else if (multiplierValue[i] == 3)
            {
                if (i == 0)
                {
                    SupporterSummonMinion1();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion1();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion1();
                }

                else if (i == 1)
                {
                    SupporterSummonMinion2();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion2();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion2();
                }
                else
                {
                    SupporterSummonMinion3();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion3();
                    yield return new WaitForSeconds(0.2f);
                    SupporterSummonMinion3();
                }
            }

        }

        // After 3 s the supporter's battle model is hidden again and summonerModel is shown.
        yield return new WaitForSeconds(3f);
        for (int i = 0; i < summonerGO.Length; i++)
        {
            // Every entry whose id matches is hidden, the same set that ActiveSkillTime showed.
            if (summonerGO[i].summonerId == supporterDetail[supportIndex].supportSummoner.id)
            {
                summonerGO[i].gameObject.SetActive(false);

            }
        }
        summonerModel.SetActive(true);
        yield break;
    }

    /// <summary>
    /// Runs the whole cast window in real time, as timeScale stays 0 throughout. With _time of 10
    /// it takes 1 s opening, 10 s charging, 0.25 s flash and 1 s close, 12.25 s in all, then starts
    /// SupportSummon and unfreezes.
    /// </summary>
    IEnumerator ActiveSkillTime(float _time)
    {
        // Freezing scaled time halts gameplay, so every wait here uses WaitForSecondsRealtime.
        Time.timeScale = 0f;
        supportCastAnimationGO.SetActive(true);
        yield return new WaitForSecondsRealtime(1f);

        // Set only after the 1 second opening, so taps count as charge taps from then until the
        // screen closes; castInProgress already blocks a second cast during the opening.
        supportSkillActived = true;

        for (int i = 0; i < summonerSound.Length; i++)
        {
            // A clip named with the supporter id and " SUMMON" plays; with no match there is no
            // sound.
            if (summonerSound[i].name == supporterDetail[supportIndex].supportSummoner.id + " SUMMON")
            {
                summonerSoundSource.PlayOneShot(summonerSound[i]);
            }
        }

        // The on-screen countdown runs alongside the wait below, both lasting the same 10 s.
        StartCoroutine(TimerUICorou());
        yield return new WaitForSecondsRealtime(_time);

        // Swaps the portrait model for the matching battle model that the spawns will animate on.
        summonerModel.SetActive(false);
        for (int i = 0; i < summonerGO.Length; i++)
        {
            if (summonerGO[i].summonerId == supporterDetail[supportIndex].supportSummoner.id)
            {
                summonerGO[i].gameObject.SetActive(true);
                // From here the spawn methods play their animation on this model's Animator.
                this.supportAnimator = summonerGO[i].GetComponent<Animator>();
            }
        }

        flash.SetActive(true);
        timerText.text = "00:00:00";
        yield return new WaitForSecondsRealtime(0.25f);
        // The close animation gets 1 s of real time before the screen is hidden.
        supportCastAnimationGO.GetComponent<Animator>().Play("SupportCastAnimatorClose", 0, 0f);
        gameBGM.mute = false;
        flash.SetActive(false);
        yield return new WaitForSecondsRealtime(1f);

        supportCastAnimationGO.SetActive(false);
        // Both flags clear here, so a new cast can be bought from this point on.
        supportSkillActived = false;
        castInProgress = false;
        // SupportSummon starts before timeScale is restored, but it yields at once, so its first
        // wait begins counting from the restored scale.
        StartCoroutine(SupportSummon());
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Counts timerSec down each frame and shows it until it reaches 0 or below.
    /// </summary>
    IEnumerator TimerUICorou()
    {
        while (timerSec > 0)
        {
            // Unscaled delta time is used because timeScale is 0 during the window.
            timerSec -= Time.unscaledDeltaTime;

            // Shows whole seconds, then the first two and the next two decimal digits, with no
            // padding: 7.4567 reads roughly 7:45:67 and 7.0503 roughly 7:5:3.
            timerText.text = Mathf.FloorToInt(timerSec).ToString() + ":" +
                ((int)((timerSec - Mathf.FloorToInt(timerSec)) * 100f)).ToString() + ":" +
                ((int)(((timerSec - Mathf.FloorToInt(timerSec)) * 10000) % 100)).ToString();

            yield return null;
        }
    }


    /// <summary>
    /// Lets other code see whether the charge window is open; StartSupportActiveTime also uses it
    /// to refuse a second cast.
    /// </summary>
    public bool GetSupportSkillActived()
    {
        return this.supportSkillActived;
    }
}

/// <summary>
/// Passive bonuses a support summoner gives the minions it stands behind. A struct: callers fill unset fields and
/// fresh array slots in place.
/// </summary>
public struct PassiveSkillMinion
{
    /// <summary>
    /// Set from the skillIds[1] skill at level 3 and above, with the skillIds[3] skill added at
    /// level 7; stays 0 below level 3.
    /// </summary>
    public float passiveHealth;
    public float passiveManaCostReduction;
    public float passiveSpeed;
}
