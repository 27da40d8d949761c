using System;
using System.Globalization;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts afresh (prefs wiped, clock, gravity and input reset, store unpaid) and loads
/// example/'s scene as the program does; console lines are kept for the stand-ins' requests.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter console = new StringWriter();
    readonly TextWriter original = Console.Out;

    protected GameTest()
    {
        Console.SetOut(console);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        ObscuredPrefs.DeleteAll();
        Billing.paid = false;
        GameScene.Register();
    }

    public void Dispose()
    {
        Console.SetOut(original);
    }

    protected string Log { get { return console.ToString(); } }

    protected static GameManager Game { get { return GameManager.instance; } }

    protected static UIManager UI { get { return UIManager.instance; } }

    protected static PlayerController Player { get { return GameManager.instance.playerController; } }

    // Keys set before this act as a saved game.
    protected static void Load()
    {
        SceneManager.LoadScene("Scene");
        Engine.Frame();
    }

    // The main panel's start button.
    protected static void StartRun()
    {
        UI.Hide();
        Game.GameStart();
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static bool Enter(string a, string b) { return Engine.Contact(Find(a), Find(b), true); }

    protected static void Tap() { Engine.Frame(KeyCode.None, new Touch { position = new Vector2(540, 960), phase = TouchPhase.Began }); }
}
