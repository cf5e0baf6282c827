/*
 * Animator state hook shared by several shooters. On entry it picks, in this order, a parent
 * SubSummonerBehaviour, then a parent BossBehaviour, and otherwise fires MinionSpawner's
 * projectile.
 */
using UnityEngine;

public class PlayerAttackAnimationBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SubSummonerBehaviour subSummoner = animator.GetComponentInParent<SubSummonerBehaviour>();
        BossBehaviour boss = animator.GetComponentInParent<BossBehaviour>();
        if (subSummoner != null)
        {
            subSummoner.StartAttack();
        }
        else if (boss != null)
        {
            boss.StartAttack();
        }
        else
        {
            MinionSpawner.singleton.ShootProjectile();
        }
    }

    /// <summary>
    /// Only a boss gets a stop call on exit; a summoner or the spawner gets none.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BossBehaviour boss = animator.GetComponentInParent<BossBehaviour>();
        if (boss != null)
        {
            boss.StopAttack();
        }
    }
}
