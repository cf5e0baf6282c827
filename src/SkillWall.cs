/*
 * Damages enemies inside the wall's trigger in bursts for duration seconds. OnEnable sets
 * isDamaging to true, and a coroutine that restarts itself flips the flag every damageRate
 * seconds. With the default 0.1, damage is on from 0 to 0.1 s, off from 0.1 to 0.2 s, and so on.
 * The despawn timer stops damageRoutine, forces damage off and despawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillWall : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;
   private bool isDamaging;
   private Coroutine              damageRoutine;

   [SerializeField] private float damageRate = 0.1f;
   [SerializeField] private float duration = 3.5f;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();
   }

   private void OnEnable() {
      isDamaging = true;
   }

   // Update is called once per frame
   void Update() {
      if (!behaviour.skillCasted) return;

      damageRoutine = StartCoroutine(IEnDamageAndWait());
      StartCoroutine(IEnWaitAndDespawn());

      behaviour.skillCasted = false;
   }

   private void OnTriggerStay(Collider collider) {
      if (!isDamaging) return;

      // OnTriggerStay fires on every physics step while a collider overlaps, so enemies take
      // damage on each step of an "on" interval. Contains accepts any tag with "Enemy" in it, and
      // GetComponentInParent also looks at the collider's parent objects.
      if (collider.tag.Contains("Enemy")) {
         collider.GetComponentInParent<MinionBehaviour>()
                 .ReceiveDamage(behaviour.skill.currentBaseDamage);
      }
   }

   private IEnumerator IEnDamageAndWait() {
      yield return new WaitForSeconds(damageRate);

      isDamaging = !isDamaging;

      StartCoroutine(IEnDamageAndWait());
   }

   private IEnumerator IEnWaitAndDespawn() {
      yield return new WaitForSeconds(duration);

      StopCoroutine(damageRoutine);
      isDamaging = false;
      behaviour.Despawn();
   }
}
