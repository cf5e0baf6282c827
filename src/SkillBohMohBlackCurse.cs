/*
 * Applies a boss debuff for the skill's buffDuration, then removes it and despawns. EffectStart
 * sets the Boss-tagged object's damageMultiplier to currentBuffBossDamageReceive, and EffectEnd
 * sets it back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBohMohBlackCurse : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();
   }

   // Update is called once per frame
   void Update() {
      if (!behaviour.skillCasted) return;

      behaviour.ApplySkillEffect();
      StartCoroutine(IEnSkillEffectExpired());

      // Clearing the flag keeps the next Update from applying the effect again and starting a
      // second expiry timer.
      behaviour.skillCasted = false;
   }

   private IEnumerator IEnSkillEffectExpired() {
      yield return new WaitForSeconds(behaviour.skill.buffDuration);

      behaviour.RemoveSkillEffect();

      behaviour.skillCasted = false;
      behaviour.Despawn();
   }

   public void EffectStart() {
      GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>().damageMultiplier =
         behaviour.skill.currentBuffBossDamageReceive;
   }

   public void EffectEnd() {
      GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>().damageMultiplier = 0;
   }
}
