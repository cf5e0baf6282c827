/*
 * Two serializable data holders that Unity shows in the inspector: one groups a support summoner
 * with three minion prefabs, their data and a pool per minion; the other groups charge tap counts
 * with fill bar, effects, multiplier texts and animators.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SupporterDetail
{
    public SummonerN supportSummoner;

    public GameObject minion1Prefab;
    public GameObject minion2Prefab;
    public GameObject minion3Prefab;

    public MinionN summonerMinion1;
    public MinionN summonerMinion2;
    public MinionN summonerMinion3;

    /// <summary>
    /// Each pool list starts empty, not null, so entries can be added at once.
    /// </summary>
    public List<MinionBehaviourN> minion1Pooled = new List<MinionBehaviourN>();
    public List<MinionBehaviourN> minion2Pooled = new List<MinionBehaviourN>();
    public List<MinionBehaviourN> minion3Pooled = new List<MinionBehaviourN>();
}

[System.Serializable]
public class SupportCharge
{
    public string chargeLevelName;

    public float currentTap;
    public float chargeNeededTap;

    public Image supportUpgradeLevelFillBar;

    public GameObject[] skillEffect1;
    public GameObject[] skillEffect2;

    public Text[] multiplier;
    public Animator[] skillAnimator;
}
