/*
 * Buffs a target enemy's damage, attack speed and movement speed for the skill's buffDuration.
 * ApplyEffect and RemoveEffect pass the same three skill values to ApplyBuff and RemoveBuff, so a
 * removal undoes the matching apply. On a flagged cast, Update applies the effect, schedules
 * self-destruction and starts a timer that removes the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillOverlordCallOfDarkness : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();
   }

   // Update is called once per frame
   void Update() {
      if (!behaviour.skillCasted) return;

      behaviour.ApplySkillEffect();
      // The extra 0.1 seconds lets the removal timer, which waits exactly buffDuration, run before
      // the object is destroyed.
      behaviour.StartSelfDestroy(behaviour.skill.buffDuration + 0.1f);
      StartCoroutine(IEnWaitAndRemoveEffect());

      behaviour.skillCasted = false;
   }


   /// <summary>
   /// When the object is disabled while a target is set, it detaches from its parent, removes the
   /// buff and stops any pending removal timer.
   /// </summary>
   private void OnDisable() {
      if (behaviour.targetObject == null) return;

      transform.parent = null;
      RemoveEffect();

      StopAllCoroutines();
   }

   public void ApplyEffect() {
      behaviour.targetObject.GetComponent<EnemyBehaviour>().ApplyBuff(behaviour.skill.buffMinionDamage,
         behaviour.skill.buffMinionAttackSpeed,
         behaviour.skill.buffMinionMovementSpeed);
   }

   public void RemoveEffect() {
      if (behaviour.targetObject == null) return;

      behaviour.targetObject.GetComponent<EnemyBehaviour>().RemoveBuff(behaviour.skill.buffMinionDamage,
         behaviour.skill.buffMinionAttackSpeed,
         behaviour.skill.buffMinionMovementSpeed);
   }

   private IEnumerator IEnWaitAndRemoveEffect() {
      yield return new WaitForSeconds(behaviour.skill.buffDuration);

      behaviour.RemoveSkillEffect();
   }
}
