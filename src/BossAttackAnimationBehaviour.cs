/*
 * Animator state hook that calls StartAttack on the parent BossBehaviour when the attack state
 * begins and StopAttack when it ends.
 */
using UnityEngine;

public class BossAttackAnimationBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        animator.GetComponentInParent<BossBehaviour>().StartAttack();     
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<BossBehaviour>().StopAttack();
    }
}
