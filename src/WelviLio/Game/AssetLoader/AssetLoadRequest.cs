using UnityEngine;

namespace WelviLio.Game.AssetLoader
{
    /// <summary>
    /// A pending load: wait on loadRoutine, then read loadedAsset (null when nothing was found).
    /// </summary>
    public class AssetLoadRequest
    {
        public Coroutine loadRoutine;
        public Object loadedAsset;
    }

    public class AssetLoadRequest<T> where T : Object
    {
        public Coroutine loadRoutine;
        public T loadedAsset;
    }
}
