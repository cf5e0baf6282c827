/*
 * A one-shot splash that damages opposing minion bodies inside its sphere, using the damage and
 * radius from SetProperties. On each enable the collider is live for only 0.1 seconds and the
 * object deactivates itself after 1 second, so a body is hit once per entry during that window.
 */
using UnityEngine;

public class SplashObjectN : MonoBehaviour
{
    #region Serializable Fields

    [SerializeField]
    private SphereCollider myCollider;

    #endregion

    #region Global Fields

    private float damage;
    #endregion Global Fields

    #region Behaviour Methods

    private void OnEnable()
    {
        myCollider.enabled = true;
        Invoke("DisableSphere", .1f);
        Invoke("DestroyMe", 1f);
    }

    void DisableSphere()
    {
        myCollider.enabled = false;
    }

    private void DestroyMe()
    {
        gameObject.SetActive(false);
    }

    public void SetProperties(float _damage, float _radius)
    {
        damage = _damage;
        myCollider.radius = _radius;
    }

   

    private void OnTriggerEnter(Collider other)
    {
        if (gameObject.tag == "AllyProjectile")
        {
            // This object's tag picks the opposing side. Bodies with a SplashHitN on themselves or
            // on a parent are skipped.
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null && other.GetComponentInParent<SplashHitN>() == null)
            {
                other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
                
            }
        }
        else if (gameObject.tag == "EnemyProjectile")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null && other.GetComponentInParent<SplashHitN>() == null)
            {
                other.GetComponentInParent<MinionBehaviourN>().Damaged(damage);
            }
        }
    }
    #endregion
}
