/*
 * Sets up the two sub-card buttons from the cards the selected summoner has equipped, and applies
 * a card's effect when its button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubcardSkillCaster : MonoBehaviour
{
    [SerializeField]
    private Button card1Button = null;
    [SerializeField]
    private Button card2Button = null;
    [SerializeField]
    private Image card1Image = null;
    [SerializeField]
    private Image card2Image = null;
    [SerializeField]
    private Text card1Text = null;
    [SerializeField]
    private Text card2Text = null;

    private SubCard[] subCard = null;

    private void Start()
    {
        subCard = new SubCard[2];
        // An id of 0 marks an empty slot: the slot stays null and its text, image and button are
        // left as they are.
        int _subCardID = SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].equippedSubCardID[0];
        if (_subCardID == 0)
        {
            subCard[0] = null;
        }
        else
        {
            subCard[0] = ItemManager.singleton.GetSubCard(_subCardID);
            card1Text.gameObject.SetActive(false);
            card1Image.gameObject.SetActive(true);
            card1Image.sprite = subCard[0].icon;
            card1Button.interactable = true;
        }

        _subCardID = SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex].equippedSubCardID[1];
        if (_subCardID == 0)
        {
            subCard[1] = null;
        }
        else
        {
            subCard[1] = ItemManager.singleton.GetSubCard(_subCardID);
            card2Text.gameObject.SetActive(false);
            card2Image.gameObject.SetActive(true);
            card2Image.sprite = subCard[1].icon;
            card2Button.interactable = true;
        }
    }

    /// <summary>
    /// _slot is 0 or 1 and indexes the same array filled in Start. Pressing an empty slot does
    /// nothing. A recover card restores its HP and mana first, and the card's manaCost is then
    /// consumed for every card type.
    /// </summary>
    public void BtnCastSubcardSkill(int _slot)
    {
        if (subCard[_slot] == null)
            return;

        switch (subCard[_slot].cardType)
        {
            case SubCard.CardType.recover:
                PlayerStat.instance.RestoreHP(subCard[_slot].recoverHp);
                PlayerStat.instance.RestoreMana(subCard[_slot].recoverMp);
                break;
        }

        PlayerStat.instance.ConsumeMana(subCard[_slot].manaCost);
    }
}
