/*
 * A pooled soul that flies to the summoner. On touching it, the soul restores mana, health or
 * support charge, then deactivates itself so the pool can hand it out again. Setup or SetupSupport
 * decide what it carries, and Update steers it each frame toward the summoner position.
 */
using UnityEngine;

public class ReturnSoul : MonoBehaviour
{
    #region Serializable Fields

    [SerializeField]
    ParticleSystem[] particles;
    [SerializeField]
    private float movespeed;

    #endregion

    #region Global Fields

    private bool returnByPercentage = true;
    private float returnManaPercentage;
    private float returnHealthPercentage;
    private float returnManaValue;
    private float returnHealthValue;

    private SummonerBehaviourN summoner;
    private Vector3 summonerPosition;

    private float returnSupportChargeValue;

    #endregion

    #region Behaviour Methods

    private void OnEnable()
    {
        // The summoner and its position are looked up only on the first enable, so later flights
        // aim at that same point even if the summoner moves. An object tagged Summoner must exist
        // by then.
        if (summoner == null)
        {
            summoner = GameObject.FindGameObjectWithTag("Summoner").GetComponent<SummonerBehaviourN>();
            summonerPosition = summoner.transform.position;
        }
        
    }

    void Update()
    {
        transform.LookAt(summonerPosition);
        // Turning with LookAt and then moving along forward gives straight flight at movespeed
        // units per second.
        transform.position += transform.forward * movespeed * Time.deltaTime;
    }

    /// <summary>
    /// With _byValue true, _mana and _health are flat amounts; otherwise they are percentages. For
    /// example, Setup(color, false, 10, 0) carries a mana percentage of 10 and no health, and it
    /// also clears any support charge.
    /// </summary>
    public void Setup(Color _color, bool _byValue, float _mana, float _health)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startColor = _color;
        }
        // Values left from an earlier use of this pooled soul are cleared before the chosen mode is
        // written.
        returnByPercentage = !_byValue;
        returnManaValue = 0;
        returnHealthValue = 0;
        returnManaPercentage = 0;
        returnHealthPercentage = 0;
        returnSupportChargeValue = 0;
        if (_byValue)
        {
            returnManaValue = _mana;
            returnHealthValue = _health;
        }
        else
        {
            returnManaPercentage = _mana;
            returnHealthPercentage = _health;
        }
    }

    /// <summary>
    /// Zeroes the flat values and the percentages, so only the support charge is restored.
    /// </summary>
    public void SetupSupport(Color _color, float _supportChargeValue)
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startColor = _color;
        }

        returnSupportChargeValue = _supportChargeValue;
        returnManaValue = 0;
        returnHealthValue = 0;
        returnManaPercentage = 0;
        returnHealthPercentage = 0;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Summoner"))
        {
            // A restore is skipped when both its amounts are zero. Otherwise the flat amount and
            // the percentage are passed together in one call.
            if (returnManaValue > 0 || returnManaPercentage > 0)
            {
                summoner.RestoreMana(returnManaValue, returnManaPercentage);
            }
            if (returnHealthValue > 0 || returnHealthPercentage > 0)
            {
                summoner.RestoreHealth(returnHealthValue, returnHealthPercentage);
            }
            if (returnSupportChargeValue > 0)
            {
                summoner.RestoreSupportCharge(returnSupportChargeValue);
            }
            // Deactivating returns the soul to the pool, which treats inactive souls as free.
            gameObject.SetActive(false);
        }
    }
    #endregion
}
