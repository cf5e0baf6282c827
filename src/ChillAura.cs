/*
 * Lowers the attack speed of opposing minions inside the aura and restores it when they leave or
 * the aura is disabled. The aura copies its parent's tag at Start to learn its side. OnTriggerStay
 * slows each opposing minion once, marking the minion root with ChillMark and recording it in
 * slowedMinions. Exit and disable restore only minions in that set, so every restore pairs with a
 * slow applied by this aura.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChillAura : MonoBehaviour
{
    #region Serializable Fields
    [SerializeField]
    private SphereCollider myCollider;
    #endregion
    #region Global Fields
    [SerializeField]
    private float chillMult;
    /// <summary>
    /// Minion roots this aura has slowed; only these are restored on exit or disable.
    /// </summary>
    private HashSet<GameObject> slowedMinions = new HashSet<GameObject>();
    #endregion
    #region Behaviour Methods

    void Start()
    {
        gameObject.tag = transform.parent.tag;
    }

    public void Setup(float _chillMult)
    {
        chillMult = _chillMult;
    }

    private void OnDisable()
    {
        foreach (GameObject _owner in slowedMinions)
        {
            // A minion destroyed while slowed compares equal to null and is skipped.
            if (_owner != null)
            {
                _owner.GetComponent<MinionBehaviourN>().IncreaseAttackSpeedByMultiplier(chillMult);
                Destroy(_owner.GetComponent<ChillMark>());
            }
        }
        // Cleared so that a re-enabled aura starts with no tracked minions.
        slowedMinions.Clear();
    }

    private void OnTriggerStay(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                // The body collider is a child, so its parent is the minion root that carries
                // MinionBehaviourN and the mark.
                GameObject _owner = other.transform.parent.gameObject;
                // ChillMark stops overlapping chill auras from stacking. A minion already slowed
                // by another aura is skipped here, and if it leaves that aura while still inside
                // this one, a later stay event slows it from here instead.
                if (_owner.GetComponent<ChillMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().DecreaseAttackSpeedByMultiplier(chillMult);
                    _owner.AddComponent<ChillMark>();
                    slowedMinions.Add(_owner);
                }
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                if (_owner.GetComponent<ChillMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().DecreaseAttackSpeedByMultiplier(chillMult);
                    _owner.AddComponent<ChillMark>();
                    slowedMinions.Add(_owner);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                // Leaving the chill aura that applied the slow restores the speed and clears the
                // mark.
                if (slowedMinions.Remove(_owner))
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseAttackSpeedByMultiplier(chillMult);
                    Destroy(_owner.GetComponent<ChillMark>());
                }
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                if (slowedMinions.Remove(_owner))
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseAttackSpeedByMultiplier(chillMult);
                    Destroy(_owner.GetComponent<ChillMark>());
                }
            }
        }
    }
    #endregion
}
