/*
 * Flies a reward icon across the UI to the counter for its type, then reports the amount and
 * despawns. Activate stores the amount and asks RewardManager for the target position. Update then
 * steps the icon toward it until it is close, shows the matching reward text, plays a sound and
 * returns the icon to its pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardObject : UIPoolObject
{
    private enum RewardType {Gold, Soul, Diamond}
    [SerializeField] private RewardType type;
    [SerializeField] private float speed = 10f;

    private int amount;
    private Vector2 target;

    private bool startMove;
    private bool isPurchase;

    private float disDistance;

    private void Start()
    {
        disDistance = 10f;
    }

    private void Update()
    {
        if (!startMove)
            return;

        // The step uses a unit direction, so speed is in anchored units per second. At speed 10
        // and a 0.02 s frame the icon moves 0.2 units.
        rectTransform.anchoredPosition += (target - rectTransform.anchoredPosition).normalized * speed * Time.deltaTime;

        // Arrival uses the 10-unit radius set in Start.
        if (Vector2.Distance(rectTransform.anchoredPosition, target) <= disDistance)
        {
            switch (type)
            {
                case RewardType.Gold:
                    RewardManager.singleton.SpawnRewardGoldText(amount, isPurchase);
                    RewardManager.singleton.PlayResourceGetSound(0);
                    break;
                case RewardType.Soul:
                    RewardManager.singleton.SpawnRewardSoulText(amount, isPurchase);
                    // Soul and Diamond share sound index 1; Gold uses 0.
                    RewardManager.singleton.PlayResourceGetSound(1);
                    break;
                case RewardType.Diamond:
                    RewardManager.singleton.SpawnRewardDiamondText(amount, isPurchase);
                    RewardManager.singleton.PlayResourceGetSound(1);
                    break;
            }
            Despawn();
        }
    }

    public void Activate(int _amount, bool _isPurchase = false)
    {
        amount = _amount;
        isPurchase = _isPurchase;
        switch (type)
        {
            case RewardType.Gold:
                target = RewardManager.singleton.GetGoldPos();
                break;
            case RewardType.Soul:
                target = RewardManager.singleton.GetSoulPos();
                break;
            case RewardType.Diamond:
                target = RewardManager.singleton.GetDiamondPos();
                break;
        }

        startMove = true;
    }
}
