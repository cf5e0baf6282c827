// Stand-in for UnityEngine.Monetization (Unity Ads): once initialised every placement is ready, and an ad finishes at once.
namespace UnityEngine.Monetization
{
    public delegate void ShowAdStartCallback();

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public enum ShowResult
    {
        Finished,
        Skipped,
        Failed
    }

    public class ShowAdCallbacks
    {
        public ShowAdStartCallback startCallback;
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent
    {
        internal PlacementContent(string placementId)
        {
            this.placementId = placementId;
        }

        internal string placementId { get; private set; }

        public bool ready { get { return Monetization.isInitialized; } }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        internal ShowAdPlacementContent(string placementId) : base(placementId)
        {
        }

        /// <summary>
        /// Calls the start callback, then finish with Finished, at once; no ad is shown or waited
        /// for.
        /// </summary>
        public void Show(ShowAdCallbacks callbacks)
        {
            Debug.Log("[Monetization] showing ad " + placementId);
            if (callbacks == null) return;
            if (callbacks.startCallback != null) callbacks.startCallback();
            if (callbacks.finishCallback != null) callbacks.finishCallback(ShowResult.Finished);
        }
    }

    public static class Monetization
    {
        internal static bool isInitialized;

        /// <summary>
        /// Ignores gameId and testMode and makes every placement ready at once, where Unity Ads
        /// must first load ads.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return new ShowAdPlacementContent(placementId);
        }
    }
}
