/*
 * Pairs a throne summoner's model object with its summoner id and unlock state.
 */
using UnityEngine;

[System.Serializable]
public class ThroneSummoner
{
    public GameObject modelObj = null;
    public bool unlocked { get; set; } = false;
    public int summonerId = 0;
}
