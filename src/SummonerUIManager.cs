/*
 * Drives the summoner screens of a Unity menu. It fills the summoner overview, the status panel,
 * the minion detail and the skill detail widgets from Summoner, Minion and SummonerSkill data. It
 * also handles the buttons that level up summoners and minions, sort the saved inventory, and
 * equip or remove the two sub-card slots. Most handlers read state set by an earlier view call:
 * BtnViewSummoner sets viewingSummoner and BtnViewSummonerMinionDetail sets viewingMinion, so
 * those must run before the matching upgrade or equip handler. Upgrades and equips are pushed into
 * the summoner's data and written through SaveDataManager at once. In tutorial mode, minions come
 * from the saved selected summoner rather than from MenuUiManager's currently viewed one, and the
 * enhancement panel is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Relics;

/// <summary>
/// Scene component that holds the inspector references for every summoner-menu widget and exposes
/// public Btn methods for UI button events. It shares a static singleton so other managers can
/// reach it.
/// </summary>
public class SummonerUIManager : MonoBehaviour {
    [SerializeField]
    public bool isTutorial;
    [SerializeField]
    public bool upgradeTest;
    [SerializeField]
    private Image summonerImage;
    [SerializeField]
    private Image summonerImageFull;
    [SerializeField]
    private Text summonerName;
    [SerializeField]
    private Text summonerNameFull;
    [SerializeField]
    private Image summonerEXPBar;
    [SerializeField]
    private Text summonerEXPBarText;
    [SerializeField]
    private Text summonerLevel;
    [SerializeField]
    private Text relic1Name;
    [SerializeField]
    private Text relic2Name;
    [SerializeField]
    private Text subCard1Name;
    [SerializeField]
    private Text subCard2Name;
    [SerializeField]
    private Image relic1Icon;
    [SerializeField]
    private Image relic2Icon;
    [SerializeField]
    private Image subCard1Icon;
    [SerializeField]
    private Image subCard2Icon;
    [SerializeField]
    private Text HPText;
    [SerializeField]
    private Text HPRecoverText;
    [SerializeField]
    private Text HPRegenText;
    [SerializeField]
    private Text MPText;
    [SerializeField]
    private Text MPRecoverText;
    [SerializeField]
    private Text MPRegenText;
    [SerializeField]
    private Text addHPText;
    [SerializeField]
    private Text addHPRecoverText;
    [SerializeField]
    private Text addHPRegenText;
    [SerializeField]
    private Text addMPText;
    [SerializeField]
    private Text addMPRecoverText;
    [SerializeField]
    private Text addMPRegenText;
    [SerializeField]
    private Text minionNSkillDetailText;
    [SerializeField]
    private Sprite emptySlot;
    [SerializeField]
    private Text summonerDescriptionText;
    /// <summary>
    /// Parallel per-skill lists of icon, name and lock widgets, addressed by the same skill index.
    /// </summary>
    [SerializeField]
    private List<Image> skillIcon;
    [SerializeField]
    private List<Text> skillName;
    [SerializeField]
    private List<GameObject> skillLock;

    /// <summary>
    /// Widgets of the skill detail panel. Each GameObject row below is switched on by
    /// UpdateSkillAfterUpgrade when its stat applies, and switched off again by DisableSkillInfo.
    /// </summary>
    [Header("Skill Detail Ui")]
    [SerializeField]
    private Image detailSkillIcon;
    [SerializeField]
    private Text detailSkillLevel;
    [SerializeField]
    private Text detailSkillName;
    [SerializeField]
    private Text detailSkillType;
    [SerializeField]
    private Text detailSkillDesc;
    [SerializeField]
    private Text detailSkillUpgradeText;
    [SerializeField]
    private Text detailSkillCost;

    [SerializeField]
    private GameObject detailTarget;
    [SerializeField]
    private Text detailTargetValue;

    [SerializeField]
    private GameObject detailManacost;
    [SerializeField]
    private Text detailManacostValue;

    [SerializeField]
    private GameObject detailCooldown;
    [SerializeField]
    private Text detailCooldownValue;

    [SerializeField]
    private GameObject detailDamage;
    [SerializeField]
    private Text detailDamageValue;

    [SerializeField]
    private GameObject detailDamageMultiplier;
    [SerializeField]
    private Text detailDamageMultiplierValue;

    [SerializeField]
    private GameObject detailBuffDuration;
    [SerializeField]
    private Text detailBuffDurationValue;

    [SerializeField]
    private GameObject detailBuffDamage;
    [SerializeField]
    private Text detailBuffDamageValue;

    [SerializeField]
    private GameObject detailBuffMinionMs;
    [SerializeField]
    private Text detailBuffMinionMsValue;

    [SerializeField]
    private GameObject detailBuffMinionAs;
    [SerializeField]
    private Text detailBuffMinionAsValue;

    [SerializeField]
    private GameObject detailBuffMinionDamage;
    [SerializeField]
    private Text detailBuffMinionDamageValue;

    [SerializeField]
    private GameObject detailBuffMinionLifetime;
    [SerializeField]
    private Text detailBuffMinionLifetimeValue;

    [SerializeField]
    private GameObject detailPassiveHp;
    [SerializeField]
    private Text detailPassiveHpValue;

    [SerializeField]
    private GameObject detailPassiveHpRecover;
    [SerializeField]
    private Text detailPassiveHpRecoverValue;

    [SerializeField]
    private GameObject detailPassiveHpRegen;
    [SerializeField]
    private Text detailPassiveHpRegenValue;

    [SerializeField]
    private GameObject detailPassiveMp;
    [SerializeField]
    private Text detailPassiveMpValue;

    [SerializeField]
    private GameObject detailPassiveMpRecover;
    [SerializeField]
    private Text detailPassiveMpRecoverValue;

    [SerializeField]
    private GameObject detailPassiveMpRegen;
    [SerializeField]
    private Text detailPassiveMpRegenValue;

    [SerializeField]
    private GameObject detailPassiveMinionMs;
    [SerializeField]
    private Text detailPassiveMinionMsValue;

    [SerializeField]
    private GameObject detailPassiveMinionAs;
    [SerializeField]
    private Text detailPassiveMinionAsValue;

    [SerializeField]
    private GameObject detailPassiveMinionLifetime;
    [SerializeField]
    private Text detailPassiveMinionLifetimeValue;

    [SerializeField]
    private GameObject detailPassiveMinionDamage;
    [SerializeField]
    private Text detailPassiveMinionDamageValue;

    [SerializeField]
    private GameObject detailPassiveMinionSpawnDist;
    [SerializeField]
    private Text detailPassiveMinionSpawnDistValue;

    [SerializeField]
    private GameObject detailRecoverHp;
    [SerializeField]
    private Text detailRecoverHpValue;

    [SerializeField]
    private GameObject detailRecoverMp;
    [SerializeField]
    private Text detailRecoverMpValue;

    [SerializeField]
    private GameObject detailRecoverMinionLifetime;
    [SerializeField]
    private Text detailRecoverMinionLifetimeValue;

    [SerializeField]
    private GameObject detailRecoverMinionHp;
    [SerializeField]
    private Text detailRecoverMinionHpValue;

    [Header("SummonerPortrait")]
    [SerializeField]
    private Button[] summonerPortraitsBtn;
    [SerializeField]
    private Image[] summonerPortraitsImg;

    /// <summary>
    /// Per-minion widget lists addressed by the same index as viewingSummoner.minion.
    /// BtnViewSummoner loops over minionName.Count, so the other lists and the summoner's minion
    /// array need at least that many entries.
    /// </summary>
    [Header("Minion Ui")]
    [SerializeField]
    private List<Button> minionButton;
    [SerializeField]
    private List<Image> minionIcon;
    [SerializeField]
    private List<Text> minionName;
    [SerializeField]
    private List<GameObject> minionLock;
    [SerializeField]
    private Image[] minionProgress;
    [SerializeField]
    private Text[] minionProgressText;

    [SerializeField]
    private Text detailMinionLevel;
    [SerializeField]
    private Text detailMinionName;
    [SerializeField]
    private Text detailMinionDescription;
    [SerializeField]
    private Text detailMinionHealthValue;
    [SerializeField]
    private Text detailMinionManacostValue;
    [SerializeField]
    private Text detailMinionChargeDurationValue;
    [SerializeField]
    private Text detailMinionLifetimeValue;
    [SerializeField]
    private Text detailMinionAttackValue;
    [SerializeField]
    private Text detailMinionAtkSpeedValue;
    [SerializeField]
    private Text detailMinionMoveSpeedValue;
    [SerializeField]
    private Text detailMinionAuraDesc;
    [SerializeField]
    private Text detailMinionAuraValue;
    [SerializeField]
    private Text detailMinionUnlockText;
    [SerializeField]
    private Text detailMinionUnlockCostValue;
    [SerializeField]
    private Image detailMinionPortrait;
    [SerializeField]
    private GameObject detailMinionAura;
    [SerializeField]
    private Button upgradeButton;
    /// <summary>
    /// I2 Localization components whose term is set to the minion name and to "&lt;name&gt;.Desc"
    /// so the full name and description can be localized.
    /// </summary>
    [SerializeField]
    private I2.Loc.Localize minionNameFullLocalize;
    [SerializeField]
    private I2.Loc.Localize minionDescLocalize;
    /// <summary>
    /// Original colour of the minion unlock cost text, captured in Awake so it can be restored
    /// after being turned red for an unaffordable cost.
    /// </summary>
    Color detailMinionCostValueTextColor;

    [SerializeField]
    private List<Image> inventorySlot;
    [SerializeField]
    private List<Image> equipmentSelectSlot;

    [Header("Summoner Status Panel")]
    [SerializeField]
    private GameObject summonerDescription;
    [SerializeField]
    private GameObject summonerDetail;
    [SerializeField]
    private Button summonerUpgradeButton;
    [SerializeField]
    private Text summonerUpgradeGoldValue;
    /// <summary>
    /// Original colour of the summoner upgrade gold text, captured in Awake for the same
    /// red-or-normal switch.
    /// </summary>
    Color summonerUpgradeTextColor;

    /// <summary>
    /// Save-inventory items shown in the equip picker, rebuilt by the BtnSelecEquipSubcard methods.
    /// BtnEquipItem's index argument points into this list, not into the full inventory. Because
    /// the code assigns to fields of its elements, InventoryItem is a reference type, so edits
    /// through this list change the saved inventory entries themselves.
    /// </summary>
    private List<InventoryItem> selectionList = new List<InventoryItem>();
    private Relic viewingRelic;
    private SubCard viewingSubCard;
    private int selectingItemType; // 1=relic, 2=subcard
    /// <summary>
    /// Chosen relic slot; nothing in this class reads it.
    /// </summary>
    public int selectingRelic { get; set; }
    /// <summary>
    /// Which of the two sub-card slots (0 or 1) the equip and unequip handlers act on, set when the
    /// picker is opened.
    /// </summary>
    public int selectingSubcard { get; set; }
    /// <summary>
    /// Summoner shown on the detail screens, set only by BtnViewSummoner; every summoner handler
    /// dereferences it without a null check.
    /// </summary>
    public Summoner viewingSummoner { get; private set; }
    private int selectedSkillIndex;
    /// <summary>
    /// Minion index used by BtnUnlockMinion, set alongside viewingMinionIndex when a minion detail
    /// is opened.
    /// </summary>
    private int selectedMinionIndex;
    private string unlockedWord = "Choose " + System.Environment.NewLine + "Your Support";

    /// <summary>
    /// Skill shown in the skill detail panel. UpdateSkillAfterUpgrade and DisableSkillInfo both
    /// read it and need it non-null; DisableSkillInfo clears it.
    /// </summary>
    private SummonerSkill viewingSkill;
    private Minion viewingMinion;
    /// <summary>
    /// Position of viewingMinion in its summoner's minion list, used to refresh the matching
    /// progress bar after an upgrade.
    /// </summary>
    private int viewingMinionIndex;

    private Sprite subSummonerNoneSprite;

    /// <summary>
    /// First instance to wake becomes the shared instance; later instances leave it unchanged.
    /// </summary>
    public static SummonerUIManager singleton;

    /// <summary>
    /// Registers the singleton and caches the default colours of the two cost texts. This must
    /// happen before any handler paints those texts red, otherwise the red would be cached as the
    /// normal colour.
    /// </summary>
    void Awake () {
        if (singleton == null) {
            singleton = this;
        }
        detailMinionCostValueTextColor = detailMinionUnlockCostValue.color;
        summonerUpgradeTextColor = summonerUpgradeGoldValue.color;
    }

    // Use this for initialization
    void Start () {}

    /// <summary>
    /// Puts each sub-card's icon into the inventory slot image at the same position; entries of
    /// other item types leave their slot image untouched. Assumes inventorySlot has at least as
    /// many images as the saved inventory has items.
    /// </summary>
    public void BtnOpenInventory() {
        var inventory = SaveDataManager.singleton.saveData.itemInventory;
        for (int i = 0; i < inventory.Count; i++) {
            if (inventory[i].itemType == 2) {
                inventorySlot[i].sprite = ItemManager.singleton.GetSubCard(inventory[i].itemID).icon;
            }
        }
    }

    /// <summary>
    /// Reorders the saved inventory by itemID in place, then renumbers it. Each item's
    /// inventorySlot becomes its new position, and for equipped sub-cards the owning summoner's
    /// equippedSubCardSlot is repointed at the new index. For example, an inventory with IDs [5, 2]
    /// becomes [2, 5]; if the ID 5 item was equipped, its summoner's slot entry changes from 0 to 1
    /// in both the live summoner and its save data.
    /// </summary>
    public void BtnSortInventory() {
        var inventory = SaveDataManager.singleton.saveData.itemInventory;
        // Copies the items out so the original list can be cleared and refilled while keeping the
        // same list object that saveData refers to.
        var itemBeforeSort = new List<InventoryItem>();
        foreach (var item in inventory) {
            itemBeforeSort.Add(item);
        }
        inventory.Clear();
        if (itemBeforeSort.Count > 0) {
            // OrderBy is a stable sort, so items sharing an itemID keep their previous relative
            // order.
            itemBeforeSort = itemBeforeSort.OrderBy(item => item.itemID).ToList();
            for (int i = 0; i < itemBeforeSort.Count; i++) {
                inventory.Add(itemBeforeSort[i]);
            }
        }

        for (int i = 0; i < inventory.Count; i++) {
            if (inventory[i].itemType == 2) {
                inventorySlot[i].sprite = ItemManager.singleton.GetSubCard(inventory[i].itemID).icon;
                if (inventory[i].equiped) {
                    // Both copies are rewritten so the live summoner and the save data keep
                    // pointing at the same inventory index. equipedSummonerID is used directly as
                    // an index into both lists.
                    SummonerManager.singleton.summonerList[inventory[i].equipedSummonerID].equippedSubCardSlot[inventory[i].equipedSummonerSlot] = i;
                    SaveDataManager.singleton.saveData.summonerData[inventory[i].equipedSummonerID].equippedSubCardSlot[inventory[i].equipedSummonerSlot] = i;
                }
            }
            // Every item, of any type, gets its new index, which later equip and unequip calls use
            // to reach it.
            inventory[i].inventorySlot = i;
        }
    }

    /// <summary>
    /// Opens the equip picker for sub-card slot 0: the list holds only itemType 2 entries, in
    /// inventory order, and BtnEquipItem reads selectingItemType and selectingSubcard afterwards.
    /// </summary>
    public void BtnSelecEquipSubcard1(GameObject _inventory) {
        selectionList.Clear();
        selectionList.AddRange(SaveDataManager.singleton.saveData.itemInventory.FindAll(item => item.itemType == 2));
        selectingItemType = 2;
        _inventory.gameObject.SetActive(true);
        selectingSubcard = 0;
    }

    /// <summary>
    /// Same as BtnSelecEquipSubcard1, but targets sub-card slot 1.
    /// </summary>
    public void BtnSelecEquipSubcard2(GameObject _inventory) {
        selectionList.Clear();
        selectionList.AddRange(SaveDataManager.singleton.saveData.itemInventory.FindAll(item => item.itemType == 2));
        selectingItemType = 2;
        _inventory.gameObject.SetActive(true);
        selectingSubcard = 1;
    }

    /// <summary>
    /// Makes the summoner at list position _index the viewed summoner and fills the overview. This
    /// covers portrait, names, description, level progress, base HP and MP stats, level-up bonus
    /// preview and the minion grid. The menu state is switched first, and the enhancement and skill
    /// panels are handed the same index.
    /// </summary>
    public void BtnViewSummoner (int _index) {
        BackButtonManager.instance.ChangeMenuState(MenuState.summonerDetail);

        viewingSummoner = SummonerManager.singleton.summonerList[_index];
        if (!isTutorial) {
            EnhancementUiManager.instance.DisplayEnhancement(_index);
        }

        SkillUiManager.instance.DisplaySummonerPanelSkillDetails(_index);

        summonerImage.sprite = viewingSummoner.summonerImage;
        summonerImageFull.sprite = viewingSummoner.summonerImage;
        summonerName.text = viewingSummoner.name;
        summonerNameFull.text = viewingSummoner.name;
        summonerDescriptionText.text = viewingSummoner.description;

        // Below the max level, the bar shows card progress and the level is padded to two digits
        // ("00" turns 7 into "07"). At max level, the bar is full and both texts read MAX.
        if (viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel) {
            summonerEXPBar.fillAmount = viewingSummoner.GetCardProgress();
            summonerEXPBarText.text = viewingSummoner.GetTotalCard().ToString() + "/" + viewingSummoner.GetRequireCard().ToString();
            summonerLevel.text = "Level: " + viewingSummoner.GetCurrentLevel().ToString("00");
        }  else {
            summonerEXPBar.fillAmount = 1;
            summonerEXPBarText.text = "Lv MAX";
            summonerLevel.text = "Level: MAX";
        }

        HPText.text = viewingSummoner.GetCurrentBaseHP().ToString();
        HPRecoverText.text = viewingSummoner.GetCurrentBaseHPRecover().ToString();
        // A zero HP regen shows a plain "0" rather than the one-decimal format; MP regen below is
        // always formatted with one decimal.
        if (viewingSummoner.GetCurrentBaseHPRegen() == 0) {
            HPRegenText.text = "0";
        } else {
            HPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseHPRegen(), "f1");
        }

        MPText.text = viewingSummoner.GetCurrentBaseMP().ToString();
        MPRecoverText.text = viewingSummoner.GetCurrentBaseMPRecover().ToString();
        MPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseMPRegen(), "f1");

        //================================= Summoner Data ==================================
        if (viewingSummoner.GetTotalCard() < viewingSummoner.GetRequireCard()) {
            addHPText.text = string.Empty;
            addHPRecoverText.text = string.Empty;
            addHPRegenText.text = string.Empty;
            addMPText.text = string.Empty;
            addMPRecoverText.text = string.Empty;
            addMPRegenText.text = string.Empty;
        } else {
            addHPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHP(), "+");
            addHPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHPRec(), "+");
            if (viewingSummoner.GetIncreaseHPReg() == 0) {
                addHPRegenText.text = string.Empty;
            } else {
                addHPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseHPReg(), "f1");
            }

            addMPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMP(), "+");
            addMPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMPRec(), "+");
            if (viewingSummoner.GetIncreaseMPReg() == 0) {
                addMPRegenText.text = string.Empty;
            } else {
                addMPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseMPReg(), "f1");
            }
        }

        //================================= Minion Data ==================================
        for (int i = 0; i < minionName.Count; i++) {
            // Progress is pieces over the current unlock cost as a float. The cast avoids integer
            // division, so 3 of 10 pieces gives a 0.3 fill instead of 0.
            int totalPieces = viewingSummoner.minion[i].totalPieces;
            int currentCost = viewingSummoner.minion[i].currentUnlockCost;
            float percent = totalPieces / (float)currentCost;
            
            minionIcon[i].sprite = viewingSummoner.minion[i].icon;
            minionName[i].text = viewingSummoner.minion[i].name;

            // A minion at minionMaxLevel shows "Lv MAX" with a full bar instead of its piece
            // count.
            if (viewingSummoner.minion[i].level < SummonerManager.singleton.minionMaxLevel) {
                minionProgressText[i].text = viewingSummoner.minion[i].totalPieces + "/" + currentCost;
                minionProgress[i].fillAmount = percent;
            } else {
                minionProgressText[i].text = "Lv MAX";
                minionProgress[i].fillAmount = 1;
            }

            // Unlocked minions get a clickable button, no lock overlay, white name and visible
            // count. Locked ones have the Button component disabled (so clicks are ignored), show
            // the lock overlay, grey the name and hide the count text, while the progress bar
            // stays filled as computed above.
            if (viewingSummoner.minion[i].unlocked) {
                minionButton[i].enabled = true;
                minionLock[i].SetActive(false);

                minionName[i].color = new Color(1, 1, 1, 1);
                minionProgressText[i].gameObject.SetActive(true);
            } else {
                minionButton[i].enabled = false;
                minionLock[i].SetActive(true);

                minionName[i].color = new Color(0.67f, 0.67f, 0.67f, 1); // Grey color
                minionProgressText[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the status panel and sets up the summoner upgrade button. The button is interactable
    /// only if CardEnough() holds and the required gold does not exceed totalGold. It is hidden at
    /// max level. For example, a cost of 500 with 300 gold shows the cost in red and disables the
    /// button.
    /// </summary>
    public void BtnViewSummonerDetail() {
        BackButtonManager.instance.ChangeMenuState(MenuState.summonerStatus);

        if (!viewingSummoner.CardEnough() || viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold) {
            summonerUpgradeButton.interactable = false;
        } else {
            summonerUpgradeButton.interactable = true;
        }

        summonerUpgradeButton.gameObject.SetActive(viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel);
        summonerUpgradeGoldValue.text = viewingSummoner.GetRequiredGold().ToString();
        // Red marks an unaffordable cost; otherwise the colour cached in Awake is restored.
        summonerUpgradeGoldValue.color = viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold ? Color.red : summonerUpgradeTextColor;
    }

    // Update data after upgrade
    public void BtnUpgradeSummoner () {
        // Levels up first so that the refresh below reads the new level's values.
        viewingSummoner.LevelUP();
        UpdateSummonerAttribute();
        UpdateSummonerAfterUpgrade();
    }

    // Store the updated data to summoner manager;
    public void UpdateSummonerAfterUpgrade () {
        viewingSummoner.UpdateSummonerData();
        SaveDataManager.singleton.SaveFile();

        if (viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel) {
            summonerEXPBar.fillAmount = viewingSummoner.GetCardProgress();
            summonerEXPBarText.text = viewingSummoner.GetTotalCard().ToString() + "/" + viewingSummoner.GetRequireCard().ToString();
            summonerLevel.text = "Level: " + viewingSummoner.GetCurrentLevel().ToString("00");
        } else {
            summonerEXPBar.fillAmount = 1;
            summonerEXPBarText.text = "Lv MAX";
            summonerLevel.text = "Level: MAX";
        }

        HPText.text = viewingSummoner.GetCurrentBaseHP().ToString();
        HPRecoverText.text = viewingSummoner.GetCurrentBaseHPRecover().ToString();
        if (viewingSummoner.GetCurrentBaseHPRegen() == 0) {
            HPRegenText.text = "0";
        } else {
            HPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseHPRegen(), "f1");
        }

        MPText.text = viewingSummoner.GetCurrentBaseMP().ToString();
        MPRecoverText.text = viewingSummoner.GetCurrentBaseMPRecover().ToString();
        MPRegenText.text = UsefulFunction.FloatToString(viewingSummoner.GetCurrentBaseMPRegen(), "f1");

        //================================= Summoner Data ==================================
        if (viewingSummoner.GetTotalCard() < viewingSummoner.GetRequireCard()) {
            addHPText.text = string.Empty;
            addHPRecoverText.text = string.Empty;
            addHPRegenText.text = string.Empty;
            addMPText.text = string.Empty;
            addMPRecoverText.text = string.Empty;
            addMPRegenText.text = string.Empty;
        } else {
            addHPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHP(), "+");
            addHPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseHPRec(), "+");
            if (viewingSummoner.GetIncreaseHPReg() == 0) {
                addHPRegenText.text = string.Empty;
            } else {
                addHPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseHPReg(), "f1");
            }

            addMPText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMP(), "+");
            addMPRecoverText.text = UsefulFunction.IntToString(viewingSummoner.GetIncreaseMPRec(), "+");
            if (viewingSummoner.GetIncreaseMPReg() == 0) {
                addMPRegenText.text = string.Empty;
            } else {
                addMPRegenText.text = "+" + UsefulFunction.FloatToString(viewingSummoner.GetIncreaseMPReg(), "f1");
            }
        }

        if (!viewingSummoner.CardEnough() || viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold) {
            summonerUpgradeButton.interactable = false;
        } else {
            summonerUpgradeButton.interactable = true;
        }

        summonerUpgradeButton.gameObject.SetActive(viewingSummoner.GetCurrentLevel() < SummonerManager.singleton.summonerMaxLevel);
        summonerUpgradeGoldValue.text = viewingSummoner.GetRequiredGold().ToString();
        summonerUpgradeGoldValue.color = viewingSummoner.GetRequiredGold() > SaveDataManager.singleton.saveData.totalGold ? Color.red : summonerUpgradeTextColor;

        // Checks the summoner's four skills and gives each one that is still locked, but whose
        // minimumLevelToUnlock the new level has reached, a single forced level. For example,
        // reaching level 5 gives one level to a locked skill whose minimum is 5, while a skill
        // needing 6 stays locked.
        int currentLevel = viewingSummoner.GetCurrentLevel();
        int summonerId = viewingSummoner.id;
        var skillHolder = AllSummonerSkillHolder.instance;
        for (int i = 0; i < 4; i++) {
            if (currentLevel >= skillHolder.GetSkillFromSummoner(summonerId, i).minimumLevelToUnlock && !skillHolder.GetSkillFromSummoner(summonerId, i).unlocked) {
                var skill = skillHolder.GetSkillFromSummoner(summonerId, i);
                skill.ForceLevelUp(1);
            } 
        }
        // Redraws the skill panel with the summoner's id, after the forced unlocks above.
        SkillUiManager.instance.DisplaySummonerPanelSkillDetails(summonerId);
    }

    public void BtnSavedata () {
        SaveDataManager.singleton.SaveFile();
    }

    public void BtnSelectSummoner () {
        // Stores the viewed summoner's id as selectedSummonerIndex. The tutorial paths later use
        // that value as a position in summonerList, so they rely on id and list position matching.
        SaveDataManager.singleton.saveData.selectedSummonerIndex = viewingSummoner.GetId();

        SaveDataManager.singleton.SaveFile();
    }



    /// <summary>
    /// Refreshes the minion detail after an upgrade. It pushes the owning summoner's data and
    /// saves, then redraws the progress bar, upgrade button, soul cost, level label and stat texts
    /// for viewingMinion. It needs BtnViewSummonerMinionDetail to have set viewingMinion and
    /// viewingMinionIndex.
    /// </summary>
    public void UpdateMinionAfterUpgrade() {
        if (!isTutorial) {
            MenuUiManager.singleton.GetCurrentlyViewedSummoner().UpdateSummonerData(); 
        } else {
            SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].UpdateSummonerData();
        }
        SaveDataManager.singleton.SaveFile();

        //Update progress;
        int currentAmount = viewingMinion.totalPieces;
        int costAmount = viewingMinion.currentUnlockCost;
        float percent = currentAmount / (float)costAmount;
        minionProgressText[viewingMinionIndex].text = viewingMinion.totalPieces + "/" + costAmount;
        minionProgress[viewingMinionIndex].fillAmount = percent;

        // The button is disabled when pieces or souls fall short; this method never re-enables it.
        if (viewingMinion.totalPieces < viewingMinion.currentUnlockCost || SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul)  {
            upgradeButton.interactable = false;
        }
        detailMinionUnlockCostValue.text = viewingMinion.currentUnlockSoul.ToString();
        if (SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul) {
            detailMinionUnlockCostValue.color = Color.red;
        } else {
            detailMinionUnlockCostValue.color = detailMinionCostValueTextColor;
        }

        // Below minionMaxLevel the label reads "Lv." plus the level and the upgrade button stays
        // visible; at max it reads "Lv.MAX" and the button is hidden.
        if (viewingMinion.level < SummonerManager.singleton.minionMaxLevel) {
            detailMinionLevel.text = "Lv." + viewingMinion.level;
            upgradeButton.gameObject.SetActive(true);
        } else {
            detailMinionLevel.text = "Lv.MAX";
            upgradeButton.gameObject.SetActive(false);
        }
        
        detailMinionName.text = viewingMinion.name;
        minionNameFullLocalize.SetTerm(viewingMinion.name);
        // Appends the level label in parentheses, so a level 3 minion's name ends in " (Lv.3)".
        detailMinionName.text += " (" + detailMinionLevel.text + ")";

        string hp = UsefulFunction.FloatToString(viewingMinion.currentHP, "f1");
        string duration = UsefulFunction.FloatToString(viewingMinion.duration, "f1");
        string mana = UsefulFunction.FloatToString(viewingMinion.currentManaCost, "f1");
        string lifetime = UsefulFunction.FloatToString(viewingMinion.currentLifeTime, "f1");
        string damage = UsefulFunction.FloatToString(viewingMinion.currentAttack, "f1");
        string attackSpeed = UsefulFunction.FloatToString(viewingMinion.currentAttackSpeed, "f1");
        string speed = UsefulFunction.FloatToString(viewingMinion.currentSpeed, "f1");

        // When another upgrade is affordable in pieces and level is under 10, four stats get a
        // rich-text preview: the current value in white followed by the gain in lime. For example,
        // HP 120 with a gain of 15 becomes "<color=white>120.0 </color><color=lime>+
        // 15.0</color>". The mana gain is cast to int first, so 2.7 is truncated to 2.
        if (viewingMinion.totalPieces >= viewingMinion.currentUnlockCost && viewingMinion.level < 10) {
            string before = "<color=white>";
            string increase = "<color=lime>";
            string after = "</color>";

            hp = before + hp + " " + after + increase + "+ " + viewingMinion.GetIncreaseHP().ToString("f1") + after;
            mana = before + mana + " " + after + increase + UsefulFunction.IntToString((int)viewingMinion.GetIncreaseMana(), "+ ") + after;
            lifetime = before + lifetime + " " + after + increase + "+ " + viewingMinion.GetIncreaseLifeTime().ToString("f1") + after;
            damage = before + damage + " " + after + increase + "+ " + viewingMinion.GetIncreaseAttack().ToString("f1") + after;
        }

        detailMinionHealthValue.text = hp;
        detailMinionChargeDurationValue.text = duration;
        detailMinionManacostValue.text = mana;
        detailMinionLifetimeValue.text = lifetime;
        detailMinionAttackValue.text = damage;
        detailMinionAtkSpeedValue.text = attackSpeed;
        detailMinionMoveSpeedValue.text = speed;
    }

    /// <summary>
    /// Opens the detail of the minion at _index on the current summoner, or on the saved selected
    /// summoner in tutorial mode. It stores the minion and its index for later upgrade and refresh
    /// calls, then fills the button state, cost, portrait, level, localized name and description,
    /// and stat texts.
    /// </summary>
    public void BtnViewSummonerMinionDetail(int _index) {
        Minion minion;
        if (!isTutorial) {
            minion = MenuUiManager.singleton.GetCurrentlyViewedSummoner().minion[_index];
        } else {
            minion = SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].minion[_index];
        }
        viewingMinion = minion;
        viewingMinionIndex = _index;

        selectedMinionIndex = _index;

        // The upgrade button is interactable only when pieces reach the unlock cost and souls
        // reach the soul cost; both conditions are re-evaluated on every open.
        if (viewingMinion.totalPieces < viewingMinion.currentUnlockCost || SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul) {
            upgradeButton.interactable = false;
        } else {
            upgradeButton.interactable = true;
        }
        detailMinionUnlockCostValue.text = minion.currentUnlockSoul.ToString();
        if (SaveDataManager.singleton.saveData.totalSoul < viewingMinion.currentUnlockSoul) {
            detailMinionUnlockCostValue.color = Color.red;
        } else {
            detailMinionUnlockCostValue.color = detailMinionCostValueTextColor;
        }

        detailMinionPortrait.sprite = viewingMinion.icon;
        if (viewingMinion.level < SummonerManager.singleton.minionMaxLevel) {
            detailMinionLevel.text = "Lv." + viewingMinion.level;
            upgradeButton.gameObject.SetActive(true);
        }  else {
            detailMinionLevel.text = "Lv.MAX";
            upgradeButton.gameObject.SetActive(false);
        }
        detailMinionName.text = viewingMinion.name;
        minionNameFullLocalize.SetTerm(viewingMinion.name);
        detailMinionName.text += " (" + detailMinionLevel.text + ")";
        detailMinionDescription.text = viewingMinion.description;
        // The description term is the minion name plus ".Desc", so a minion named X uses the term
        // "X.Desc".
        minionDescLocalize.SetTerm(string.Format("{0}.Desc", viewingMinion.name));

        string hp = UsefulFunction.FloatToString(viewingMinion.currentHP, "f1");
        string duration = UsefulFunction.FloatToString(viewingMinion.duration, "f1");
        string mana = UsefulFunction.FloatToString(viewingMinion.currentManaCost, "f1");
        string lifetime = UsefulFunction.FloatToString(viewingMinion.currentLifeTime, "f1");
        string damage = UsefulFunction.FloatToString(viewingMinion.currentAttack, "f1");
        string attackSpeed = UsefulFunction.FloatToString(viewingMinion.currentAttackSpeed, "f1");
        string speed = UsefulFunction.FloatToString(viewingMinion.currentSpeed, "f1");

        // Same upgrade preview as UpdateMinionAfterUpgrade, except the HP, lifetime and attack
        // gains use default ToString formatting instead of one decimal.
        if (minion.totalPieces >= minion.currentUnlockCost && minion.level < 10) {
            string before = "<color=white>";
            string increase = "<color=lime>";
            string after = "</color>";

            hp = before + hp + " " + after + increase + "+ " + viewingMinion.GetIncreaseHP().ToString() + after;
            mana = before + mana + " " + after + increase + UsefulFunction.IntToString((int)viewingMinion.GetIncreaseMana(), "+ ") + after;
            lifetime = before + lifetime + " " + after + increase + "+ " + viewingMinion.GetIncreaseLifeTime().ToString() + after;
            damage = before + damage + " " + after + increase + "+ " + viewingMinion.GetIncreaseAttack().ToString() + after;
        }

        detailMinionHealthValue.text = hp;
        detailMinionChargeDurationValue.text = duration;
        detailMinionManacostValue.text = mana;
        detailMinionLifetimeValue.text = lifetime;
        detailMinionAttackValue.text = damage;
        detailMinionAtkSpeedValue.text = attackSpeed;
        detailMinionMoveSpeedValue.text = speed;

        //Minion miscellaneous
        detailMinionAura.SetActive(false);
    }
        
    /// <summary>
    /// Hides the detail rows that UpdateSkillAfterUpgrade can show for viewingSkill's type, then
    /// forgets the skill. Passive skills hide the passive rows. Others hide mana cost, cooldown and
    /// target plus their type's rows: Buff rows and the damage multiplier, Recover rows, or the
    /// damage row for any other type. Calling it again before a new skill is set fails on the null
    /// skill.
    /// </summary>
    public void DisableSkillInfo() {
        if (viewingSkill.skillType == SummonerSkill.SkillType.Passive) {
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
        } else {
            detailManacost.SetActive(false);
            detailCooldown.SetActive(false);
            detailTarget.SetActive(false);

            if (viewingSkill.skillType == SummonerSkill.SkillType.Buff) {
                detailBuffDuration.SetActive(false);
                detailBuffDamage.SetActive(false);
                detailBuffMinionMs.SetActive(false);
                detailBuffMinionAs.SetActive(false);
                detailBuffMinionDamage.SetActive(false);
                detailBuffMinionLifetime.SetActive(false);

                detailDamageMultiplier.SetActive(false);
            } else if (viewingSkill.skillType== SummonerSkill.SkillType.Recover) {
                detailRecoverHp.SetActive(false);
                detailRecoverMp.SetActive(false);
                detailRecoverMinionLifetime.SetActive(false);
                detailRecoverMinionHp.SetActive(false);
            } else {
                detailDamage.SetActive(false);
            }
        }
        viewingSkill = null;
    }

    /// <summary>
    /// Redraws the skill detail for viewingSkill. Rows are only switched on, never off, so
    /// DisableSkillInfo has to run before a different skill is shown, or rows from the previous
    /// skill stay visible. A row appears when the skill's base field is above zero, but it displays
    /// the matching current-level value.
    /// </summary>
    public void UpdateSkillAfterUpgrade() {
		// The upgrade label is set only for unlocked skills; for locked ones it keeps whatever
		// text it already had.
		if (viewingSkill.unlocked) {
			detailSkillUpgradeText.text = "Upgrade";
		}

        detailSkillLevel.text = "Lv." + viewingSkill.level.ToString();

        if (viewingSkill.skillType == SummonerSkill.SkillType.Passive) {
            
            if (viewingSkill.addHP > 0) {
                detailPassiveHp.SetActive(true);
                detailPassiveHpValue.text = viewingSkill.currentAddHP.ToString();
            }
            if (viewingSkill.addHPRecover > 0) {
                detailPassiveHpRecover.SetActive(true);
                detailPassiveHpRecoverValue.text = viewingSkill.currentAddHPRecover.ToString();
            }
            if (viewingSkill.addHPRegen > 0) {
                detailPassiveHpRegen.SetActive(true);
                detailPassiveHpRegenValue.text = viewingSkill.currentAddHPRegen.ToString();
            }
            if (viewingSkill.addMP > 0) {
                detailPassiveMp.SetActive(true);
                detailPassiveMpValue.text = viewingSkill.currentAddMP.ToString();
            }
            if (viewingSkill.addMPRecover > 0) {
                detailPassiveMpRecover.SetActive(true);
                detailPassiveMpRecoverValue.text = viewingSkill.currentAddMPRecover.ToString();
            }
            if (viewingSkill.addMPRegen > 0) {
                detailPassiveMpRegen.SetActive(true);
                detailPassiveMpRegenValue.text = viewingSkill.currentAddMPRegen.ToString();
            }
            if (viewingSkill.addMinionMovementSpeed > 0) {
                detailPassiveMinionMs.SetActive(true);
                detailPassiveMinionMsValue.text = viewingSkill.currentAddMinionMovementSpeed.ToString();
            }
            if (viewingSkill.addMinionAttackSpeed > 0) {
                detailPassiveMinionAs.SetActive(true);
                detailPassiveMinionAsValue.text = viewingSkill.currentAddMinionAttackSpeed.ToString();
            }
            if (viewingSkill.addMinionLifeTime > 0) {
                detailPassiveMinionLifetime.SetActive(true);
                detailPassiveMinionLifetimeValue.text = viewingSkill.currentAddMinionLifeTime.ToString();
            }
            if (viewingSkill.addMinionDamage > 0) {
                detailPassiveMinionDamage.SetActive(true);
                detailPassiveMinionDamageValue.text = viewingSkill.currentAddMinionDamage.ToString();
            }
            if (viewingSkill.spawnMinionDistance > 0) {
                detailPassiveMinionSpawnDist.SetActive(true);
                detailPassiveMinionSpawnDistValue.text = viewingSkill.currentSpawnMinionDistance.ToString();
            }
        } else {
            // Every non-passive skill shows its mana cost; the rows after it depend on the type,
            // and a type other than Damage, Buff or Recover shows only mana cost.
            detailManacost.SetActive(true);
            detailManacostValue.text = viewingSkill.currentManaCost.ToString();

            if (viewingSkill.skillType == SummonerSkill.SkillType.Damage) {
                detailDamage.SetActive(true);
                detailDamageValue.text = viewingSkill.currentBaseDamage.ToString();
            } else if (viewingSkill.skillType == SummonerSkill.SkillType.Buff) {
                if (viewingSkill.buffDuration > 0) {
                    detailBuffDuration.SetActive(true);
                    detailBuffDurationValue.text = viewingSkill.currentBuffDuration.ToString();
                }
                if (viewingSkill.buffBossDamageReceive > 0) {
                    detailDamageMultiplier.SetActive(true);
                    detailDamageMultiplierValue.text = viewingSkill.currentBuffBossDamageReceive.ToString();
                }
                if (viewingSkill.buffSkillDamage > 0) {
                    detailBuffDamage.SetActive(true);
                    detailBuffDamageValue.text = viewingSkill.currentBuffSkillDamage.ToString();
                }
                if (viewingSkill.buffMinionMovementSpeed > 0) {
                    detailBuffMinionMs.SetActive(true);
                    detailBuffMinionMsValue.text = viewingSkill.currentBuffMinionMovementSpeed.ToString();
                }
                if (viewingSkill.buffMinionAttackSpeed > 0) {
                    detailBuffMinionAs.SetActive(true);
                    detailBuffMinionAsValue.text = viewingSkill.currentBuffMinionAttackSpeed.ToString();
                }
                if (viewingSkill.buffMinionDamage > 0) {
                    detailBuffMinionDamage.SetActive(true);
                    detailBuffMinionDamageValue.text = viewingSkill.currentBuffMinionDamage.ToString();
                }
                if (viewingSkill.buffMinionLifeTime > 0) {
                    detailBuffMinionLifetime.SetActive(true);
                    detailBuffMinionLifetimeValue.text = viewingSkill.currentBuffMinionLifeTime.ToString();
                }
            } else if (viewingSkill.skillType == SummonerSkill.SkillType.Recover) {
                if (viewingSkill.recoverHp > 0) {
                    detailRecoverHp.SetActive(true);
                    detailRecoverHpValue.text = viewingSkill.currentRecoverHP.ToString();
                }
                if (viewingSkill.recoverMP > 0) {
                    detailRecoverMp.SetActive(true);
                    detailRecoverMpValue.text = viewingSkill.currentRecoverMP.ToString();
                }
                if (viewingSkill.recoverMinionLifeTime > 0) {
                    detailRecoverMinionLifetime.SetActive(true);
                    detailRecoverMinionLifetimeValue.text = viewingSkill.currentRecoverMinionLifeTime.ToString();
                }
                if (viewingSkill.recoverMinionHP > 0) {
                    detailRecoverMinionHp.SetActive(true);
                    detailRecoverMinionHpValue.text = viewingSkill.currentRecoverMinionHP.ToString();
                }
            }
        }
        // The cost text is written for every skill type, including passives.
        detailSkillCost.text = viewingSkill.currentUnlockCost.ToString();
    }

    /// <summary>
    /// Toggles between the description and detail panels by making them opposite to the detail
    /// panel's current state. If both happen to be active, the result is description shown and
    /// detail hidden.
    /// </summary>
    public void BtnSwitchSummonerInfo () {
        bool switched = !summonerDetail.gameObject.activeSelf;

        summonerDescription.gameObject.SetActive(!switched);
        summonerDetail.gameObject.SetActive(switched);
    }

    /// <summary>
    /// Upgrades the minion picked in the last detail view on the same summoner source that view
    /// used. When any active quests exist, it increments the counter of the quest entry at position
    /// 5, then refreshes the minion detail and saves through UpdateMinionAfterUpgrade.
    /// </summary>
    public void BtnUnlockMinion () {
        if (!isTutorial) {
            MenuUiManager.singleton.GetCurrentlyViewedSummoner().minion[selectedMinionIndex].Upgrade();
        } else {
            SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].minion[selectedMinionIndex].Upgrade();
        }
        if (SaveDataManager.singleton.saveData.activeQuestSaveDatas.Count > 0) {
            SaveDataManager.singleton.saveData.activeQuestSaveDatas[5].currentCount++;
        }
        UpdateMinionAfterUpgrade();
    }

    /// <summary>
    /// Equips the picker entry at _index into the sub-card slot chosen by selectingSubcard. Indexes
    /// past the picker list are ignored. Any other selectingItemType skips the equip block but
    /// still refreshes and saves the summoner data.
    /// </summary>
    public void BtnEquipItem(int _index) {
        if (_index >= selectionList.Count)
            return;

        if (selectingItemType == 2) { // Subcards
            // The code treats an ID of 0 as an empty slot. An occupied slot is first unequipped on
            // the summoner, and the old inventory item, found through the stored slot index, loses
            // its equipped flag before the slot is overwritten.
            if (viewingSummoner.equippedSubCardID[selectingSubcard] != 0) {
                SaveData saveData = SaveDataManager.singleton.saveData;
				if (selectingSubcard == 0) {
                    viewingSummoner.UnEquipSubCard1();

                    saveData.itemInventory[viewingSummoner.equippedSubCardSlot[0]].equiped = false;
				} else if (selectingSubcard == 1) {
                    viewingSummoner.UnEquipSubCard2();

                    saveData.itemInventory[viewingSummoner.equippedSubCardSlot[1]].equiped = false;
				}
			}
            // Records the new card on both sides. The summoner gets the item ID and inventory
            // position, and the item gets its owner id and slot number, which BtnSortInventory
            // later uses to repoint the slot.
            viewingSummoner.equippedSubCardID[selectingSubcard] = selectionList[_index].itemID;
            viewingSummoner.equippedSubCardSlot[selectingSubcard] = selectionList[_index].inventorySlot;
            selectionList[_index].equipedSummonerID = viewingSummoner.GetId();
            selectionList[_index].equiped = true;
            selectionList[_index].equipedSummonerSlot = selectingSubcard;

            if (selectingSubcard == 0) {
                viewingSummoner.EquipSubCard1();

                subCard1Name.text = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).name;
                subCard1Icon.sprite = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).icon;
                subCard1Icon.enabled = true;
            } else if (selectingSubcard == 1) {
                viewingSummoner.EquipSubCard2();

                subCard2Name.text = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).name;
                subCard2Icon.sprite = ItemManager.singleton.GetSubCard(selectionList[_index].itemID).icon;
                subCard2Icon.enabled = true;
            }
        }

        // Pushes the summoner's changed equipment into its save-data entry, looked up by summoner
        // id, then writes the file.
        SummonerData updateSummonerData = SaveDataManager.singleton.saveData.summonerData[viewingSummoner.GetId()];
        viewingSummoner.UpdateSummonerData(updateSummonerData);

        SaveDataManager.singleton.SaveFile();
        UpdateSummonerAttribute();
    }

    /// <summary>
    /// Empties the current sub-card slot. It returns without change if the slot already holds ID 0
    /// or a relic is being selected. Otherwise it resets the slot's label and icon, unequips it on
    /// the summoner, clears the slot and saves.
    /// </summary>
    public void BtnUnEquipSubcard() {
        if (viewingSummoner.equippedSubCardID[selectingSubcard] == 0)
            return;
        if (selectingItemType == 1)
            return;

        if (selectingSubcard == 0) {
            subCard1Name.text = "[Empty]";
            subCard1Icon.sprite = null;
            subCard1Icon.enabled = false;
        } else {
            subCard2Name.text = "[Empty]";
            subCard2Icon.sprite = null;
            subCard2Icon.enabled = false;
        }
        Debug.Log(viewingSummoner.equippedSubCardID[selectingSubcard]);
        var inventory = SaveDataManager.singleton.saveData.itemInventory;
        if (selectingSubcard == 0) {
            viewingSummoner.UnEquipSubCard1();
        } else {
            viewingSummoner.UnEquipSubCard2();
        }
        viewingSummoner.equippedSubCardID[selectingSubcard] = 0;
        // Clears the inventory item's flag through the stored slot index before that index is
        // overwritten with 0xff on the next line; swapping the two lines would lose the item's
        // position.
        inventory[viewingSummoner.equippedSubCardSlot[selectingSubcard]].equiped = false;
        viewingSummoner.equippedSubCardSlot[selectingSubcard] = 0xff;

        SummonerData updateSummonerData = SaveDataManager.singleton.saveData.summonerData[viewingSummoner.GetId()];
        viewingSummoner.UpdateSummonerData(updateSummonerData);

        SaveDataManager.singleton.SaveFile();
    }

    /// <summary>
    /// Remembers the sub-card behind ItemManager's inventory entry at _index and clears any viewed
    /// relic. An index past the end or an entry of type 0 is ignored, and any type other than 2
    /// only logs an error.
    /// </summary>
    public void BtnViewInventoryItem (int _index) {
        if (_index >= ItemManager.singleton.itemInventory.Count || ItemManager.singleton.itemInventory[_index].itemType == 0)
            return;

        int itemID = ItemManager.singleton.itemInventory[_index].itemID;

        if (ItemManager.singleton.itemInventory[_index].itemType == 2) { // Subcards
            viewingSubCard = ItemManager.singleton.GetSubCard(itemID);
            viewingRelic = null;
        } else {
            Debug.LogError("[Inventory] Invalid item type!!!");
        }
    }

    public void BtnQuitGame() {
        Application.Quit();
    }

    /// <summary>
    /// Writes card progress and the two-digit level like BtnViewSummoner's below-max branch,
    /// without checking the max level.
    /// </summary>
    public void UpdateEXP() {
        summonerEXPBar.fillAmount = viewingSummoner.GetCardProgress();
        summonerEXPBarText.text = viewingSummoner.GetTotalCard().ToString() + "/" + viewingSummoner.GetRequireCard().ToString();
        summonerLevel.text = "Level: " + viewingSummoner.GetCurrentLevel().ToString("00");
    }

    private void UpdateSummonerAttribute () {

    }
}
