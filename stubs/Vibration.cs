// Stand-in for the device's vibrator plug-in: writes each vibration to the console.
using UnityEngine;

public static class Vibration
{
    public static bool HasVibrator() { return true; }

    public static void Vibrate(long milliseconds) { Debug.Log("Vibration: " + milliseconds + " ms"); }
}
