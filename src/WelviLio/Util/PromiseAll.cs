using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WelviLio.Util
{
    public static class PromiseAll
    {
        /// <summary>
        /// Runs every routine on the runner at once and calls onAllDone once all of them have ended.
        /// </summary>
        public static void Start(MonoBehaviour runner, List<IEnumerator> routines, Action onAllDone)
        {
            runner.StartCoroutine(WaitAll(runner, routines, onAllDone));
        }

        private static IEnumerator WaitAll(MonoBehaviour runner, List<IEnumerator> routines, Action onAllDone)
        {
            var running = new List<Coroutine>();
            foreach (var routine in routines)
            {
                running.Add(runner.StartCoroutine(routine));
            }
            foreach (var coroutine in running)
            {
                yield return coroutine;
            }
            if (onAllDone != null)
            {
                onAllDone();
            }
        }
    }
}
