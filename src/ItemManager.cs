/*
 * Holds the sub-card table and the player's item inventory. The inventory is taken from the save
 * data once it has loaded. The first instance to wake becomes the shared singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    // SubCard
    public List<SubCard> subCardDataBase = new List<SubCard>();

    public List<InventoryItem> itemInventory = new List<InventoryItem>();

    public static ItemManager singleton;

    private void Awake()
    {
        if (singleton == null) singleton = this;

        StartCoroutine(IEnGetItemInventory());
    }

    public SubCard GetSubCard(int _id)
    {
        // Ids start at 1, so id 1 reads index 0; an id of 0 or one above Count throws.
        return subCardDataBase[_id - 1];
    }

    private IEnumerator IEnGetItemInventory()
    {
        while (SaveDataManager.singleton.saveData == null) yield return null;
        itemInventory = SaveDataManager.singleton.saveData.itemInventory;
    }
}
