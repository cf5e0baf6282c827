/*
 * Forwards ally minions entering or leaving this sphere trigger to the owning sub-boss. Only
 * colliders tagged AllyMinion that carry a MinionBodyTriggerN count, and the minion itself is
 * found on a parent object.
 */
using UnityEngine;

public class EnemySubBossAttackRangeTrigger : MonoBehaviour
{
    [SerializeField] private SphereCollider mySphereCollider;
    [SerializeField] private EnemySubBossBehaviour owner;

    public void SetRadius(float _viewRange)
    {
        mySphereCollider.radius = _viewRange;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
        {
            owner.AddNewEnemy(other.GetComponentInParent<MinionBehaviourN>());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
        {
            owner.RemoveDeadEnemy(other.GetComponentInParent<MinionBehaviourN>());
        }
    }
}
