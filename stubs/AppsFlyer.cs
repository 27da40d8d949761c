// Stand-in for the AppsFlyer attribution SDK: nothing is sent; each call is written to the console.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setIsDebug(bool isDebug) { Debug.Log("AppsFlyer: debug " + isDebug); }

    public static void init(string devKey, string callbackObjectName) { Debug.Log("AppsFlyer: init " + devKey + ", callbacks to " + callbackObjectName); }

    public static void setAppID(string appId) { Debug.Log("AppsFlyer: app id " + appId); }

    /// <summary>
    /// No conversion data ever reaches the named object here; the SDK sends its callbacks there.
    /// </summary>
    public static void loadConversionData(string callbackObjectName) { Debug.Log("AppsFlyer: conversion data to " + callbackObjectName); }

    public static void setCurrencyCode(string currencyCode) { Debug.Log("AppsFlyer: currency " + currencyCode); }

    public static void setCustomerUserID(string id) { Debug.Log("AppsFlyer: user " + id); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: event " + eventName + " " + string.Join(", ", eventValues.Select(pair => pair.Key + "=" + pair.Value)));
    }
}
