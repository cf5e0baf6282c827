/*
 * Lowers the damage of opposing minions inside the aura and restores it when they leave or the
 * aura is disabled. The aura takes its parent's tag at Start to learn its side. OnTriggerStay
 * weakens each opposing minion once, marking its root with MaliceMark and recording it in
 * reducedMinions. Exit and disable restore only minions in that set, so each increase undoes a
 * reduction made by this aura.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaliceAura : MonoBehaviour
{
    #region Serializable Fields
    [SerializeField]
    private SphereCollider myCollider;
    #endregion
    #region Global Fields
    [SerializeField]
    private float damageMult;
    /// <summary>
    /// Minion roots whose damage this aura reduced; only these are restored.
    /// </summary>
    private HashSet<GameObject> reducedMinions = new HashSet<GameObject>();
    #endregion
    #region Behaviour Methods

    void Start()
    {
        gameObject.tag = transform.parent.tag;
    }

    public void Setup(float _damageMult)
    {
        damageMult = _damageMult;
    }

    private void OnDisable()
    {
        foreach (GameObject _owner in reducedMinions)
        {
            // A minion destroyed while weakened compares equal to null and is skipped.
            if (_owner != null)
            {
                _owner.GetComponent<MinionBehaviourN>().IncreaseDamageByMultiplier(damageMult);
                Destroy(_owner.GetComponent<MaliceMark>());
            }
        }
        // Cleared so that a later activation starts with an empty set.
        reducedMinions.Clear();
    }

    private void OnTriggerStay(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "EnemyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                // The body collider's parent is the minion root that holds MinionBehaviourN and
                // the mark.
                GameObject _owner = other.transform.parent.gameObject;
                // MaliceMark prevents two malice auras from stacking on one minion. One already
                // weakened elsewhere is skipped until that aura clears its mark, after which a
                // later stay event here weakens it.
                if (_owner.GetComponent<MaliceMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().DecreaseDamageByMultiplier(damageMult);
                    _owner.AddComponent<MaliceMark>();
                    reducedMinions.Add(_owner);
                }
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                if (_owner.GetComponent<MaliceMark>() == null)
                {
                    _owner.GetComponent<MinionBehaviourN>().DecreaseDamageByMultiplier(damageMult);
                    _owner.AddComponent<MaliceMark>();
                    reducedMinions.Add(_owner);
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
                // Leaving the malice aura that applied the reduction restores the damage and clears the mark.
                if (reducedMinions.Remove(_owner))
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseDamageByMultiplier(damageMult);
                    Destroy(_owner.GetComponent<MaliceMark>());
                }
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "AllyMinion" && other.GetComponent<MinionBodyTriggerN>() != null)
            {
                GameObject _owner = other.transform.parent.gameObject;
                if (reducedMinions.Remove(_owner))
                {
                    _owner.GetComponent<MinionBehaviourN>().IncreaseDamageByMultiplier(damageMult);
                    Destroy(_owner.GetComponent<MaliceMark>());
                }
            }
        }
    }
    #endregion
}
