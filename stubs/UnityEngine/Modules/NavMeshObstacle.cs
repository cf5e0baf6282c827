// Stand-in for UnityEngine.AI.NavMeshObstacle: only its enabled flag; nothing is carved.
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
    }
}
