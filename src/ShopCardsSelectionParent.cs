/*
 * Enables or disables each shop card under this object by comparing the saved diamond count with
 * the matching entry in ConstantsN.ShopCardsItemCost. It also tints each card's cost text with the
 * home UI's sufficient or insufficient color. Start collects the cards and the save data, so
 * UpdateSelectionsState must run after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCardsSelectionParent : MonoBehaviour
{
  [Header("Read-only"), Space(10)]
  [SerializeField]
  private ShopCardsSelectionItem[] itemList;

  private SaveDataN saveData;

  private void Start()
  {
    itemList = GetComponentsInChildren<ShopCardsSelectionItem>();
    saveData = SaveDataManagerN.instance.saveData;
  }
  
  public void UpdateSelectionsState(HomeUiManager homeUIManager)
  {
    // A length mismatch is only logged; the loop below still indexes the cost table by card
    // position.
    if (ConstantsN.ShopCardsItemCost.Length != itemList.Length)
    {
      AppDebug.Log("Constant data is not in sync with ui items.");
    }

    var diamond = saveData.diamond;
    var sufficientColor1 = homeUIManager.sufficientColor;
    var insufficientColor1 = homeUIManager.insufficientColor;
    for (int i = 0, j = itemList.Length; i < j; i++)
    {
      // Example: with 150 diamonds and costs 100 and 200, the first card is enabled and the second
      // is disabled.
      if (diamond >= ConstantsN.ShopCardsItemCost[i])
      {
        itemList[i].btnItemSelect.interactable = true;
        itemList[i].txtSummonerCost.color = sufficientColor1;
      }
      else
      {
        itemList[i].btnItemSelect.interactable = false;
        itemList[i].txtSummonerCost.color = insufficientColor1;
      }
    }
  }
}
