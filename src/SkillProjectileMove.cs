/*
 * Settles a projectile skill's hit on trigger contact. A Boss-tagged collider takes
 * currentBaseDamage through TakeDamage, an Enemy-tagged one through ReceiveDamage, and an OutOfMap
 * collider only ends the flight. Each of these cases stops movement, clears the cast flag and
 * despawns, and only the boss case passes true to Despawn.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SkillProjectileMove : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;

   bool             targetIsBoss;
   MinionBehaviour  targetMinion;
   BossBehaviour    targetBoss;


   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();
   }


   private void OnTriggerEnter(Collider collider) {
      // The boss is checked first, so each contact runs at most one branch. Colliders with other
      // tags are ignored and leave the projectile moving.
      if (collider.CompareTag("Boss")) {
         collider.GetComponent<BossBehaviour>().TakeDamage(behaviour.skill.currentBaseDamage);
         behaviour.isMoving    = false;
         behaviour.skillCasted = false;
         behaviour.Despawn(true);
      }
      else if (collider.CompareTag("Enemy")) {
         collider.GetComponent<MinionBehaviour>().ReceiveDamage(behaviour.skill.currentBaseDamage);
         behaviour.isMoving    = false;
         behaviour.skillCasted = false;
         behaviour.Despawn(false);
      }
      else if (collider.CompareTag("OutOfMap")) {
         behaviour.isMoving    = false;
         behaviour.skillCasted = false;
         behaviour.Despawn(false);
      }
   }


   /// <summary>
   /// Uses targetIsBoss, targetBoss and targetMinion, none of which is set in this class, so a call
   /// does nothing.
   /// </summary>
   public void DamageTarget() {
      if (targetIsBoss) { if (targetBoss != null) targetBoss.TakeDamage(behaviour.skill.currentBaseDamage); }
      else if (targetMinion != null) targetMinion.ReceiveDamage(behaviour.skill.currentBaseDamage);
   }
}
