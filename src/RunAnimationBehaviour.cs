/*
 * Animator state hook that asks a parent MinionBehaviour, if there is one, to CheckAttack when a
 * run state begins.
 */
using UnityEngine;

public class RunAnimationBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MinionBehaviour agent = animator.GetComponentInParent<MinionBehaviour>();
        if(agent != null)
        {
            agent.CheckAttack(); 
        }               
    }
}
