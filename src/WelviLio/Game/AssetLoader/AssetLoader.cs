/*
 * A singleton that loads assets from Resources asynchronously. LoadAsset joins the folder path and
 * asset name with a slash, starts a coroutine on this object and returns the request at once. The
 * request's loadedAsset is filled only after the Resources load completes, so callers must wait on
 * loadRoutine before reading it.
 */
using System.Collections;
using UnityEngine;

namespace WelviLio.Game.AssetLoader
{
    public class AssetLoader : MonoBehaviour
    {
        private static AssetLoader _instance;
        public static AssetLoader Instance { get { return _instance; } }

        private void Awake()
        {
            // A later instance destroys its own GameObject, so the first one stays as Instance.
            if (_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        protected virtual IEnumerator LoadFromResources(string path, AssetLoadRequest assetLoadReq)
        {
            // Resources paths are relative to a Resources folder and have no file extension, and
            // req.asset is null when nothing matches the path.
            var req = Resources.LoadAsync(path);
            yield return req;
            assetLoadReq.loadedAsset = req.asset;
        }

        protected virtual IEnumerator LoadFromResources<T>(string path, AssetLoadRequest<T> assetLoadReq) where T : UnityEngine.Object
        {
            var req = Resources.LoadAsync<T>(path);
            yield return req;
            assetLoadReq.loadedAsset = (T) req.asset;
        }

        protected virtual void LoadFromCache(string assetName)
        {
            
        }

        public AssetLoadRequest LoadAsset( string folderPath, string assetName)
        {
            var assetLoadReq = new AssetLoadRequest();
            assetLoadReq.loadRoutine = StartCoroutine(LoadFromResources(folderPath + "/" + assetName, assetLoadReq));
            return assetLoadReq;
        }

        public AssetLoadRequest<T> LoadAsset<T>(string folderPath, string assetName) where T : UnityEngine.Object
        {
            var assetLoadReq = new AssetLoadRequest<T>();
            assetLoadReq.loadRoutine = StartCoroutine(LoadFromResources<T>(folderPath + "/" + assetName, assetLoadReq));
            return assetLoadReq;
        }
    }

}
