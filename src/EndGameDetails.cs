using UnityEngine;

/// <summary>
/// The battle's result, kept across the load into the win or lose scene. A new battle's details
/// replace the last one's.
/// </summary>
public class EndGameDetails : MonoBehaviour
{
    public static EndGameDetails instance;
    public static bool isEvent;

    public int accumulateDamage;
    public int accumulateDamageThreshold;
    public Sprite bossImage;
    public Sprite currencySprite;
    public int currencyId;
    public float goldDropMultiplier = 1f;
    public float hpRatio;
    public float usedTime;

    void Awake()
    {
        if (instance != null && instance != this) Destroy(instance.gameObject);
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>The hero's HP left at the end, as a share of the maximum (0 to 1).</summary>
    public void CalculateHPRate()
    {
        hpRatio = PlayerStat.instance.health / PlayerStat.instance.maxHealth;
    }
}
