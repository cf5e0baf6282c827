// Stand-in for Firebase.FirebaseApp: the one default app that the other Firebase stand-ins are keyed by.
namespace Firebase
{
    public sealed class FirebaseApp
    {
        static readonly FirebaseApp defaultInstance = new FirebaseApp();

        public static FirebaseApp DefaultInstance { get { return defaultInstance; } }
    }
}
