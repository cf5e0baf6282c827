/*
 * At Start, sends the attached NavMeshAgent once toward goal's current position.
 */
using UnityEngine;
using UnityEngine.AI;

public class MoveToN : MonoBehaviour
{
    public Transform goal;

    void Start()
    {
        var agent = GetComponent<NavMeshAgent>();
        agent.destination = goal.position;
    }
}
