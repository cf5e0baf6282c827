// Stand-in for Firebase.Functions: the game's server is not reachable, so every callable fails with a FunctionsException (Unavailable).
using System;
using System.Threading.Tasks;
using Firebase;

namespace Firebase.Functions
{
    public enum FunctionsErrorCode
    {
        Unavailable
    }

    public class FunctionsException : Exception
    {
        public FunctionsException(FunctionsErrorCode code, string message) : base(message)
        {
            ErrorCode = code;
        }

        public FunctionsErrorCode ErrorCode { get; private set; }
    }

    public class HttpsCallableResult
    {
        public object Data { get; private set; }
    }

    public class HttpsCallableReference
    {
        readonly string name;

        internal HttpsCallableReference(string name)
        {
            this.name = name;
        }

        public Task<HttpsCallableResult> CallAsync(object data)
        {
            return FirebaseTasks.Run<HttpsCallableResult>(() =>
            {
                throw new FunctionsException(FunctionsErrorCode.Unavailable, "The service is currently unavailable (function " + name + ").");
            });
        }
    }

    public class FirebaseFunctions
    {
        static readonly FirebaseFunctions defaultInstance = new FirebaseFunctions();

        public static FirebaseFunctions DefaultInstance { get { return defaultInstance; } }

        /// <summary>
        /// The app and region are ignored in this stub, which hands out one shared instance; the
        /// SDK keeps one instance per app and region.
        /// </summary>
        public static FirebaseFunctions GetInstance(FirebaseApp app, string region)
        {
            return defaultInstance;
        }

        public HttpsCallableReference GetHttpsCallable(string name)
        {
            return new HttpsCallableReference(name);
        }
    }
}
