/*
 * Gathers the bonuses of the selected summoner's two passive skills, the ones at skill indices 2
 * and 3, once in Awake and pushes them out. Player stat bonuses are summed into locals and handed
 * to PlayerStat together with the skill damage boost and the minion death heal. The spawn distance
 * widens the object tagged SummonArea. The minion bonuses stay in public read-only properties on
 * the singleton. A passive adds nothing unless its level is above zero, and within it only values
 * above zero are summed.
 */
using UnityEngine;
using UnityEngine.Analytics;
using static SkillSpawnMinion;

public class SkillCasterNEW : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves it unchanged.
    /// </summary>
    public static SkillCasterNEW instance { get; private set; }

    private AllSummonerSkillHolder allSummonerSkillHolder;
    private SummonerManager summonerManager;

    /// <summary>
    /// Totals summed from both passives in SetPassiveAmount. This class only stores the minion
    /// values, while the skill damage boost and dead heal are also pushed to PlayerStat.
    /// </summary>
    public float passiveMinionAs {  get; private set; }     //decrease means faster
    public float passiveMinionDmg { get; private set; }
    public float passiveMinionMs {  get; private set; }
    public float passiveMinionLifetime { get; private set; }
    public int passiveMinionCostReduction { get; private set; }
    public float passiveMinionReturnAtk { get; private set; }
    public float passiveSkillDamageBoost {  get; private set; }
    public float passiveMinionDeadHeal {  get; private set; }

    //Passive

    public float passiveIncreaseSpawnDistance { get; private set; }

    /// <summary>
    /// SetPassiveAmount runs right here, so AllSummonerSkillHolder.instance,
    /// SummonerManager.singleton, SaveDataManager.singleton and PlayerStat.instance must already be
    /// assigned when this Awake runs.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;

        allSummonerSkillHolder = AllSummonerSkillHolder.instance;
        summonerManager = SummonerManager.singleton;

        SetPassiveAmount();
    }

    /// <summary>
    /// Reads both passives, sums their positive values and applies the results. The body is written
    /// out once per passive, so a new stat needs a check in both blocks.
    /// </summary>
    private void SetPassiveAmount()
    {
        // The selected summoner index from save data picks the summoner, and its id picks the
        // skills. Both skill objects must carry a SkillPassive component, or GetComponent returns
        // null and the level checks below throw.
        SkillPassive spawnPassive1 = allSummonerSkillHolder.GetSkillFromSummoner(summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].id, 2).GetComponent<SkillPassive>();
        SkillPassive spawnPassive2 = allSummonerSkillHolder.GetSkillFromSummoner(summonerManager.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].id, 3).GetComponent<SkillPassive>();

        // Player stat bonuses are only collected locally and passed to PlayerStat in one call at
        // the end.
        int addMaxHP = 0;
        int addHpRec = 0;
        float addHpReg = 0;
        int addMaxMP = 0;
        int addManaRec = 0;
        float addManaReg = 0;

        // Zeroing these eight totals first means a call starts them from zero instead of adding
        // onto an earlier result.
        passiveMinionAs = 0f;
        passiveMinionMs = 0f;
        passiveMinionLifetime = 0f;
        passiveMinionDmg = 0f;
        passiveMinionCostReduction = 0;
        passiveMinionReturnAtk = 0f;
        passiveSkillDamageBoost = 0f;
        passiveMinionDeadHeal = 0f;

        // A passive at level 0 is skipped entirely. Each stat is added only when positive, so one
        // passive with currentMinionDamage 2.5 and another with 3 give passiveMinionDmg 5.5, while
        // a value of 0 or below from either is ignored.
        if (spawnPassive1.GetLevel() > 0)
        {
            if (spawnPassive1.currentMaxHealth > 0)
            {
                addMaxHP += spawnPassive1.currentMaxHealth;
            }

            if (spawnPassive1.currentHealthRecovery > 0)
            {
                addHpRec += spawnPassive1.currentHealthRecovery;
            }

            if (spawnPassive1.currentHealthRegeneration > 0)
            {
                addHpReg += spawnPassive1.currentHealthRegeneration;
            }

            if (spawnPassive1.currentMaxMana > 0)
            {
                addMaxMP += spawnPassive1.currentMaxMana;
            }

            if (spawnPassive1.currentManaRecovery > 0)
            {
                addManaRec += spawnPassive1.currentManaRecovery;
            }

            if (spawnPassive1.currentManaRegeneration > 0)
            {
                addManaReg += spawnPassive1.currentManaRegeneration;
            }

            if (spawnPassive1.currentMinionAttackSpeed > 0)
            {
                passiveMinionAs += spawnPassive1.currentMinionAttackSpeed;
            }
            if (spawnPassive1.currentMinionLifeTime > 0)
            {
                passiveMinionLifetime += spawnPassive1.currentMinionLifeTime;
            }
            if (spawnPassive1.currentMinionDamage > 0)
            {
                passiveMinionDmg += spawnPassive1.currentMinionDamage;
            }
            if (spawnPassive1.currentMinionMoveSpeed > 0)
            {
                passiveMinionMs += spawnPassive1.currentMinionMoveSpeed;
            }
            if (spawnPassive1.currentMinionCostReduction > 0)
            {
                passiveMinionCostReduction += spawnPassive1.currentMinionCostReduction;
            }
            if (spawnPassive1.currentMinionSpawnDistance > 0)
            {
                passiveIncreaseSpawnDistance += spawnPassive1.currentMinionSpawnDistance;
            }
            if (spawnPassive1.currentMinionReturnAtk > 0)
            {
                passiveMinionReturnAtk += spawnPassive1.currentMinionReturnAtk;
            }
            if(spawnPassive1.currentSkillDamageBoost > 0)
            {
                passiveSkillDamageBoost += spawnPassive1.currentSkillDamageBoost;
            }
            if (spawnPassive1.currentMinionDeadHeal > 0)
            {
                passiveMinionDeadHeal += spawnPassive1.currentMinionDeadHeal;
            }
        }

        // The second passive goes through the same checks and adds onto the totals left by the
        // first.
        if (spawnPassive2.GetLevel() > 0)
        {
            if (spawnPassive2.currentMaxHealth > 0)
            {
                addMaxHP += spawnPassive2.currentMaxHealth;
            }

            if (spawnPassive2.currentHealthRecovery > 0)
            {
                addHpRec += spawnPassive2.currentHealthRecovery;
            }

            if (spawnPassive2.currentHealthRegeneration > 0)
            {
                addHpReg += spawnPassive2.currentHealthRegeneration;
            }

            if (spawnPassive2.currentMaxMana > 0)
            {
                addMaxMP += spawnPassive2.currentMaxMana;
            }

            if (spawnPassive2.currentManaRecovery > 0)
            {
                addManaRec += spawnPassive2.currentManaRecovery;
            }

            if (spawnPassive2.currentManaRegeneration > 0)
            {
                addManaReg += spawnPassive2.currentManaRegeneration;
            }

            if (spawnPassive2.currentMinionAttackSpeed > 0)
            {
                passiveMinionAs += spawnPassive2.currentMinionAttackSpeed;
            }
            if (spawnPassive2.currentMinionLifeTime > 0)
            {
                passiveMinionLifetime += spawnPassive2.currentMinionLifeTime;
            }
            if (spawnPassive2.currentMinionDamage > 0)
            {
                passiveMinionDmg += spawnPassive2.currentMinionDamage;
            }
            if (spawnPassive2.currentMinionMoveSpeed > 0)
            {
                passiveMinionMs += spawnPassive2.currentMinionMoveSpeed;
            }
            if (spawnPassive2.currentMinionCostReduction > 0)
            {
                passiveMinionCostReduction += spawnPassive2.currentMinionCostReduction;
            }
            if (spawnPassive2.currentMinionSpawnDistance > 0)
            {
                passiveIncreaseSpawnDistance += spawnPassive2.currentMinionSpawnDistance;
            }
            if (spawnPassive2.currentMinionReturnAtk > 0)
            {
                passiveMinionReturnAtk += spawnPassive2.currentMinionReturnAtk;
            }
            if (spawnPassive2.currentSkillDamageBoost > 0)
            {
                passiveSkillDamageBoost += spawnPassive2.currentSkillDamageBoost;
            }
            if( spawnPassive2.currentMinionDeadHeal > 0)
            {
                passiveMinionDeadHeal += spawnPassive2.currentMinionDeadHeal;
            }
        }

        PlayerStat.instance.SetPassiveValues(addMaxHP, addHpRec, addHpReg, addMaxMP, addManaRec, addManaReg);
        PlayerStat.instance.SetExtraSkillDmg(passiveSkillDamageBoost);
        // The death heal is truncated to an int here, so a total of 4.2 becomes 4 and 0.9 becomes
        // 0.
        PlayerStat.instance.BuffedUnitDeadHeal((int)passiveMinionDeadHeal);
        // Adds the spawn distance to the x and y scale of the active object tagged SummonArea,
        // leaving z alone; a scale of (1, 1, 1) with a total of 0.5 becomes (1.5, 1.5, 1). The
        // object must exist, or the transform access throws.
        GameObject.FindGameObjectWithTag("SummonArea").transform.localScale += new Vector3(passiveIncreaseSpawnDistance, passiveIncreaseSpawnDistance, 0);
    }
}
