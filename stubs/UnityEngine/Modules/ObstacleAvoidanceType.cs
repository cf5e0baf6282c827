// Stand-in for UnityEngine.AI.ObstacleAvoidanceType: the avoidance quality a NavMeshAgent is set to.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        MedQualityObstacleAvoidance = 2,
        HighQualityObstacleAvoidance = 4
    }
}
