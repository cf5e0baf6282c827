// Part of the Facebook SDK stand-in: delivers a login's answer on a later frame, as the real SDK answers once its
// dialog has closed.
using System;
using System.Collections;
using UnityEngine;

namespace Facebook.Unity
{
    internal class FacebookCallbacks : MonoBehaviour
    {
        static FacebookCallbacks runner;

        internal static void Later(Action callback)
        {
            if (runner == null)
            {
                var go = new GameObject("FacebookCallbacks");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<FacebookCallbacks>();
            }
            runner.StartCoroutine(Run(callback));
        }

        static IEnumerator Run(Action callback)
        {
            yield return null;
            callback();
        }
    }
}
