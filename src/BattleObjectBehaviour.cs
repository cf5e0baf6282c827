using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared base for fighters: holds base and current stats, applies damage, healing and damage over
/// time, and undoes each timed stat change after its duration.
/// </summary>
public abstract class BattleObjectBehaviour<T> : MonoBehaviour
{
    //To keep minion stats change inside one function
    public float baseHealth;
    public float baseMovespeed, baseAttackspeed;
    public float baseDamage;
    protected float currentHealth;
    protected float currentMovespeed, currentAttackspeed;
    protected float currentDamage;

    //Dps damage
    protected float currentDpsDamage, currentDpsDuration, currentDpsTimer;
    
    //Weaken damage
    protected float currentWeakenMultiplier = 1;

    //Coroutine delayer
    protected Coroutine tweakMovespeedCorou, tweakAttackRecoverCorou, tweakAmplifyDamageCorou;

    protected bool IsDead { get; set; }

    /// <summary>
    /// Retrieve all properties from correct prefab and PlayerPref.
    /// </summary>
    public abstract void SetupProperties(T propertyClass);

    /// <summary>
    /// Change minion's health.
    /// </summary>
    public virtual void Heal(float healAmount)
    {
        // Healing never goes above baseHealth; a negative amount can lower health but never below
        // 0 and never calls Dead.
        currentHealth = Mathf.Clamp(currentHealth + healAmount, 0, baseHealth);
    }

    /// <summary>
    /// Change minion's health.
    /// </summary>
    public virtual void Damaged(float damageAmount)
    {
        // Incoming damage is scaled by the weaken multiplier first, e.g. 10 damage at 1.5 takes 15
        // health; the clamp keeps health between 0 and baseHealth.
        currentHealth = Mathf.Clamp(currentHealth - damageAmount * currentWeakenMultiplier, 0, baseHealth);

        // The clamp makes exactly 0 reachable, so this runs for every hit that lands at or below
        // zero health, including hits after death.
        if (currentHealth == 0)
        {
            Dead();
        }
    }

    /// <summary>
    /// Receive amount per duration after damaged.
    /// </summary>
    public virtual void ReceiveDamagePerSecond(float damageAmount, float duration)
    {
        //Create new; to not compete with existing dps
        if (currentDpsDuration == 0)
        {
            // A duration of 0 marks no damage over time running, so only this branch starts the
            // coroutine; a duration of 0 passed in will start it again next time.
            currentDpsDamage = damageAmount;
            currentDpsDuration = duration;
            currentDpsTimer = 0;
            StartCoroutine(WaitForRecoverDps());

        }
        //Remove existed, create new
        else
        {
            // A coroutine is already ticking, so only its values are replaced and the countdown
            // restarts; the newest effect wins instead of stacking.
            currentDpsDamage = damageAmount;
            currentDpsDuration = duration;
            currentDpsTimer = 0;
        }
    }
    
    /// <summary>
    /// Minion become slower (in %).
    /// </summary>
    public virtual void TweakMoveSpeed(float multiplierOfBase, float duration)
    {
        // Both speeds are set from base values, so a new change replaces an older one instead of
        // multiplying it; 0.5 halves both.
        currentMovespeed = baseMovespeed * multiplierOfBase;
        currentAttackspeed = baseAttackspeed * multiplierOfBase;

        if(tweakMovespeedCorou != null)
        {
            // The old restore is stopped, so an earlier timer cannot reset stats while the newer
            // change is running.
            StopCoroutine(tweakMovespeedCorou);
        }
        tweakMovespeedCorou = StartCoroutine(WaitForRecoverSpeed(duration));
    }

    /// <summary>
    /// Minion attack less effective / more effective (in %).
    /// </summary>
    public virtual void TweakAttackDamage(float multiplierOfBase, float duration)
    {
        currentDamage = baseDamage * multiplierOfBase;

        if (tweakAttackRecoverCorou != null)
        {
            StopCoroutine(tweakAttackRecoverCorou);
        }
        tweakAttackRecoverCorou = StartCoroutine(WaitForRecoverAttackDamage(duration));
    }

    /// <summary>
    /// Minion received damage more effective / less effective (in %).
    /// </summary>
    public virtual void TweakAmplifyDamage(float multiplier, float duration)
    {
        // Replaces rather than multiplies the multiplier; values above 1 increase damage taken,
        // below 1 reduce it.
        currentWeakenMultiplier = multiplier;

        if (tweakAmplifyDamageCorou != null)
        {
            StopCoroutine(tweakAmplifyDamageCorou);
        }
        tweakAmplifyDamageCorou = StartCoroutine(WaitForRecoverAmplifyDamage(duration));
    }

    /// <summary>
    /// Debuff character health to be Zero value.
    /// </summary>
    protected virtual void Dead()
    {
        IsDead = true;
    }

    /// <summary>
    /// Count the interval between dps damage.
    /// </summary>
    protected virtual IEnumerator WaitForRecoverDps()
    {
        //Recursion time count
        while (currentDpsTimer < currentDpsDuration)
        {
            // One tick per second, so a duration of 3 does three hits; the timer counts whole
            // seconds.
            yield return new WaitForSeconds(1);
            currentDpsTimer ++;

            Damaged(currentDpsDamage);

            // Ends the loop on death so a dead fighter takes no more ticks.
            if (IsDead)
                currentDpsTimer = currentDpsDuration;

            yield return null;
        }

        //Recover original
        currentDpsDamage = 0;
        // Setting the duration back to 0 lets the next call start a fresh coroutine.
        currentDpsDuration = 0;
        currentDpsTimer = 0;
    }

    /// <summary>
    /// Count the interval before recover speed.
    /// </summary>
    protected virtual IEnumerator WaitForRecoverSpeed(float duration)
    {
        yield return new WaitForSeconds(duration);

        // Restores base values even if another effect changed these stats in the meantime.
        currentMovespeed = baseMovespeed;
        currentAttackspeed = baseAttackspeed;
    }

    /// <summary>
    /// Count the interval before recover attack damage.
    /// </summary>
    protected virtual IEnumerator WaitForRecoverAttackDamage(float duration)
    {
        yield return new WaitForSeconds(duration);

        currentDamage = baseDamage;
    }

    /// <summary>
    /// Count the interval before recover amplify taken damage.
    /// </summary>
    protected virtual IEnumerator WaitForRecoverAmplifyDamage(float duration)
    {
        yield return new WaitForSeconds(duration);

        currentWeakenMultiplier = 1;
    }
}
