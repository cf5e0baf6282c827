/*
 * Holds serialized particle systems and a move speed plus private summoner fields, while both
 * Unity callbacks are empty.
 */
using UnityEngine;

public class ReturnSupportSoul : MonoBehaviour
{
    [SerializeField] private ParticleSystem[] particles;
    [SerializeField] private float movespeed;

    private float returnSupportChargeValue;
    private SummonerBehaviourN summoner;
    private Vector3 summonerPosition;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
