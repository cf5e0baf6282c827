/*
 * Shows a block's strength as up to three shield layers and hides the block when the strength is
 * worn down. SetupBlock sets the starting count, and each BlockDamage call takes one point off it.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    #region Global Fields

    [SerializeField]
    GameObject[] shield;

    private int blockInstance;

    #endregion Global Fields

    #region General Methods

    /// <summary>
    /// A count of 3 shows one layer, 6 shows two, and any other value shows all three, so shield
    /// must hold at least three entries.
    /// </summary>
    public void SetupBlock(int _blockInstance)
    {
        blockInstance = _blockInstance;
        if (blockInstance == 3)
        {
            shield[0].SetActive(true);
            shield[1].SetActive(false);
            shield[2].SetActive(false);
        }
        else if (blockInstance == 6)
        {
            shield[0].SetActive(true);
            shield[1].SetActive(true);
            shield[2].SetActive(false);
        }
        else
        {
            shield[0].SetActive(true);
            shield[1].SetActive(true);
            shield[2].SetActive(true);
        }
    }

    /// <summary>
    /// Layers drop only when the count lands exactly on 6, 3 or 0. For example, starting from 9,
    /// the third hit hides the third layer and the ninth deactivates the block.
    /// </summary>
    public void BlockDamage()
    {
        blockInstance--;
        if (blockInstance == 6)
        {
            shield[2].SetActive(false);
        }
        else if (blockInstance == 3)
        {
            shield[1].SetActive(false);
        }
        else if (blockInstance == 0)
        {
            shield[0].SetActive(false);
            DestroyMe();
        }
    }

    void DestroyMe()
    {
        gameObject.SetActive(false);
    }

    #endregion General Methods
}
