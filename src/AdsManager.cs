/*
 * Keeps one persistent instance that initializes Unity Monetization when it wakes and shows
 * rewarded video ads on request. Each request starts a coroutine that waits until the placement,
 * then its content, is ready, and then shows the ad with the caller's callbacks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Monetization;

public class AdsManager : MonoBehaviour
{
  private static AdsManager _instance;
  public static AdsManager Instance
  {
    get
    {
      return _instance;
    }
  }

  private const string GameId_AppleAppStore = "YOUR_APPLE_APP_STORE_GAME_ID";
  private const string GameId_GooglePlayStore = "YOUR_GOOGLE_PLAY_STORE_GAME_ID";

  private const string Ads_RewardedVideo = "rewardedVideo";

  /// <summary>
  /// A later copy destroys its own GameObject, so only the first instance survives scene loads and
  /// initializes Monetization.
  /// </summary>
  private void Awake()
  {
    if (_instance != null)
    {
      Destroy(gameObject);
    }
    else
    {
      _instance = this;
      DontDestroyOnLoad(gameObject);

      Monetization.Initialize(GameId_GooglePlayStore, false);
      AppDebug.Log("UnityAds Initializing.");
    }
  }

  /// <summary>
  /// Both waits poll once per frame with no timeout, so the coroutine keeps waiting for as long as
  /// the placement is not ready.
  /// </summary>
  private IEnumerator ShowAdsRoutine(string adsType, ShowAdCallbacks callback)
  {
    while (!Monetization.IsReady(adsType))
    {
      yield return null;
    }
    PlacementContent content = Monetization.GetPlacementContent(adsType);
    while (!content.ready)
    {
      yield return null;
    }
    var ad = content as ShowAdPlacementContent;
    ad.Show(callback);
  }

  public void ShowRewardedVideo(ShowAdCallbacks callback)
  {
    StartCoroutine(ShowAdsRoutine(Ads_RewardedVideo, callback));
  }

  /// <summary>
  /// Wraps a finish-only callback into callbacks that have no start callback.
  /// </summary>
  public void ShowRewardedVideo(ShowAdFinishCallback callback)
  {
    ShowRewardedVideo(new ShowAdCallbacks
    {
      startCallback = null,
      finishCallback = callback
    });
  }

  public void ShowRewardedVideo()
  {
    ShowRewardedVideo((ShowAdFinishCallback)null);
  }
}
