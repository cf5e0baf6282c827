/*
 * Persistent holder of the Christmas event points that decides whether the requirement is met. On
 * redeem it grants the reward through HomeUiManager, spends the requirement, raises it by
 * pointUpgrade and sends the new state to the server. Duplicate instances are destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChristmasEventData : MonoBehaviour
{
    public static ChristmasEventData instance;
    [SerializeField] private ChristmasEventDataN data;
    [SerializeField] private float pointUpgrade;
    [SerializeField] public int killAmount;
    [SerializeField] public bool bossDie; 
    private void Awake()
    {

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Adds to the total rather than replacing it; SetAllDataFromServer replaces it.
    /// </summary>
    public void SetAccumulatedPoint(float point)
    {
        data.accumulatedPoint += point;
    }
    public float GetAccumulatedPoint()
    {
        return data.accumulatedPoint;
    }
    public float GetPointRequired()
    {
        return data.pointRequired;
    }
    public void UpgradePoint()
    {
        data.pointRequired += pointUpgrade;
    }
    /// <summary>
    /// Also stores the result in redeemGift, true when points meet or exceed the requirement.
    /// </summary>
    public bool CheckRedeemable()
    {
        if (data.accumulatedPoint >= data.pointRequired)
        {
            data.redeemGift = true;
        }
        else
        {
            data.redeemGift = false;
        }
        return data.redeemGift;
    }
    public void RedeemGift()
    {
        HomeUiManager.instance.RedeemChristmas();

        // Example: 120 points at 100 required with an upgrade of 25 leave 20 points and 125
        // required.
        data.accumulatedPoint -= data.pointRequired;
        UpgradePoint();
        data.redeemGift = false;
        SQLManagerN.instance.SetChristmasEventCorou();
    }
    public void SetAllDataFromServer(float accumulatedPts, float requiredPts, bool redeem)
    {
        data.accumulatedPoint = accumulatedPts;
        data.pointRequired = requiredPts;
        data.redeemGift = redeem;
    }
}

[System.Serializable]
public class ChristmasEventDataN
{
    public float accumulatedPoint;
    public float pointRequired;
    public bool redeemGift;
}
