// Stand-in for UnityEngine.SceneManagement: a load destroys what is not kept across loads and runs the setup the host
// (or a test) registered for that scene name; a name with no setup is logged and stays empty.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        public Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> setups = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static readonly Dictionary<AsyncOperation, string> loads = new Dictionary<AsyncOperation, string>();
        internal static string activeSceneName = "";
        internal static bool inSetup;

        /// <summary>Registers what a scene holds: the setup creates its root objects (stand-in only).</summary>
        public static void RegisterSetup(string sceneName, Action setup) { setups[sceneName] = setup; }

        public static Scene GetActiveScene() { return new Scene(activeSceneName); }

        public static void LoadScene(string sceneName)
        {
            var op = new AsyncOperation();
            op.progress = 0.9f;
            loads[op] = sceneName;
            pending.Add(op);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loads[op] = sceneName;
            pending.Add(op);
            return op;
        }

        internal static void CompleteNextFrame(AsyncOperation op) { pending.Add(op); }

        internal static void Reset()
        {
            pending.Clear();
            loads.Clear();
            activeSceneName = "";
        }

        /// <summary>Advances the pending operations; a scene load progresses to 0.9 and loads once activation is allowed.</summary>
        internal static void EndOfFrame()
        {
            foreach (var op in pending.ToList())
            {
                if (!loads.TryGetValue(op, out string sceneName))
                {
                    pending.Remove(op);
                    op.SetDone();
                    continue;
                }
                if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.3f); continue; }
                if (!op.allowSceneActivation) continue;
                pending.Remove(op);
                loads.Remove(op);
                Load(sceneName);
                op.SetDone();
            }
        }

        static void Load(string sceneName)
        {
            foreach (var go in EngineLoop.gameObjects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keptAcrossLoads) EngineLoop.DestroyNow(go);
            activeSceneName = sceneName;
            Debug.Log("Loaded scene " + sceneName);
            if (setups.TryGetValue(sceneName, out Action setup))
            {
                inSetup = true;
                try { setup(); }
                finally { inSetup = false; }
            }
            else Debug.LogWarning("Scene '" + sceneName + "' has no setup here; it stays empty.");
        }
    }
}
