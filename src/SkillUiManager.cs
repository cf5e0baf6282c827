/*
 * Drives a menu's summoner and skill detail panels: it fills a summoner's skill slots, shows one
 * skill's stats, previews the gain from the next upgrade, levels the skill up and saves it, and
 * totals two passive skills for a summary panel. DisplaySummonerPanelSkillDetails records which
 * summoner is viewed. DisplaySkillPanelDetails then puts one of its skills into viewingSkill and
 * selectedSkillIndex, which LevelUpSkill, UpdateSkillAfterUpgrade and CloseSkillPanel all read.
 * For each skill type, a Show method writes base values and turns rows on, an Increment method
 * appends green "+n" text to those rows, and a Hide method turns the rows off when the panel
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Registered as a scene singleton in Awake. Most stat rows are a GameObject paired with a Text
/// that holds the value. Several rows are shared between skill types: damage, attack return, dead
/// heal, cooldown and mana cost.
/// </summary>
public class SkillUiManager : MonoBehaviour {
    /*
	 * Summoner detail panel
	 * 
	 */
	[Header ("Elements in summoner panel")]
	[SerializeField] Button[] skillButtons;
    /// <summary>
    /// Indexed by skill slot, in step with skillButtons, summonerDetailSkillNames,
    /// summonerDetailSkillLocks and summonerSkillNameLocalize. This array's length decides how many
    /// slots are filled, so the other four must be at least as long.
    /// </summary>
    [SerializeField] Image[] summonerDetailSkillImages;
	[SerializeField] Text[] summonerDetailSkillNames;	
	[SerializeField] GameObject[] summonerDetailSkillLocks;

    
    /*
     * Detail panel Ui Elements
     * 
     */
    [Header("Elements in skill panel")]
    [SerializeField] Image detailSkillIcon;
    /// <summary>
    /// Holds "Lv.N", "Lv.MAX" or an empty string. Its text is copied into the skill name suffix, so
    /// it must be set before the name is built.
    /// </summary>
    [SerializeField] Text detailSkillLevel;
    [SerializeField] Text detailSkillName;
    [SerializeField] Text detailSkillType;
    /// <summary>
    /// Each Show method sets this term from the type label it writes, except the passive one, which
    /// always uses the fixed term Passive.
    /// </summary>
    [SerializeField] Localize skillTypeLocalize;
    [SerializeField] Text detailSkillDesc;
    /// <summary>
    /// This row is hidden at max level. It also carries the Button whose interactable flag
    /// CheckUpgradeButton toggles.
    /// </summary>
    [SerializeField] GameObject upgradeButton;
    [SerializeField] Text detailSkillUpgradeText;
    /// <summary>
    /// Its inspector color is captured in Start as the affordable color; CheckUpgradeButton
    /// switches between that color and red.
    /// </summary>
    [SerializeField] Text detailSkillCost;
    [SerializeField] GameObject detailTarget;
    [SerializeField] Text detailTargetValue;

    /*
     * Detail grids
     * 
     */
    [Header("Elements in skill panel grids")]
    [SerializeField] GameObject detailManacost;
    [SerializeField] Text detailManacostValue;
    [SerializeField] GameObject detailCooldown;
    [SerializeField] Text detailCooldownValue;

    //Projectile
    [SerializeField] GameObject detailProjectileBlast;
    [SerializeField] Text detailProjectileBlastValue;
    [SerializeField] GameObject detailProjectileSlow;
    [SerializeField] Text detailProjectileSlowValue;
    [SerializeField] GameObject detailProjectileSlowDuration;
    [SerializeField] Text detailProjectileSlowDurationValue;

    //buff
    [SerializeField] GameObject detailAtkReturnDmg;
    [SerializeField] Text detailAtkReturnDmgValue;
    [SerializeField] GameObject detailSkillReturnDmg;
    [SerializeField] Text detailSkillReturnDmgValue;
    /// <summary>
    /// Shared by the passive minion dead heal and the buff unit dead heal, so either Hide method
    /// turns it off.
    /// </summary>
    [SerializeField] GameObject detailUnitDeadHeal;
    [SerializeField] Text detailUnitDeadHealValue;
    /// <summary>
    /// Shared row: passive skills show their skill damage boost here, buff skills their dealt
    /// damage, and projectile and direct skills their hit damage.
    /// </summary>
    [SerializeField] GameObject detailDamage;
    [SerializeField] Text detailDamageValue;
    [SerializeField] GameObject detailDamageMultiplier;
    [SerializeField] Text detailDamageMultiplierValue;
    [SerializeField] GameObject detailSkillDuration;
    [SerializeField] Text detailSkillDurationValue;
    [SerializeField] GameObject detailBuffDuration;
    [SerializeField] Text detailBuffDurationValue;
    [SerializeField] GameObject detailBuffDamage;
    [SerializeField] Text detailBuffDamageValue;
    [SerializeField] GameObject detailBuffMinionMs;
    [SerializeField] Text detailBuffMinionMsValue;
    [SerializeField] GameObject detailBuffMinionAs;
    [SerializeField] Text detailBuffMinionAsValue;
    [SerializeField] GameObject detailBuffMinionDamage;
    [SerializeField] Text detailBuffMinionDamageValue;
    [SerializeField] GameObject detailBuffMinionLifetime;
    [SerializeField] Text detailBuffMinionLifetimeValue;
    [SerializeField] GameObject detailBuffMinionDmgReceive;
    [SerializeField] Text detailBuffMinionDmgReceiveValue;

    //passive
    [SerializeField] GameObject detailPassiveHp;
    [SerializeField] Text detailPassiveHpValue;
    [SerializeField] GameObject detailPassiveHpRecover;
    [SerializeField] Text detailPassiveHpRecoverValue;
    [SerializeField] GameObject detailPassiveHpRegen;
    [SerializeField] Text detailPassiveHpRegenValue;

    [SerializeField] GameObject detailPassiveMp;
    [SerializeField] Text detailPassiveMpValue;
    [SerializeField] GameObject detailPassiveMpRecover;
    [SerializeField] Text detailPassiveMpRecoverValue;
    [SerializeField] GameObject detailPassiveMpRegen;
    [SerializeField] Text detailPassiveMpRegenValue;

    [SerializeField] GameObject detailPassiveMinionMs;
    [SerializeField] Text detailPassiveMinionMsValue;
    [SerializeField] GameObject detailPassiveMinionAs;
    [SerializeField] Text detailPassiveMinionAsValue;
    [SerializeField] GameObject detailPassiveMinionLifetime;
    [SerializeField] Text detailPassiveMinionLifetimeValue;
    [SerializeField] GameObject detailPassiveMinionDamage;
    [SerializeField] Text detailPassiveMinionDamageValue;
    [SerializeField] GameObject detailPassiveMinionSpawnDist;
    [SerializeField] Text detailPassiveMinionSpawnDistValue;
    [SerializeField] GameObject detailPassiveMinionCostReduction;
    [SerializeField] Text detailPassiveMinionCostReductionValue;

    //direct target
    [SerializeField] GameObject detailRecoverHp;
    [SerializeField] Text detailRecoverHpValue;
    [SerializeField] GameObject detailRecoverMp;
    [SerializeField] Text detailRecoverMpValue;
    [SerializeField] GameObject detailRecoverMinionLifetime;
    [SerializeField] Text detailRecoverMinionLifetimeValue;
    [SerializeField] GameObject detailRecoverMinionHp;
    [SerializeField] Text detailRecoverMinionHpValue;

    //direct target stun
    [SerializeField] GameObject detailDirectStun;
    [SerializeField] Text detailDirectStunValue;

    //spawner / summon
    [SerializeField] GameObject detailSpawnMinionLvl;
    [SerializeField] Text detailSpawnMinionLvlValue;

    /*
	 * Summoner full panel
	 * 
	 */
    [Header("Summoner Full Panel")]
    [SerializeField] Text fullPassiveMaxHealthValue;
    [SerializeField] Text fullPassiveHealthRecoveryValue;
    [SerializeField] Text fullPassiveHealthRegenerationValue;
    [SerializeField] Text fullPassiveMaxManaValue;
    [SerializeField] Text fullPassiveManaRecoveryValue;
    [SerializeField] Text fullPassiveManaRegenerationValue;

    /*
	 * Localize terms
	 * 
	 */
    [Header("Localize")]
    [SerializeField] Localize[] summonerSkillNameLocalize;
    /// <summary>
    /// The detail name term is the bare skill name; the description term is that name plus ".Desc".
    /// </summary>
    [SerializeField] Localize skillNameLocalize;
    [SerializeField] Localize skillDescriptionLocalize;

    /// <summary>
    /// Set by the first instance whose Awake runs; later instances leave it unchanged.
    /// </summary>
    public static SkillUiManager instance {get; private set;}

    //get these scripts
    AllSummonerSkillHolder allSummonerSkillHolder;
    /// <summary>
    /// Skill slot picked in DisplaySkillPanelDetails, and -1 until then. LevelUpSkill uses it for
    /// the lock overlay, and UpdateSkillAfterUpgrade uses it for the save-data slot.
    /// </summary>
    int selectedSkillIndex = -1;
    /// <summary>
    /// The skill open in the detail panel. DisplaySkillPanelDetails sets it and CloseSkillPanel
    /// clears it, so every other panel method needs it to be non-null.
    /// </summary>
    SkillNEW viewingSkill;
    /// <summary>
    /// Summoner index passed to DisplaySummonerPanelSkillDetails, and -1 until then.
    /// DisplaySkillPanelDetails and ShowSummonerFullPanelPassiveValues read it for their lookups.
    /// </summary>
    int currentlyViewedSummonerIndex = -1;
    /// <summary>
    /// Cost text color from the inspector, restored whenever the upgrade is affordable.
    /// </summary>
    Color canUpgradeColor;

    /// <summary>
    /// Unity runs every Awake in the scene before any Start, so other objects can read instance
    /// from their own Start.
    /// </summary>
    void Awake() {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start() {
        // Read in Start, after every Awake in the scene has already run.
        allSummonerSkillHolder = AllSummonerSkillHolder.instance;
        // Must be captured before CheckUpgradeButton can turn the text red. A call that comes
        // before Start would restore the default Color value instead.
        canUpgradeColor = detailSkillCost.color;
    }    	
	
	//check the upgrade button if can upgrade or not
	void CheckUpgradeButton(bool _canUpgrade){
		// When the upgrade is not affordable or allowed, the button is disabled and the cost turns
		// red.
		if(!_canUpgrade){
			upgradeButton.GetComponent<Button>().interactable = false;
			detailSkillCost.color = Color.red;
			detailSkillCost.text = viewingSkill.currentUpgradeCost.ToString();
			return;
		}else{
			// The cost text is written on both paths, so it always matches the viewed skill's
			// current upgrade cost.
			upgradeButton.GetComponent<Button>().interactable = true;
			detailSkillCost.color = canUpgradeColor;
            detailSkillCost.text = viewingSkill.currentUpgradeCost.ToString();
        }
	}

    // show skill attribute depend on skillType
    #region Skill Ui attribute 
    //passive
    void ShowPassiveAttributes(){
		// Passive skills have no cooldown or mana cost, so only the type label and stat rows are
		// set. A row turns on only when its base field, such as maxHealth, is above zero; the
		// value shown comes from the matching current field. Rows for zero stats stay as
		// HidePassiveAttributes left them.
		detailSkillType.text = viewingSkill.skillType.ToString();
        skillTypeLocalize.SetTerm("Passive");
		SkillPassive _skill = viewingSkill.passiveAttributes;
		if(_skill.maxHealth > 0){
			detailPassiveHp.SetActive(true);
			detailPassiveHpValue.text = _skill.currentMaxHealth.ToString();
		}
		if(_skill.healthRecovery > 0){
			detailPassiveHpRecover.SetActive(true);
			detailPassiveHpRecoverValue.text = _skill.currentHealthRecovery.ToString();
		}
		if(_skill.healthRegeneration > 0){
			detailPassiveHpRegen.SetActive(true);
			// Regeneration values are floats formatted to one decimal through
			// UsefulFunction.FloatToString; max and recovery values are printed with ToString.
			detailPassiveHpRegenValue.text = UsefulFunction.FloatToString(_skill.currentHealthRegeneration, "f1");
		}	

		if(_skill.maxMana > 0){
			detailPassiveMp.SetActive(true);
			detailPassiveMpValue.text = _skill.currentMaxMana.ToString();
		}
		if(_skill.manaRecovery > 0){
			detailPassiveMpRecover.SetActive(true);
			detailPassiveMpRecoverValue.text = _skill.currentManaRecovery.ToString();
		}
		if(_skill.manaRegeneration > 0){
			detailPassiveMpRegen.SetActive(true);
			detailPassiveMpRegenValue.text = UsefulFunction.FloatToString(_skill.currentManaRegeneration, "f1");
		}
		
		if(_skill.minionMoveSpeed > 0){
			detailPassiveMinionMs.SetActive(true);
			detailPassiveMinionMsValue.text = UsefulFunction.FloatToString(_skill.currentMinionMoveSpeed, "f1");
		}
		if(_skill.minionAttackSpeed > 0){
			detailPassiveMinionAs.SetActive(true);
			detailPassiveMinionAsValue.text = UsefulFunction.FloatToString(_skill.currentMinionAttackSpeed, "f1");
		}
		if(_skill.minionLifeTime > 0){
			detailPassiveMinionLifetime.SetActive(true);
			detailPassiveMinionLifetimeValue.text = UsefulFunction.FloatToString(_skill.currentMinionLifeTime, "f1");
		}
		if(_skill.minionDamage > 0){
			detailPassiveMinionDamage.SetActive(true);
			// Minion damage is rounded up, so 12.2 shows as 13.
			detailPassiveMinionDamageValue.text = Mathf.CeilToInt(_skill.currentMinionDamage).ToString();
		}
		if(_skill.minionSpawnDistance > 0){
			detailPassiveMinionSpawnDist.SetActive(true);
			detailPassiveMinionSpawnDistValue.text = UsefulFunction.FloatToString(_skill.currentMinionSpawnDistance, "f1");
		}
		if(_skill.minionCostReduction > 0){
			detailPassiveMinionCostReduction.SetActive(true);
			detailPassiveMinionCostReductionValue.text = _skill.currentMinionCostReduction.ToString();
		}
		if(_skill.minionReturnAtk > 0){
			detailAtkReturnDmg.SetActive(true);
			// Three decimals here, unlike the one decimal that buff skills use for this same row.
			detailAtkReturnDmgValue.text = UsefulFunction.FloatToString(_skill.currentMinionReturnAtk, "f3");
		}
		if(_skill.skillDamageBoost > 0){
			detailDamage.SetActive(true);
			detailDamageValue.text = UsefulFunction.FloatToString(_skill.currentSkillDamageBoost, "f1");
		}
		if(_skill.minionDeadHeal > 0){
			detailUnitDeadHeal.SetActive(true);
			detailUnitDeadHealValue.text = UsefulFunction.FloatToString(_skill.currentMinionDeadHeal, "f1");
		}
	}
	//show attribute incre after upgrade values for passive skill
	void ShowPassiveAttributesIncrement(){
		// Must run after ShowPassiveAttributes: each line appends a green "  +n" to the text that
		// method wrote, so running it twice would stack the suffixes. The same base fields gate
		// both the suffix and the row, so suffixes only land on visible rows. For example, a
		// current max health of 100 with a next increment of 20 reads "100  +20", with "+20" in
		// lime.
		SkillPassive _skill = viewingSkill.passiveAttributes;
		// Unity UI rich-text tags; they render as color only if the target Text has rich text
		// enabled.
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		if(_skill.maxHealth > 0){
			detailPassiveHpValue.text += colorStart + "  +" + _skill.GetNextMaxHealthIncrement() + colorEnd;
		}
		if(_skill.healthRecovery > 0){
			detailPassiveHpRecoverValue.text += colorStart + "  +" + _skill.GetNextHealthRecIncrement() + colorEnd;
		}
		if(_skill.healthRegeneration > 0){
			detailPassiveHpRegenValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextHealthRegIncrement(), "f1") + colorEnd;
		}	
		if(_skill.maxMana > 0){
			detailPassiveMpValue.text += colorStart + "  +" + _skill.GetNextMaxManaIncrement() + colorEnd;
		}
		if(_skill.manaRecovery > 0){
			detailPassiveMpRecoverValue.text += colorStart + "  +" + _skill.GetNextManaRecIncrement() + colorEnd;
		}
		if(_skill.manaRegeneration > 0){
			detailPassiveMpRegenValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextManaRegIncrement(), "f1") + colorEnd;
		}		
		if(_skill.minionMoveSpeed > 0){
			detailPassiveMinionMsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionMsIncrement(), "f1") + colorEnd;
		}
		if(_skill.minionAttackSpeed > 0){
			detailPassiveMinionAsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionAsIncrement(), "f1") + colorEnd;
		}
		if(_skill.minionLifeTime > 0){
			detailPassiveMinionLifetimeValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionLifeIncrement(), "f1") + colorEnd;
		}
		if(_skill.minionDamage > 0){
			detailPassiveMinionDamageValue.text += colorStart + "  +" + Mathf.CeilToInt(_skill.GetNextMinionDmgIncrement()).ToString() + colorEnd;
		}
		if(_skill.minionSpawnDistance > 0){
			detailPassiveMinionSpawnDistValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionSpawnDistIncrement(), "f1") + colorEnd;
		}
		if(_skill.minionCostReduction > 0){
			detailPassiveMinionCostReductionValue.text += colorStart + "  +" + _skill.GetNextMinionCostReducIncrement() + colorEnd;
		}
		if(_skill.minionReturnAtk > 0){
			detailAtkReturnDmgValue.text += colorStart + " +" + UsefulFunction.FloatToString(_skill.GetNextMinionReturnAtkIncrement(), "f3") + colorEnd;
		}
		if(_skill.skillDamageBoost > 0){
			detailDamageValue.text += colorStart + " +" + UsefulFunction.FloatToString(_skill.GetNextSkillDamageBoostIncrement(), "f1") + colorEnd;
		}
		if(_skill.minionDeadHeal > 0){
			detailUnitDeadHealValue.text += colorStart + " +" + UsefulFunction.FloatToString(_skill.currentMinionDeadHeal, "f1") + colorEnd;
		}
	}
	//hide the attribute grids
	void HidePassiveAttributes(){
		// Turns off every row that ShowPassiveAttributes can turn on, including the three rows
		// shared with buff skills, so the next skill opened starts from hidden rows.
		detailPassiveHp.SetActive(false);
		detailPassiveHpRecover.SetActive(false);
		detailPassiveHpRegen.SetActive(false);

		detailPassiveMp.SetActive(false);
		detailPassiveMpRecover.SetActive(false);
		detailPassiveMpRegen.SetActive(false);
		
		detailPassiveMinionMs.SetActive(false);
		detailPassiveMinionAs.SetActive(false);
		detailPassiveMinionLifetime.SetActive(false);
		detailPassiveMinionDamage.SetActive(false);
		detailPassiveMinionSpawnDist.SetActive(false);
		detailPassiveMinionCostReduction.SetActive(false);

		detailAtkReturnDmg.SetActive(false);
		detailDamage.SetActive(false);
		detailUnitDeadHeal.SetActive(false);
	}

    //buff skill    
    void ShowBuffAttributes(){
		// The type label is the enum name, or "Debuff" when isDebuff is set. That same string then
		// becomes the localization term. Cooldown and mana cost are always shown; every other row
		// appears only when its base field is above zero.
		SkillBuff _skill = viewingSkill.buffAttributes;
		if(!_skill.isDebuff){
			detailSkillType.text = viewingSkill.skillType.ToString();
		}else{
			detailSkillType.text = "Debuff";
		}
        skillTypeLocalize.SetTerm(detailSkillType.text);

        detailCooldown.SetActive(true);
		detailCooldownValue.text =_skill.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = _skill.currentManaCost.ToString();
		
		if(_skill.duration > 0){
			detailBuffDuration.SetActive(true);
			detailBuffDurationValue.text = UsefulFunction.FloatToString(_skill.currentDuration, "f1");
		}
		if(_skill.bossDamageAmplification > 0){
			detailDamageMultiplier.SetActive(true);
			detailDamageMultiplierValue.text = UsefulFunction.FloatToString(_skill.currentBossDamageAmplification, "f1");

		}
		if(_skill.skillDamageAmplification > 0){
			detailBuffDamage.SetActive(true);
			detailBuffDamageValue.text = UsefulFunction.FloatToString(_skill.currentSkillDamageAmplification, "f1");
		}
		
		if(_skill.minionMoveSpeed > 0){
			detailBuffMinionMs.SetActive(true);
			detailBuffMinionMsValue.text = UsefulFunction.FloatToString(_skill.currentMinionMoveSpeed, "f1");
		}
		if(_skill.minionAttackSpeed > 0){
			detailBuffMinionAs.SetActive(true);
			detailBuffMinionAsValue.text = UsefulFunction.FloatToString(_skill.currentMinionAttackSpeed, "f1");
		}
		if(_skill.minionDamage > 0){
			detailBuffMinionDamage.SetActive(true);
			detailBuffMinionDamageValue.text = Mathf.CeilToInt(_skill.currentMinionDamage).ToString();
		}
		if(_skill.minionLifetime > 0){
			detailBuffMinionLifetime.SetActive(true);
			detailBuffMinionLifetimeValue.text = UsefulFunction.FloatToString(_skill.currentMinionLifetime, "f1");
		}
		if(_skill.minionDmgReceive > 0){
			detailBuffMinionDmgReceive.SetActive(true);
			detailBuffMinionDmgReceiveValue.text = UsefulFunction.FloatToString(_skill.currentMinionDmgReceive, "f1");
		}

		if(_skill.atkReturnDmgPercent > 0){
			detailAtkReturnDmg.SetActive(true);
			detailAtkReturnDmgValue.text = UsefulFunction.FloatToString(_skill.currentAtkReturnDmgPercent, "f1");
		}
		if(_skill.skillReturnDmgPercent > 0){
			detailSkillReturnDmg.SetActive(true);
			detailSkillReturnDmgValue.text = UsefulFunction.FloatToString(_skill.currentSkillReturnDmgPercent, "f1");
		}
		if(_skill.unitDeadHeal > 0){
			detailUnitDeadHeal.SetActive(true);
			detailUnitDeadHealValue.text = UsefulFunction.FloatToString(_skill.currentUnitDeadHeal, "f1");
		}
		if(_skill.dealDamage > 0){
			detailDamage.SetActive(true);
			detailDamageValue.text = UsefulFunction.FloatToString(_skill.currentDealDamage, "f1");
		}
	}
	//show attribute incre after upgrade values for buff skill
	void ShowBuffAttributesIncrement(){
		// Same append rule as the passive increment: call it only after ShowBuffAttributes. The
		// mana cost suffix is added unconditionally because that row is always on. Cooldown gets
		// no suffix.
		SkillBuff _skill = viewingSkill.buffAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		
		detailManacostValue.text += colorStart + "  +" + _skill.GetNextManacostIncre() + colorEnd;
		if(_skill.duration > 0){
			detailBuffDurationValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextDurationIncre(), "f1") + colorEnd;
		}
		if(_skill.bossDamageAmplification > 0){
			detailDamageMultiplierValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextBossAmpliIncre(), "f1") + colorEnd;
		}
		if(_skill.skillDamageAmplification > 0){
			detailBuffDamageValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextSkillDmgAmpliIncre(), "f1") + colorEnd;
		}		
		if(_skill.minionMoveSpeed > 0){
			detailBuffMinionMsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionMsIncre(), "f1") + colorEnd;
		}
		if(_skill.minionAttackSpeed > 0){
			detailBuffMinionAsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionAsIncre(), "f1") + colorEnd;
		}
		if(_skill.minionDamage > 0){
			detailBuffMinionDamageValue.text += colorStart + "  +" + Mathf.CeilToInt(_skill.GetNextMinionDmgIncre()).ToString() + colorEnd;
		}
		if(_skill.minionLifetime > 0){
			detailBuffMinionLifetimeValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionLifeIncre(), "f1") + colorEnd;
		}
		if(_skill.minionDmgReceive > 0){
			detailBuffMinionDmgReceiveValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextMinionDmgReceive(), "f1") + colorEnd;
		}	
		if(_skill.atkReturnDmgPercent > 0){
			detailAtkReturnDmgValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextAtkReturnPercent(), "f1") + colorEnd;
		}
		if(_skill.skillReturnDmgPercent > 0){
			detailSkillReturnDmgValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextSkillReturnPercent(), "f1") + colorEnd;
		}
		if(_skill.unitDeadHeal > 0){
			detailUnitDeadHealValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextUnitDeadHeal(), "f1") + colorEnd;
		}
		if(_skill.dealDamage > 0){
			detailDamageValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextDealDamage(), "f1") + colorEnd;
		}
	}
	//hide the buff attribute grids
	void HideBuffAttributes(){
		// Clears every buff row, including cooldown, mana cost and the rows shared with passive
		// skills.
		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);

		detailBuffDuration.SetActive(false);
		detailDamageMultiplier.SetActive(false);
		detailBuffDamage.SetActive(false);
		detailBuffMinionMs.SetActive(false);
		detailBuffMinionAs.SetActive(false);
		detailBuffMinionDamage.SetActive(false);
		detailBuffMinionLifetime.SetActive(false);
		detailBuffMinionDmgReceive.SetActive(false);

		detailAtkReturnDmg.SetActive(false);
		detailSkillReturnDmg.SetActive(false);
		detailUnitDeadHeal.SetActive(false);
		detailDamage.SetActive(false);
	}

    //projectile skill
    void ShowProjectileAttributes(){
		// The label follows flag priority: isMoving first, then isRandom, and only then isStatic
		// or isWall. Moving projectiles get no extra rows, random ones get the blast count, and
		// the remaining kind gets a duration. That kind also gets slow and slow-duration rows when
		// the current slow is above zero. Cooldown and mana cost always follow; damage appears
		// only when the current damage is above zero, rounded up.
		SkillProjectileNEW _skill = viewingSkill.projectileAttributes;
		if(_skill.isMoving){
			detailSkillType.text = "Projectile";
            skillTypeLocalize.SetTerm(detailSkillType.text);
        }
        else if(_skill.isRandom){
			detailSkillType.text = "Random";
            skillTypeLocalize.SetTerm(detailSkillType.text);

            detailProjectileBlast.SetActive(true);
			detailProjectileBlastValue.text = _skill.currentNumberOfBlast.ToString();
		}else{
			if(_skill.isStatic){
				detailSkillType.text = "Aoe";
			}else if(_skill.isWall){
				detailSkillType.text = "Wall";
			}
            skillTypeLocalize.SetTerm(detailSkillType.text);

            detailSkillDuration.SetActive(true);
			detailSkillDurationValue.text = UsefulFunction.FloatToString(_skill.currentDuration, "f1");

			// Gated on the current slow value rather than on a base field, unlike the passive and
			// buff rows.
			if(_skill.currentMinionSlowMs > 0){
				detailProjectileSlow.SetActive(true);
				detailProjectileSlowValue.text = UsefulFunction.FloatToString(_skill.currentMinionSlowMs, "f1");
				
				detailProjectileSlowDuration.SetActive(true);
				detailProjectileSlowDurationValue.text =UsefulFunction.FloatToString(_skill.currentDebuffDuration, "f1");
			}
		}
		detailCooldown.SetActive(true);
		detailCooldownValue.text =_skill.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = _skill.currentManaCost.ToString();

		if(_skill.currentDamage > 0){
			detailDamage.SetActive(true);
			detailDamageValue.text = Mathf.CeilToInt(_skill.currentDamage).ToString();
		}
	}
	//show attribute incre after upgrade values for projectile skill
	void ShowProjectileAttributesIncrement(){
		// Call after ShowProjectileAttributes. The duration and slow suffixes are gated on the
		// next increments and the current slow, not on the projectile kind. They can therefore
		// append to a row that is hidden for this kind; this has no visible effect, and the next
		// Show overwrites that row's text.
		SkillProjectileNEW _skill = viewingSkill.projectileAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		
		detailManacostValue.text += colorStart + "  +" + _skill.GetNextManacostIncre() + colorEnd;
		if(_skill.currentDamage > 0){
			detailDamageValue.text += colorStart + "  +" + _skill.GetNextDmgIncre() + colorEnd;
		}

		// The blast suffix is a fixed "+1", added only for a random projectile when
		// GetNextBlastNumber returns exactly 1.
		if(_skill.isRandom && _skill.GetNextBlastNumber() == 1){
			detailProjectileBlastValue.text += colorStart + "  +" + 1 + colorEnd;
		}
		
		if(_skill.currentMinionSlowMs > 0){
			detailProjectileSlowValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextSlow(), "f1") + colorEnd;
			// The debuff duration increment is fetched twice: once to check that it is above zero
			// and once to format it.
			if(_skill.GetNextDebuffDurationIncre() > 0){
				detailProjectileSlowDurationValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextDebuffDurationIncre(), "f1") + colorEnd;
			}
		}
		if(_skill.GetNextDurationIncre() > 0){
			detailSkillDurationValue.text += colorStart + "  +" + UsefulFunction.FloatToString(_skill.GetNextDurationIncre(), "f1") + colorEnd;
		}
	}
	
	//hide the projectile attribute grids
	void HideProjectileAttributes(){
		// Clears every row that the projectile Show method can turn on, whichever kind was
		// displayed.
		detailSkillDuration.SetActive(false);
		detailProjectileSlow.SetActive(false);
		detailProjectileSlowDuration.SetActive(false);

		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);
		detailDamage.SetActive(false);
		detailProjectileBlast.SetActive(false);
	}

    //direct skill
    void ShowDirectTargetAttributes(){
		// isDrain takes priority over isStun. Drain shows health and mana drain rows when their
		// base fields are above zero. Stun shows the stun duration rounded up to a whole number.
		// Stun and plain direct skills both get the Direct Target label. Cooldown, mana cost and
		// damage rows are always shown, with damage rounded up.
		SkillDirectTarget _skill = viewingSkill.directTargetAttributes;
		if(_skill.isDrain){
			detailSkillType.text = "Drain";
            skillTypeLocalize.SetTerm(detailSkillType.text);

            if (_skill.drainHealth > 0){
				detailRecoverHp.SetActive(true);
				detailRecoverHpValue.text = Mathf.CeilToInt(_skill.currentDrainHealth).ToString();
			}
			if (_skill.drainMana > 0){
				detailRecoverMp.SetActive(true);
				detailRecoverMpValue.text = Mathf.CeilToInt(_skill.currentDrainMana).ToString();
			}
		}
        else if(_skill.isStun){
			detailSkillType.text = "Direct Target";
            skillTypeLocalize.SetTerm(detailSkillType.text);

            detailDirectStun.SetActive(true);
			detailDirectStunValue.text = Mathf.CeilToInt(_skill.currentStunDuration).ToString();
		}else{
			detailSkillType.text = "Direct Target";
            skillTypeLocalize.SetTerm(detailSkillType.text);
        }
        detailCooldown.SetActive(true);
		detailCooldownValue.text =_skill.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = _skill.currentManaCost.ToString();

		detailDamage.SetActive(true);
		detailDamageValue.text = Mathf.CeilToInt(_skill.currentDamage).ToString();
	}
	//show attribute incre after upgrade values for direct target skill
	void ShowDirectTargetAttributesIncrement(){
		// Follows the same isDrain-then-isStun order as ShowDirectTargetAttributes, so suffixes
		// only go to rows that method turned on. The mana cost and damage suffixes are always
		// added.
		SkillDirectTarget _skill = viewingSkill.directTargetAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		if(_skill.isDrain){
			if (_skill.drainHealth > 0){
				detailRecoverHpValue.text += colorStart + "  +" + Mathf.CeilToInt(_skill.GetNextHpDrain()).ToString() + colorEnd;
			}
			if (_skill.drainMana > 0){
				detailRecoverMpValue.text += colorStart + "  +" + Mathf.CeilToInt(_skill.GetNextManaDrain()).ToString() + colorEnd;
			}
		}
        else if(_skill.isStun){
			detailDirectStunValue.text += colorStart + "  +" + Mathf.CeilToInt(_skill.GetNextStunDuration()).ToString() + colorEnd;
        }
        detailManacostValue.text += colorStart + "  +" + _skill.GetNextManacostIncre() + colorEnd;
        // The int cast truncates the damage increment, so 4.8 shows as "+4", while the current
        // damage above it was rounded up.
        detailDamageValue.text += colorStart + "  +" + (int)(_skill.GetNextDmgIncre()) + colorEnd;
    }
	//hide the direct target attribute grids
	void HideDirectTargetAttributes(){
		// Clears the drain rows, the stun row and the three always-on rows of a direct skill.
		detailRecoverHp.SetActive(false);
		detailRecoverMp.SetActive(false);
		detailDirectStun.SetActive(false);
		
		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);		
		detailDamage.SetActive(false);
	}
	
	//spawn skill
	void ShowSpawnerAttributes(){
		// Spawner skills show cooldown, mana cost and a minion level equal to the skill level.
		// Level 0 is shown as 1, so a spawner at level 0 and one at level 1 both read 1.
		SkillSpawnMinion _skill = viewingSkill.spawnMinionAttributes;
		detailSkillType.text = "Spawner";
        skillTypeLocalize.SetTerm(detailSkillType.text);

        detailCooldown.SetActive(true);
		detailCooldownValue.text =_skill.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = _skill.currentManaCost.ToString();

		detailSpawnMinionLvl.SetActive(true);
		detailSpawnMinionLvlValue.text = viewingSkill.level == 0 ? "1" : viewingSkill.level.ToString();
	}
	//show attribute incre after upgrade values for spawn skill
	void ShowSpawnerAttributesIncrement(){
		SkillSpawnMinion _skill = viewingSkill.spawnMinionAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		
		detailManacostValue.text += colorStart + "  +" + _skill.GetNextManacostIncre() + colorEnd;
		// The minion level preview is a fixed "+1" rather than a value read from the skill.
		detailSpawnMinionLvlValue.text += colorStart + "  +1" + colorEnd;
	}
	//hide the spawn attribute grids
	void HideSpawnerAttributes(){
		// Clears the three rows a spawner skill uses.
		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);

		detailSpawnMinionLvl.SetActive(false);
	}
    #endregion

    
	/*
	 * 
	 * Show skill panel and update values of selected skills
	 * 
	 */
    //show update skills
    public void DisplaySummonerPanelSkillDetails(int _summonerIndex){
        // The index is stored before the null check. When this summoner has no skill holder, later
        // lookups still use the index, and the slots keep whatever they showed before.
        currentlyViewedSummonerIndex = _summonerIndex;
        if(allSummonerSkillHolder.GetSummonerSkillHolder(_summonerIndex) == null){
            return;
        }

        // For each slot, the icon and name come from the skill, and the name doubles as its
        // localization term. The lock overlay and the Button component's enabled flag follow the
        // unlocked flag, so locked slots cannot be clicked.
        for(int i = 0; i < summonerDetailSkillImages.Length; i++){
            SkillNEW _skill = allSummonerSkillHolder.GetSkillFromSummoner(_summonerIndex, i);
            summonerDetailSkillImages[i].sprite = _skill.icon;
            summonerDetailSkillNames[i].text = _skill.skillName;
            summonerSkillNameLocalize[i].SetTerm(_skill.skillName);

            summonerDetailSkillLocks[i].SetActive(!_skill.unlocked);
            skillButtons[i].enabled = _skill.unlocked;
        }
    }

    /// <summary>
    /// Must be preceded by DisplaySummonerPanelSkillDetails, which stores the summoner this slot is
    /// read from. It also relies on CloseSkillPanel having hidden the previous skill's rows,
    /// because the Show methods only turn rows on. Upgrade previews appear only when the skill can
    /// level up and is already above level 0, so a level 0 skill shows base values with no green
    /// suffixes.
    /// </summary>
    public void DisplaySkillPanelDetails(int _skillIndex){
        var skill = allSummonerSkillHolder.GetSkillFromSummoner(currentlyViewedSummonerIndex, _skillIndex);
        viewingSkill = skill;
        selectedSkillIndex = _skillIndex;
        bool _canUpgrade = skill.CanLevelUp();
        // Called before the level checks, so the cost text and button state are set even when the
        // max-level check then hides the button.
        CheckUpgradeButton(_canUpgrade);
        detailSkillIcon.sprite = skill.icon;
        
		if(skill.level > 0){
			detailSkillLevel.text = "Lv." + skill.level;
		}
		else{
			detailSkillLevel.text = string.Empty;
		}

		// Checked after the level text, so "Lv.MAX" replaces "Lv.N", and a max-level skill has no
		// upgrade button.
		if(viewingSkill.IsLevelMax()){
			detailSkillLevel.text = "Lv.MAX";
			upgradeButton.SetActive(false);
		}
		else{
			upgradeButton.SetActive(true);
		}
		
		detailSkillName.text = viewingSkill.skillName;
        skillNameLocalize.SetTerm(detailSkillName.text);

        // The localization term is set from the bare name first. The suffix is then built from the
        // level text, giving for example "Heal (Lv.3)", or "Heal ()" at level 0.
        detailSkillName.text += " (" + detailSkillLevel.text + ")";

        detailSkillDesc.text = skill.description;
        // The raw description is written first; its localization term is the skill name plus
        // ".Desc".
        skillDescriptionLocalize.SetTerm(viewingSkill.skillName + ".Desc");

        if (skill.skillType == SkillType.Passive){
			ShowPassiveAttributes();
			if(_canUpgrade && skill.level > 0){
				ShowPassiveAttributesIncrement();
			}
		}else if (skill.skillType == SkillType.Buff){
			ShowBuffAttributes();
			if(_canUpgrade && skill.level > 0){
				ShowBuffAttributesIncrement();
			}
		}else if (skill.skillType == SkillType.Projectile){
			ShowProjectileAttributes();
			if(_canUpgrade && skill.level > 0){
				ShowProjectileAttributesIncrement();
			}
		}else if (skill.skillType == SkillType.Direct){
			ShowDirectTargetAttributes();
			if(_canUpgrade && skill.level > 0){
				ShowDirectTargetAttributesIncrement();
			}
		}else if (skill.skillType == SkillType.SpawnMinion){
			ShowSpawnerAttributes();
			if(_canUpgrade && skill.level > 0){
				ShowSpawnerAttributesIncrement();
			}
		}
    }

	/// <summary>
	/// Runs after LevelUpSkill to store and redraw the result. It writes unlocked and level into
	/// the save slot at selectedSkillIndex of the summoner whose id MenuUiManager reports, so that
	/// summoner must be the one whose skill is being viewed. The summoner data is refreshed and the
	/// file saved before the panel is redrawn.
	/// </summary>
	public void UpdateSkillAfterUpgrade(){
		int summonerId = MenuUiManager.singleton.GetCurrentlyViewedSummoner().id;
		SaveDataManager.singleton.saveData.summonerData[summonerId].skillData[selectedSkillIndex].unlocked = viewingSkill.unlocked;
		SaveDataManager.singleton.saveData.summonerData[summonerId].skillData[selectedSkillIndex].level = viewingSkill.level;
		
		MenuUiManager.singleton.GetCurrentlyViewedSummoner().UpdateSummonerData();

		SaveDataManager.singleton.SaveFile();

		// Checked again because the level has just changed.
		bool _canUpgrade = viewingSkill.CanLevelUp();
		CheckUpgradeButton(_canUpgrade);
		if(viewingSkill.level > 0){
			detailSkillLevel.text = "Lv." + viewingSkill.level;
		}
		else{
			detailSkillLevel.text = string.Empty;
		}

		if(viewingSkill.IsLevelMax()){
			detailSkillLevel.text = "Lv.MAX";
			upgradeButton.SetActive(false);
		}
		else{
			upgradeButton.SetActive(true);
		}

		detailSkillName.text = viewingSkill.skillName;
        skillNameLocalize.SetTerm(detailSkillName.text);

        detailSkillName.text += " (" + detailSkillLevel.text + ")";
		detailSkillCost.text = viewingSkill.currentUpgradeCost.ToString();

		// Unlike DisplaySkillPanelDetails, previews here depend only on _canUpgrade. The Show
		// methods first overwrite each visible row's base text, which drops the suffixes from
		// before the upgrade; the Increment methods then append fresh ones.
		if (viewingSkill.skillType == SkillType.Passive){
			ShowPassiveAttributes();
			if(_canUpgrade){
				ShowPassiveAttributesIncrement();
			}
		}else if (viewingSkill.skillType == SkillType.Buff){
			ShowBuffAttributes();
			if(_canUpgrade){
				ShowBuffAttributesIncrement();
			}
		}else if (viewingSkill.skillType == SkillType.Projectile){
			ShowProjectileAttributes();
			if(_canUpgrade){
				ShowProjectileAttributesIncrement();
			}
		}else if (viewingSkill.skillType == SkillType.Direct){
			ShowDirectTargetAttributes();
			if(_canUpgrade){
				ShowDirectTargetAttributesIncrement();
			}
		}else if (viewingSkill.skillType == SkillType.SpawnMinion){
			ShowSpawnerAttributes();
			if(_canUpgrade){
				ShowSpawnerAttributesIncrement();
			}
		}
	}

	public void CloseSkillPanel(){
		// viewingSkill must be set when this runs, and it is null afterwards. The rows of its type
		// are hidden first; then the summary totals are redrawn, since an upgrade may have changed
		// them.
		if (viewingSkill.skillType == SkillType.Passive){
			HidePassiveAttributes();
		}else if (viewingSkill.skillType == SkillType.Buff){
			HideBuffAttributes();
		}else if (viewingSkill.skillType == SkillType.Projectile){
			HideProjectileAttributes();
		}else if (viewingSkill.skillType == SkillType.Direct){
			HideDirectTargetAttributes();
		}else if (viewingSkill.skillType == SkillType.SpawnMinion){
			HideSpawnerAttributes();
		}
		ShowSummonerFullPanelPassiveValues();
		viewingSkill = null;
	}

	public void LevelUpSkill(){
		// Level 0 before LevelUp marks this press as the first unlock, and the button label
		// switches from its unlock wording to "Upgrade".
		if(viewingSkill.level == 0){
			detailSkillUpgradeText.text = "Upgrade";
		}

		// LevelUp changes viewingSkill only; saving and redrawing happen in
		// UpdateSkillAfterUpgrade. The lock overlay follows the unlocked flag that it leaves.
		viewingSkill.LevelUp();
		summonerDetailSkillLocks[selectedSkillIndex].SetActive(!viewingSkill.unlocked);
	}

	/// <summary>
	/// Adds up the health and mana stats of the passive skills in slots 2 and 3 of the viewed
	/// summoner, counting a skill only when its level is above zero. A total of zero leaves its
	/// label empty rather than showing 0. For example, slot 2 at level 1 with max health 50 and
	/// slot 3 at level 0 give a max health text of 50. If neither skill has health regeneration,
	/// that label stays empty.
	/// </summary>
	public void ShowSummonerFullPanelPassiveValues(){
		// GetComponent expects the skills in these two slots to carry a SkillPassive component. If
		// one does not, it returns null and the field reads below fail.
		SkillPassive _summonerStats = allSummonerSkillHolder.GetSkillFromSummoner(currentlyViewedSummonerIndex, 2).GetComponent<SkillPassive>();
		SkillPassive _champStats = allSummonerSkillHolder.GetSkillFromSummoner(currentlyViewedSummonerIndex, 3).GetComponent<SkillPassive>();
		int maxHealthValue = 0;
		int healthRecoveryValue = 0;
		float healthRegenValue = 0f;

		int maxManaValue = 0;
		int manaRecoveryValue = 0;
		float manaRegenValue = 0f;
		if(_summonerStats.GetLevel() > 0){
			maxHealthValue += _summonerStats.currentMaxHealth;
			healthRecoveryValue += _summonerStats.currentHealthRecovery;
			healthRegenValue += _summonerStats.currentHealthRegeneration;

			maxManaValue += _summonerStats.currentMaxMana;
			manaRecoveryValue += _summonerStats.currentManaRecovery;
			manaRegenValue += _summonerStats.currentManaRegeneration;
		}
		if(_champStats.GetLevel() > 0){
			maxHealthValue += _champStats.currentMaxHealth;
			healthRecoveryValue += _champStats.currentHealthRecovery;
			healthRegenValue += _champStats.currentHealthRegeneration;

			maxManaValue += _champStats.currentMaxMana;
			manaRecoveryValue += _champStats.currentManaRecovery;
			manaRegenValue += _champStats.currentManaRegeneration;
		}

		if(maxHealthValue > 0){
			fullPassiveMaxHealthValue.text = maxHealthValue.ToString();
		}else{
			fullPassiveMaxHealthValue.text = string.Empty;
		}

		if(healthRecoveryValue > 0){
			fullPassiveHealthRecoveryValue.text = healthRecoveryValue.ToString();
		}else{
			fullPassiveHealthRecoveryValue.text = string.Empty;
		}

		// Regeneration totals are floats formatted to one decimal; the other totals are whole
		// numbers.
		if(healthRegenValue > 0){
			fullPassiveHealthRegenerationValue.text = UsefulFunction.FloatToString(healthRegenValue, "f1");
		}else{
			fullPassiveHealthRegenerationValue.text = string.Empty;
		}

		if(maxManaValue > 0){
			fullPassiveMaxManaValue.text = maxManaValue.ToString();
		}else{
			fullPassiveMaxManaValue.text = string.Empty;
		}

		if(manaRecoveryValue > 0){
			fullPassiveManaRecoveryValue.text = manaRecoveryValue.ToString();
		}else{
			fullPassiveManaRecoveryValue.text = string.Empty;
		}

		if(manaRegenValue > 0){
			fullPassiveManaRegenerationValue.text = UsefulFunction.FloatToString(manaRegenValue, "f1");
		}else{
			fullPassiveManaRegenerationValue.text = string.Empty;
		}
	}
}
