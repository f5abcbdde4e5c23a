// Stand-in for the IronSource ads SDK: ads are always ready; showing one logs a line and raises its events at once.
using System;
using UnityEngine;

public static class IronSourceAdUnits {
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
}

public class IronSourcePlacement {
}

public class IronSource {
    public static readonly IronSource Agent = new IronSource();

    /// <summary>
    /// Empty here, with both arguments ignored, whereas the SDK starts itself with the app key and
    /// ad unit; validateIntegration and onApplicationPause below also do nothing here.
    /// </summary>
    public void init (string appKey, string adUnit) {
    }

    public void validateIntegration () {
    }

    public void onApplicationPause (bool pause) {
    }

    public bool isRewardedVideoAvailable () {
        return true;
    }

    public void showRewardedVideo () {
        Debug.Log("IronSource: rewarded video shown");
        IronSourceEvents.RewardedVideoShown();
    }

    /// <summary>
    /// Requests no ad, and isInterstitialReady still answers true, whereas the SDK reports an
    /// interstitial ready only after a load succeeds.
    /// </summary>
    public void loadInterstitial () {
    }

    public bool isInterstitialReady () {
        return true;
    }

    public void showInterstitial () {
        Debug.Log("IronSource: interstitial shown");
        IronSourceEvents.InterstitialShown();
    }
}

public static class IronSourceEvents {
    public static event Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onInterstitialAdClosedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    static IronSourceEvents () {
        Engine.OnReset += () => {
            onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = onInterstitialAdClosedEvent = null;
            onRewardedVideoAdRewardedEvent = null;
        };
    }

    internal static void RewardedVideoShown () {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void InterstitialShown () {
        onInterstitialAdClosedEvent?.Invoke();
    }
}
