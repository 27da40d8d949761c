/*
 * Sets up AppsFlyer tracking once at start and sends purchase events through it. The static
 * Instance field keeps the object reachable, and it stays alive across scene loads. The other
 * public methods are callbacks that only log the strings passed back to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class M_AppsFlyer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components can use it from their Start methods. A later instance
    /// would overwrite it.
    /// </summary>
    public static M_AppsFlyer Instance;

    Dictionary<string, string> purchaseEvent = new Dictionary<string, string>();

    bool tokenSent;

    private void Awake() {
        Instance = this;
    }

    void Start()
    {
        Application.runInBackground = true;
        // Keeps this component's GameObject alive across scene changes.
        DontDestroyOnLoad(this);
        AppsFlyer.setIsDebug(true);

        string playerOrDeviceID = SystemInfo.deviceUniqueIdentifier;

        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.loadConversionData("Startup");
        AppsFlyer.setCurrencyCode(PreciseLocale.GetCurrencyCode());
        // Uses the device's unique identifier as the customer user ID for every event.
        AppsFlyer.setCustomerUserID(playerOrDeviceID);
    }

    public void TrackRichEvent(string id, string price, string category) {
        // One dictionary is reused for every call. Clearing it first stops the Add calls below
        // from throwing on keys left from the last purchase.
        purchaseEvent.Clear();
        purchaseEvent.Add("af_currency", "USD");
        purchaseEvent.Add("af_revenue", price);
        purchaseEvent.Add("af_quantity", "1");
        purchaseEvent.Add("af_content_id", id);
        purchaseEvent.Add("af_content_type", category);
        AppsFlyer.trackRichEvent("af_purchase", purchaseEvent);
    }

    public void didReceiveConversionData(string conversionData)
    {
        print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
    }

    public void didReceiveConversionDataWithError(string error)
    {
        print("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);
    }

    public void onAppOpenAttribution(string validateResult)
    {
        print("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + validateResult);
    }

    public void onAppOpenAttributionFailure(string error)
    {
        print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
    }
}
