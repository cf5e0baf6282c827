/*
 * Deals the skill's base damage once to each enemy that a moon beam's trigger touches during a
 * cast. A flagged cast starts a delay timer and a despawn timer. The collider switches on after
 * damageDelay (0.25 s by default), and at 1.5 seconds the hit list is emptied and the collider is
 * turned off before despawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillSakuraMoonBeam : MonoBehaviour {
   private SummonerSkillBehaviour behaviour;
   private List<GameObject>       hittedTarget;

   [SerializeField] private float damageDelay = 0.25f;

   void Awake() {
      behaviour = GetComponent<SummonerSkillBehaviour>();

      hittedTarget = new List<GameObject>();

      // The beam stays harmless until the delay passes, because enemies cannot trigger a disabled
      // collider.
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
      // The tag must equal "Enemy" exactly, and a GameObject already in hittedTarget is skipped,
      // which gives each target a single hit per cast.
      if (collider.tag == "Enemy" && !hittedTarget.Contains(collider.gameObject)) {
         hittedTarget.Add(collider.gameObject);
         collider.GetComponent<MinionBehaviour>().ReceiveDamage(behaviour.skill.currentBaseDamage);
      }
   }

   private IEnumerator IEnWaitAndDespawn() {
      yield return new WaitForSeconds(1.5f);

      hittedTarget.Clear();
      GetComponent<Collider>().enabled = false;

      behaviour.Despawn();
   }

   private IEnumerator IEnDamageStart() {
      yield return new WaitForSeconds(damageDelay);

      GetComponent<Collider>().enabled = true;
   }
}
