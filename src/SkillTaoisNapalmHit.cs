/*
 * Once per flagged cast, this deals the skill's currentBaseDamage at once to the object tagged
 * Boss and clears the flag. It then waits 1 second before despawning, which is shorter than the
 * 1.5 seconds the thunder bolt waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillTaoisNapalmHit : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();
   }

   // Update is called once per frame
   void Update() {
      if (!behaviour.skillCasted) return;

      GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>()
         .TakeDamage(behaviour.skill.currentBaseDamage);

      StartCoroutine(IEnWaitAndDespawn());

      behaviour.skillCasted = false;
   }

   private IEnumerator IEnWaitAndDespawn() {
      yield return new WaitForSeconds(1f);

      behaviour.Despawn();
   }
}
