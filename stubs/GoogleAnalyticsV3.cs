// Stand-in for the Google Analytics plug-in: nothing is sent; each event is written to the console.
using UnityEngine;

public class GoogleAnalyticsV3
{
    static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

    public static GoogleAnalyticsV3 getInstance() { return instance; }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
