/*
 * Raises the attack speed of same-side minions inside the aura and takes the boost back when they
 * leave or the aura is disabled. The aura takes its parent's tag at Start to learn its side.
 * OnTriggerStay boosts each matching minion once, marking its root with FrenzyMark and recording
 * it in boostedMinions. Exit and disable revert only minions in that set, so each decrease matches
 * an increase this aura applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrenzyAura : MonoBehaviour
{
    #region Serializable Fields
    [SerializeField]
    private SphereCollider myCollider;
    #endregion
    #region Global Fields
    [SerializeField]
    private float frenzyMult;
    /// <summary>
    /// Minion roots boosted by this aura; only these are reverted.
    /// </summary>
    private HashSet<GameObject> boostedMinions = new HashSet<GameObject>();
    #endregion
    #region Behaviour Methods

    void Start()
    {
        gameObject.tag = transform.parent.tag;
    }

    public void Setup(float _frenzyMult)
    {
        frenzyMult = _frenzyMult;
    }

    private void OnDisable()
    {
        foreach (GameObject _owner in boostedMinions)
        {
            // Minions destroyed while boosted compare equal to null and are skipped.
            if (_owner != null)
            {
                _owner.GetComponent<MinionBehaviourN>().DecreaseAttackSpeedByMultiplier(frenzyMult);
                Destroy(_owner.GetComponent<FrenzyMark>());
            }
        }
        // Emptied so a re-enabled aura tracks nothing from its previous activation.
        boostedMinions.Clear();
    }

    private void OnTriggerStay(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                // The parent of the body collider is the minion root holding MinionBehaviourN and
                // the mark.
                GameObject _owner = other.transform.parent.gameObject;
                // FrenzyMark keeps boosts from stacking across frenzy auras. A minion boosted
                // elsewhere is skipped, and once that other aura removes its mark, a later stay
                // event here boosts it again.
                if (_owner.GetComponent<FrenzyMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseAttackSpeedByMultiplier(frenzyMult);
                    _owner.AddComponent<FrenzyMark>();
                    boostedMinions.Add(_owner);
                }
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                if (_owner.GetComponent<FrenzyMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseAttackSpeedByMultiplier(frenzyMult);
                    _owner.AddComponent<FrenzyMark>();
                    boostedMinions.Add(_owner);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                // Leaving the frenzy aura that applied the boost removes it and clears the mark.
                if (boostedMinions.Remove(_owner))
                {
                    _owner.GetComponent<MinionBehaviourN>().DecreaseAttackSpeedByMultiplier(frenzyMult);
                    Destroy(_owner.GetComponent<FrenzyMark>());
                }
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                if (boostedMinions.Remove(_owner))
                {
                    _owner.GetComponent<MinionBehaviourN>().DecreaseAttackSpeedByMultiplier(frenzyMult);
                    Destroy(_owner.GetComponent<FrenzyMark>());
                }
            }
        }
    }
    #endregion
}
