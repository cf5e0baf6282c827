/*
 * Keeps the event boss settings in a scene-wide singleton. The first instance to wake registers
 * itself and, if it sits at the hierarchy root, is carried across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;


public class EventDatabase : MonoBehaviour
{
    [SerializeField]
    public EventBossData[] eventBoss;

    public static EventDatabase instance { get; private set; }
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }

}

[System.Serializable]
public class EventBossData
{
    public string eventName;
    public string bossName;
    public bool undead;
    public float health;
    public SpawnMinionProperties spawnMinionProperties;

    [Header("Shoot Projectile")]
    public float projectileDamage;
    public float shootProjectileInterval;
    public float shootCountTillBurstChance;

    [Header("Burst Aoe")]
    public float burstAoeInterval;
    public float burstAoeDamage;
    public string[] prefabName;
    /// <summary>
    /// Starts as six zeros; values saved in the inspector replace this array.
    /// </summary>
    public float[] burstProjectileChances = new float[6];
}
