// Stand-in for the maker's cross-promotion and tracking SDK (namespaces Percent and
// Percent.Event): no cross-promotion data ever comes here, and each request is written to the
// console.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Percent
{
    public class CrossPromotion
    {
        public static CrossPromotion instance { get; } = new CrossPromotion();

        public event Action<bool> onLoadData;

        /// <summary>Null while no cross-promotion data has come.</summary>
        public static CrossPromotionData ExtraData { get; private set; }

        public static bool isInterstitialShowable() { return true; }

        public static void reportShowInterstitial() { Debug.Log("CrossPromotion: interstitial shown"); }

        public static void addShowAdsToQueue() { Debug.Log("CrossPromotion: ads queued"); }

        public static void showPrivacyWindow(bool show) { Debug.Log("CrossPromotion: privacy window " + show); }
    }

    public class CrossPromotionData
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string GetString(string key) { return values.TryGetValue(key, out string value) ? value : null; }

        public override string ToString() { return string.Join(", ", values); }
    }
}

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour
    {
        public void triggerSeeAdsInterstitial() { Debug.Log("PercentTracker: interstitial seen"); }

        public void triggerSeeAdsReward() { Debug.Log("PercentTracker: reward seen"); }
    }
}
