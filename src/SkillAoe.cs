/*
 * Runs a one-shot area hit for the skill whose SummonerSkillBehaviour sits on the same object.
 * When a cast is flagged, the next Update starts two timers and clears the flag. The collider
 * turns on after damageDelay, and each Enemy-tagged object that enters it takes the skill's base
 * damage once. After 1.5 seconds the object resets itself and despawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAoe : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;
   private List<GameObject> hittedTarget;

   [SerializeField] private float damageDelay = 0.25f;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();

      hittedTarget = new List<GameObject>();

      // The collider starts off, so nothing can be hit until IEnDamageStart enables it.
      GetComponent<Collider>().enabled = false;
   }

   // Update is called once per frame
   void Update() {
      if (!behaviour.skillCasted) return;

      StartCoroutine(IEnDamageStart());
      StartCoroutine(IEnWaitAndDespawn());

      behaviour.skillCasted = false;
   }

   private void OnTriggerEnter(Collider collider) {
      // The hit list stops a collider that leaves and re-enters from taking damage twice in one
      // cast.
      if (collider.tag == "Enemy" && !hittedTarget.Contains(collider.gameObject)) {
         hittedTarget.Add(collider.gameObject);
         collider.GetComponent<MinionBehaviour>().ReceiveDamage(behaviour.skill.currentBaseDamage);
      }
   }

   private IEnumerator IEnWaitAndDespawn() {
      yield return new WaitForSeconds(1.5f);

      // Awake sets this state only once, so it is reset here and a later cast on the same object
      // starts clean.
      hittedTarget.Clear();
      GetComponent<Collider>().enabled = false;

      behaviour.Despawn();
   }

   private IEnumerator IEnDamageStart() {
      yield return new WaitForSeconds(damageDelay);

      GetComponent<Collider>().enabled = true;
   }
}
