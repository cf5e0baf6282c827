/*
 * Drives the enhancement menu: it shows a summoner's two equipped enhancement slots, lists every
 * enhancement in an inventory panel, shows one enhancement's details, and handles equip, unequip
 * and upgrade. The enhancement list and each summoner's equipped pair live in
 * EquippedEnhancementHolder, which this class reads and changes directly. Every change is mirrored
 * into SaveDataManager's save data and written with SaveFile. Calls must come in order:
 * DisplayEnhancement sets the summoner, OpenEnhancementInventoryPanel sets the slot, and
 * ViewEnhancement sets the enhancement. The equip, unequip and upgrade handlers index arrays with
 * those stored values.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnhancementUiManager : MonoBehaviour
{
    [SerializeField] private GameObject enhancementInventoryPanel;
    /// <summary>
    /// Both equipped-slot arrays are indexed by slot: 0 is the left slot, which is always
    /// available, and 1 is the right slot, which is gated by summoner level.
    /// </summary>
    [SerializeField] private Image[] equippedEnhancementSlotImage;
    [SerializeField] private GameObject[] equippedEnhancementSlotEmptyText;
    [SerializeField] private Button rightEnhanceButton;
    [SerializeField] private Text rightEmptyText;
    [SerializeField] private GameObject lockGO;

    /// <summary>
    /// These arrays run in parallel with equippedEnhancementHolder.enhancements, except
    /// enhancementSlotsImage, which is read at i + 1, so its element 0 is never set by the
    /// inventory loop.
    /// </summary>
    [SerializeField] private Image[] enhancementSlotsImage;
    [SerializeField] private GameObject[] enhancementLockGO;
    [SerializeField] private Image[] enhancementProgressImage;
    [SerializeField] private Text[] enhancementProgressText;
    [SerializeField] private Button[] enhancementButton;
    [SerializeField] private Sprite emptyImage;

    /// <summary>
    /// Set in Awake only when no instance exists yet; unlike EquippedEnhancementHolder, a later
    /// copy is not destroyed and the object is not kept across scenes.
    /// </summary>
    public static EnhancementUiManager instance { get; private set; }

    private EquippedEnhancementHolder equippedEnhancementHolder;
    public Enhancement viewingEnhancement { get; private set; }

    #region Elements in enhancement panel

    [Header("Elements in enhancement panel")]
    [SerializeField] private Image detailEnhancementIcon;
    [SerializeField] private Text detailEnhancementLevel;
    [SerializeField] private Text detailEnhancementName;
    [SerializeField] private Text detailEnhancementDesc;
    [SerializeField] private Button upgradeButton;
    [SerializeField] private Text upgradeCostText;

    #endregion

    #region Elements in enhancement panel grids

    [Header("Elements in enhancement panel grids")]
    [SerializeField] private GameObject detailRecHP;
    [SerializeField] private Text detailRecHPText;
    [SerializeField] private GameObject detailRecMana;
    [SerializeField] private Text detailRecManaText;
    [SerializeField] private GameObject detailProNum;
    [SerializeField] private Text detailProNumText;
    [SerializeField] private GameObject detailManaReg;
    [SerializeField] private Text detailManaRegText;
    [SerializeField] private GameObject detailManaCost;
    [SerializeField] private Text detailManaCostText;
    [SerializeField] private GameObject detailCoolDown;
    [SerializeField] private Text detailCoolDownText;

    #endregion

    /// <summary>
    /// Selection state shared between handlers; -1 means not chosen yet, and any handler that
    /// indexes with a value still at -1 will throw.
    /// </summary>
    private int currentSelectedSummoner = -1;
    private int currentSelectedSlot = -1;
    private int currentSelectedEnhancement = -1;

    /// <summary>
    /// Holds the cost text's colour from the scene so DisplayEnhancementDetail can restore it after
    /// it has turned the text red.
    /// </summary>
    private Color canUpgradeColor;

    #region Main
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        // Read in Start rather than Awake, so the holder has set its own instance in its Awake
        // first.
        equippedEnhancementHolder = EquippedEnhancementHolder.instance;
        canUpgradeColor = upgradeCostText.color;
    }
    #endregion

    #region Display Equipped enhancements

    public void DisplayEnhancement(int _selectedSummoner)
    {
        // Stored so the later equip and unequip handlers act on this summoner's pair.
        currentSelectedSummoner = _selectedSummoner;

        if (equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].GetEquippedEnhancement(0) != null)
        {
            equippedEnhancementSlotImage[0].enabled = true;
            equippedEnhancementSlotImage[0].sprite = equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].GetEquippedEnhancement(0).icon;
            equippedEnhancementSlotEmptyText[0].SetActive(false);
        }
        else
        {
            equippedEnhancementSlotImage[0].enabled = false;
            equippedEnhancementSlotEmptyText[0].SetActive(true);
        }

        // The right slot's lock uses the summoner that MenuUiManager is showing, not
        // _selectedSummoner; it opens at level 5 or above, so level 4 shows the lock and "Lv.5
        // UNLOCK" text and disables the button.
        if (MenuUiManager.singleton.GetCurrentlyViewedSummoner().GetCurrentLevel() >= 5)
        {
            lockGO.SetActive(false);
            rightEnhanceButton.interactable = true;
            if (equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].GetEquippedEnhancement(1) != null)
            {
                equippedEnhancementSlotImage[1].enabled = true;
                equippedEnhancementSlotImage[1].sprite = equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].GetEquippedEnhancement(1).icon;
                equippedEnhancementSlotEmptyText[1].SetActive(false);
            }
            else
            {
                // The right slot's empty label is shared with the lock message, so it has to be
                // reset to "EMPTY" once the slot unlocks.
                rightEmptyText.text = "EMPTY";
                equippedEnhancementSlotImage[1].enabled = false;
                equippedEnhancementSlotEmptyText[1].SetActive(true);
            }
        }
        else
        {
            rightEmptyText.text = "Lv.5\r\nUNLOCK";
            lockGO.SetActive(true);
            rightEnhanceButton.interactable = false;
            equippedEnhancementSlotImage[1].enabled = false;
            equippedEnhancementSlotEmptyText[1].SetActive(true);
        }
    }
    #endregion

    #region Display Inventory

    public void OpenEnhancementInventoryPanel(int _enhancementSlot)
    {
        // Switches the menu state first so the back button closes this panel rather than the
        // screen behind it.
        BackButtonManager.instance.ChangeMenuState(MenuState.enhancementInventory);
        enhancementInventoryPanel.SetActive(true);
        // Remembers which equipped slot opened the panel; EquipEnhancement and UnequipEnhancement
        // fill or clear this slot.
        currentSelectedSlot = _enhancementSlot;
        for (int i = 0; i < equippedEnhancementHolder.enhancements.Length; i++)
        {
            // A locked enhancement gets a non-interactable button, a lock overlay, the empty
            // sprite and a hidden progress bar; an unlocked one shows its icon and its level-up
            // progress as a fill amount and a text.
            enhancementButton[i].interactable = equippedEnhancementHolder.enhancements[i].isUnlocked;
            enhancementLockGO[i].SetActive(!equippedEnhancementHolder.enhancements[i].isUnlocked);
            if (equippedEnhancementHolder.enhancements[i].isUnlocked)
            {
                enhancementSlotsImage[i + 1].sprite = equippedEnhancementHolder.enhancements[i].icon;
                enhancementProgressImage[i].gameObject.SetActive(true);
                enhancementProgressImage[i].fillAmount = equippedEnhancementHolder.enhancements[i].GetLevelUpProgress();
                enhancementProgressText[i].text = equippedEnhancementHolder.enhancements[i].GetLevelUpProgressText();
            }
            else
            {
                enhancementSlotsImage[i + 1].sprite = emptyImage;
                enhancementProgressImage[i].gameObject.SetActive(false);
            }
        }
    }

    public void ViewEnhancement(int _index)
    {
        BackButtonManager.instance.ChangeMenuState(MenuState.enhancementDetail);
        currentSelectedEnhancement = _index;
        // Sets the enhancement that both display methods and BtnUpgradeEnhancement read, so it
        // must be set before they run.
        viewingEnhancement = equippedEnhancementHolder.enhancements[_index];
        DisplayEnhancementDetail();
        DisplayEnhancementGridDetails();
    }

    public void BtnUpgradeEnhancement()
    {
        // Levels up first, then redraws, so the panel shows the new level, cost and stats before
        // the result is written to the save.
        viewingEnhancement.LevelUp();
        DisplayEnhancementDetail();
        DisplayEnhancementGridDetails();
        // Marks the entry as unlocked and copies its pieces and level into save data by the same
        // index as the holder's list, then saves to disk.
        SaveDataManager.singleton.saveData.enhancementData[currentSelectedEnhancement].unLocked = true;
        SaveDataManager.singleton.saveData.enhancementData[currentSelectedEnhancement].totalPieces = viewingEnhancement.currentPieces;
        SaveDataManager.singleton.saveData.enhancementData[currentSelectedEnhancement].level = viewingEnhancement.level;
        SaveDataManager.singleton.SaveFile();
    }

    public void CloseEnhancementInventoryPanel()
    {
        enhancementInventoryPanel.SetActive(false);
    }
    #endregion

    #region Equip Enhancement

    /// <summary>
    /// When player click on at the buttons to select inventory to equip
    /// </summary>
    public void EquipEnhancement(int _enhancementIndex)
    {
        // With two slots, the other slot is simply the one that is not selected.
        int otherSlot = currentSelectedSlot == 0 ? 1 : 0;

        // If the chosen enhancement already sits in the other slot, it is cleared there first so
        // one enhancement never fills both slots. For example, with slot 0 selected and
        // enhancement 3 in slot 1, slot 1 is emptied and slot2EnhancementId becomes -1, then
        // slot1EnhancementId becomes 3.
        if (equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].GetEquippedEnhancement(otherSlot) == equippedEnhancementHolder.enhancements[_enhancementIndex])
        {
            equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].SetEquippedEnhancement(null, otherSlot);
            equippedEnhancementSlotImage[otherSlot].enabled = false;
            equippedEnhancementSlotEmptyText[otherSlot].SetActive(true);
            if (otherSlot == 0)
                SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot1EnhancementId = -1;
            else
                SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot2EnhancementId = -1;
        }
        equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].SetEquippedEnhancement(equippedEnhancementHolder.enhancements[_enhancementIndex], currentSelectedSlot);
        equippedEnhancementSlotImage[currentSelectedSlot].enabled = true;
        equippedEnhancementSlotImage[currentSelectedSlot].sprite = equippedEnhancementHolder.enhancements[_enhancementIndex].icon;
        equippedEnhancementSlotEmptyText[currentSelectedSlot].SetActive(false);

        // Save ids are one-based by name: slot 0 maps to slot1EnhancementId and slot 1 to
        // slot2EnhancementId. -1 means empty, which EquippedEnhancementHolder skips when it
        // restores slots.
        if (currentSelectedSlot == 0)
            SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot1EnhancementId = _enhancementIndex;
        else
            SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot2EnhancementId = _enhancementIndex;

        SaveDataManager.singleton.SaveFile();
        enhancementInventoryPanel.SetActive(false);
    }

    /// <summary>
    /// When player click on equip Button in detail
    /// </summary>
    public void EquipEnhancement()
    {
        // Same flow as the indexed overload, but takes the enhancement from
        // currentSelectedEnhancement, so ViewEnhancement must have run first.
        int otherSlot = currentSelectedSlot == 0 ? 1 : 0;

        if (equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].GetEquippedEnhancement(otherSlot) == equippedEnhancementHolder.enhancements[currentSelectedEnhancement])
        {
            equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].SetEquippedEnhancement(null, otherSlot);
            equippedEnhancementSlotImage[otherSlot].enabled = false;
            equippedEnhancementSlotEmptyText[otherSlot].SetActive(true);
            if (otherSlot == 0)
                SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot1EnhancementId = -1;
            else
                SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot2EnhancementId = -1;
        }

        equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].SetEquippedEnhancement(equippedEnhancementHolder.enhancements[currentSelectedEnhancement], currentSelectedSlot);
        equippedEnhancementSlotImage[currentSelectedSlot].enabled = true;
        equippedEnhancementSlotImage[currentSelectedSlot].sprite = equippedEnhancementHolder.enhancements[currentSelectedEnhancement].icon;
        equippedEnhancementSlotEmptyText[currentSelectedSlot].SetActive(false);

        if (currentSelectedSlot == 0)
            SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot1EnhancementId = currentSelectedEnhancement;
        else
            SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot2EnhancementId = currentSelectedEnhancement;

        SaveDataManager.singleton.SaveFile();
        enhancementInventoryPanel.SetActive(false);
    }
    #endregion

    #region UnequipEnhancement
    /// <summary>
    /// When player click on unequip button
    /// </summary>
    public void UnequipEnhancement()
    {
        // Does nothing to data or the save file when the slot is already empty, but closes the
        // panel either way.
        if (equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].GetEquippedEnhancement(currentSelectedSlot) != null)
        {
            equippedEnhancementHolder.allSummonerEquippedEnhancements[currentSelectedSummoner].SetEquippedEnhancement(null, currentSelectedSlot);
            equippedEnhancementSlotImage[currentSelectedSlot].enabled = false;
            equippedEnhancementSlotEmptyText[currentSelectedSlot].SetActive(true);
            if (currentSelectedSlot == 0)
                SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot1EnhancementId = -1;
            else
                SaveDataManager.singleton.saveData.summonerEquippedEnhancement[currentSelectedSummoner].slot2EnhancementId = -1;
            SaveDataManager.singleton.SaveFile();
        }
        enhancementInventoryPanel.SetActive(false);
    }
    #endregion

    #region Display Information
    private void DisplayEnhancementDetail()
    {
        detailEnhancementIcon.sprite = viewingEnhancement.icon;
        detailEnhancementName.text = viewingEnhancement.enchancementName;
        // The level label is built by string concatenation, so level 3 reads "Lv. 3".
        detailEnhancementLevel.text = "Lv. " + viewingEnhancement.level;
        detailEnhancementDesc.text = viewingEnhancement.description;
        // The cost is always shown; only its colour and the button's state depend on
        // GetCanLevelUp, with red marking that an upgrade is not possible.
        upgradeCostText.text = viewingEnhancement.currentGoldToLevel.ToString();
        if (viewingEnhancement.GetCanLevelUp())
        {
            upgradeButton.interactable = true;
            upgradeCostText.color = canUpgradeColor;
        }
        else
        {
            upgradeButton.interactable = false;
            upgradeCostText.color = Color.red;
        }
    }

    private void DisplayEnhancementGridDetails()
    {
        // When a level-up is possible, each row shows the current value in white and the next
        // level's gain in lime using rich-text colour tags, such as 10 then " +2"; otherwise rows
        // show only the current value.
        if (viewingEnhancement.GetCanLevelUp())
        {
            string white = "<color=white>";
            string lime = "<color=lime>";
            string close = "</color>";

            if (viewingEnhancement.currentRecoverHp > 0)
            {
                detailRecHP.SetActive(true);
                detailRecHPText.text = white + viewingEnhancement.currentRecoverHp.ToString() + close + lime + " +" + viewingEnhancement.GetNextRecHP().ToString() + close;
            }
            else
            {
                detailRecHP.SetActive(false);
            }

            // The recover-mana row is shared by currentRecoverMana and currentManaRecForBoss. Each
            // check hides the row only when the other value is also 0 or less, so the row stays
            // visible if either is positive. When both are positive, the boss value, written
            // later, is what shows.
            if (viewingEnhancement.currentRecoverMana > 0)
            {
                detailRecMana.SetActive(true);
                detailRecManaText.text = white + viewingEnhancement.currentRecoverMana.ToString() + close + lime + " +" + viewingEnhancement.GetNextRecMana().ToString() + close;
                detailRecManaText.text = viewingEnhancement.currentRecoverMana.ToString();
            }
            else if (viewingEnhancement.currentManaRecForBoss <= 0)
            {
                detailRecMana.SetActive(false);
            }

            if (viewingEnhancement.currentProjectile > 0)
            {
                detailProNum.SetActive(true);

                // The lime gain is added only when the next level adds projectiles; otherwise the
                // row shows just the current count.
                if (viewingEnhancement.GetNextProjectileNum() > 0)
                {
                    detailProNumText.text = white + viewingEnhancement.currentProjectile.ToString() + close + lime + " +" + viewingEnhancement.GetNextProjectileNum().ToString() + close;
                }
                else
                {
                    detailProNumText.text = viewingEnhancement.currentProjectile.ToString();
                }
            }
            else
            {
                detailProNum.SetActive(false);
            }

            if (viewingEnhancement.currentManaRegen > 0)
            {
                detailManaReg.SetActive(true);
                // Mana regen is a float formatted through UsefulFunction with "f1", so it shows
                // one decimal place.
                detailManaRegText.text = white + UsefulFunction.FloatToString(viewingEnhancement.currentManaRegen, "f1") + close + lime + " +" + UsefulFunction.FloatToString(viewingEnhancement.GetNextManaRegen(), "f1") + close;
            }
            else
            {
                detailManaReg.SetActive(false);
            }

            if (viewingEnhancement.currentManaRecForBoss > 0)
            {
                detailRecMana.SetActive(true);
                detailRecManaText.text = white + viewingEnhancement.currentManaRecForBoss.ToString() + close + lime + " +" + viewingEnhancement.GetNextBossManaRec().ToString() + close;
            }
            else if (viewingEnhancement.currentRecoverMana <= 0)
            {
                detailRecMana.SetActive(false);
            }
        }
        else
        {
            if (viewingEnhancement.currentRecoverHp > 0)
            {
                detailRecHP.SetActive(true);
                detailRecHPText.text = viewingEnhancement.currentRecoverHp.ToString();
            }
            else
            {
                detailRecHP.SetActive(false);
            }

            if (viewingEnhancement.currentRecoverMana > 0)
            {
                detailRecMana.SetActive(true);
                detailRecManaText.text = viewingEnhancement.currentRecoverMana.ToString();
            }
            else if (viewingEnhancement.currentManaRecForBoss <= 0)
            {
                detailRecMana.SetActive(false);
            }

            if (viewingEnhancement.currentProjectile > 0)
            {
                detailProNum.SetActive(true);
                detailProNumText.text = viewingEnhancement.currentProjectile.ToString();
            }
            else
            {
                detailProNum.SetActive(false);
            }

            if (viewingEnhancement.currentManaRegen > 0)
            {
                detailManaReg.SetActive(true);
                detailManaRegText.text = UsefulFunction.FloatToString(viewingEnhancement.currentManaRegen, "f1");
            }
            else
            {
                detailManaReg.SetActive(false);
            }

            if (viewingEnhancement.currentManaRecForBoss > 0)
            {
                detailRecMana.SetActive(true);
                detailRecManaText.text = viewingEnhancement.currentManaRecForBoss.ToString();
            }
            else if (viewingEnhancement.currentRecoverMana <= 0)
            {
                detailRecMana.SetActive(false);
            }
        }

        // Mana cost and cooldown rows apply only to active enhancements; passive ones hide both
        // rows whichever branch ran above.
        if (!viewingEnhancement.isPassive)
        {
            detailManaCost.SetActive(true);
            detailManaCostText.text = viewingEnhancement.manaCost.ToString();
            detailCoolDown.SetActive(true);
            detailCoolDownText.text = UsefulFunction.FloatToString(viewingEnhancement.cooldown, "f1");
        }
        else
        {
            detailManaCost.SetActive(false);
            detailCoolDown.SetActive(false);
        }
    }
    #endregion
}
