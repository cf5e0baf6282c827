/*
 * Links a hit trigger to the fighter it belongs to and trades damage on contact. Awake finds the
 * parent EnemyBehaviour or MinionBehaviour depending on Enemy, and OnTriggerEnter damages the
 * opposing side's controller.
 */
using UnityEngine;

public class AIHitCollider : MonoBehaviour
{	
    public bool Enemy;

    [HideInInspector]
    public MinionBehaviour AIAgentController;
    [HideInInspector]
    public EnemyBehaviour AIEnemyController;

    #region Plugin Framework
    private void Awake()
    {
        if(Enemy) 
        {
            AIEnemyController = GetComponentInParent<EnemyBehaviour>();
        }
        else
        {
            AIAgentController = GetComponentInParent<MinionBehaviour>();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The other collider must carry an AIHitCollider whose matching controller its Awake set; an
    /// enemy deals its hp, and a minion deals its currentHP rounded to whole points.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (Enemy)
        {
            if (other.tag == "MinnionHit")
            {
                other.GetComponent<AIHitCollider>().AIAgentController.ReceiveDamage(AIEnemyController.hp);
            }
        }
        else
        {
            if (other.tag == "EnemyHit")
            {
                other.GetComponent<AIHitCollider>().AIEnemyController.ReceiveDamage(Mathf.RoundToInt(AIAgentController.currentHP));
            }
        }       
    }   
    #endregion
}
