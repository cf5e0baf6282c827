/*
 * Raises the health of same-side minions inside a trigger area and undoes the raise when they
 * leave or when the aura is disabled. The aura takes its side from its parent's tag, and only
 * colliders with that tag and a MinionBodyTriggerN count. A VitalityMark on a minion blocks any
 * further boost while it is there. boostedMinions records the minions this aura raised, so only
 * those are lowered again.
 */
using System.Collections.Generic;
using UnityEngine;

public class VitalityAura : MonoBehaviour
{
    [SerializeField]
    SphereCollider myCollider;

    [SerializeField]
    private float vitIncMult;
    /// <summary>
    /// These are the minions this aura has raised and not yet restored. OnDisable empties the set.
    /// </summary>
    private HashSet<GameObject> boostedMinions = new HashSet<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        // Start runs once, so the side is fixed by the parent's tag at that moment. The trigger
        // methods compare against it.
        this.tag = this.transform.parent.tag;
    }

    /// <summary>
    /// This replaces the serialized multiplier. Each undo uses the value held at that moment, so a
    /// boost and its undo match only while vitIncMult stays unchanged.
    /// </summary>
    public void Setup(float _vitIncMult)
    {
        vitIncMult = _vitIncMult;
    }

    private void OnDisable()
    {
        // Every boost still on record is undone. Entries whose minion has been destroyed compare
        // equal to null under Unity's rules and are skipped. Clearing the set lets a re-enabled
        // aura start with no record.
        foreach (GameObject nearbyMinion in boostedMinions)
        {
            if (nearbyMinion != null)
            {
                nearbyMinion.GetComponent<MinionBehaviourN>().DecreaseHealthByMultiplier(vitIncMult);
                Destroy(nearbyMinion.GetComponent<VitalityMark>());
            }
        }
        boostedMinions.Clear();
    }

    private void OnTriggerStay(Collider other)
    {
        // OnTriggerStay fires every physics step while a collider overlaps, so the mark check
        // below is what keeps a minion from being boosted again on each step.
        if(this.gameObject.tag == "AllyMinion")
        {
            if(other.tag == "AllyMinion")
            {
                if(other.GetComponent<MinionBodyTriggerN>() != null)
                {
                    // The body trigger sits on a child object, so the minion's root is its parent.
                    GameObject nearbyMinion = other.transform.parent.gameObject;
                    if(nearbyMinion.GetComponent<VitalityMark>() == null)
                    {
                        nearbyMinion.GetComponent<MinionBehaviourN>().IncreaseHealthByMultiplier(vitIncMult);
                        // The mark is added right after the boost, and the set records that exit
                        // and OnDisable undo exactly this boost.
                        nearbyMinion.AddComponent<VitalityMark>();
                        boostedMinions.Add(nearbyMinion);
                    }
                }
            }
        }
        else if(this.gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "EnemyMinion")
            {
                if (other.GetComponent<MinionBodyTriggerN>() != null)
                {
                    GameObject nearbyMinion = other.transform.parent.gameObject;
                    if (nearbyMinion.GetComponent<VitalityMark>() == null)
                    {
                        nearbyMinion.GetComponent<MinionBehaviourN>().IncreaseHealthByMultiplier(vitIncMult);
                        nearbyMinion.AddComponent<VitalityMark>();
                        boostedMinions.Add(nearbyMinion);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only minions this aura boosted lose health here, so a minion that entered but was never
    /// boosted by it is left untouched.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (this.gameObject.tag == "AllyMinion")
        {
            if (other.tag == "AllyMinion")
            {
                if (other.GetComponent<MinionBodyTriggerN>() != null)
                {
                    GameObject nearbyMinion = other.transform.parent.gameObject;
                    if (boostedMinions.Remove(nearbyMinion))
                    {
                        nearbyMinion.GetComponent<MinionBehaviourN>().DecreaseHealthByMultiplier(vitIncMult);

                        Destroy(nearbyMinion.GetComponent<VitalityMark>());
                    }
                }
            }
        }
        else if (this.gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "EnemyMinion")
            {
                if (other.GetComponent<MinionBodyTriggerN>() != null)
                {
                    GameObject nearbyMinion = other.transform.parent.gameObject;
                    if (boostedMinions.Remove(nearbyMinion))
                    {
                        nearbyMinion.GetComponent<MinionBehaviourN>().DecreaseHealthByMultiplier(vitIncMult);

                        Destroy(nearbyMinion.GetComponent<VitalityMark>());
                    }
                }
            }
        }
    }
}
