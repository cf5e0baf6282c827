/*
 * Restores a target minion's lifetime by the skill's recoverMinionLifeTime. On a flagged cast,
 * Update applies the effect, schedules self-destruction after 2 seconds and clears the flag.
 * ApplyEffect performs the restore on behaviour.targetObject.
 */
using UnityEngine;

public class SkillTaoisLifeTalisman : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();
   }

   // Update is called once per frame
   void Update() {
      if (!behaviour.skillCasted) return;

      behaviour.ApplySkillEffect();
      behaviour.StartSelfDestroy(2f);

      behaviour.skillCasted = false;
   }

   public void ApplyEffect() {
      behaviour.targetObject.GetComponent<MinionBehaviour>()
               .RestoreLifeTime(behaviour.skill.recoverMinionLifeTime);
   }
}
