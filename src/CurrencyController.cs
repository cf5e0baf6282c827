/*
 * Writes the currency counts, player level and experience into UI texts and an experience bar,
 * once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyController : MonoBehaviour
{
    private int GoldCurrency;
    private int DiamondCurrency;
    private int EnergyCurrency;
    private int SoulPointCurrency;
    private int MaxEnergyCurrency;

    private int playerLevel;
    public float currentEXP;
    public float nextEXP;

    public Text GoldValue;
    public Text DiamondValue;
    public Text EnergyValue;
    public Text SoulPointValuel;
    public Text playerLevelValue;
    public Text expValue;
    public Text playerName;
    public Image expValueBar;

    private void Start()
    {
        Init();
    }

    private void Update()
    {
    }

    private void Init()
    {
        GoldValue.text = GoldCurrency.ToString();
        DiamondValue.text = DiamondCurrency.ToString();
        EnergyValue.text = EnergyCurrency.ToString() + " / " + MaxEnergyCurrency.ToString();
        SoulPointValuel.text = SoulPointCurrency.ToString();
        LevelCheck();
    }

    /// <summary>
    /// Handles at most one level-up per call. With 150 of 100 experience, the level rises by one,
    /// 50 remains and the bar fills to 0.5; with 250 of 100, 150 would still be shown.
    /// </summary>
    private void LevelCheck()
    {
        if (currentEXP >= nextEXP)
        {
            playerLevel++;
            currentEXP = currentEXP - nextEXP;
        }
        playerLevelValue.text = "Level " + playerLevel.ToString();
        expValue.text = currentEXP.ToString() + "/" + nextEXP.ToString();
        expValueBar.fillAmount = currentEXP / nextEXP;
    }
}
