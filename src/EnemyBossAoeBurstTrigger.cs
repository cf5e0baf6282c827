/*
 * Passes allied minions entering or leaving this trigger to the owning boss's burst AoE list. Only
 * colliders tagged AllyMinion that carry a MinionBodyTriggerN count, so a minion's other colliders
 * without that component are ignored.
 */
using UnityEngine;

public class EnemyBossAoeBurstTrigger : MonoBehaviour
{
    [SerializeField]
    private EnemyBossBehaviour owner = default;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
        {
            owner.AddNewEnemyToBurstAoeTrigger(other.GetComponentInParent<MinionBehaviourN>());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
        {
            owner.RemoveEnemyFromBurstAoeTrigger(other.GetComponentInParent<MinionBehaviourN>());
        }
    }
}
