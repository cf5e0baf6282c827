/*
 * Relays minions handed to this object on to the serialized boss, and on start sets the radius of
 * any attached sphere collider to 0.55.
 */
using UnityEngine;

public class BossHelper : MonoBehaviour
{
    [SerializeField]
    private BossBehaviour boss;

    private void Start()
    {
        SphereCollider sc = GetComponent<SphereCollider>();
        if (sc != null)
        {
            sc.radius = 0.55f;
        }
    }

    public void AddMinion(GameObject _minion)
    {
        boss.AddMinionInRange(_minion);
    }

    public void RemoveMinion(GameObject _minion)
    {
        boss.RemoveMinionInRange(_minion);
    }
}
