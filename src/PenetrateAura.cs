/*
 * Raises the damage of same-side minions inside the aura and removes the bonus when they leave or
 * the aura is disabled. The aura copies its parent's tag at Start to learn its side. OnTriggerStay
 * boosts each matching minion once, marking its root with PenetrateMark and recording it in
 * boostedMinions. OnDisable reverts every minion still in that set, and exit reverts a minion only
 * if it is in the set.
 */
using System.Collections.Generic;
using UnityEngine;

public class PenetrateAura : MonoBehaviour
{
    #region Serializable Fields
    [SerializeField]
    private SphereCollider myCollider;
    #endregion
    #region Global Fields
    [SerializeField]
    private float penetrateMult;
    /// <summary>
    /// Minion roots this aura boosted; only these are reverted on exit or disable.
    /// </summary>
    private HashSet<GameObject> boostedMinions = new HashSet<GameObject>();
    #endregion
    #region Behaviour Methods

    void Start()
    {
        gameObject.tag = transform.parent.tag;
    }

    public void Setup(float _penetrateMult)
    {
        penetrateMult = _penetrateMult;
    }

    private void OnDisable()
    {
        foreach (GameObject _owner in boostedMinions)
        {
            // Minions destroyed while boosted compare equal to null and are skipped.
            if (_owner != null)
            {
                _owner.GetComponent<MinionBehaviourN>().DecreaseDamageByMultiplier(penetrateMult);
                Destroy(_owner.GetComponent<PenetrateMark>());
            }
        }
        // Emptied so a re-enabled aura begins with nothing tracked.
        boostedMinions.Clear();
    }

    private void OnTriggerStay(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                // The parent of the body collider is the minion root that carries MinionBehaviourN
                // and the mark.
                GameObject _owner = other.transform.parent.gameObject;
                // PenetrateMark keeps penetrate auras from stacking. A minion boosted by another
                // such aura is skipped until that aura clears its mark, and then a later stay
                // event here boosts it.
                if (_owner.GetComponent<PenetrateMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseDamageByMultiplier(penetrateMult);
                    _owner.AddComponent<PenetrateMark>();
                    boostedMinions.Add(_owner);
                }
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                if (_owner.GetComponent<PenetrateMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseDamageByMultiplier(penetrateMult);
                    _owner.AddComponent<PenetrateMark>();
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
                // Only a minion this aura boosted is reverted, so the decrease always pairs with
                // its own increase.
                if (boostedMinions.Remove(_owner))
                {
                    _owner.GetComponent<MinionBehaviourN>().DecreaseDamageByMultiplier(penetrateMult);
                    Destroy(_owner.GetComponent<PenetrateMark>());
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
                    _owner.GetComponent<MinionBehaviourN>().DecreaseDamageByMultiplier(penetrateMult);
                    Destroy(_owner.GetComponent<PenetrateMark>());
                }
            }
        }
    }
    #endregion
}
