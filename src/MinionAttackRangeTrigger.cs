/*
 * A trigger sphere on a minion tells its owner when opposing units enter or leave attack range.
 * Ally minions track enemy minions, bosses and sub-bosses; enemy minions track ally minions and
 * summoners, all matched by tag. For minion colliders, the collider's parent object is reported;
 * for the other tags, the collider's own object is. Enter and exit use the same mapping, so each
 * add is paired with a remove of the same object.
 */
using UnityEngine;

public class MinionAttackRangeTrigger : MonoBehaviour
{
    [SerializeField]
    SphereCollider mySphereCollider;
    [SerializeField]
    MinionBehaviourN owner;

    /// <summary>
    /// Takes the inverse of the parent's scale to cancel it, so the radius is in unscaled units; a
    /// parent scaled (2, 2, 2) gives (0.5, 0.5, 0.5).
    /// </summary>
    public void SetScale(Vector3 _parentScale)
    {
        transform.localScale =new Vector3(1 / _parentScale.x, 1 / _parentScale.y, 1 / _parentScale.z);
    }

    /// <summary>
    /// The radius is in local units, so it relies on SetScale having cancelled the parent scale.
    /// </summary>
    public void SetRadius(float _viewRange)
    {
        mySphereCollider.radius = _viewRange;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "EnemyMinion")
            {
                owner.AddEnemyIntoAttackRange(other.transform.parent.gameObject);
            }
            else if (other.tag == "Boss")
            {
                owner.AddEnemyIntoAttackRange(other.transform.gameObject);
            }
            else if (other.tag == "SubBoss")
            {
                owner.AddEnemyIntoAttackRange(other.transform.gameObject);
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "AllyMinion")
            {
                owner.AddEnemyIntoAttackRange(other.transform.parent.gameObject);
            }
            else if (other.tag == "Summoner")
            {
                owner.AddEnemyIntoAttackRange(other.transform.gameObject);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (gameObject.tag == "AllyMinion")
        {
            if (other.tag == "EnemyMinion")
            {
                owner.RemoveEnemyFromAttackRange(other.transform.parent.gameObject);
            }
            else if (other.tag == "Boss")
            {
                owner.RemoveEnemyFromAttackRange(other.transform.gameObject);
            }
            else if (other.tag == "SubBoss")
            {
                owner.RemoveEnemyFromAttackRange(other.transform.gameObject);
            }
        }
        else if (gameObject.tag == "EnemyMinion")
        {
            if (other.tag == "AllyMinion")
            {
                owner.RemoveEnemyFromAttackRange(other.transform.parent.gameObject);
            }
            else if (other.tag == "Summoner")
            {
                owner.RemoveEnemyFromAttackRange(other.transform.gameObject);
            }
        }
    }
}
