/*
 * Holds a summoner id string as a component on a GameObject.
 */
using System;
using UnityEngine;

public class SummonerIdMark : MonoBehaviour
{
    public String summonerId;
}
