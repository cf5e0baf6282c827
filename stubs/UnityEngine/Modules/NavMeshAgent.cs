// Stand-in for UnityEngine.AI.NavMeshAgent: keeps its destination and settings; the agent never moves.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public Vector3 velocity { get; set; }
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        /// <summary>
        /// Only stores the target; Unity also plans a path, which ResetPath would clear.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public void ResetPath() { }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
    }
}
