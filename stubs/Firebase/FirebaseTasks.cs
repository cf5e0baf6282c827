// Helper for the Firebase stand-ins: runs their work off the main thread as the SDK's tasks do, completing shortly.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    internal static class FirebaseTasks
    {
        public static Task<T> Run<T>(Func<T> work)
        {
            return Task.Run(async () =>
            {
                await Task.Delay(1);
                return work();
            });
        }

        public static Task Run(Action work)
        {
            return Task.Run(async () =>
            {
                await Task.Delay(1);
                work();
            });
        }
    }
}
