/*
 * Shows or hides each summoner model under this object, inactive ones included, according to
 * whether the summoner database reports that summoner's level above zero.
 */
using UnityEngine;

public class ActivateMySummoners : MonoBehaviour
{
  public void CheckSummonerModelInThroneRoom()
  {
    var summonerIds = GetComponentsInChildren<SummonerIdMark>(true);
    for (int i = 0; i < summonerIds.Length; i++)
    {
      if (SummonerDatabaseN.instance.GetSummonerWithId(summonerIds[i].summonerId).level > 0) //player owns a summoner
      {
        summonerIds[i].gameObject.SetActive(true); //show model
      }
      else
      {
        summonerIds[i].gameObject.SetActive(false); //hide model
      }
    }
  }
}
