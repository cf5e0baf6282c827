/*
 * Keeps an inspector-set array of SkillNEW entries, hides each entry's GameObject in Start and
 * returns entries by array index. An index outside 0 to Length−1 throws IndexOutOfRangeException.
 */
using UnityEngine;

public class SummonerSkillHolder : MonoBehaviour {
   //----------------------------------
   //            Inspector
   //----------------------------------
   [SerializeField] private SkillNEW[] summonerSkills;

   //----------------------------------
   //            Monobehaviour
   //----------------------------------
   void Start() {
      for (int i = 0; i < summonerSkills.Length; i++) {
         summonerSkills[i].gameObject.SetActive(false);
      }
   }

   //----------------------------------
   //              Getter
   //----------------------------------
   public SkillNEW GetSummonerSkillProperties(int _index) {
      return summonerSkills[_index];
   }
}
