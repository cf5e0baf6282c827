using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen's currency bar. Each Update* adds its amount (negative to spend) to the total in
/// the save and shows the new total; 0 only refreshes the text. Saving is left to the caller.
/// </summary>
public class HomeDisplayUI : MonoBehaviour
{
    public static HomeDisplayUI Singleton { get; private set; }

    [SerializeField] Text goldText;
    [SerializeField] Text soulText;
    [SerializeField] Text diamondText;

    private void Awake()
    {
        Singleton = this;
    }

    private void Start()
    {
        UpdateGold(0);
        UpdateSoul(0);
        UpdateDiamond(0);
    }

    public void UpdateGold(int _amount)
    {
        SaveDataManager.singleton.saveData.totalGold += _amount;
        goldText.text = SaveDataManager.singleton.saveData.totalGold.ToString();
    }

    public void UpdateSoul(int _amount)
    {
        SaveDataManager.singleton.saveData.totalSoul += _amount;
        soulText.text = SaveDataManager.singleton.saveData.totalSoul.ToString();
    }

    public void UpdateDiamond(int _amount)
    {
        SaveDataManager.singleton.saveData.totalDiamond += _amount;
        diamondText.text = SaveDataManager.singleton.saveData.totalDiamond.ToString();
    }
}
