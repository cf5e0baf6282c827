/*
 * On the frame a cast is flagged, this deals the skill's currentBaseDamage straight to the
 * Boss-tagged object and despawns 1.5 seconds later. Clearing skillCasted keeps it to one hit per
 * cast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillOverlordThunderBolt : MonoBehaviour {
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
      yield return new WaitForSeconds(1.5f);

      behaviour.Despawn();
   }
}
