/*
 * A temporary shield component on a unit that absorbs damage and shows a visual spawned from a
 * prefab. The component and its visual are destroyed when either the countdown or the health runs
 * out.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    #region Serializable Fields

    [SerializeField]
    private GameObject shieldPrefab;

    #endregion

    #region Global Fields

    private GameObject shield;
    
    private float health;
    private float duration;
    private float timer;

    #endregion Global Fields

    #region Behaviour Methods

    void Update()
    {
        // The countdown runs only while timer is positive, so a Setup with zero duration keeps the
        // shield until its health is spent.
        if(timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                if (shield != null)
                {
                    Destroy(shield);
                }
                Destroy(this);
            }
        }
    }

    public void Damaged(float _damage)
    {
        // Damage beyond the remaining health is neither carried over nor returned.
        health -= _damage;
        if (health <= 0)
        {
            if (shield != null)
            {
                Destroy(shield);
            }
            Destroy(this);
        }
    }

    public void Setup(GameObject _prefab, float _duration, float _health)
    {
        shieldPrefab = _prefab;
        duration = _duration;
        health = _health;
        timer = duration;
        // A repeated Setup refreshes health and time but keeps the existing visual rather than
        // spawning a second one.
        if (shield == null)
        {
            shield = Instantiate(shieldPrefab);
            shield.transform.parent = transform;
            shield.transform.position = transform.position;
            shield.transform.localScale = Vector3.one;
            shield.SetActive(true);
        }
    }

    public float GetHealth()
    {
        return health;
    }

    #endregion Behaviour Methods
}
