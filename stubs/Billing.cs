// Stand-in for the app store's billing: nothing is charged. It answers on a later frame, and
// answers unpaid unless a test has set paid.
using System;
using UnityEngine;

public static class Billing
{
    /// <summary>Whether the store's account owns what is asked for; only a test sets it.</summary>
    public static bool paid;

    public static void Purchase(string productId, Action<bool> onAnswer)
    {
        Debug.Log("Store: purchase " + productId);
        Engine.Later(() => onAnswer(paid));
    }

    public static void Restore(string productId, Action<bool> onAnswer)
    {
        Debug.Log("Store: restore purchases");
        Engine.Later(() => onAnswer(paid));
    }
}
