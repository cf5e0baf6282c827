/*
 * Holds references to one shop card's select button and its cost label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCardsSelectionItem : MonoBehaviour
{
  [Header("References"), Space(10)]
  public Button btnItemSelect;
  public Text txtSummonerCost;
}
