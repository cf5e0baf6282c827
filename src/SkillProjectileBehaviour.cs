/*
 * A homing projectile. Before use, a caller copies the skill's current values into it with
 * SetupProperties, then supplies the caster with SetOwner and the victim with SetTarget. Each
 * frame Update steers it toward the target. Contact with that target applies slow, damage, damage
 * over time, amplify and life steal. When the target is missing or dead, or once it is hit,
 * HitTarget swaps to the impact effect and deactivates the object after
 * projectileStayAfterHitDuration. OnEnable resets the flag and the visuals for the next
 * activation.
 */
using UnityEngine;

public class SkillProjectileBehaviour : MonoBehaviour {
	[Header("Properties")]
	public GameObject normalEffect;
	public GameObject impactEffect;
	public float moveSpeed;
	public float damage;
	public float projectileStayAfterHitDuration;
	[Header("Special EFfects")]
	public float slowAmount;
	public float slowDuration;
	public float dpsDamage;
	public float dpsDuration;
	public float amplifyDmgMult;
	public float amplifyDmgDuration;
	public float lifeStealAmount;

	IBattleObject targetScript;
	IBattleObject owner;

	Transform myTransform;
	Transform target;
	bool stopMoving;


	void Awake() {
		myTransform = transform;
	}

	void OnEnable() {
		// Without this reset, a re-enabled projectile would stay frozen from its last hit.
		stopMoving = false;
		if(normalEffect != null) {
			normalEffect.SetActive(true);
		}
		if (impactEffect != null) {
			impactEffect.SetActive(false);
		}
	}

	void Update() {
		if(target != null) {
			// targetScript comes from SetTarget. If the target dies in flight, the projectile
			// bursts where it is instead of hitting a corpse.
			if(!targetScript.IsDead()) {
				if (!stopMoving) {
					myTransform.LookAt(target);
					// Pitch is zeroed and only yaw and roll are kept, so the projectile keeps a
					// level flight path instead of tilting toward the target's pivot.
					myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, myTransform.localEulerAngles.z);
					myTransform.position += myTransform.forward * moveSpeed * Time.deltaTime;
				}
			} else {
				HitTarget();
			}
		} else {
			HitTarget();
		}
	}

	void HitTarget() {
		stopMoving = true;
		if (normalEffect != null) {
			normalEffect.SetActive(false);
		}
		if (impactEffect != null) {
			impactEffect.SetActive(true);
		}
		// The impact effect stays visible for this long before the object is deactivated.
		Invoke("DestroyMe", projectileStayAfterHitDuration);
	}

	void DestroyMe() {
		gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider other) {
		// After the first hit, later trigger contacts are ignored, so the effects apply once.
		if(stopMoving) {
			return;
		}
		// Only the assigned target counts. Other colliders are passed through.
		if(other.gameObject == target.gameObject) {
			if(slowDuration > 0) {
				targetScript.Slowed(slowAmount, slowDuration);
			}

			HitTarget();

			targetScript.Damaged(damage);

			if(dpsDuration > 0) {
				targetScript.Activate_DPS_Instance(dpsDamage, dpsDuration);
			}

			if (amplifyDmgDuration > 0) {
				targetScript.AmplifyDamageReceived(amplifyDmgMult, amplifyDmgDuration);
			}

			if (lifeStealAmount > 0) {
				// Needs SetOwner to have been called whenever lifeStealAmount is positive.
				owner.Heal(lifeStealAmount);
			}
		}
	}

	public void SetOwner(IBattleObject _owner) {
		owner = _owner;
	}

	public void SetTarget(Transform _target) {
		target = _target;
		if(target != null) {
			targetScript = target.GetComponent<IBattleObject>();
		}
	}

	public void SetupProperties(SkillN _skill) {
		moveSpeed = _skill.projectileSpeed;
		damage = _skill.GetCurrentProjectileDamage();
		slowAmount = _skill.slowAmount;
		slowDuration = _skill.slowDuration;
		// Derived from the scaled damage: damage 121 with dpsMult 0.5 gives 60.5 per DPS instance.
		// Life steal below is worked out the same way.
		dpsDamage = damage * _skill.dpsMult;
		dpsDuration = _skill.dpsDuration;
		amplifyDmgMult = _skill.amplifyMult;
		amplifyDmgDuration = _skill.amplifyDuration;
		lifeStealAmount = damage * _skill.lifeStealMult;
		projectileStayAfterHitDuration = _skill.projectileStayAfterHitDuration;
	}
}
