/*
 * Heals same-side minions caught in a short pulse each time the aura is enabled. The collider
 * stays on for 0.25 seconds after enable, and each same-side minion body that enters during that
 * window receives Heal with healMult, once per entry.
 */
using UnityEngine;

public class HealingAura : MonoBehaviour
{
    #region Serializable Fields

    [SerializeField]
    private SphereCollider myCollider;

    #endregion

    #region Global Fields

    [SerializeField]
    private float healMult;

    #endregion Global Fields

    #region Behaviour Methods

    void Start()
    {
        // The parent's tag decides which side this aura heals.
        gameObject.tag = transform.parent.tag;
    }

    private void OnEnable()
    {
        myCollider.enabled = true;
        Invoke("DisableMyCollider", .25f);
    }

    private void DisableMyCollider()
    {
        myCollider.enabled = false;
    }

    public void Setup(float _healMult)
    {
        healMult = _healMult;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                other.GetComponentInParent<MinionBehaviourN>().Heal(healMult);
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                other.GetComponentInParent<MinionBehaviourN>().Heal(healMult);
            }
        }
    }

    #endregion
}
