/*
 * Area skill effect, reused by enabling and disabling its object. Triggers collect opposing
 * minions into a target list. Impact damage hits that list once shortly after enabling, aoeDps
 * repeats every aoeDpsInterval, and slow, damage-over-time and amplify effects are reapplied each
 * second until duration runs out and the object disables itself. SetTag picks which side it hits,
 * SetOwner supplies the life-steal recipient, and SetupProperties fills the numbers, so all three
 * are needed before use.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillAoeBehaviour : MonoBehaviour
{
	[Header("Properties")]
	public GameObject impactEffect;
	public GameObject leftOverEffect;
	public float impactDamage = 0;
	public float aoeDps = 0;
	public float aoeDpsInterval;
	public float duration;

	[Header("Special EFfects")]
	public float slowAmount = 0;
	public float slowDuration = 0;
	public float dpsDamage = 0;
	public float dpsDuration = 0;
	public float amplifyDmgMult = 0;
	public float amplifyDmgDuration = 0;
	public float lifeStealAmount = 0;

	private IBattleObject owner;
	private float lifetime;

	private float aoeDpstimer;
	private float specialEffectsTimer;

	/// <summary>
	/// Opposing minions currently inside the trigger. It is cleared on disable so a reused object
	/// starts empty.
	/// </summary>
	private List<IBattleObject> targets = new List<IBattleObject>();

	/// <summary>
	/// Resets lifetime and the damage timer on every enable. Impact is invoked 0.05 s later so that
	/// targets registered by OnTriggerEnter in the meantime are hit.
	/// </summary>
	private void OnEnable()
	{
		impactEffect.SetActive(true);
		if (leftOverEffect != null)
		{
			leftOverEffect.SetActive(true);
		}
		lifetime = duration;
		aoeDpstimer = aoeDpsInterval;
		if (impactDamage > 0)
		{
			Invoke("ImpactDamageAllTargets", 0.05f);
		}
	}

	private void OnDisable()
	{
		if (leftOverEffect != null)
		{
			leftOverEffect.SetActive(false);
		}
		targets.Clear();
	}

	private void Update()
	{
		lifetime -= Time.deltaTime;
		if (lifetime <= 0)
		{
			Expired();
			return;
		}
		
		CheckAndRemoveDead();
		CheckAoeDpsTimer();
		CheckSpecialEffectsTimer();
	}

	private void Expired()
	{
		gameObject.SetActive(false);
	}

	private void CheckAndRemoveDead()
	{
		for(int q = 0; q < targets.Count; q++)
		{
			if(targets[q].IsDead())
			{
				targets.RemoveAt(q);
			}
		}
	}

	/// <summary>
	/// Life steal heals the owner once per target hit. With 3 targets and lifeStealAmount 20, the
	/// owner heals 60.
	/// </summary>
	private void ImpactDamageAllTargets()
	{
		for(int v = 0; v < targets.Count; v++)
		{
			targets[v].Damaged(impactDamage);

			if(lifeStealAmount > 0)
			{
				owner.Heal(lifeStealAmount);
			}
		}
	}

	/// <summary>
	/// Reapplies the special effects to everyone inside once per second of accumulated time.
	/// </summary>
	private void CheckSpecialEffectsTimer()
	{
		specialEffectsTimer += Time.deltaTime;
		if(specialEffectsTimer >= 1.0f)
		{
			SpecialEffectsToAllTargets();
			specialEffectsTimer = 0;
		}
	}

	private void SpecialEffectsToAllTargets()
	{
		for (int y = 0; y < targets.Count; y++)
		{
			if (slowDuration > 0)
			{
				targets[y].Slowed(slowAmount, slowDuration);
			}

			if (dpsDuration > 0)
			{
				targets[y].Activate_DPS_Instance(dpsDamage, dpsDuration);
			}

			if (amplifyDmgDuration > 0)
			{
				targets[y].AmplifyDamageReceived(amplifyDmgMult, amplifyDmgDuration);
			}
		}
	}

	/// <summary>
	/// Applies the effects immediately to a target entering the area, so it does not wait for the
	/// next one-second tick.
	/// </summary>
	private void SpecialEffects(IBattleObject _target)
	{
		if (slowDuration > 0)
		{
			_target.Slowed(slowAmount, slowDuration);
		}
		if (dpsDuration > 0)
		{
			_target.Activate_DPS_Instance(dpsDamage, dpsDuration);
		}
		if (amplifyDmgDuration > 0)
		{
			_target.AmplifyDamageReceived(amplifyDmgMult, amplifyDmgDuration);
		}
	}

	/// <summary>
	/// Skipped entirely when aoeDps is 0. Otherwise damage is dealt each time the countdown reaches
	/// zero, and the countdown is then reloaded.
	/// </summary>
	private void CheckAoeDpsTimer()
	{
		if(aoeDps > 0)
		{
			aoeDpstimer -= Time.deltaTime;
			if (aoeDpstimer <= 0)
			{
				AoeDpsDamageTargets();
				aoeDpstimer = aoeDpsInterval;
			}
		}
	}

	private void AoeDpsDamageTargets()
	{
		for(int f = 0; f < targets.Count; f++)
		{
			targets[f].Damaged(aoeDps);
		}
	}

	public void SetTag(string _tag)
    {
        tag = _tag;
    }

    public void SetOwner(IBattleObject _owner)
	{
		owner = _owner;
	}

	/// <summary>
	/// Damage-over-time and life steal are scaled from the impact damage. For example, an impact of
	/// 100 with dpsMult 0.2 gives dpsDamage 20.
	/// </summary>
	public void SetupProperties(SkillN _skill)
	{
		impactDamage = _skill.GetCurrentAoeDamage();
		duration = _skill.aoeDuration;
		aoeDps = _skill.GetCurrentAoeDpsDamage();
		aoeDpsInterval = _skill.aoeDpsInterval;
		slowAmount = _skill.slowAmount;
		slowDuration = _skill.slowDuration;
		dpsDamage = impactDamage * _skill.dpsMult;
		dpsDuration = _skill.dpsDuration;
		amplifyDmgMult = _skill.amplifyMult;
		amplifyDmgDuration = _skill.amplifyDuration;
		lifeStealAmount = impactDamage * _skill.lifeStealMult;
	}

    /// <summary>
    /// Only minion body triggers on the opposing side count: ally skills take EnemyMinion, enemy
    /// skills take AllyMinion. Any other own tag collects nothing.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
		if (tag == "AllySkill")
		{
			if (other.tag == "EnemyMinion")
			{
				if (other.GetComponent<MinionBodyTriggerN>() != null)
				{
					IBattleObject validTarget = other.GetComponentInParent<IBattleObject>();

					if (validTarget != null)
					{
						targets.Add(validTarget);
						SpecialEffects(validTarget);
					}
				}
			}
		}
		else if (tag == "EnemySkill")
		{
			if (other.tag == "AllyMinion")
			{
				if (other.GetComponent<MinionBodyTriggerN>() != null)
				{
					IBattleObject validTarget = other.GetComponentInParent<IBattleObject>();

					if (validTarget != null)
					{
						targets.Add(validTarget);
						SpecialEffects(validTarget);
					}
				}
			}
		}
	}

    /// <summary>
    /// Drops a minion body that leaves the area so it stops receiving damage and effects.
    /// </summary>
    private void OnTriggerExit(Collider other)
	{
		if (other.GetComponent<MinionBodyTriggerN>() != null)
		{
			if(targets.Contains(other.GetComponentInParent<IBattleObject>()))
            {
				targets.Remove(other.GetComponentInParent<IBattleObject>());
			}
		}

	}
}
