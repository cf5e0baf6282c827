/*
 * Damages the Boss-tagged object by currentBaseDamage and, on the same frame, restores the
 * player's HP by currentRecoverHP through the PlayerStat singleton. It despawns 1 second later.
 * Clearing skillCasted limits each cast to one drain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillVampyLifeSteal : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();
   }

   // Update is called once per frame
   void Update() {
      if (!behaviour.skillCasted) return;

      GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>()
                .TakeDamage(behaviour.skill.currentBaseDamage);

      PlayerStat.instance.RestoreHP(behaviour.skill.currentRecoverHP);

      StartCoroutine(IEnWaitAndDespawn());

      behaviour.skillCasted = false;
   }

   private IEnumerator IEnWaitAndDespawn() {
      yield return new WaitForSeconds(1f);

      behaviour.Despawn();
   }
}
