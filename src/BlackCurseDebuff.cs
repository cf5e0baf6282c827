using UnityEngine;

public class BlackCurseDebuff : MonoBehaviour {
   // Start is called before the first frame update
   void Start() {
   }

   // Update is called once per frame
   void Update() {
   }

   /// <summary>
   /// Returns this object to the pool rather than destroying it.
   /// </summary>
   public void Despawn() {
      PoolBoss.Despawn(gameObject.transform);
   }
}
