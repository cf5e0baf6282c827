// Stand-in for Firebase.FirebaseApp: the one default app that the other Firebase stand-ins are keyed by; its
// dependency check finds everything available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        static readonly FirebaseApp defaultInstance = new FirebaseApp();

        public static FirebaseApp DefaultInstance { get { return defaultInstance; } }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return FirebaseTasks.Run(() => DependencyStatus.Available);
        }
    }
}
