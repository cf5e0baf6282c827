/*
 * Shows Christmas event progress from ChristmasEventData as points over the requirement with a
 * fill bar. Once the points reach the requirement, the redeem button replaces the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChristmasEvent : MonoBehaviour
{
    [SerializeField] private GameObject fillingBarHolder;
    [SerializeField] private GameObject redeemButton;
    [SerializeField] private Text accumulatedPoint;
    [SerializeField] private Image accumulatedFillingBar;
    bool redeemAble;

    void Start()
    {
        
    }

    private void OnEnable()
    {
        accumulatedPoint.text = ChristmasEventData.instance.GetAccumulatedPoint().ToString()+ " / " + ChristmasEventData.instance.GetPointRequired().ToString();
        // Fill is a float ratio that Image clamps to 0..1, so 150 of 100 shows a full bar.
        accumulatedFillingBar.fillAmount = ChristmasEventData.instance.GetAccumulatedPoint() / ChristmasEventData.instance.GetPointRequired();
        redeemAble = ChristmasEventData.instance.CheckRedeemable();
        if (redeemAble)
        {
            redeemButton.SetActive(true);
            fillingBarHolder.SetActive(false);
        }
        else
        {
            redeemButton.SetActive(false);
            fillingBarHolder.SetActive(true);
        }
    }
    public void RedeemGift()
    {
        ChristmasEventData.instance.RedeemGift();
        // Checked again after redeeming because leftover points can still cover the raised
        // requirement: 250 points at 100 required with an upgrade of 50 leave 150 of 150, still
        // redeemable.
        redeemAble = ChristmasEventData.instance.CheckRedeemable();
        if (redeemAble)
        {
            redeemButton.SetActive(true);
            fillingBarHolder.SetActive(false);
        }
        else
        {
            redeemButton.SetActive(false);
            fillingBarHolder.SetActive(true);
        }
        accumulatedPoint.text = ChristmasEventData.instance.GetAccumulatedPoint().ToString() + " / " + ChristmasEventData.instance.GetPointRequired().ToString();
        accumulatedFillingBar.fillAmount = ChristmasEventData.instance.GetAccumulatedPoint() / ChristmasEventData.instance.GetPointRequired();

    }
}
