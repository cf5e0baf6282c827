using UnityEngine;

public class AIAgentHelper : MonoBehaviour
{
    [SerializeField]
    MinionBehaviour behaviour;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    /// <summary>
    /// Deals the minion's damage only when a behaviour is assigned and attackingEnemy is false.
    /// </summary>
    public void Damage()
    {
        if (behaviour == null) return;

        if (behaviour.attackingEnemy) return;

        behaviour.InflictDamage();
    }
}
