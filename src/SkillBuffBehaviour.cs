/*
 * Buff or debuff area that lasts 2.5 s after each enable. Every minion entering it is classified
 * by tag as an opponent or an ally of the caster, and every effect whose multiplier is above zero
 * is applied to it, so one skill can mix buffs and debuffs on either side. SetTag and
 * SetupProperties must be called before minions enter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBuffBehaviour : MonoBehaviour
{

    private SkillN skill;
    public void SetTag(string _tag)
    {
        tag = _tag;
    }

    public void SetupProperties(SkillN _skill)
    {
        skill = _skill;
    }

    public void OnTriggerEnter(Collider other)
    {
        // The minion component is looked up on the collider or its parents, and colliders without
        // one are ignored.
        MinionBehaviourN validTarget = other.GetComponentInParent<MinionBehaviourN>();

        if(validTarget == null)
        {
            return;
        }

        // With a skill tag other than the two shown, both stay empty.
        string opponentTag = string.Empty;
        string casterTag = string.Empty;
        if (tag == "AllySkill")
        {
            opponentTag = "EnemyMinion";
            casterTag = "AllyMinion";
        }
        else if (tag == "EnemySkill")
        {
            opponentTag = "AllyMinion";
            casterTag = "EnemyMinion";
        }

        if (other.tag == opponentTag)
        {
            if (skill.debuffEnemyAttackMult > 0)
            {
                validTarget.TweakAttackDamage(skill.GetCurrentDebuffEnemyAttack(), skill.buffDuration);
            }

            if (skill.debuffEnemySpeedMult > 0)
            {
                validTarget.Slowed(skill.GetCurrentDebuffEnemySpeed(), skill.buffDuration);
            }

            if (skill.debuffEnemyAmplifyDamageMult > 0)
            {
                validTarget.AmplifyDamageReceived(skill.GetCurrentDebuffEnemyAmplifyDamage(), skill.buffDuration);
            }

            if (skill.debuffEnemyLifetimeMult > 0)
            {
                validTarget.SetLifetimeTillMultiplier(skill.GetCurrentDebuffEnemyLifetime());
            }

            if (skill.buffEnemyAttackMult > 0)
            {
                validTarget.TweakAttackDamage(skill.GetCurrentBuffEnemyAttack(), skill.buffDuration);
            }

            if (skill.buffEnemyHealthMult > 0)
            {
                validTarget.Heal(skill.GetCurrentBuffEnemyHealth());
            }

            if (skill.buffEnemyLifetimeMult > 0)
            {
                validTarget.SetLifetimeTillMultiplier(skill.GetCurrentBuffEnemyLifetime());
            }

            if (skill.buffEnemySpeedMult > 0)
            {
                validTarget.Hasted(skill.GetCurrentBuffEnemySpeed(), skill.buffDuration);
            }
        }
        else if (other.tag == casterTag)
        {
            if (skill.buffAllyAttackMult > 0)
            {
                validTarget.TweakAttackDamage(skill.GetCurrentBuffAllyAttack(), skill.buffDuration);
            }

            if (skill.buffAllyHealthMult > 0)
            {
                validTarget.Heal(skill.GetCurrentBuffAllyHealth());
            }

            if (skill.buffAllyLifetimeMult > 0)
            {
                validTarget.SetLifetimeTillMultiplier(skill.GetCurrentBuffAllyLifetime());
            }

            if (skill.buffAllySpeedMult > 0)
            {
                Debug.Log("wtf");
                validTarget.Hasted(skill.GetCurrentBuffAllySpeed(), skill.buffDuration);
            }

            if (skill.debuffAllyAttackMult > 0)
            {
                validTarget.TweakAttackDamage(skill.GetCurrentDebuffAllyAttack(), skill.buffDuration);
            }

            if (skill.debuffAllySpeedMult > 0)
            {
                validTarget.Slowed(skill.GetCurrentDebuffAllySpeed(), skill.buffDuration);
            }

            if (skill.debuffAllyAmplifyDamageMult > 0)
            {
                validTarget.AmplifyDamageReceived(skill.GetCurrentDebuffAllyAmplifyDamage(), skill.buffDuration);
            }

            if (skill.debuffAllyLifetimeMult > 0)
            {
                validTarget.SetLifetimeTillMultiplier(skill.GetCurrentDebuffAllyLifetime());
            }
        }
    }

    private void OnEnable()
    {
        StartCoroutine(Expired());
    }

    /// <summary>
    /// Disables the object 2.5 s after enabling. Re-enabling starts a new timer.
    /// </summary>
    private IEnumerator Expired()
    {
        yield return new WaitForSeconds(2.5f);
        gameObject.SetActive(false);
    }
}
