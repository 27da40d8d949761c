// Stand-in for the ironSource ads SDK: no ad is fetched or shown. It keeps what the game asks
// about (units set up, interstitial loaded), writes each request to the console and raises its
// events on a later frame, as the SDK does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    readonly List<string> units = new List<string>();
    bool isInterstitialLoaded;

    public static IronSource Agent { get; } = new IronSource();

    public void setUserId(string userId) { Debug.Log("ironSource: user " + userId); }

    public void init(string appKey, params string[] adUnits)
    {
        units.AddRange(adUnits);
        Debug.Log("ironSource: init " + appKey + " for " + string.Join(", ", adUnits));
    }

    public void shouldTrackNetworkState(bool track) { }

    public void validateIntegration() { }

    public void setAdaptersDebug(bool enabled) { }

    /// <summary>
    /// Loading succeeds at once and no onInterstitialAdReadyEvent is raised, unlike the SDK, which
    /// loads in the background and reports readiness by that event.
    /// </summary>
    public void loadInterstitial() { isInterstitialLoaded = true; }

    public bool isInterstitialReady() { return isInterstitialLoaded; }

    public void showInterstitial()
    {
        isInterstitialLoaded = false;
        Debug.Log("ironSource: show interstitial");
        Engine.Later(IronSourceEvents.InterstitialShown);
    }

    /// <summary>
    /// No banner event is raised here, whereas the SDK reports a banner's load or failure through
    /// them.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) { Debug.Log("ironSource: load banner " + size + " at " + position); }

    public void destroyBanner() { Debug.Log("ironSource: destroy banner"); }

    /// <summary>
    /// Here availability only means the rewarded unit was passed to init. The SDK bases it on
    /// whether a video has loaded.
    /// </summary>
    public bool isRewardedVideoAvailable() { return units.Contains(IronSourceAdUnits.REWARDED_VIDEO); }

    public void showRewardedVideo()
    {
        Debug.Log("ironSource: show rewarded video");
        Engine.Later(IronSourceEvents.RewardedVideoShown);
    }

    public void onApplicationPause(bool isPaused) { Debug.Log("ironSource: application pause " + isPaused); }
}

public static class IronSourceEvents
{
    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;
    public static event Action onBannerAdLeftApplicationEvent;
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void InterstitialShown()
    {
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdShowSucceededEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }

    internal static void RewardedVideoShown()
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement("DefaultRewardedVideo"));
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public enum IronSourceBannerSize { BANNER }

public enum IronSourceBannerPosition { BOTTOM }

public class IronSourceError
{
}

public class IronSourcePlacement
{
    readonly string name;

    internal IronSourcePlacement(string name) { this.name = name; }

    public string getPlacementName() { return name; }
}
